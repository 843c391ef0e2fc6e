/*
 * Shows and edits the profile of one model, chosen by the slot number passed in the starting
 * intent, and lets the user make that model the active one. The model is fetched from the global
 * model cache on create and again on every resume, so changes made by the screens launched from
 * the menu appear when this screen returns. Spinner and switch handlers write straight into the
 * cached model and raise a dirty flag, and pausing writes the model file while that flag is set.
 * Selecting the model first tears down the current model's events and triggers and saves it. It
 * then loads the new slot on a background task and, once that finishes, rewires events and
 * refreshes the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Bluetooth;
using Android.Graphics;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Newtonsoft.Json;
using Debug = System.Diagnostics.Debug;
using StringBuilder = System.Text.StringBuilder;
using Obderex.Toolbox.StorageInterfaces;
using System.Reactive.Joins;
using AndroidX.ConstraintLayout.Widget;
using System.ComponentModel;
using ModelLib;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Landscape)]
    public class ModelProfileActivity : TimerContentActivity
    {
        /// <summary>
        /// Intent extra key that carries the slot number of the model to show; OnCreate uses slot 0
        /// when the extra is absent.
        /// </summary>
        public static string NEWLY_SELECTED_MODEL_ID = "NEWLY_SELECTED_MODEL_ID";
        /// <summary>
        /// Cleared by UpdateBrightnessProgress; nothing else in this class reads or sets it.
        /// </summary>
        public static bool _IsTimerComplete = false;
        /// <summary>
        /// Points at the most recently created instance; assigned in OnCreate after the layout is
        /// set.
        /// </summary>
        public static ModelProfileActivity _modelProfileActivity;

        /// <summary>
        /// Slot of the model this screen shows; GetModel filters the cache by it and model
        /// selection loads this slot.
        /// </summary>
        public int ModelSlotNumber { get; set; }

        private HeaderBarControl _headerBar;
        private RelativeLayout _activeLayout;
        private Button _selectModelButton;
        private EditTextWithIcon _modelName;
        private TextView _modelTimer;
        private ImageView _modelImageView;
        private Model _model;
        /// <summary>
        /// Raised by every edit of the cached model; OnPause writes the model file while it is
        /// true.
        /// </summary>
        private bool _modelIsDirty;
        private AirWareSpinner _monitorChannelCount;
        private AirWareSpinner _category;
        private AirWareSpinner _subcategory;
        private AndroidX.ConstraintLayout.Widget.ConstraintLayout _subcategoryLayout;
        private Switch _favoritesSwitch;
        private AndroidX.ConstraintLayout.Widget.ConstraintLayout _favoritesLayout;
        private Switch _myListSwitch;
        private AndroidX.ConstraintLayout.Widget.ConstraintLayout _myListLayout;
        private	TextView _monitorChannelCountTxt;
        /// <summary>
        /// Loaded once in OnCreate; supplies the subcategory lists and the favorites set, and is
        /// written back only when favorites change.
        /// </summary>
        protected CategoryConfiguration _categoryConfiguration;
        /// <summary>
        /// Raised while UpdateUI sets spinner values in code, so the selection handlers ignore
        /// those changes and do not mark the model dirty.
        /// </summary>
        private bool _updateInProgress;

        private Button HeaderBarBack;
        /// <summary>
        /// Checked in OnPause to start a background rename.
        /// </summary>
        private bool _isModelRenamed;
        private bool _isSelected;
        /// <summary>
        /// Selection state captured at the end of each resume; FinishIfModelDeleted compares it
        /// with the current state.
        /// </summary>
        private bool _oldIsSelected;
        /// <summary>
        /// Request code that ties the storage permission result back to the export flow.
        /// </summary>
        private const int RequestExportPermissionsId = 1;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            if (!Globals.IsSplashStarted)
            {
                return; //If the app is not launched Manually, Return here to avoid the dependecies which is resolved from the Splashscreen Launch.
            }
            
            SetContentView(Resource.Layout.ModelProfileActivity);
            
            // Must run before InitializeSpinners, whose subcategory setup reads this
            // configuration.
            GetCategoryConfiguration();
            
            _modelProfileActivity = this;
            int _modelSlotId = Intent.GetIntExtra(ModelProfileActivity.NEWLY_SELECTED_MODEL_ID, 0);
            // Set before GetModel, which filters the cache by this slot and returns null when no
            // model has it.
            ModelSlotNumber = _modelSlotId;
            _model = GetModel();

            _modelIsDirty = false;

            // FindControls must come before the spinner and handler setup, which use the views it
            // looks up.
            FindControls();

            InitializeSpinners();
            SetupEventHandlers();

            InitializeIsSelected();
        }
        
        private void GetCategoryConfiguration()
        {
            // Reads the single stored configuration whose Id equals the TAG constant.
            _categoryConfiguration = Globals.Storage.GetEntity<CategoryConfiguration>(c => c.Id == CategoryConfiguration.TAG);
        }

        private void WriteCategoryConfiguration()
        {
            // Storage errors are swallowed, so a failed write leaves the favorites change only in
            // memory.
            try
            {
                Globals.Storage.AddOrUpdate(_categoryConfiguration);
            }
            catch (Exception)
            {
            }
        }

        private void InitializeIsSelected()
        {
            if (_model != null)
            {
                // True when the globally selected model has this screen's slot.
                _isSelected = Globals.GlobalModelCache.getSelectedModel().ModelSlotNumber == _model.ModelSlotNumber;
            }
            else
            {
                _isSelected = false;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Refetched because screens started from here can reset or delete the model while this
            // one is paused.
            _model = GetModel();
            InitializeModelInforamtion();

            UpdateIfSelected();
            // Finish does not end this method, so the null return below is what stops the
            // remaining steps for a deleted model.
            FinishIfModelDeleted();
            if (_model == null) return;
            TryStartModelTimer();
            // Saved after the delete check so the next resume compares against this resume's
            // state.
            _oldIsSelected = _isSelected;
            // UpdateUI dereferences _model without a null check, so it has to follow the null
            // return.
            UpdateUI(); // Keep this statement at the end
        }

        private void InitializeModelInforamtion()
        {
            if (_model != null)
            {
                // The category is passed along with the image so LoadImage has both.
                AirWare.UI.Util.Utils.LoadImage(this, _modelImageView, _model.Image, _model.Category);
                _modelName.EditText.Text = _model.Name;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            // The rename itself runs on a background task.
            if ((_isModelRenamed))
            {
                _isModelRenamed = false;
                RenameModel();
            }

            // The timer is only started while the model is selected, so it is only stopped in that
            // case.
            if (_isSelected)
            {
                StopModelTimer();
            }
            // Persists the channel, category, subcategory, image and My List changes made while
            // this screen was shown.
            if(_modelIsDirty)
            {
                Utils.HandleUpdateModelFile(this, _model);
            }
        }

        private void FinishIfModelDeleted()
        {
            if (_model == null) //Model was deleted while view was paused
            {
                Finish();
            }
            else
            {
                // Finishes when the model was marked selected at the last resume but no longer is.
                if (_oldIsSelected && !_isSelected) //Model was deleted, user is in profile view
                {
                    Finish();
                }
            }
        }

        public override void MenuItemClicked(int menuItemId)
        {
            base.MenuItemClicked(menuItemId);
            // Each branch starts a separate screen, most of them given this model's slot number.
            if (menuItemId == Resource.Id.ModelProfileResetTimer)
            {
                Intent intent = new Intent(ApplicationContext, typeof(ResetModelTimerActivity));
                intent.PutExtra(ResetModelTimerActivity.MODEL_SLOT_NUMBER, _model.ModelSlotNumber);
                StartActivity(intent);
            }
            else if (menuItemId == Resource.Id.ModelImportAudio)
            {
                Intent intent = new Intent(ApplicationContext, typeof(ImportAudioActivity));
                StartActivity(intent);
            }
            else if (menuItemId == Resource.Id.ModelProfileDuplicate)
            {
                Intent intent = new Intent(ApplicationContext, typeof(DuplicateModelActivity));
                // The duplicate screen receives the whole model serialized to JSON rather than its
                // slot.
                intent.PutExtra(DuplicateModelActivity.MODEL, JsonConvert.SerializeObject(_model));
                StartActivity(intent);
            }
            else if (menuItemId == Resource.Id.ModelProfileReset)
            {
                Intent intent = new Intent(ApplicationContext, typeof(ResetModelActivity));
                intent.PutExtra(ResetModelActivity.MODEL_SLOT_NUMBER, _model.ModelSlotNumber);
                StartActivity(intent);
            }
            else if (menuItemId == Resource.Id.ModelProfileEdit)
            {
            }
            else if (menuItemId == Resource.Id.ModelProfileDelete)
            {
                // Counts only non-template models. Example: three cache entries of which two are
                // templates gives 1, so the only-model screen opens; three real models give 3 and
                // the normal delete screen opens.
                int modelCount = Globals.GlobalModelCache.getModelCache().Count;
                foreach (KeyValuePair<int, Model> pair in Globals.GlobalModelCache.getModelCache())
                {
                    if (pair.Value.IsTemplete)
                    {
                        modelCount--;
                    }
                }
                if (modelCount <= 1)
                {
                    Intent intent = new Intent(ApplicationContext, typeof(DeleteOnlyModelActivity));
                    StartActivity(intent);
                }
                else
                {
                    Intent intent = new Intent(ApplicationContext, typeof(DeleteModelActivity));
                    intent.PutExtra(DeleteModelActivity.MODEL_SLOT_NUMBER, _model.ModelSlotNumber);
                    StartActivity(intent);
                }
            }
            else if (menuItemId == Resource.Id.ModelProfileExport)
            {
                // Export is blocked while RF is on; the dialog's long-press path turns RF off and
                // then continues the export.
                if(Util.Utils.IsRFEnabled())
                {
                    ShowRFOffDialog();
                    return;
                }
                OpenExportDialog();
            }
            else if (menuItemId == Resource.Id.ModelProfileSaveAsTemplate)
            {
                Intent intent = new Intent(ApplicationContext, typeof(ModelProfileSaveAsTemplate));
                intent.PutExtra(ModelProfileSaveAsTemplate.MODEL_SLOT_NUMBER, _model.ModelSlotNumber);
                StartActivity(intent);
            }

            else if (menuItemId == Resource.Id.ModelProfileModelNote)
            {
                Intent intent = new Intent(ApplicationContext, typeof(ModelProfileNoteActivity));
                intent.PutExtra(ModelProfileNoteActivity.MODEL_SLOT_NUMBER, _model.ModelSlotNumber);
                StartActivity(intent);
            }
        }
        
        private void OpenExportDialog()
        {
            // From API level 23 storage permissions are granted at run time; below that they come
            // with the install, so export opens directly.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                string storageWritePermission = "android.permission.WRITE_EXTERNAL_STORAGE";
                string storageReadPermission = "android.permission.READ_EXTERNAL_STORAGE";
                
                if (CheckSelfPermission(storageReadPermission) == Permission.Granted && CheckSelfPermission(storageWritePermission) == Permission.Granted)
                {
                    HandleOpenExportDialog();
                }
                else
                {
                    // Both permissions are requested together; the answer arrives in
                    // OnRequestPermissionsResult under RequestExportPermissionsId.
                    this.RequestPermissions(new string[] { storageWritePermission, storageReadPermission }, RequestExportPermissionsId);
                }
            }
            else
            {
                HandleOpenExportDialog();
            }
        }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            
            if (requestCode == RequestExportPermissionsId)
            {
                // Only the first result, which belongs to the write permission requested first,
                // decides; a denial leaves the screen without opening export.
                if (grantResults != null && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    HandleOpenExportDialog();
                }
            }
        }
        
        private void HandleOpenExportDialog()
        {
            Intent intent = new Intent(ApplicationContext, typeof(ExportSingleModelActivity));
            intent.PutExtra(ExportSingleModelActivity.MODEL_SLOT_NUMBER, _model.ModelSlotNumber);
            StartActivity(intent);
        }

        private Model GetModel()
        {
            // FirstOrDefault yields null when no cached model has this slot, which OnResume treats
            // as a deleted model.
            return Globals.GlobalModelCache.getAllModels().Where(m => m.ModelSlotNumber == ModelSlotNumber).FirstOrDefault();
        }

        private void FindControls()
        {
            _headerBar = FindViewById<HeaderBarControl>(Resource.Id.ModelProfileHeaderBar);
            HeaderBarBack = FindViewById<Button>(Resource.Id.HeaderBarBackButton);

            _activeLayout = FindViewById<RelativeLayout>(Resource.Id.ModelProfileActiveLayout);

            _selectModelButton = FindViewById<Button>(Resource.Id.ModelProfileSelectModelButton);
            // This handler is wired here rather than in SetupEventHandlers.
            _selectModelButton.Click += SelectModel_Click;

            _modelName = FindViewById<EditTextWithIcon>(Resource.Id.ModelName);
            _modelName.EditText.SetMaxLines(1);
            // Limits the name to 20 characters on a single line.
            _modelName.EditText.SetFilters(new IInputFilter[] { new Android.Text.InputFilterLengthFilter(20) });
            _modelTimer = FindViewById<TextView>(Resource.Id.TotalModelTimeValue);
            _modelImageView = FindViewById<ImageView>(Resource.Id.ModelImageView);
            _monitorChannelCount = FindViewById<AirWareSpinner>(Resource.Id.monitorChannelCount);
            _category = FindViewById<AirWareSpinner>(Resource.Id.category);
            _subcategory = FindViewById<AirWareSpinner>(Resource.Id.subcategory);
            _subcategoryLayout = FindViewById<ConstraintLayout>(Resource.Id.layoutSubcategory);
            _favoritesSwitch = FindViewById<Switch>(Resource.Id.favoritesSwitch);
            _favoritesLayout = FindViewById<ConstraintLayout>(Resource.Id.layoutFavorites);
            _myListSwitch = FindViewById<Switch>(Resource.Id.myListSwitch);
            _myListLayout = FindViewById<ConstraintLayout>(Resource.Id.myListSwitchLayout);
            _monitorChannelCountTxt= FindViewById<TextView>(Resource.Id.MonitorChannelCountText);
            if (_model != null)
            {
                _modelName.EditText.Text = _model.Name;
                // Shows integrated time minus sleep time, e.g. 3600 integrated and 600 sleep
                // seconds display as 3000 seconds.
                TimeUtils.SetTimerDisplay(_modelTimer, (_model.IntegratedTimerSeconds - _model.ToatalSleepSeconds));
            }

            // The Done key applies the rename at once, both to the stored model and to the generic
            // model.
            _modelName.EditText.EditorAction += (sender, e) =>
            {
                if (e.ActionId == ImeAction.Done)
                {
                    Util.Utils.HandleRenameModel(this, ModelSlotNumber, _modelName.EditText.Text);
                    Globals.GetGenericModel().SetModelName(_modelName.EditText.Text);
                    // Leaving Handled false lets the editor's default Done behaviour still run.
                    e.Handled = false;
                }
                else
                {
                    e.Handled = false;
                }
            };
        }

        private void InitializeSpinners()
        {
            // Keys are channel-count labels and values are option indices. The channel handler
            // stores the label in the model and UpdateUI maps it back, e.g. "8" becomes index 3.
            ModelChannelCount = new Dictionary<string, int> { { "4", 0 }, { "6", 1 }, { "7", 2 }, { "8", 3 }, { "9", 4 }, { "10", 5 }, { "12", 6 } };
            if (Util.Utils.MaxChannelsDisplayed > 12)
            {
                // The "14" option, index 7, exists only when more than 12 channels can be
                // displayed.
                ModelChannelCount.Add("14", 7);
            }
            _monitorChannelCount.Title = Resources.GetString(Resource.String.AirWare_82797_103806);
            _monitorChannelCount.SetOptions(ModelChannelCount);

            _category.Title = Resources.GetString(Resource.String.AirWare_27485_62430a);
            // The option values are cast straight to ModelType in the category handler; each
            // label is the name the model list's category tab gives that type.
            _category.SetOptions(new Dictionary<string, int>
            {
                 {Resources.GetString(Resource.String.AirWare_3444_10072),(int)ModelType.GlidingFixedWing},
                 {Resources.GetString(Resource.String.AirWare_3445_10073),(int)ModelType.PoweredFixedWing},
                 {Resources.GetString(Resource.String.AirWare_3448_10074),(int)ModelType.Helicopter},
                 {Resources.GetString(Resource.String.AirWare_30460_77640),(int)ModelType.Multirotor}
            });

            // Built for the category the spinner holds now; the category handler and UpdateUI
            // rebuild it later.
            UpdateSubcategorySpinner();
        }

        private void UpdateSubcategorySpinner()
        {
            // The selected option's value is a ModelType number, matched against each configured
            // category's CatId.
            int categoryId = _category.SelectedItem.Value;
            var category = _categoryConfiguration.Categories.FirstOrDefault(c => c.CatId == categoryId);
            // The subcategory row is hidden when the category has no configuration entry or no
            // subcategories.
            if (category != null && category.SubCategories.Count >= 1)
            {
                _subcategoryLayout.Visibility = ViewStates.Visible;
                Dictionary<string, int> options = new Dictionary<string, int>();
                // An "All" option with value -1 is always first; UpdateUI falls back to -1 when
                // the stored subcategory is not among the options.
                options.Add(Resources.GetString(Resource.String.Label_All), -1);
                for (int i = 0; i < category.SubCategories.Count; i++)
                {
                    string name = category.SubCategories[i].Name;
                    int id = category.SubCategories[i].CatId;
                    // Duplicate names keep the first id, since dictionary keys must be unique; two
                    // entries named X with ids 5 and 9 give X → 5.
                    if (!options.ContainsKey(name))
                    {
                        options.Add(name, id);
                    }
                }
                _subcategory.Title = Resources.GetString(Resource.String.Label_SubCategory);
                _subcategory.SetOptions(options);
            }
            else
            {
                _subcategoryLayout.Visibility = ViewStates.Gone;
            }
        }
        bool ByteArrayCompare(byte[] a1, byte[] a2)
        {
            // True when both arrays have the same length and equal elements in the same order.
            return StructuralComparisons.StructuralEqualityComparer.Equals(a1, a2);
        }



        public void SetupEventHandlers()
        {
            _modelName.TextChanged += (sender, args) =>
            {
            };

            _modelImageView.Click += (sender, args) =>
                {

                    // Maps the model's category to the type string passed to the image screen; any
                    // other category leaves it empty.
                    string modelType = string.Empty;
                    if((int)_model.Category == (int)IXInterface.Constants.ModelType.Helicopter)
                    {
                        modelType = "Heli";
                    }else if((int)_model.Category == (int)IXInterface.Constants.ModelType.Airplane)
                    {
                        modelType = "Acro";
                    }else if((int)_model.Category == (int)IXInterface.Constants.ModelType.Glider)
                    {
                        modelType = "Sail";
                    }else if((int)_model.Category == (int)IXInterface.Constants.ModelType.Multi)
                    {
                        modelType = "Multi";
                    }
                    
                    Intent intent = new Intent(this, typeof(ModelImageSelectionActivity));
                    intent.PutExtra(ModelImageSelectionActivity.MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL, ModelSlotNumber);
                    intent.PutExtra(ModelImageSelectionActivity.MoDEL_TYPE, modelType);
                    StartActivity(intent);
                    // Marked dirty as soon as the picker opens, so the next pause writes the model
                    // whether or not an image was chosen.
                    _modelIsDirty = true;
                };

            _monitorChannelCount.ItemSelected += (sender, e) =>
            {
                if (_updateInProgress) return;

                // Stores the option label, not its index, e.g. "10" rather than 5.
                _model.MonitorChannelCount = e.Key;
                _modelIsDirty = true;
            };

            _category.ItemSelected += (sender, e) =>
            {
                if (_updateInProgress) return;

                // Reselecting the current category leaves the subcategory untouched.
                if ((int)_model.Category != e.Value)
                {
                    _model.Category = (ModelType)e.Value;
                    // Reset to 0; on the next UpdateUI, if no subcategory option has value 0, it
                    // becomes -1 and the model is marked dirty again.
                    _model.SubCategory = 0;
                    _modelIsDirty = true;

                    UpdateSubcategorySpinner();
                }
            };

            _subcategory.ItemSelected += (sender, e) => 
            {
                if (_updateInProgress) return;

                if (_model.SubCategory != e.Value)
                {
                    _model.SubCategory = e.Value;
                    _modelIsDirty = true;
                }
            };

            _favoritesSwitch.Click += (sender, args) =>
            {
                if (_updateInProgress) return;

                bool updated = false;
                if (_favoritesSwitch.Checked)
                {
                    // The Contains checks avoid duplicate entries and skip the write when
                    // membership does not change.
                    if (!_categoryConfiguration.Favorites.Contains(_model.Id))
                    {
                        _categoryConfiguration.Favorites.Add(_model.Id);
                        updated = true;
                    }
                }
                else
                {
                    if (_categoryConfiguration.Favorites.Contains(_model.Id))
                    {
                        _categoryConfiguration.Favorites.Remove(_model.Id);
                        updated = true;
                    }
                }

                if (updated)
                {
                    WriteCategoryConfiguration();
                }
            };

            _myListSwitch.Click += (sender, args) =>
            {
                // Stored in the model's setup and written with the model file on pause, unlike
                // favorites, which live in the category configuration.
                _model.MenuModelSetup.MyListSwitch = _myListSwitch.Checked;
                _modelIsDirty = true;
            };
        }

        public void RenameModel()
        {
            // The task is not awaited, so OnPause returns before the rename completes.
            Task.Run(() =>
            {
                RenameAsyncWork();
            });
        }

        private void RenameAsyncWork()
        {
            // Same two calls as the Done key handler in FindControls.
            Util.Utils.HandleRenameModel(this, ModelSlotNumber, _modelName.EditText.Text);
            Globals.GetGenericModel().SetModelName(_modelName.EditText.Text);
        }

        private void SelectModel_Click(object sender, EventArgs e)
        {
            // Both stay disabled until AfterLoadNewModelBackgroundFinished re-enables them in
            // either outcome, so no second switch or back navigation can start mid-load.
            _selectModelButton.Enabled = false;
            HeaderBarBack.Enabled = false;

            Model currentModel = Globals.GlobalModelCache.getSelectedModel();
            // The outgoing model's audio and warning handlers are removed here; the load path
            // reattaches them to whichever model ends up selected.
            currentModel.AudioEvent.DeInitializeEvents();
            currentModel.AudioEvent.DetachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

            // Each subscription is disposed and nulled so the outgoing model's triggers stop
            // firing; the null-conditional calls skip ones that were never created.
            Globals.FlightModeChangedObservableSubscription?.Dispose();
            Globals.FlightModeChangedObservableSubscription = null;
            Globals.Timer1StickPercentageTrigger?.Dispose();
            Globals.Timer1StickPercentageTrigger = null;
            Globals.Timer1SwitchPositionTrigger?.Dispose();
            Globals.Timer1SwitchPositionTrigger = null;
            Globals.Timer2StickPercentageTrigger?.Dispose();
            Globals.Timer2StickPercentageTrigger = null;
            Globals.Timer2SwitchPositionTrigger?.Dispose();
            Globals.Timer2SwitchPositionTrigger = null;
            Globals.Timer1ResetTrigger?.Dispose();
            Globals.Timer1ResetTrigger = null;
            Globals.Timer2ResetTrigger?.Dispose();
            Globals.Timer2ResetTrigger = null;
            Globals.TrainerNoSignalTimer?.Stop();
            TickProvider.GetTickProviderSingleton()?.StopTimer();

            SaveCurrentModel();

        }
        private async void SaveCurrentModel()
        {
            Model curModel = Globals.GlobalModelCache.getSelectedModel();
            // Copies the generic model's working state back into the outgoing model before its
            // file is written.
            ModelUtils.CopyCacheToModel(curModel, Globals.GetGenericModel(), true);
            Util.Utils.HandleUpdateModelFile(this, curModel);

            if (Globals.Features.AdvancedModelRecoverySupported)
            {
                // The backup queue is used only when the feature flag marks advanced recovery as
                // supported.
                BackupManager.GetInstance().QueueIdToSave(curModel.Id);
            }

            // Called without await; LoadNewModel returns to this method at its first await.
            LoadNewModel();
        }
                                                                                            
        private void ModelProfileActivity_CacheProgress(object sender, int e)
        {
            // Receives load progress from the temporary model while the background load runs.
            BusyIndicator.UpdateProgressBar(e);
        }

        private async void LoadNewModel()
        {
            // Shown before the background work and dismissed in both outcomes of
            // AfterLoadNewModelBackgroundFinished.
            BusyIndicator.ShowHorizontalBusyIndicator(this, Resources.GetString(Resource.String.Untranslated_56), "Please wait...");
            BusyIndicator.UpdateProgressBar(0);

            // The load runs off the UI thread; the code after the await resumes on the captured
            // context, so the follow-up step can touch views.
            await Task.Run(() =>
            {
                this.LoadNewModelInBackground();
            });
            
            this.AfterLoadNewModelBackgroundFinished();
        }

        /// <summary>
        /// Written by the background load and read by the follow-up step once the await completes.
        /// </summary>
        private bool _isModelLoaded;
        
        private void LoadNewModelInBackground()
        {
            Model model = Globals.GlobalModelCache.getModel(ModelSlotNumber);
            // A temporary model is loaded first, so a failed load leaves the global generic model
            // unchanged.
            CurModel tempCurModel = new CurModel(Globals.ixCp);
            tempCurModel.LoadCacheProgress += ModelProfileActivity_CacheProgress;
            ModelUtils.CopyModelToCache(tempCurModel, model);
            
            // Only on success is the state copied into the global model, the slot selected and the
            // selection stored in preferences; a failure keeps the previous selection.
            _isModelLoaded = tempCurModel.LoadModel();
            
            if (_isModelLoaded)
            {
                ModelUtils.CopyCacheToCache(Globals.GetGenericModel(), tempCurModel);
                tempCurModel.SetModelName(model.Name);
                Globals.GlobalModelCache.selectModel(ModelSlotNumber);
                AppPreferences._appPrefererence.SaveSeletedModelSlotNumber(ModelSlotNumber);
            }
            // Removing the handler drops the temporary model's reference to this activity's
            // progress method.
            tempCurModel.LoadCacheProgress -= ModelProfileActivity_CacheProgress;
        }

        private void AfterLoadNewModelBackgroundFinished()
        {
            if (_isModelLoaded)
            {
                _isSelected = true;
                Globals.ixCp.SaveModelToFlash();

                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // Flags both timer view models for reset.
                selectedModel.timerFirstViewModel.ShouldTimerReset = true;
                selectedModel.timerSecondViewModel.ShouldTimerReset = true;

                // Reattaches the audio events removed in SelectModel_Click, now to the newly
                // selected model.
                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

                VtxUtils.SetVtxParameters(selectedModel.VtxModel);

                Util.Utils.HandleUpdateModelFile(this, selectedModel);

                // Resets CmContainer and the telemetry handler before the new model's screen state
                // is refreshed.
                Globals.CmContainer.Reset();
                TelemetryHandler.GetInstance().Reset();

                // The menu and layout switch to the selected state first, because
                // TryStartModelTimer only starts the timer when selected.
                UpdateIfSelected();
                _oldIsSelected = _isSelected;
                TryStartModelTimer();

                HeaderBarBack.Enabled = true;
                _selectModelButton.Enabled = true;
                BusyIndicator.DismissHorizontalBusyIndicator();
            }
            else
            {
                // selectModel ran only on success, so this is still the previous model; its
                // handlers are reattached so its audio keeps working.
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                
                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

                HeaderBarBack.Enabled = true;
                _selectModelButton.Enabled = true;
                BusyIndicator.DismissHorizontalBusyIndicator();

                Intent intent = new Intent(ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                intent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, Resources.GetText(Resource.String.Model_Loading_Failed_Msg));
                StartActivity(intent);
            }
            // Runs in both outcomes.
            LapTimerUtils.ResetLaptimer();
        }

        private void UpdateIfSelected()
        {
            UpdateSelectModelButtonVisibility();
            // The name can be edited only for the selected model.
            _modelName.Enabled = _isSelected;
            if (_isSelected)
            {
                _headerBar.SetMenu(Resource.Menu.ModelProfileActive);
                // The active menu is used but its Edit item is hidden.
                _headerBar.SetMenuItemVisibility(Resource.Id.ModelProfileEdit, false);
            }
            else
            {
                _headerBar.SetMenu(Resource.Menu.ModelProfileInactive);
            }
        }

        private void UpdateSelectModelButtonVisibility()
        {
            // The active layout and the channel spinner show only when selected; the select button
            // shows only when not.
            _activeLayout.Visibility = _isSelected ? ViewStates.Visible : ViewStates.Gone;
            _selectModelButton.Visibility = _isSelected ? ViewStates.Gone : ViewStates.Visible;
            _monitorChannelCount.Visibility = _isSelected ? ViewStates.Visible : ViewStates.Gone;
            _monitorChannelCountTxt.Visibility = _isSelected ? ViewStates.Visible : ViewStates.Gone;
        }

        private void TryStartModelTimer()
        {
            if (_isSelected)
            {
                StartModelTimer(_modelTimer);
            }
        }

        public override global::Android.Content.Res.Resources.Theme Theme
        {
            get
            {
                return base.Theme;
            }
        }

        private Dictionary<string, int> ModelChannelCount;

        public void UpdateUI()
        {
            bool channelCountFound = false;
            int channelCount = 6;
            _updateInProgress = true;
            // A null or unknown channel label falls to the default below. Example: a stored "5" is
            // no key, so index 7 ("14") is selected when more than 12 channels are displayed,
            // otherwise index 6 ("12").
            if (_model.MonitorChannelCount != null)
            {
                channelCountFound = ModelChannelCount.TryGetValue(_model.MonitorChannelCount, out channelCount);
            }
            if (channelCountFound)
            {
                _monitorChannelCount.SetSelectedItem(channelCount);
            }
            else
            {
                if(Globals.Features.MaxChannelsDisplayed > 12)
                    _monitorChannelCount.SetSelectedItem(7);
                else
                    _monitorChannelCount.SetSelectedItem(6);
            }

            // Category option values are ModelType numbers, so the cast value selects the matching
            // option.
            _category.SetSelectedItem((int)(_model.Category));
            UpdateSubcategorySpinner();
            if (_subcategory.OptionCount > 0)
            {
                if (_subcategory.ContainsValue(_model.SubCategory))
                {
                    _subcategory.SetSelectedItem(_model.SubCategory);
                }
                else
                {
                    // A stored subcategory that is no longer offered falls back to -1 and is
                    // marked dirty, so the next pause saves it.
                    _model.SubCategory = -1; // all
                    _modelIsDirty = true;
                }
            }
            if (Globals.Features.CustomCategoriesSupported)
            {
                _favoritesLayout.Visibility = ViewStates.Visible;
                // The switch mirrors whether this model's Id is in the stored favorites.
                _favoritesSwitch.Checked = _categoryConfiguration.Favorites.Contains(_model.Id);
            }
            else
            {
                _favoritesLayout.Visibility = ViewStates.Gone;
            }

            // My List switch not supported by all radio families
            if (Globals.Features.MyListSupported)
            {
                _myListSwitch.Checked = _model.MenuModelSetup.MyListSwitch;
                _myListLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                _myListLayout.Visibility = ViewStates.Gone;
            }

            // Cleared last so user changes made after the refresh are handled again.
            _updateInProgress = false;
        }

        public static void UpdateBrightnessProgress()
        {
            // Only clears the static flag.
            _IsTimerComplete = false;
        }

        public void ShowRFOffDialog()
        {
            Dialog CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View v = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);
            CurrentDialog.SetContentView(v);
            // Sizes the dialog window to 367 by 200.
            global::AirWare.UI.Util.Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            Button buttonLeft = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            Button buttonRight = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);
            buttonLeft.Click += (object sender, EventArgs e) =>
            {
                CurrentDialog.Dismiss();
            };
            // Turning RF off needs a long press; the right button has no plain click handler.
            buttonRight.LongClick += (object sender, View.LongClickEventArgs e) => 
            {
                Util.Utils.TurnOffRfDeck();
                Globals.IsAutoRFOn = false;
                CurrentDialog.Dismiss();
                // Re-enters the export path, which goes straight to the storage permission check.
                OpenExportDialog();
            };
            // Outside taps do not close the dialog, but it stays cancelable, so the back key still
            // does.
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }
    }
}
