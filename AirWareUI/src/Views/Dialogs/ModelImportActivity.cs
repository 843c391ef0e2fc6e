/*
 * Imports model files chosen by the user into the global model cache and shows a progress dialog
 * while doing it. OnCreate sets up the views and opens a picker. When the SAF feature flag is on,
 * this is the Xamarin.Essentials system picker; otherwise it is FilePickerActivity, opened at a
 * storage volume root. The chosen list goes to a background task, which reads each file, hands it
 * to HandleModelImport to be handled by its suffix, and moves the progress bar for each file that
 * counts. The task finishes the activity when the list is done. UI changes made from the worker go
 * through RunOnUiThread or the application SynchronizationContext.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Models;
using Java.IO;
using ModelLib.GenericModel;
using ModelLib.NSPM;
using Shared;
using Shared.DataStructures;
using Shared.ViewModels;
using PortableStorage.Droid;
using Xamarin.Essentials;
using AirWare.UI.Util;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]    
    class ModelImportActivity : AirWareActivity
    {
        ProgressBar _progressBar;

        TextView _rightProgressBarCalculation;
        RelativeLayout _relativeProgressBar;
        TextView _leftProgressBarCalculation;

        TextView _title;
        TextView _message;

        /// <summary>
        /// Both are doubles, so UpdateProgress divides without integer truncation. _totalModelCount
        /// is set when the list is chosen and again when the worker starts. _loadedCount holds the
        /// index plus one of the last file that counted.
        /// </summary>
        double _totalModelCount, _loadedCount;
        /// <summary>
        /// Size in bytes of the trim data buffer that the legacy .SOLLAZA import fills.
        /// </summary>
        const int DEFAULT_TRIM_DATA_SIZE = 200;
        /// <summary>
        /// Together these let OnResume close the dialog when the user returns from the picker
        /// without starting an import; the first resume after OnCreate only sets
        /// _initialStartupDone.
        /// </summary>
        bool _initialStartupDone = false;
        bool _importStarted = false;

        /// <summary>
        /// Only this many leading lines of a .SOLLAZA file are read and searched for the model name.
        /// </summary>
        private const int HeaderLineCount = 15;

        protected override int DesiredBkgColor()
        {
            // The light theme uses the darker gray border drawable and every other theme uses the
            // lighter one.
            if (Globals.Theme == AppTheme.Light)
            {
                return Resource.Drawable.dialog_border_gray_dark;
            }
            else
            {
                return Resource.Drawable.dialog_border_gray;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, this returns before any view is set up, and the
            // activity stays without content.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            RequestWindowFeature(WindowFeatures.NoTitle);

            SetContentView(Resource.Layout.ModelImportDialogActivity);

            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            FindControls();

            InitializeValues();

            // This call is not awaited, so OnCreate returns while the picker is open, and the rest
            // of the flow runs from the picker result.
            InitiateProcess();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Any resume after the first one with no import started means the picker closed
            // without a selection reaching ImportModels or ImportModelsViaSAF, so the empty dialog
            // is closed.
            if (_initialStartupDone && !_importStarted)
            {
                Finish();
            }

            _initialStartupDone = true;
        }

        void FindControls()
        {
            _title = FindViewById<TextView>(Resource.Id.DialogTitle);
            _message = FindViewById<TextView>(Resource.Id.DialogMessage);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            _rightProgressBarCalculation = FindViewById<TextView>(Resource.Id.RightProgressBarCalculation);

            _relativeProgressBar = FindViewById<RelativeLayout>(Resource.Id.RelativeProgressBar);

            _leftProgressBarCalculation = FindViewById<TextView>(Resource.Id.LeftProgressBarCalculation);
        }

        void InitializeValues()
        {
            _title.Text = Resources.GetString(Resource.String.AirWare_23951_38183);

            // The text starts at zero out of 100, and UpdateProgress rewrites it as a percentage.
            _rightProgressBarCalculation.Text = "0/100";

            // Tints the bar's progress drawable with a fixed color using SrcIn.
            _progressBar.ProgressDrawable.SetColorFilter(Android.Graphics.Color.ParseColor("#c24400"), Android.Graphics.PorterDuff.Mode.SrcIn);
        }

        /// <summary>
        /// Builds the root path of each storage volume that has an app-specific external files
        /// directory, by cutting each path at "/Android/data/". For example,
        /// "/storage/emulated/0/Android/data/pkg/files" gives "/storage/emulated/0". Null entries
        /// and paths without that segment are skipped, so the list can be empty.
        /// </summary>
        public static List<string> getStorageDirectories(Context pContext)
        {
            var directoryList = new List<string>() { };

            var externalFilesDirectories = ContextCompat.GetExternalFilesDirs(pContext, null);
            for (int i = 0; i < externalFilesDirectories.Length; i++)
            {
                var dir = externalFilesDirectories[i];

                if (dir == null)
                    continue;

                var absolutePath = dir.AbsolutePath;
                var volumePathEndIndex = absolutePath.IndexOf("/Android/data/");

                if (volumePathEndIndex < 0 || volumePathEndIndex > absolutePath.Length)
                    continue;

                directoryList.Add(absolutePath.Substring(0, volumePathEndIndex));
            }

            return directoryList.ToList();
        }

        /// <summary>
        /// Matches on a substring, not only the extension, so "a.SOLLAZA.bak" is also accepted. Note
        /// that ".NSPM" already contains ".SOLLAZA".
        /// </summary>
        protected bool AcceptedFileName(string filename)
        {
            var upper_case_name = filename.ToUpper();
            bool is_accepted = upper_case_name.Contains(".ISPM") || upper_case_name.Contains(".SOLLAZA") || upper_case_name.Contains(".NSPM");
            return is_accepted;
        }

        async Task InitiateProcess()
        {
            List<string> dirs = getStorageDirectories(this);

            string newPath;

            // When there is a second volume root, it becomes the picker's start folder; with one
            // volume or none, the picker gets an empty path.
            if (dirs.Count > 1)
                newPath = dirs[1].ToString() + "/";
            else
                newPath = String.Empty;

            if (Globals.Features.UseSAFForImportExport)
            {
                var result = await FilePicker.PickMultipleAsync(new PickOptions()
                {
                    PickerTitle = "Select Model Files",
                    FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>{
                        {DevicePlatform.Android, new []{ "*/*" }}})
                });
                // A cancelled pick or an empty selection closes the activity with nothing
                // imported.
                if (result != null && result.Count() > 0)
                {
                    ImportModelsViaSAF(result);
                }
                else
                {
                    this.Finish();
                }
            }
            else
            {
                // FilePickerActivity calls back into ImportModels with the chosen paths, and in
                // this mode no name filtering is applied before import.
                FilePickerActivity.Show(this, newPath, FilePickerActivity.Mode.MultipleFiles, this.ImportModels, false);
            }
        }

        private void UpdateProgress()
        {
            // Percent done, truncated: 1 of 3 gives 33 and 3 of 4 gives 75. It is only called
            // after a file counts, so _totalModelCount is at least 1 here.
            int progress = (int)((_loadedCount / _totalModelCount) * 100.0);
            string progressStr = progress.ToString();

            _progressBar.Progress = progress;

            // The text views are updated on the UI thread because this method runs on the worker
            // task.
            RunOnUiThread(() =>
            {
                _rightProgressBarCalculation.Text = progressStr + "/100";
                _leftProgressBarCalculation.Text = progressStr;
            });
        }

        private void ImportModelsViaSAF(IEnumerable<FileResult> selectedFileList)
        {
            // Set before the worker starts, so a later OnResume does not close the dialog in the
            // middle of the import.
            _importStarted = true;
            List<FileResult> localList = new List<FileResult>();
            foreach (var file in selectedFileList)
            {
                if (AcceptedFileName(file.FileName))
                {
                    SollazaLogger.WriteLine("Accepted Filename: " + file.FileName);
                    localList.Add(file);
                }
                else
                {
                    SollazaLogger.WriteLine("REJECTED Filename: " + file.FileName);
                }
            }
            // The total counts only accepted files; rejected names are logged and never appear in
            // the progress.
            _totalModelCount = localList.Count;
            // The import runs on a thread-pool task, and this method returns right away.
            Task.Run(() => ImportModelsViaSAFAsync(localList));
        }

        private void ImportModels(string[] selectedFileList)
        {
            _importStarted = true;
            // Copies the picker's array into a list with no filtering.
            List<string> localList = new List<string>();
            foreach (var file in selectedFileList)
            {
                    localList.Add(file);
            }
            _totalModelCount = localList.Count;
            Task.Run(() => ImportModelsAsync(localList));
        }

        /// <summary>
        /// Dispatches on the file suffix. The order matters: "NSPM" must be tested before "SOLLAZA"
        /// because it ends with it too. Returns true when the file counts toward progress, which
        /// includes model (.ispm) files whose version is rejected.
        /// </summary>
        private bool HandleModelImport(string fileName, string contents, byte[] importFileBytes, string[] lines)
        {
            bool ret = false;

            if (fileName.EndsWith(".ispm", StringComparison.OrdinalIgnoreCase))
            {
                // Find model position max of +1.
                // This insure new models get copied to the last position.  
                // A new model is created in slot 0, then copied to last position.
                byte emptySlot = Convert.ToByte(Globals.GlobalModelCache.getModelCount());
                // The slot number just above goes through Convert.ToByte, which throws
                // OverflowException beyond 255 models; the caller's per-file catch reports that.
                // The header description read here decides which reader handles the contents.
                ModelDesc importModelDesc = ModelUtils.GetDescFromISPM(contents);
                // iSOLLAZA versions 2 through 8 go through the current reader. Older files are only
                // handled when v1 import is enabled.
                if (importModelDesc.Version >= 2 && importModelDesc.Version <= 8)
                {
                    ModelUtils.ImgFileContents imgFile =new ModelUtils.ImgFileContents();
                    var newModel = Globals.GlobalModelCache.createDefaultModel(importModelDesc.Name, importModelDesc.Type);
                    // FromISPM fills the new model and puts any embedded image into imgFile, which
                    // is passed by ref.
                    ModelUtils.FromISPM(newModel, ref imgFile, contents);
                    newModel.IsActive = false;
                    // copyModel moves the model from slot 0 to emptySlot and returns the index
                    // where it ended up, and later lookups use that index instead of emptySlot.
                    int andTrimPosition = Globals.GlobalModelCache.copyModel(newModel.Name, 0, emptySlot, newModel);
                    // When image data is present, the image is stored under the model's Id; if
                    // storing fails, the category's default image resource is used instead. The
                    // model file is then saved again with the new Image value.
                    if (imgFile.Data != null)
                    {
                        var modelWithId = Globals.GlobalModelCache.getModel(andTrimPosition);
                        bool CreatedFile = AirWare.UI.Util.Utils.InternalizeImage(this, imgFile, modelWithId.Id);
                        string FilePath =  CreatedFile ? modelWithId.Id : Model.GetDefaultImageResource(modelWithId.Category);                        
                        modelWithId.Image = FilePath;
                        AirWare.UI.Util.Utils.HandleUpdateModelFile(this, modelWithId);
                    }
                        
                    // When the recovery feature is on, the new model's Id is queued with
                    // BackupManager; the version-1 and NSPM copies below do the same.
                    if (Globals.Features.AdvancedModelRecoverySupported)
                    {
                        var model = Globals.GlobalModelCache.getModel(andTrimPosition);
                        BackupManager.GetInstance().QueueIdToSave(model.Id);
                    }
                }
                else if (Globals.Features.iSOLLAZA_v1_ImportSupported)
                {
                    // Version-1 files are upgraded in steps: first the V1 updater, then empty
                    // MenuModelSetup and OtfMapping objects where they are missing, then the V2 to
                    // V5 updaters in that order.
                    var importModel = Globals.LegacyLoader.LoadISPMv1(contents);
                    ModelLib.IspmV1Importer.UpdateModel(importModel);
                    if (importModel.MenuModelSetup == null)
                    {
                        importModel.MenuModelSetup = new MenuModelSetup();
                    }
                    if (importModel.OtfMapping == null)
                    {
                        importModel.OtfMapping = new OtfMappingTable();
                    }
                    ModelLib.IspmV2Importer.UpdateModel(importModel);
                    ModelLib.IspmV3Importer.UpdateModel(importModel);
                    ModelLib.IspmV4Importer.UpdateModel(importModel);
                    ModelLib.IspmV5Importer.UpdateModel(importModel);
                    importModel.IsActive = false;
                    int newPosition = Globals.GlobalModelCache.copyModel(importModel.Name, 0, emptySlot, importModel);
                    if (Globals.Features.AdvancedModelRecoverySupported)
                    {
                        var model = Globals.GlobalModelCache.getModel(newPosition);
                        BackupManager.GetInstance().QueueIdToSave(model.Id);
                    }
                }
                else
                {
                    // Neither reader applies, so a toast is posted to the main thread and no model
                    // is added, but ret still becomes true below.
                    Application.SynchronizationContext.Post(_ =>
                    {
                        Toast.MakeText(this, "Import Fail at " + fileName + ".\nCreating version too old.", ToastLength.Long).Show();
                    }, null);
                }
                ret = true;
            }
            else if (fileName.EndsWith("NSPM", StringComparison.OrdinalIgnoreCase) && Globals.Features.NSPM_ImportSupported)
            {
                // Find model position max of +1.
                // This insure new models get copied to the last position.  
                // A new model is created in slot 0, then copied to last position.
                byte emptySlot = Convert.ToByte(Globals.GlobalModelCache.getModelCount());
                // Characters 0x1A are replaced with spaces before the description is parsed.
                contents = contents.Replace((char)0x1A, ' ');
                ModelDesc importModelDesc = ModelUtils.GetDescFromISPM(contents);
                // Only version 1 passes this test; any other version adds no model but still
                // returns true.
                if(importModelDesc.Version >= 1 && importModelDesc.Version <=1)
                {
                    var newModel = Globals.GlobalModelCache.createDefaultModel(importModelDesc.Name, importModelDesc.Type);
                    NspmModel importNspmModel = new NspmModel();
                    ModelUtils.FromNSPM(importNspmModel, contents);
                    // The NSPM text is parsed into its own object, which is then mapped onto a
                    // default model of the same name and type before the copy to the last slot.
                    ModelUseCaseBase.ApplyNspmToModel(importNspmModel, newModel, Resources);
                    newModel.IsActive = false;
                    int newPosition = Globals.GlobalModelCache.copyModel(newModel.Name, 0, emptySlot, newModel);
                    if (Globals.Features.AdvancedModelRecoverySupported)
                    {
                        var model = Globals.GlobalModelCache.getModel(newPosition);
                        BackupManager.GetInstance().QueueIdToSave(model.Id);
                    }
                }
                ret = true;
            }
            else if (fileName.EndsWith("SOLLAZA", StringComparison.OrdinalIgnoreCase))
            {
                // tmpcache is sized to the channel processor cache structure and trimdata to
                // DEFAULT_TRIM_DATA_SIZE; ImportLegacyModelFile fills both from the whole file's
                // bytes.
                uint cacheSize = Globals.CPCache.StructureSize;
                byte[] tmpcache = new byte[cacheSize];

                byte[] trimdata = new byte[DEFAULT_TRIM_DATA_SIZE];

                string modelName = "";
                // The name is the text after the first '=' (up to any second '=') on the first
                // header line that contains "Name", with quotes removed: Name="Glider" gives
                // Glider. With no such line the name stays empty, and a matching line without '='
                // throws, which the caller's catch reports.
                for (int i = 0, n = Math.Min(lines.Length, HeaderLineCount); i < n; ++i)
                {
                    if (lines[i].Contains("Name"))
                    {
                        modelName = lines[i].Split('=')[1];
                        break;
                    }
                }
                modelName = modelName.Replace("\"", "");

                // Drops the reference to the header lines, since only the raw bytes are used from
                // here on.
                lines = null;

                IXInterface.Constants.ModelType mtype = IXInterface.Constants.ModelType.CP;
                byte pgmFileNameLength = 0;
                int importRes = Globals.ixCp.ImportLegacyModelFile(importFileBytes, tmpcache, trimdata, out mtype, out pgmFileNameLength);

                // On success, the tailored model is built from the filled buffers. On failure, a
                // log line and a toast are posted and ret stays false, so the file does not move
                // the progress.
                if (importRes == (int)AirWare.ChannelProcessor.Protocol.ErrorStatus.SUCCESS)
                {
                    Globals.GlobalModelCache.CreateTailoredModel(modelName, mtype, tmpcache, trimdata, pgmFileNameLength, Resources);
                    ret = true;
                }
                else
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        SollazaLogger.WriteLine(String.Format("Legacy Import Fail: ret={0}", importRes));
                        Toast.MakeText(this, "Legacy Import Fail at... " + fileName, ToastLength.Short).Show();
                    }, null);
                }
            }

            return ret;
        }

        /// <summary>
        /// Copies the stream into memory in 16 KB reads until Read returns 0, then returns the
        /// collected bytes. It is used for picker streams, which have no path that
        /// File.ReadAllBytes could use.
        /// </summary>
        public byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Runs on a worker task. For each path it shows the file name, reads the file, passes it
        /// to HandleModelImport, and moves the progress if the file counted. An exception in one
        /// file is logged and shown in a toast, and the loop goes on to the next file; Finish runs
        /// after the loop in every case.
        /// </summary>
        private void ImportModelsAsync(List<string> selectedFileList)
        {
            _totalModelCount = selectedFileList.Count;
            var importing = Resources.GetString(Resource.String.Importing);
            try
            {
                for (int i = 0; i < selectedFileList.Count; i++)
                {
                    string fileName = selectedFileList[i];
                    try
                    {
                        string shortName = System.IO.Path.GetFileName(fileName);
                        SollazaLogger.WriteLine(String.Format("Processing File {0}: {1}", i, fileName));

                        RunOnUiThread(() =>
                        {
                            _message.Text = importing + " \"" + shortName + "\"";
                        });

                        string contents = string.Empty;
                        var lines = new List<string>();
                        // Stays as a one-byte placeholder for non-SOLLAZA files, which only use the
                        // text contents.
                        byte[] bytes = new byte[1];

                        // .SOLLAZA files are read twice: as raw bytes for the legacy importer and
                        // as their first HeaderLineCount lines for the name search. Every other
                        // file is read as one text string.
                        if (shortName.EndsWith(".SOLLAZA", StringComparison.OrdinalIgnoreCase))
                        {
                            bytes = System.IO.File.ReadAllBytes(fileName);
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                            {
                                for (int iLine = 0; iLine < HeaderLineCount; ++iLine)
                                {
                                    // ReadLine returns null past the end of the file, so a file
                                    // shorter than HeaderLineCount lines adds null entries here.
                                    lines.Add(reader.ReadLine());
                                }
                            }
                        }
                        else
                        {
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                            {
                                contents = reader.ReadToEnd();
                            }
                        }

                        bool ret = HandleModelImport(fileName, contents, bytes, lines.ToArray());

                        if (ret)
                        {
                            // Progress uses the index, not a success count: with 3 files where the
                            // second fails, the third sets _loadedCount to 3 and the bar shows
                            // 100.
                            _loadedCount = i + 1;
                            UpdateProgress();
                        }
                    }
                    catch (Exception e)
                    {
                        SollazaLogger.WriteLine("File Processing Error :" + e?.ToString());
                        Application.SynchronizationContext.Post(_ =>
                        {
                            Toast.MakeText(this, "File Parsing Error... " + e.Message + " \n" + fileName, ToastLength.Short).Show();
                        }, null);
                    }
                }

                // An empty selection posts a prompt to select a model before the activity closes.
                if (selectedFileList.Count == 0)
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        Toast.MakeText(this, GetString(Resource.String.Toast_SelectModel), ToastLength.Short).Show();
                    }, null);
                }
            }
            catch (Exception e)
            {
                // Errors outside the per-file handling are only logged.
                SollazaLogger.WriteLine("Import Model Async" + e.Message);
            }

            Finish();
        }

        /// <summary>
        /// Same flow as ImportModelsAsync, except that each file is opened as a stream from the
        /// picker result and only its display name is passed on, not a path.
        /// </summary>
        private async Task ImportModelsViaSAFAsync(List<FileResult> selectedFileList)
        {
            _totalModelCount = selectedFileList.Count;
            var importing = Resources.GetString(Resource.String.Importing);
            try
            {
                for (int i = 0; i < selectedFileList.Count; i++)
                {
                    var fileinfo = selectedFileList[i];
                    string shortName = fileinfo.FileName;
                    try
                    {
                        // A trailing ".txt" is removed so that "plane.SOLLAZA.txt" is handled as
                        // "plane.SOLLAZA". Replace removes every ".txt" in the name, not only the
                        // last one.
                        if (shortName.EndsWith(".txt"))
                        {
                            shortName = shortName.Replace(".txt", "");
                        }
                        SollazaLogger.WriteLine(String.Format("Processing File {0}: {1}", i, shortName));

                        RunOnUiThread(() =>
                        {
                            _message.Text = importing + " \"" + shortName + "\"";
                        });

                        string contents = string.Empty;
                        var lines = new List<string>();
                        byte[] bytes = new byte[1];

                        var stream = await fileinfo.OpenReadAsync();
                        if (shortName.EndsWith(".SOLLAZA", StringComparison.OrdinalIgnoreCase))
                        {
                            bytes = ReadFully(stream);
                            // The stream is rewound after the full read so that the header lines
                            // are read from the beginning.
                            stream.Seek(0, SeekOrigin.Begin);
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                            {
                                for (int iLine = 0; iLine < HeaderLineCount; ++iLine)
                                {
                                    var line = reader.ReadLine();
                                    // Unlike the path-based reader, this drops null and empty
                                    // lines, so fewer than HeaderLineCount lines can be passed on.
                                    if (!string.IsNullOrEmpty(line))
                                    {
                                        lines.Add(line);
                                    }
                                }
                            }
                        }
                        else
                        {
                            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                            {
                                contents = reader.ReadToEnd();
                            }
                        }

                        // shortName, after the ".txt" removal, decides which suffix branch handles
                        // the file.
                        bool ret = HandleModelImport(shortName, contents, bytes, lines.ToArray());

                        if (ret)
                        {
                            _loadedCount = i + 1;
                            UpdateProgress();
                        }

                    }
                    catch (Exception e)
                    {
                        SollazaLogger.WriteLine("File Processing Error :" + e?.ToString());
                        Application.SynchronizationContext.Post(_ =>
                        {
                            Toast.MakeText(this, "File Parsing Error... " + e.Message + " \n" + shortName, ToastLength.Short).Show();
                        }, null);
                    }
                }

                if (selectedFileList.Count == 0)
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        Toast.MakeText(this, GetString(Resource.String.Toast_SelectModel), ToastLength.Short).Show();
                    }, null);
                }
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine("Import Model Async" + e.Message);
            }

            Finish();
        }
    }
}
