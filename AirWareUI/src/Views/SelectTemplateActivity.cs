/*
 * Lists saved templates and, when one is tapped, saves the selected model, creates a new model
 * from that template, loads it in the background and selects it. A tap is debounced and refused
 * once 250 models exist; otherwise the outgoing model's audio handlers, global triggers and timers
 * are torn down, and the source slot, destination slot and tapped position are stored in fields.
 * SaveCurrentModel then writes the current model, builds the template model and calls
 * LoadNewModel, which runs the load off the UI thread and finishes in
 * AfterLoadNewModelBackgroundFinished. Success selects the new model and returns to
 * ModelSelectActivity; failure reattaches audio handlers to the old model and shows an error
 * dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Models;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Views.Dialogs;
using ModelLib.GenericModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Shared;

namespace AirWare.UI.Views
{
    [Android.App.Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label = "SelectTemplateActivity")]
    public class SelectTemplateActivity : AirWareActivity
    {
        private HeaderBarControl _headerBarControl;
        private int _modelSlotNumber;


        protected System.Type MenuItemType = typeof(MenuItemWithTitlesAndDrawables);
        public static readonly string MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL = "ModelId";

        private ListView _menuList;
        protected Model _selectedModel;

        /// <summary>
        /// Filled by PopulateTemplateList; SaveCurrentModel indexes it with the tapped row
        /// position, so it relies on the adapter showing entries in this list's order.
        /// </summary>
        List<TemplateDesc> templateDescs;

        /// <summary>
        /// Slot returned by LoadTemplateModel, read later by the background loader to fetch and
        /// select the new model.
        /// </summary>
        int slotNumber;

        IEnumerable<MenuItem> menuItems;
        /// <summary>
        /// Elapsed realtime of the last accepted tap, used to drop repeated taps.
        /// </summary>
        private long mLastClickTime = 0L;

        //Model fields
        protected bool _isModelLoaded;
        /// <summary>
        /// Slot of the model that was selected when the tap came in.
        /// </summary>
        protected int _srcSlot;
        /// <summary>
        /// Destination slot for the template model, taken as the current model count.
        /// </summary>
        protected int _dstSlot;
        protected int _position;
        private TextView _noSavedTemplate;

        /// <summary>
        /// called when activity is created
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.SelectTemplateActivity);
            _modelSlotNumber = Intent.GetIntExtra(MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL, 0);
            FindControls();

            PopulateTemplateList();
        }

        /// <summary>
        /// find and store references to views , ininitilize empty list view
        /// </summary>
        private void FindControls()
        {
            _headerBarControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBar);
            _menuList = FindViewById<ListView>(Resource.Id.templateList);
            menuItems = new List<MenuItem>();
            _menuList.ItemClick += _menuList_ItemClick;
            _noSavedTemplate = FindViewById<TextView>(Resource.Id.list_empty);
            // Hidden at start; once PopulateTemplateList sets it as the list's EmptyView, the list
            // shows it only while the adapter has no items.
            _noSavedTemplate.Visibility = ViewStates.Gone;
        }


        private void _menuList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // If the waiting time were 1000, a tap 400 after the last accepted one returns here
            // without updating mLastClickTime.
            if (SystemClock.ElapsedRealtime() - mLastClickTime < Utils.GetDoubleClickWaitingTime())
                return;
            mLastClickTime = SystemClock.ElapsedRealtime();

            // With 250 or more models a toast is shown and the activity closes without touching
            // the selected model.
            if (Globals.GlobalModelCache.getAllModels().ToList().Count >= 250)
            {
                Toast.MakeText(this, GetString(Resource.String.Max_alert_message), ToastLength.Short).Show();
                Finish();
                return;
            }
            else
            {
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();

                // The outgoing model's audio events and handlers are removed before the load; both
                // result paths attach them again.
                selectedModel.AudioEvent.DeInitializeEvents();
                selectedModel.AudioEvent.DetachAudioProcessorEventHandlers(Globals.ProcessAudioEvent,Globals.ProcessTelemetryWarning);

                #region public static IDisposable's
                // Each global subscription or trigger is disposed and set to null, so the null
                // checks skip any that are already gone.
                if (Globals.FlightModeChangedObservableSubscription != null)
                {
                    Globals.FlightModeChangedObservableSubscription.Dispose();
                    Globals.FlightModeChangedObservableSubscription = null;
                }
                if (Globals.Timer1StickPercentageTrigger != null)
                {
                    Globals.Timer1StickPercentageTrigger.Dispose();
                    Globals.Timer1StickPercentageTrigger = null;
                }
                if (Globals.Timer1SwitchPositionTrigger != null)
                {
                    Globals.Timer1SwitchPositionTrigger.Dispose();
                    Globals.Timer1SwitchPositionTrigger = null;
                }
                if (Globals.Timer2StickPercentageTrigger != null)
                {
                    Globals.Timer2StickPercentageTrigger.Dispose();
                    Globals.Timer2StickPercentageTrigger = null;
                }
                if (Globals.Timer2SwitchPositionTrigger != null)
                {
                    Globals.Timer2SwitchPositionTrigger.Dispose();
                    Globals.Timer2SwitchPositionTrigger = null;
                }
                if (Globals.Timer1ResetTrigger != null)
                {
                    Globals.Timer1ResetTrigger.Dispose();
                    Globals.Timer1ResetTrigger = null;
                }
                if (Globals.Timer2ResetTrigger != null)
                {
                    Globals.Timer2ResetTrigger.Dispose();
                    Globals.Timer2ResetTrigger = null;
                }
                #endregion

                // Neither the trainer timer nor the tick provider timer is restarted in this
                // activity.
                Globals.TrainerNoSignalTimer?.Stop();
                TickProvider.GetTickProviderSingleton().StopTimer();
                _srcSlot = selectedModel.ModelSlotNumber;
                // With 12 models in the cache, 12 is passed on as the destination slot.
                _dstSlot = Globals.GlobalModelCache.getAllModels().Count();
                _position = e.Position;

                // Everything from here up to the start of the background task runs synchronously
                // on the UI thread.
                SaveCurrentModel();
            }
        }

        private void PopulateTemplateList()
        {
            try
            {
                // Any exception while reading the template info or setting the adapter ends in a
                // toast, with no adapter set on the list.
                templateDescs = ModelUseCaseBase.GetTemplateCacheInfo().ToList();
                var adapter = new TemplateAdapter(this, templateDescs);
                _menuList.Adapter = adapter;
                _menuList.EmptyView = _noSavedTemplate;
            }
            catch (Exception)
            {
                Toast.MakeText(this, GetString(Resource.String.Toast_NoFile), ToastLength.Short).Show();
            }
        }

        private void SaveCurrentModel()
        {
            var currentModel = Globals.GlobalModelCache.getSelectedModel();
            // The generic model state is copied into the selected model before its file is
            // updated, so the saved file holds the current settings.
            ModelUtils.CopyCacheToModel(currentModel, Globals.GetGenericModel(), true);
            Utils.HandleUpdateModelFile(this,currentModel );
            if (Globals.Features.AdvancedModelRecoverySupported)
            {
                BackupManager.GetInstance().QueueIdToSave(currentModel.Id);
            }
            // _position comes straight from the tapped row, so templateDescs must still hold that
            // entry.
            var x = templateDescs.ElementAt(_position);
            var atemp = ModelUseCaseBase.GetTemplate(x.Token);
            // The returned slot is where the new model lives; LoadNewModelInBackground reads it
            // from this field.
            slotNumber = Globals.GlobalModelCache.LoadTemplateModel(atemp.Name, _srcSlot, _dstSlot, atemp);
            LoadNewModel();
        }

        /// <summary>
        /// Raised by CurModel while it loads and forwards each value to the progress bar.
        /// </summary>
        private void SelectTemplateActivity_CacheProgress(object sender, int e)
        {
            BusyIndicator.UpdateProgressBar(e);
        }


        /// <summary>
        /// The await resumes on the UI thread, so the continuation can touch views and start
        /// activities.
        /// </summary>
        private async void LoadNewModel()
        {
            BusyIndicator.ShowHorizontalBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82329), "Please wait...");
            // Starts at 0 and is advanced by LoadCacheProgress events during the load.
            BusyIndicator.UpdateProgressBar(0);
            await Task.Run(() => LoadNewModelInBackground());
            AfterLoadNewModelBackgroundFinished();
        }

        private void LoadNewModelInBackground()
        {
            // Runs on a thread-pool thread.
            var currentmodel = Globals.GlobalModelCache.getModel(slotNumber);
            var cm = new CurModel(Globals.ixCp);
            cm.LoadCacheProgress += SelectTemplateActivity_CacheProgress;
            ModelUtils.CopyModelToCache(cm, currentmodel);
            // The result is kept in a field because the UI-thread continuation branches on it.
            _isModelLoaded = cm.LoadModel();
            if (_isModelLoaded)
            {
                // Only on success is the loaded cache copied into the generic model, named,
                // selected and its slot saved; on failure the earlier selection stays.
                ModelUtils.CopyCacheToCache(Globals.GetGenericModel(), cm);

                cm.SetModelName(currentmodel.Name);

                Globals.GlobalModelCache.selectModel(slotNumber);
                AppPreferences._appPrefererence.SaveSeletedModelSlotNumber(slotNumber);
            }
            // Removed after the load so the handler stays attached only for the duration of this
            // one load.
            cm.LoadCacheProgress -= SelectTemplateActivity_CacheProgress;
        }

        private void AfterLoadNewModelBackgroundFinished()
        {
            if (_isModelLoaded)
            {
                // Success path: the new model is written to flash before its timers, audio events
                // and VTX settings are set up.
                Globals.ixCp.SaveModelToFlash();

                var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // Both timers are flagged to reset for the newly selected model.
                selectedModel.timerFirstViewModel.ShouldTimerReset = true;
                selectedModel.timerSecondViewModel.ShouldTimerReset = true;

                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);
                VtxUtils.SetVtxParameters(selectedModel.VtxModel);
                Utils.HandleUpdateModelFile(this, selectedModel);
                if (Globals.Features.AdvancedModelRecoverySupported)
                {
                    BackupManager.GetInstance().QueueIdToSave(selectedModel.Id);
                }
                Globals.CmContainer.Reset();
                TelemetryHandler.GetInstance().Reset();
                // Finish comes before starting ModelSelectActivity with ClearTop, and the flag set
                // next is visible to whatever runs after.
                Finish();
                Globals.IsFromModelUtilityActions = true;
                var i = new Intent(this.ApplicationContext, typeof(ModelSelectActivity));
                i.AddFlags(ActivityFlags.ClearTop);
                this.StartActivity(i);

                // The busy indicator is dismissed only after the next activity has been started.
                BusyIndicator.DismissHorizontalBusyIndicator();
            }
            else
            {
                // Failure path: selectModel never ran, so this is still the old model, and its
                // audio handlers are attached again.
                var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);
                BusyIndicator.DismissHorizontalBusyIndicator();
                Intent intent = new Intent(this.ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                intent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, this.Resources.GetText(Resource.String.Model_AddNew_Failed_Msg));
                this.StartActivity(intent);

            }

            // The lap timer is reset on both outcomes.
            LapTimerUtils.ResetLaptimer();
        }

    }
}
