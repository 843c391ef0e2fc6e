/*
 * Builds a confirmation dialog for adding a new model of the type picked on the previous screen,
 * and on confirmation swaps the running model for a newly created one. The right button debounces
 * the tap, refuses at 250 stored models, and otherwise detaches the current model's audio events
 * and disposes its timer triggers. It then saves that model, creates the new one, loads it on a
 * background thread and finishes on the UI thread. slotNumber, modelName, modelType and
 * _isModelLoaded carry state between these steps, so they must run in that order. The flow ends on
 * ModelSelectActivity after success, or on an error dialog after a failed load.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using IXInterface;
using Constants = IXInterface.Constants;
using ModelLib.GenericModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Label= "AddNewModelActivity", Exported = false)]
    public class AddNewModelActivity : DialogActivity
    {
        private DialogConfiguration _model;
        /// <summary>
        /// Slot returned by createModel. It is set before LoadNewModel starts and is read by the
        /// background load.
        /// </summary>
        private int slotNumber;
        private int _modelType;
        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted right-button tap. Starting at 0 lets
        /// the first tap through the debounce check.
        /// </summary>
        private long mLastClickTime = 0;
        /// <summary>
        /// Name and type handed to createModel. RequestedModel fills them, and they stay at the
        /// airplane values unless the extra picks another type.
        /// </summary>
        protected string modelName;
        protected Constants.ModelType modelType;
        protected bool _isModelSaved;
        /// <summary>
        /// Written by LoadNewModelInBackground on a worker thread and read after the await in
        /// AfterLoadNewModelBackgroundFinished.
        /// </summary>
        protected bool _isModelLoaded;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // This is read before base.OnCreate so _modelType is already set if the base class
            // builds the dialog during creation. A missing extra gives Convert.ToInt32(null) = 0,
            // which means airplane; non-numeric text throws.
            _modelType = Convert.ToInt32(Intent.GetStringExtra("ModelType"));
            base.OnCreate(savedInstanceState);
        }

        protected override DialogConfiguration GetDialogConfiguration()
        {
            var model = RequestedModel(_modelType);
            return model;
        }

        /// <summary>
        /// Picks the message text, name and type for the requested type, then builds the dialog.
        /// The left button just closes it, and the right button runs the whole replace-model flow.
        /// </summary>
        private DialogConfiguration RequestedModel(int _modelType)
        {
            string selectedModelType = Resources.GetText(Resource.String.AirWare_23826_37275);   //Airplane
            modelName = Resources.GetText(Resource.String.AirWare_30586_79530);     //Airplane
            modelType = Constants.ModelType.Airplane;

            // The value is the position in SelectModelTypeActivity's grid (airplane, helicopter,
            // sailplane, multirotor); any value other than 1, 2 or 3 and above keeps the airplane.
            if (_modelType == 1)
            {
                selectedModelType = Resources.GetText(Resource.String.AirWare_34681_34685);  //Heli
                modelName = Resources.GetText(Resource.String.AirWare_22566_29882);    //Heli
                modelType = Constants.ModelType.Heli;
            }
            else if (_modelType == 2)
            {
                selectedModelType = Resources.GetText(Resource.String.AirWare_54578_63985);  //Glider
                modelName = Resources.GetText(Resource.String.AirWare_30609_79875);    //Glider
                modelType = Constants.ModelType.Glider;
            }
            else if (_modelType >= 3)
            {
                selectedModelType = Resources.GetText(Resource.String.AirWare_32145_52478);  //Multi
                modelName = Resources.GetText(Resource.String.AirWare_31417_90923);    //Multi
                modelType = Constants.ModelType.Multi;
            }

            _model = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_23851_37553),
                MessageText = selectedModelType,
                LeftButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction()
                },
                RightButtonConfig = new DialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_20),
                    Action = () =>  
                    {
                        // Ignores a tap that comes sooner than the double-click wait after the
                        // last accepted one. For example, with a 500 ms wait, taps at 9000 and
                        // 9300 ms elapsed run only the first.
                        if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }
                        // The stamp is taken before any work, so a second tap during the save is
                        // also dropped.
                        mLastClickTime = SystemClock.ElapsedRealtime();

                        //Check if max limit is reached
                        if (Globals.GlobalModelCache.getAllModels().ToList().Count >= 250)
                        {
                            // At the limit nothing is created: the activity closes and
                            // ModelSelectActivity is brought forward with ClearTop.
                            Android.Widget.Toast.MakeText(this, GetString(Resource.String.Max_alert_message), Android.Widget.ToastLength.Short).Show();
                            Finish();
                            Globals.IsFromModelUtilityActions = true;
                            Intent mIntent = new Intent(this.ApplicationContext, typeof(ModelSelectActivity));
                            mIntent.AddFlags(ActivityFlags.ClearTop);
                            StartActivity(mIntent);
                        }
                        else
                        {
                            //Deinitialize Audio Events
                            ModelLib.Audio_Events.AudioEvents audioEvent = Globals.GlobalModelCache.getSelectedModel().AudioEvent;
                            // The outgoing model stops raising audio and telemetry warnings. Both
                            // branches of AfterLoadNewModelBackgroundFinished attach the handlers
                            // again.
                            audioEvent.DeInitializeEvents();
                            audioEvent.DetachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

                            //Clear any Flight Mode event handlers, subscriptions, and DataTriggers that OnCreate() will recreate as needed
                            Globals.FlightModeChangedObservableSubscription?.Dispose();
                            // Clearing each global after Dispose lets later ?. calls skip it
                            // instead of reaching a disposed object.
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

                            //Trainer Timer (No Signal) also needs to be updated with callback logic specific to the current model's port 1 settings
                            Globals.TrainerNoSignalTimer?.Stop();

                            //Ensure the tick provider isn't in weird state mid-reset when we go to a new activity.
                            TickProvider.GetTickProviderSingleton().StopTimer();

                            SaveCurrentModel();
                        }

                    }
                }
            };

            return _model;
        }

        /// <summary>
        /// Shows the busy indicator, then runs the save and create step directly on the calling
        /// thread. Only the later load is moved off the UI thread.
        /// </summary>
        private async void SaveCurrentModel()
        {
            BusyIndicator.ShowHorizontalBusyIndicator(
                this,
                Resources.GetString(Resource.String.Saving_Current_Model)
                , "Please wait...");
            AfterSaveCurrentModelBackgroundFinished();
        }

        /// <summary>
        /// Forwards CurModel load progress to the busy bar. It is attached only while
        /// LoadNewModelInBackground runs.
        /// </summary>
        private void CreateAcroModelActivity_CacheProgress(object sender, int e)
        {
            BusyIndicator.UpdateProgressBar(e);
        }

        private void AfterSaveCurrentModelBackgroundFinished()
        {
            Model curModel = Globals.GlobalModelCache.getSelectedModel();

            // Copies the live cache into the still-selected model and writes its file, so its
            // edits are kept before the new model is created.
            ModelUtils.CopyCacheToModel(curModel, Globals.GetGenericModel(), true);

            Utils.HandleUpdateModelFile(this, curModel);

            if (Globals.Features.AdvancedModelRecoverySupported)
            {
                BackupManager.GetInstance().QueueIdToSave(curModel.Id);
            }

            // The returned slot is kept for the background load.
            slotNumber = Globals.GlobalModelCache.createModel(modelName, modelType, -1);
            LoadNewModel();
        }

        private async void LoadNewModel()
        {
            BusyIndicator.UpdateMessage(Android.App.Application.Context.Resources.GetString(Resource.String.Untranslated_56));
            BusyIndicator.UpdateProgressBar(0);
            // The await resumes on the UI synchronization context, so the follow-up step can touch
            // views and finish the activity.
            await Task.Run(() => LoadNewModelInBackground());

            AfterLoadNewModelBackgroundFinished();
        }

        private void LoadNewModelInBackground()
        {
            var generic = Globals.GlobalModelCache.getModel(slotNumber);
            // A fresh CurModel is filled from the stored model and loaded. Only a successful load
            // is copied into the global cache and selected.
            CurModel cur = new CurModel(Globals.ixCp);

            cur.LoadCacheProgress += CreateAcroModelActivity_CacheProgress;

            ModelUtils.CopyModelToCache(cur, generic);
            _isModelLoaded = cur.LoadModel();

            if (_isModelLoaded)
            {
                ModelUtils.CopyCacheToCache(Globals.GetGenericModel(), cur);

                cur.SetModelName(generic.Name);
                // Selecting the slot makes later getSelectedModel calls, such as in the success
                // branch, return the new model. The slot is also saved as a preference.
                Globals.GlobalModelCache.selectModel(slotNumber);

                AppPreferences._appPrefererence.SaveSeletedModelSlotNumber(slotNumber);
            }

            // The handler is removed whether or not the load succeeded, so CurModel keeps no
            // reference to this activity.
            cur.LoadCacheProgress -= CreateAcroModelActivity_CacheProgress;
        }

        private void AfterLoadNewModelBackgroundFinished()
        {
            if (_isModelLoaded)
            {
                Globals.ixCp.SaveModelToFlash();

                var selectedModel = Globals.GlobalModelCache.getSelectedModel();

                // The timers of the newly selected model are flagged to reset.
                selectedModel.timerFirstViewModel.ShouldTimerReset = true;
                selectedModel.timerSecondViewModel.ShouldTimerReset = true;

                // This reverses the detach done before the save, now on the new model.
                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

                VtxUtils.SetVtxParameters(selectedModel.VtxModel);

                Utils.HandleUpdateModelFile(this, selectedModel);

                // Shared containers and telemetry are reset so nothing from the previous model
                // carries over.
                Globals.CmContainer.Reset();
                TelemetryHandler.GetInstance().Reset();

                Finish();
                Globals.IsFromModelUtilityActions = true;
                Intent mIntent = new Intent(this.ApplicationContext, typeof(ModelSelectActivity));
                mIntent.AddFlags(ActivityFlags.ClearTop);
                StartActivity(mIntent);
                BusyIndicator.DismissHorizontalBusyIndicator();
            }
            else
            {
                // selectModel ran only on success. Here audio events are attached again to
                // whatever the cache still reports as selected, and an error dialog returns to
                // model select.
                var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

                BusyIndicator.DismissHorizontalBusyIndicator();

                Intent mIntent = new Intent(this.ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                mIntent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, Resources.GetText(Resource.String.Model_AddNew_Failed_Msg));
                mIntent.PutExtra(ModelUtilsMessageDialogActivity.RETURN_TO_MODEL_SELECT, true);
                StartActivity(mIntent);
            }
        }

    }
}
