/*
 * Test screen fragment whose buttons run CP configuration tooling. One button rebuilds default
 * model files from bundled expanded JSON assets, and another pulls default models through
 * Globals.ixCp and saves them. Helper methods also compare configurations, export a model, unpack
 * a BNF archive and open the RF module update flow. Long-running work is queued on the thread
 * pool, and every UI change from those threads is posted through
 * Application.SynchronizationContext. HandleCPProgress routes progress from
 * CurModel.LoadCacheProgress to the progress bar. Each batch reuses one CurModel for four model
 * types in a fixed order and writes results under Globals.AirWareDataPath.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Google.Android.Material.Tabs;
using IXInterface;

using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Util.BNF;
using ModelLib;
using ModelLib.Common;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using Shared;
using AirWare.UI.Views.FwdPgm;

using ZXing.Common;
using Environment = System.Environment;
using TimeSpan = System.TimeSpan;
using TabLayout = Com.Google.Android.Material.Tabs.TabLayout;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    class TestFragment : AirWareFragment
    {
        public TestFragment() { }

        // Test Controls
        private Button _testButton1;
        private Button _genDefaultsBtn;
        private Button _pullButton;
        ProgressBar _progressBar;
        TextView _statusLabel;

        /// <summary>
        /// Set while settings are pushed into the controls so that HandleSensitivityChanged skips
        /// writing back to the CP; ApplySettingsFromCP raises and clears it.
        /// </summary>
        bool IsUIUpdating = false;
        /// <summary>
        /// Reads and writes the status label's text directly, so it may only be used on the UI
        /// thread; worker methods set it only inside posted callbacks.
        /// </summary>
        string Status
        {
            get { return _statusLabel.Text; }
            set { _statusLabel.Text = value; }
        }

        /// <summary>
        /// Field address shared by GetCapSenseViewModel for reading and WriteCapSenseViewModel for
        /// writing, so both always target the same CP field.
        /// </summary>
        IXInterface.CPComms.FieldDataX _capSenseFieldData = new IXInterface.CPComms.FieldDataX() { GroupId = 0x73, SubGroupId = 0x1 };
        /// <summary>
        /// Holds the sensitivities last read from the CP; WriteCapSenseViewModel sends this same
        /// object back, so edits must be made on it before writing.
        /// </summary>
        ModelLib.Common.CapSensitivities _capSenseViewModel;

        public override Android.Views.View OnCreateView(
            Android.Views.LayoutInflater inflater, 
            Android.Views.ViewGroup container, 
            Android.OS.Bundle savedInstanceState)
        {
            // Times the layout inflation alone and logs it in milliseconds with one decimal, so
            // 12.34 ms is logged as 12.3.
            DateTime before = DateTime.Now;
            Android.Views.View view = inflater.Inflate(Resource.Layout.TestFragment, null);
            double millisecs = (DateTime.Now - before).TotalMilliseconds;
            SollazaLogger.WriteLine(string.Format("### TestFrag Inflate: {0:F1}", millisecs));

            // These lookups must succeed before the Click handlers below are attached; the ids
            // belong to the TestFragment layout just inflated.
            _testButton1 = view.FindViewById<Button>(Resource.Id.TestButton1);
            _genDefaultsBtn = view.FindViewById<Button>(Resource.Id.GenDefaultsBtn);
            _pullButton = view.FindViewById<Button>(Resource.Id.PullButton);

            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.cpPullProgress);
            _statusLabel = view.FindViewById<TextView>(Resource.Id.cpStatusLabel);

            _testButton1.Click += OnTestButton1Clicked;
            _genDefaultsBtn.Click += OnGenDefaultsBtnClicked;
            _pullButton.Click += OnPullButtonClicked;

            // Get CapSense Configuration
            GetCapSenseViewModel();

            RegisterEventHandlers();

            // The NumberTextEdit gets a fixed starting value of 34.5 each time the view is
            // created.
            NumberTextEdit numberEdit = view.FindViewById<NumberTextEdit>(Resource.Id.numberEdit);
            numberEdit.Value = 34.5f;
 
            return view;
        }

        private void RegisterEventHandlers()
        {
        }
        private void GetCapSenseViewModel()
        {
            // The call returns the field value directly, so the view model is filled before
            // OnCreateView continues, replacing any earlier one.
            _capSenseViewModel = Globals.ixCp.GetCPField<CapSensitivities>(_capSenseFieldData);
        }

        private void WriteCapSenseViewModel()
        {
            // Pushes the whole view model back to the same field, passing a HEIConfirmOpModify
            // instance along with the write.
            Globals.ixCp.SetField<CapSensitivities>(_capSenseFieldData, _capSenseViewModel, new HEIConfirmOpModify());
        }

        private void HandleSensitivityChanged()
        {
            // Returns without writing while ApplySettingsFromCP is filling the controls, so
            // programmatic updates do not echo back to the CP.
            if (IsUIUpdating)
                return;

            WriteCapSenseViewModel();
        }

        protected byte Index2CapSense(int index)
        {
            // Clamps to 1..100 first, so 0 or a negative index acts as 1 and 150 acts as 100. It
            // then maps through MathUtils.Interpolate with the 1..127 and 1..100 ranges and
            // subtracts from 127, so higher indices give lower byte values.
            int _index = index;
            if (_index < 1)
                _index = 1;
            if (_index > 100)
                _index = 100;
            _index = MathUtils.Interpolate(1, 127, 1, 100, _index);

            return ((byte)(127 - _index));
        }

        protected int CapSense2Index(byte capSense)
        {
            // Reverse of Index2CapSense: clamps the byte to 1..127, so 0 becomes 1 and 200 becomes
            // 127. It maps with the 1..100 and 1..127 ranges and subtracts from 100, so larger
            // bytes give smaller indices; the result passes through a byte cast before returning
            // as int.
            int _capSense = capSense;
            if (_capSense < 1)
                _capSense = 1;

            if (_capSense > 127)
                _capSense = 127;

            _capSense = MathUtils.Interpolate(1, 100, 1, 127, _capSense);

            return ((byte)(100 - _capSense));
        }
        protected void ApplySettingsFromCP()
        {
            // The flag is raised before and cleared after any control updates, so handlers firing
            // in between see IsUIUpdating and skip writing to the CP.
            IsUIUpdating = true;
            IsUIUpdating = false;
        }


        public override void OnResume()
        {
            base.OnResume();
            // Resets the progress bar and re-applies CP settings on every resume, not only after
            // the view is first created.
            _progressBar.Progress = 0;
            ApplySettingsFromCP();
        }

        public FwdPgmMsgOverrides LoadOverrides()
        {
            // Starts from an empty instance, so callers get an empty result rather than an
            // exception when the file is missing.
            FwdPgmMsgOverrides overrides = new FwdPgmMsgOverrides();
            try
            {
                // Overrides come from fwdpgmids.json in the app data folder; when that file is
                // absent the empty default is returned unchanged.
                string _filePath = System.IO.Path.Combine(Globals.AirWareDataPath, "fwdpgmids.json");
                if (System.IO.File.Exists(_filePath))
                {
                    string jsonStr = System.IO.File.ReadAllText(_filePath);
                    overrides = Newtonsoft.Json.JsonConvert.DeserializeObject<FwdPgmMsgOverrides>(jsonStr);
                }
            }
            catch (Exception e)
            {
                // Any read or JSON error falls back to a fresh empty instance instead of
                // propagating.
                overrides = new FwdPgmMsgOverrides();
            }

            return overrides;
        }

        private void OnTestButton1Clicked(object sender, EventArgs args)
        {
        }

        public string toHHMMSS(long secnum)
        {
            // Works in floating point and floors each part. For 3725 seconds: hours 1, minutes
            // floor(125/60) = 2, seconds 3725 - 3600 - 120 = 5, giving 01:02:05. D2 is a minimum
            // width, so 360000 seconds prints as 100:00:00.
            double fpSecnum = secnum;
            int hours = (int)Math.Floor(fpSecnum / 3600);
            int minutes = (int)Math.Floor((fpSecnum - (hours * 3600)) / 60);
            int seconds = (int)(fpSecnum - (hours * 3600) - (minutes * 60));
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
        }

        private void SaveIndividualModel(string path)
        {
            try
            {
                // Exports the model currently selected in the global cache; with no selection
                // nothing is written.
                ModelLib.GenericModel.Model _curModel = Globals.GlobalModelCache.getSelectedModel();
                if (_curModel != null)
                {
                    string _ispm = string.Empty;
                    string _filePath = string.Empty;
                    SollazaLogger.WriteLine("BACKUP: Saving model");

                    ModelUtils.ImgFileContents _imgFile = new ModelUtils.ImgFileContents();
                    // The image is read from internal storage and embedded only when the model's
                    // Image equals its Id; otherwise the image data in _imgFile stays unset.
                    if (_curModel.Image.Equals(_curModel.Id))
                    {
                        string imagePath = Utils.GetInternalImagePath(_curModel.Id);
                        _imgFile.Data = File.ReadAllBytes(imagePath);
                    }

                    // Builds the ISPM text from the model, the image and the generator feature.
                    // The file name is the model's cleaned export name plus .ispm inside the given
                    // folder.
                    _ispm = ModelUtils.ToISPM(_curModel, _imgFile, Globals.Features.Generator);
                    string _filename = ModelUtils.GetCleanExportFilename(_curModel);
                    _filePath = System.IO.Path.Combine(path, _filename + ".ispm");

                    // StreamWriter on a path creates or overwrites the file; exceptions from any
                    // step are caught below, and the export is then skipped without notice.
                    System.IO.StreamWriter objWrite = new System.IO.StreamWriter(_filePath);
                    objWrite.Write(_ispm);
                    objWrite.Flush();
                    objWrite.Close();
                }
            }
            catch (Exception e)
            {
            }
        }
        private void OnTestButton1Clicked2(object sender, EventArgs args)
        {
            // Round-trips a freshly initialized BnfConfig through JSON and logs whether
            // serializing the deserialized copy yields the identical string.
            BnfConfig config = new BnfConfig();
            config.InitStuff();

            string oldResult = JsonConvert.SerializeObject(config);
            SollazaLogger.WriteLine("BNF Config");
            SollazaLogger.WriteLine(oldResult);

            BnfConfig newConfig = JsonConvert.DeserializeObject<BnfConfig>(oldResult);
            string newResult = JsonConvert.SerializeObject(newConfig);

            if (oldResult.Equals(newResult))
            {
                SollazaLogger.WriteLine("They are the same");
            }

            DateTime before = DateTime.Now;

            // Opens the bundled BNF_ISPMS.zip asset read-only; the using block disposes the
            // archive when done.
            using (var archive = new System.IO.Compression.ZipArchive(Android.App.Application.Context.Assets.Open("BNF_ISPMS.zip"), System.IO.Compression.ZipArchiveMode.Read))
            {
                SollazaLogger.WriteLine("Archive contents:");
                foreach (var entry in archive.Entries)
                {
                    // Logs each entry as a JSON-style object line holding its name and full path.
                    SollazaLogger.WriteLine("{\"Name\":\"" + entry.Name + "\",\"ISPMPath\":\"" + entry.FullName + "\"},");

                    // Entries keep their folder structure under Globals.BNFDataPath. Missing
                    // parent folders are created first because ExtractToFile does not create them.
                    string destinationPath = Globals.BNFDataPath + Java.IO.File.Separator + entry.FullName;

                    System.IO.FileInfo file = new System.IO.FileInfo(destinationPath);
                    if (!System.IO.Directory.Exists(file.DirectoryName))
                    {
                        System.IO.Directory.CreateDirectory(file.DirectoryName);
                    }

                    // Existing files are left in place; ExtractToFile without an overwrite flag
                    // throws if the target already exists.
                    if (!System.IO.File.Exists(destinationPath))
                    {
                        entry.ExtractToFile(destinationPath);
                    }
                }
            }
            // The elapsed time covers only the archive extraction, since before is taken after the
            // JSON round-trip check.
            TimeSpan _duration = DateTime.Now - before;
            SollazaLogger.WriteLine(string.Format("*** Process took {0} ms", _duration.TotalMilliseconds));
        }
        private void FoobarTest(string firstName, string secondName)
        {
            // Loads two DefaultCp assets one after the other into the same CurModel's _CPConfig
            // and compares their serialized text. The status label is written directly, so this
            // must run on the UI thread.
            CurModel tmpCache = new CurModel(Globals.ixCp);

            string firstJson;
            using (var sr = new System.IO.StreamReader(Activity.Assets.Open(firstName)))
            {
                firstJson = sr.ReadToEnd();
            }

            DefaultCp firstConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<DefaultCp>(firstJson);
            // FromBytes reloads the shared configuration, so firstStr is captured before the
            // second file is loaded into the same object.
            tmpCache._CPConfig.FromBytes(firstConfig.Data);
            string firstStr = tmpCache._CPConfig.Serialize();

            string secondJson;
            using (var sr = new System.IO.StreamReader(Activity.Assets.Open(secondName)))
            {
                secondJson = sr.ReadToEnd();
            }

            DefaultCp secondConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<DefaultCp>(secondJson);
            tmpCache._CPConfig.FromBytes(secondConfig.Data);
            string secondStr = tmpCache._CPConfig.Serialize();

            // Equal serialized strings count as equivalent configurations.
            if (firstStr != secondStr)
            {
                _statusLabel.Text = "Files are different";
                return;
            }

            _statusLabel.Text = "Success";
        }

        private void OnGenDefaultsBtnClicked(object sender, EventArgs args)
        {
            // Asset reading and file writing run on a thread-pool thread so the UI thread stays
            // responsive; status comes back through posted callbacks.
            _statusLabel.Text = "Generating Default CP structures";
            ThreadPool.QueueUserWorkItem(o =>
            {
                GenerateDefaultModels();
            });
        }

        private void GenerateDefaultModels()
        {
            bool _success = false;
            // One CurModel is reused for all four types; each GenerateDefaultModel call reloads
            // its configuration from a different asset.
            CurModel tmpCache = new CurModel(Globals.ixCp);
            // Assigned only inside posted callbacks on the UI thread and read by the final posted
            // callback, which runs after them because callbacks run in posting order. With several
            // failures, the last failure message is the one shown.
            string _failed = null;

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Generating Default Acro Model...";
            }, null);
            _success = GenerateDefaultModel(tmpCache, "defAcro_Expanded.json", ModelType.Acrobatic, "defAcro");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    // On failure the bar is filled to Max and the error becomes the status.
                    // Processing still continues with the next model type, whose start message
                    // then replaces the status.
                    Status = _failed = "Error Occured Generating Default Acro Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Generating Default Heli Model...";
            }, null);
            _success = GenerateDefaultModel(tmpCache, "defHeli_Expanded.json", ModelType.Heli, "defHeli");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Generating Default Heli Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Generating Default Sail Model...";
            }, null);
            _success = GenerateDefaultModel(tmpCache, "defSail_Expanded.json", ModelType.Sail, "defSail");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Generating Default Sail Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Generating Default Multi Model...";
            }, null);
            _success = GenerateDefaultModel(tmpCache, "defMulti_Expanded.json", ModelType.MultiEngine, "defMulti");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Generating Default Multi Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                // Shows the recorded failure if there was one, otherwise the success message.
                Status = _failed ?? "Generating Succeeded";

            }, null);
        }
        bool GenerateDefaultModel(CurModel tmpCache, string defAssetName, ModelType aircraftType, string filename)
        {
            string inFileData = string.Empty;
            bool result = true;
            try
            {
                // Reads the expanded JSON asset, loads it into the shared configuration, and
                // converts it to the compact byte form wrapped in DefaultCp.
                using (var sr = new System.IO.StreamReader(Activity.Assets.Open(defAssetName)))
                {
                    inFileData = sr.ReadToEnd();
                }

                tmpCache._CPConfig.Deserialize(inFileData, false);
                DefaultCp cpStruct = new DefaultCp() { Data = tmpCache._CPConfig.ToBytes() };

                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(cpStruct);

                // Save the Model to the Internal App Cache
                string appPath = Globals.AirWareDataPath;
                // Writes <filename>.json into Globals.AirWareDataPath, replacing any earlier file.
                // Any exception from reading, parsing or writing makes the method return false.
                string filePath = System.IO.Path.Combine(appPath, filename + ".json");
                System.IO.File.WriteAllText(filePath, jsonStr);
            }
            catch (Exception e)
            {
                result = false;
            }
            return result;

        }
        private void OnPullButtonClicked(object sender, EventArgs args)
        {
            // As with the generate button, the pull runs on the thread pool and reports back
            // through posted callbacks.
            _statusLabel.Text = "Pulling the CP structure";
            ThreadPool.QueueUserWorkItem(o =>
            {
                PullDefaultModels();
            });
        }

        private void PullDefaultModels()
        {
            bool _success = false;
            // Same sequence and failure handling as GenerateDefaultModels, but each step fetches
            // its configuration through CurModel.PullDefaultModel instead of reading an asset.
            CurModel tmpCache = new CurModel(Globals.ixCp);
            string _failed = null;

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Pulling Default Acro Model...";
            }, null);
            _success = PullDefaultModel(tmpCache, ModelType.Acrobatic, "defAcro");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Pulling Default Acro Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Pulling Default Heli Model...";
            }, null);
            _success = PullDefaultModel(tmpCache, ModelType.Heli, "defHeli");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Pulling Default Heli Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Pulling Default Sail Model...";
            }, null);
            _success = PullDefaultModel(tmpCache, ModelType.Sail, "defSail");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Pulling Default Sail Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = "Pulling Default Multi Model...";
            }, null);
            _success = PullDefaultModel(tmpCache, ModelType.MultiEngine, "defMulti");
            if (!_success)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = _failed = "Error Occured Pulling Default Multi Model!";
                }, null);
            }

            Application.SynchronizationContext.Post(_ =>
            {
                Status = _failed ?? "Pull Succeeded";

            }, null);
        }
        bool PullDefaultModel(CurModel tmpCache, ModelType aircraftType, string filename)
        {
            // The progress handler is attached only for this pull and removed afterwards. tmpCache
            // is shared across the four pulls, so a handler left attached would update the bar
            // once more per earlier subscription.
            tmpCache.LoadCacheProgress += HandleCPProgress;
            bool result = tmpCache.PullDefaultModel(aircraftType);
            tmpCache.LoadCacheProgress -= HandleCPProgress;

            if (result)
            {
                // On success two files are written: <filename>.json with the compact byte form,
                // and <filename>_Expanded.json with the serialized configuration, matching the
                // asset names GenerateDefaultModel reads.
                DefaultCp cpStruct = new DefaultCp() { Data = tmpCache._CPConfig.ToBytes()};

                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(cpStruct);
                string expandedJsonStr = tmpCache._CPConfig.Serialize();

                // Save the Model to the Internal App Cache
                string appPath = Globals.AirWareDataPath;
                string filePath = System.IO.Path.Combine(appPath, filename + ".json");
                System.IO.File.WriteAllText(filePath, jsonStr);

                filePath = System.IO.Path.Combine(appPath, filename + "_Expanded.json");
                System.IO.File.WriteAllText(filePath, expandedJsonStr);
            }

            return result;
        }

        void PerformCPPullTask()
        {
            bool returnVal = false;
            // Pulls the acrobatic default while timing it. It then compares the serialized result
            // against Globals.DefaultAcro loaded into a new ChanProc and logs any mismatch.
            CurModel pullCache = new CurModel(Globals.ixCp);
            DateTime before = DateTime.Now;
            pullCache.LoadCacheProgress += HandleCPProgress;
            returnVal = pullCache.PullDefaultModel(ModelType.Acrobatic);
            pullCache.LoadCacheProgress -= HandleCPProgress;
            TimeSpan _duration = DateTime.Now - before;

            string newSerializedStr = pullCache._CPConfig.Serialize();

            byte[] seedAcroCP = Globals.DefaultAcro.ToBytes();
            IChanProc defChanProc = ModelLib.ChanProcFactory.NewChanProc(null);
            defChanProc.FromBytes(seedAcroCP);
            string origSerializedStr = defChanProc.Serialize();

            DefaultCp cpStruct = new DefaultCp() { Data = pullCache._CPConfig.ToBytes() };

            string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(cpStruct);


            if (newSerializedStr != origSerializedStr)
            {
                SollazaLogger.WriteLine("Error: strings differ.");
            }

            if (returnVal)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    // Shows both the total elapsed milliseconds and the millisecond component, so
                    // a 1250.5 ms pull shows 1250.5 and 250.
                    Status = string.Format("Pull Succeeded {0} {1}", _duration.TotalMilliseconds, _duration.Milliseconds);
                }, null);
            }
            else
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    _progressBar.Progress = _progressBar.Max;
                    Status = "Pull Failed";
                }, null);
            }
        }


        void HandleCPProgress(object sender, int progress)
        {
            // Progress events arrive on the pulling thread, so each value is posted to the UI
            // thread before the progress bar is touched.
            Application.SynchronizationContext.Post(_ =>
            {
                _progressBar.Progress = progress;
            }, null);
        }

        void UpdateRfModule()
        {
            // When RF is on, the user must confirm in a dialog before the update screen opens;
            // when it is off, the update activity starts directly.
            if (Utils.IsRFEnabled())
            {
                AirWareDialog theDialog = new AirWareDialog(this.Activity);
                theDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
                Android.Views.View view = LayoutInflater.From(this.Activity).Inflate(Resource.Layout.RFOffOnDialog, null);
                theDialog.SetContentView(view);


                // Sizes the dialog window through Utils.SetWindowLayout with 400 and 247.
                Utils.SetWindowLayout(theDialog.Window, 400, 247);


                TextView dialogMessage = theDialog.FindViewById<TextView>(Resource.Id.DialogMessage);
                Button buttonLeft = theDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
                Button buttonRight = theDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

                buttonLeft.Click += (a, b) =>
                {
                    theDialog.Dismiss();
                };
                // Confirmation needs a long press, which turns off the RF deck, clears
                // Globals.IsAutoRFOn, starts the update activity and closes the dialog.
                buttonRight.LongClick += (a, b) =>
                {
                    Utils.TurnOffRfDeck();
                    Globals.IsAutoRFOn = false;
                    this.Activity.StartActivity(typeof(RfModUpdateActivity));
                    theDialog.Dismiss();
                };
                dialogMessage.Text = this.GetString(Resource.String.RfMod_Update_Message);


                // Touches outside the dialog do not dismiss it, but it stays cancelable, for
                // example by the back key.
                theDialog.SetCanceledOnTouchOutside(false);
                theDialog.SetCancelable(true);
                theDialog.Show();
            }
            else
            {
                this.Activity.StartActivity(typeof(RfModUpdateActivity));
            }

        }


        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
    }
}
