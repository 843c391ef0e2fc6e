/*
 * Writes the currently selected model to a file and then either saves it, optionally copying it
 * into a folder the user picks, or hands it to a share chooser. OnCreate finds the controls, fills
 * the file-type spinner and binds a title, message and three buttons built by
 * GetDialogConfiguration. Each button action first saves the selected model through
 * UpdateCurrentModel, then runs ExportFilesInBkg on a worker thread behind a busy indicator. A
 * success handler or AfterExportFailed then finishes the activity. The legacy format gets its
 * bytes through a progress subscription, so OnProgressEvent and ExportFilesInBkg share
 * fileFormattingComplete and _exportedFileBytes, while _filename carries the written path to the
 * success handlers.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Net;
using Android.Views;
using Android.Widget;
using Java.IO;
using ModelLib;
using Shared;
using ModelLib.GenericModel;
using static ModelLib.GenericModel.ModelUtils;
using AirWare.UI.Models;
using AirWare.UI.Util;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;

namespace AirWare.UI.Views.Dialogs
{
    /// <summary>
    /// Shown as a full-window dialog; DesiredBkgColor supplies the bordered background drawable for
    /// the current theme.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class ExportSingleModelActivity : AirWareActivity
    {
        /// <summary>
        /// Intent extra key that must be present when the activity starts; GetDialogConfiguration
        /// reads it with a default of -1 and throws when it is missing, which aborts OnCreate.
        /// </summary>
        public static readonly string MODEL_SLOT_NUMBER = "MODEL_SLOT_NUMBER";
        private AirWareSpinner _stickModeSpinner;
        private TextView _fileModeText;
        /// <summary>
        /// Defaults to a predicate that accepts every model.
        /// </summary>
        protected System.Func<Model, bool> _customModelFilterCondition = x => true;
        /// <summary>
        /// Reset to a single space at the start of each export and replaced by the full output path
        /// only when content was produced.
        /// </summary>
        private string _filename = " ";
        /// <summary>
        /// Static, so every instance shares it; each export sets it again to the same folder before
        /// use.
        /// </summary>
        private static string _exportDirectoryPath = string.Empty;
        /// <summary>
        /// Cleared by the legacy export before it starts and set by OnProgressEvent once a
        /// complete, error-free progress event arrives.
        /// </summary>
        public bool fileFormattingComplete = false;
        /// <summary>
        /// Filled by OnProgressEvent with a copy of the legacy file data and decoded as UTF-8 by
        /// ExportFilesInBkg.
        /// </summary>
        public byte[] _exportedFileBytes = null;

        protected override int DesiredBkgColor()
        {
            return Globals.Theme == AppTheme.Light ?
                Resource.Drawable.dialog_border_gray :
                Resource.Drawable.dialog_border_gray_dark;
        }

        /// <summary>
        /// Plain holder for the texts and click actions that SetupDialogFromConfiguration applies
        /// to the layout's views.
        /// </summary>
        public class ExportModelDialogConfiguration
        {
            public string TitleText { get; set; }
            public string MessageText { get; set; }

            public ButtonConfig LeftButtonConfig { get; set; }
            public ButtonConfig CenterButtonConfig { get; set; }
            public ButtonConfig RightButtonConfig { get; set; }
            public checkBoxConfig checkbox { get; set; }
            public string MakeInvisible { get; set; }
            public class ButtonConfig
            {
                public string Text { get; set; }
                public Action Action { get; set; }
            }
            public class checkBoxConfig
            {
                public string Text { get; set; }
                public Action Action { get; set; }
            }
        }
        /// <summary>
        /// Builds the dialog contents each time it is called; the three actions capture this
        /// activity, so they run against its current spinner selection.
        /// </summary>
        protected ExportModelDialogConfiguration GetDialogConfiguration()
        {
            int modelSlotNumber = Intent.GetIntExtra(MODEL_SLOT_NUMBER, -1);
            if (modelSlotNumber == -1)
                throw new System.ArgumentException("Invalid model slot number for Export.");

            return new ExportModelDialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_4404_67799),
                MessageText = Globals.Features.LegacySOLLAZAExportSupported ? Resources.GetText(Resource.String.AirWare_547842_125489):Resources.GetText(Resource.String.File_Extension),
                MakeInvisible = string.Empty,
                LeftButtonConfig = new ExportModelDialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction(),
                },
                CenterButtonConfig = new ExportModelDialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Save_To_Disk),
                    Action = () =>
                    {
                        // With the storage access framework enabled, saving goes through a folder
                        // pick; otherwise HandleSaveModel writes only to the local export folder.
                        if (Globals.Features.UseSAFForImportExport)
                        {
                            BrowseForFolder();
                        }
                        else
                        {
                            HandleSaveModel();
                        }
                    },
                },
                RightButtonConfig = new ExportModelDialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.AirWare_22606_29987),
                    Action = () => { HandleExportModel(); },
                }
            };
        }

        /// <summary>
        /// Return The Selected File Extension Type.
        /// </summary>
        public int FileExtension
        {
           // 0 selects the current .ispm format and 1 the legacy .sollaza format, as mapped in
           // InitializeSpinners.
           get {return _stickModeSpinner.SelectedItem.Value;}
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returning here leaves the content view unset and no handlers bound, so nothing below
            // may assume the controls exist unless splash has started.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // Must exist before SetupDialogFromConfiguration, because SetupButton reads and writes
            // it for every button.
            this.ButtonClickHandlers = new Dictionary<int, System.EventHandler>();
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            this.SetContentView(Resource.Layout.ExportSingleModelActivity);
            Window.SetLayout(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            // Order matters: the spinner must be found before InitializeSpinners fills it, and it
            // needs options before any button action reads FileExtension.
            FindControls();
            InitializeSpinners();
            SetupDialogFromConfiguration();
        }

        private void FindControls()
        {
            _stickModeSpinner = FindViewById<AirWareSpinner>(Resource.Id.fileExtentionModeSpinner);
            // Exactly one of the spinner and the fixed extension text is visible, depending on
            // whether legacy export is supported.
            _stickModeSpinner.Visibility = Globals.Features.LegacySOLLAZAExportSupported ? ViewStates.Visible : ViewStates.Gone;
            _fileModeText = FindViewById<TextView>(Resource.Id.fileExtentionTypeText);
            _fileModeText.Visibility = Globals.Features.LegacySOLLAZAExportSupported ? ViewStates.Gone : ViewStates.Visible;
        }

        private void InitializeSpinners()
        {
            // Initializing The FileType Spinner
            Dictionary<string, int> options = new Dictionary<string, int>();
            // The option values become FileExtension; without legacy support only value 0 exists,
            // so every export takes the ISPM branch.
            options.Add(Resources.GetString(Resource.String.AirWare_82797_103804), 0);
            if (Globals.Features.LegacySOLLAZAExportSupported)
            {
                options.Add(Resources.GetString(Resource.String.AirWare_82797_103803), 1);
            }
            _stickModeSpinner.Title = Resources.GetString(Resource.String.Select_export_file_extension);
            _stickModeSpinner.SetOptions(options, true);
        }

        protected void SetupDialogFromConfiguration()
        {
            ExportModelDialogConfiguration config = GetDialogConfiguration();

            // Set the title
            TextView titleLabel = FindViewById<TextView>(Resource.Id.DialogTitle);
            titleLabel.Text = config.TitleText;

            // Set the message
            TextView messageLabel = FindViewById<TextView>(Resource.Id.DialogMessage);
            messageLabel.Text = config.MessageText;

            SetupButton(Resource.Id.DialogButtonLeft, config.LeftButtonConfig);
            SetupButton(Resource.Id.DialogButtonCenter, config.CenterButtonConfig);
            SetupButton(Resource.Id.DialogButtonRight, config.RightButtonConfig);

            View dividerLine = FindViewById<View>(Resource.Id.DialogButtonDivider);
            dividerLine.Visibility = ShouldHideDivider() ? ViewStates.Gone : ViewStates.Visible;
        }

        private Dictionary<int, EventHandler> ButtonClickHandlers;

        /// <summary>
        /// Removing the handler stored for the same button before adding a new one keeps repeated
        /// setup from stacking click actions on one button.
        /// </summary>
        private void SetupButton(int buttonResourceId, ExportModelDialogConfiguration.ButtonConfig configuration)
        {
            Button button = FindViewById<Button>(buttonResourceId);
            button.Text = configuration.Text;

            if (ButtonClickHandlers.ContainsKey(buttonResourceId)) 
            {
                button.Click -= ButtonClickHandlers[buttonResourceId];
            }

            ButtonClickHandlers[buttonResourceId] = (sender, args) => { configuration.Action(); };
            button.Click += ButtonClickHandlers[buttonResourceId];

            // A button whose configured text is null or empty is hidden instead of shown blank.
            button.Visibility = string.IsNullOrEmpty(button.Text) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Only the left and right buttons are checked; the center button's visibility does not
        /// affect the divider.
        /// </summary>
        private bool ShouldHideDivider()
        {
            Button leftButton = FindViewById<Button>(Resource.Id.DialogButtonLeft);
            Button rightButton = FindViewById<Button>(Resource.Id.DialogButtonRight);

            // Hide the divider if either button is hidden
            return (leftButton.Visibility == ViewStates.Gone) || (rightButton.Visibility == ViewStates.Gone);
        }

        /// <summary>
        /// Runs on a worker thread through Task.Run; any exception here propagates to the awaiting
        /// caller, which shows the failure toast.
        /// </summary>
        private void ExportFilesInBkg(Android.Net.Uri selectedFolder)
        {
            // We use the global ISPM directory for saving the files.
            _exportDirectoryPath = System.IO.Path.Combine(Globals.DownloadsPath, "AirWare");

            //create directory if it doesn't exist
            try
            {
                if (!Directory.Exists(_exportDirectoryPath))
                {
                    var directory = Directory.CreateDirectory(_exportDirectoryPath);
                }

            }
            catch (Exception e)
            {
                // Rethrowing here lets the callers report the failure instead of a file name.
                throw; //this will trigger the save failed alert
            }
            // The single space stays in _filename if the legacy branch fails, which is checked
            // before anything is written.
            string toExport = " ";             // holds the file content that will be saved to disk
            _filename = " ";
            // The model is read again here, after UpdateCurrentModel has saved it on the UI
            // thread.
            Model model = Globals.GlobalModelCache.getSelectedModel();

            // Value 0 serializes the model as ISPM text with its image embedded; any other value
            // goes through the legacy exporter.
            if (FileExtension == 0)
            {
                ImgFileContents imgContents = new ImgFileContents();

                // Image bytes are embedded only when the model's image name equals its id;
                // otherwise the image contents stay empty.
                if (model.Image.Equals(model.Id))
                {
                    string imagePath = Utils.GetInternalImagePath(model.Id);
                    imgContents.Data = System.IO.File.ReadAllBytes(imagePath);
                }

                toExport = ToISPM(model, imgContents, Globals.Features.Generator);
                string fileName = GetCleanExportFilename(model);
                // The cleaned model name plus extension goes into the export folder, so exporting
                // the same model twice reuses one path.
                _filename = System.IO.Path.Combine(_exportDirectoryPath, fileName + ".ispm");
            }
            else
            {
                // Clearing the flag first keeps a completion left over from an earlier legacy
                // export from passing the check below.
                fileFormattingComplete = false;
                // Subscribing before ExportLegacyModelFile lets completion events raised during
                // that call reach OnProgressEvent; the check below succeeds only if one has been
                // handled by then.
                var progressSubscription = Globals.cpEvents.GetExportProgressObservable().Subscribe(OnProgressEvent);
                ModelUseCaseBase.ApplyCenterTonesToCP(model);
                int retVal = Globals.ixCp.ExportLegacyModelFile(model.RawCache, model.alternativeTrimCache, model.Name);

                if (retVal == 0 && fileFormattingComplete)
                {
                    toExport = Encoding.UTF8.GetString(_exportedFileBytes);
                    // remove IMAGE_NAME_FILE filled with spaces
                    toExport = toExport.Remove(11, 17);
                    string fileName = GetCleanExportFilename(model);
                    _filename = System.IO.Path.Combine(_exportDirectoryPath, fileName + ".sollaza");
                }
                else
                {
                    SollazaLogger.WriteLine("Failed ");
                    Toast.MakeText(this, "File Parsing Error..!", ToastLength.Short);
                }

                // Disposed on both outcomes, so later progress events no longer reach this
                // instance.
                progressSubscription?.Dispose();
                if (string.IsNullOrWhiteSpace(_filename))
                {
                    throw new System.IO.IOException("Legacy export failed.");
                }
            }
                        
            // StreamWriter with a path creates or overwrites the file and writes UTF-8.
            StreamWriter writer = new StreamWriter(_filename);
            writer.Write(toExport);
            writer.Flush();
            writer.Close();

            // With a picked folder the same text is written again there under the local file's
            // name; the local copy stays. HandleSaveModel and HandleExportModel pass null, so they
            // write only the local file.
            if (Globals.Features.UseSAFForImportExport)
            {
                if (selectedFolder != null)
                {
                    System.IO.FileInfo savedFileInfo = new System.IO.FileInfo(_filename);
                    using (PortableStorage.StorageRoot storage = PortableStorage.Droid.SafStorgeProvider.CreateStorage(this, selectedFolder))
                    {
                        using (System.IO.Stream filestream = storage.OpenStreamWrite(savedFileInfo.Name))
                        {
                            StreamWriter streamWriter = new StreamWriter(filestream);
                            streamWriter.Write(toExport);
                            streamWriter.Flush();
                            streamWriter.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called on the UI thread before each export; it copies the selected model's cache into
        /// the generic model and saves the model file through Utils.HandleUpdateModelFile.
        /// </summary>
        private void UpdateCurrentModel()
        {
            Model model = Globals.GlobalModelCache.getSelectedModel();

            CurModel cleanModel = Globals.GetGenericModel();

            ModelUtils.CopyCacheToModel(model, cleanModel, true);

            Utils.HandleUpdateModelFile(this, model);
        }

        /// <summary>
        /// An exception from the update or the export dismisses the busy indicator and reports
        /// the failure, as the other export paths do.
        /// </summary>
        protected override async void HandleBrowseForFolder(Result resultCode, Android.Net.Uri selectedFolder)
        {
            // Any result other than Ok, such as a cancelled pick, closes the activity without
            // exporting.
            if (resultCode == Result.Ok)
            {
                try
                {
                    UpdateCurrentModel();
                    BusyIndicator.showBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.Save_To_Disk));

                    await System.Threading.Tasks.Task.Run(() => { ExportFilesInBkg(selectedFolder); });

                    // This path dismisses the indicator and finishes without the saved-path toast
                    // that HandleSaveModel shows.
                    BusyIndicator.DismissBusyIndicator();
                }
                catch (System.Exception)
                {
                    AfterExportFailed();
                    return;
                }

                Finish();
            }
            else
            {
                this.Finish();
            }
        }

        /// <summary>
        /// Runs UpdateCurrentModel before the busy indicator and outside the try, unlike
        /// HandleBrowseForFolder.
        /// </summary>
        private async void HandleSaveModel()
        {
            UpdateCurrentModel();
            BusyIndicator.showBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.Save_To_Disk));

            try
            {
                // The await returns to the UI thread, so the toast and Finish in the handlers
                // below run there.
                await Task.Run(() => {
                    ExportFilesInBkg(null);
                });
            }
            catch (Exception)
            {
                AfterExportFailed();
                return;
            }

            AfterSaveFileInBkgFinished();
        }

        /// <summary>
        /// Shows the localized prefix followed by the full path built in ExportFilesInBkg, then
        /// closes the dialog.
        /// </summary>
        private void AfterSaveFileInBkgFinished()
        {
            BusyIndicator.DismissBusyIndicator();
            string str1 = Resources.GetString(Resource.String.File_saved_to);
            string str2 = str1 + _filename;
            Toast.MakeText(this, str2, ToastLength.Long).Show();
            this.Finish();

        }

        /// <summary>
        /// Same export as saving, but the written file is then offered to other apps instead of
        /// only reported.
        /// </summary>
        private async void HandleExportModel()
        {
            UpdateCurrentModel();

            BusyIndicator.showBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.Export_Models));
            try
            {
                await Task.Run(() => { ExportFilesInBkg(null); });
            }
            catch (Exception)
            {
                AfterExportFailed();
                return;
            }

            AfterExportFileInBkgFinished();
        }

        /// <summary>
        /// Shared failure path for all three export entry points: dismiss the indicator, toast and
        /// close.
        /// </summary>
        private void AfterExportFailed()
        {
            BusyIndicator.DismissBusyIndicator();
            Toast.MakeText(this, "Export failed", ToastLength.Long).Show();
            this.Finish();
        }

        private void AfterExportFileInBkgFinished()
        {
            BusyIndicator.DismissBusyIndicator();
            Intent intent = new Intent();
            int CurrentBuildVersion = (int)Android.OS.Build.VERSION.SdkInt;
            // From API level 23 the file is shared as a FileProvider content URI with read and
            // write grants; the authority must match the provider the app declares. Older versions
            // pass a raw file URI.
            if (CurrentBuildVersion >= 23)
            {
                intent.SetAction(Intent.ActionSend);
                Java.IO.File uriFile = new Java.IO.File(_filename);
                Android.Net.Uri uriPath = AndroidX.Core.Content.FileProvider.GetUriForFile(this, "com.talmetor.SyvaniaAirWare.fileprovider", uriFile);
                intent.PutExtra(Intent.ExtraStream, uriPath);
                intent.SetType("text/plain");
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.AddFlags(ActivityFlags.GrantWriteUriPermission);
            }
            else
            {
                intent.SetAction(Intent.ActionSend);
                intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse("file:///" + _filename));
                intent.SetType("text/plain");
            }
            // The chooser is started before Finish, so the user picks the target app after this
            // dialog closes.
            this.StartActivity(Intent.CreateChooser(intent, "Export with"));
            this.Finish();
        }

        /// <summary>
        /// Handle progress events coming from the export.
        /// </summary>
        /// <param name="progressEvent">Export progress event that contains model export progress data.</param>
        private void OnProgressEvent(Shared.Events.ExportProgressEvent progressEvent)
        {
            // Progress is a fraction scaled to percent: 1.0 gives 100 and, with ErrStatus 0,
            // completes the export, while 0.5 gives 50 and is ignored.
            float progressPercent = 100 * progressEvent.Progress;

            if ((progressPercent >= 100) && (progressEvent.ErrStatus == 0))
            {
                Int32 size = progressEvent.FileData.Length;
                // The data is copied only when it holds more than one byte, yet the flag below is
                // set either way.
                if (size > 1)
                {
                    _exportedFileBytes = new byte[size];
                    Array.Copy(progressEvent.FileData, _exportedFileBytes, size);
                }

                fileFormattingComplete = true;
            }
        }
    }
}
