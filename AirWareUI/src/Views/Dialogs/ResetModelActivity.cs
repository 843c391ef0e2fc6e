/*
 * Resets the selected model to the default for its type. The confirmation dialog's right button
 * shows the progress panel and starts the work. BackgroundOperation runs on a thread pool: it
 * detaches audio events and disposes the shared triggers and timers. It then builds a fresh
 * CurModel from the default bytes for the model type and loads it, reporting progress. If loading
 * succeeds, the result is copied through the generic model into the selected model.
 * AfterBackgroundFinished runs back on the UI thread and always rebuilds the audio events. On
 * success it saves to flash, resets timers and telemetry and notifies the dashboard; on failure it
 * shows a message dialog. _isModelLoaded and modelName carry results from the background step to
 * that final step.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;

using AirWare.UI.Util;


using IXInterface;
using Constants = IXInterface.Constants;
using ModelLib.GenericModel;
using Java.Lang;

using static AirWare.UI.Globals;
using System.Reactive.Disposables;
using ModelLib.Audio_Events;
using Xamarin.Essentials;
using static Xamarin.Essentials.Platform;
using Application = Android.App.Application;
using AirWare.ChannelProcessor;
using IXInterface.SupportStructs;
using Android.Runtime;
using Shared;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ResetModelActivity : ResetModelDialogActivity
    {

        public static readonly string MODEL_SLOT_NUMBER = "MODEL_SLOT_NUMBER";
        public Context appContext;

        int modelSlotNumber;
        private long mLastClickTime;

        private bool _isModelLoaded;
        private string modelName;

        protected override ResetModelDialogConfiguration GetDialogConfiguration()
        {
            // The slot comes from the selected model, not from the intent. A slot of -1 throws
            // while the dialog is being set up.
            modelSlotNumber = Globals.GlobalModelCache.getSelectedModel().ModelSlotNumber;
            if (modelSlotNumber == -1)
            {
                throw new ArgumentException("Invalid model slot number for reset.");
            }

            return new ResetModelDialogConfiguration()
            {
                TitleText = Resources.GetText(Resource.String.Untranslated_44),
                MessageText = Resources.GetText(Resource.String.Untranslated_45),
                LeftButtonConfig = new ResetModelDialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = () => 
                    {
                        // Cancel works only while the progress panel is hidden, so the dialog
                        // cannot be closed in the middle of a reset.
                        if (RelativeProgressBar.Visibility != ViewStates.Visible)
                        {
                            Finish();
                        }
                    }
                },
                RightButtonConfig = new ResetModelDialogConfiguration.ButtonConfig()
                {
                    Text = Resources.GetText(Resource.String.Untranslated_39),
                    Action = () =>
                    {
                        // There are two guards: the double-click window, and the visible progress
                        // panel, which means a reset is already running. Together they keep a
                        // second reset from starting.
                        if ((SystemClock.ElapsedRealtime() - mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }
                        if (RelativeProgressBar.Visibility == ViewStates.Visible) { return; }
                        mLastClickTime = SystemClock.ElapsedRealtime();

                        RelativeProgressBar.Visibility = ViewStates.Visible;
                        PerformBackgroundOp();                        
                    }
                }
            };

            
        }

        /// <summary>
        /// This is raised by LoadModel on the background thread. The text views are updated through
        /// RunOnUiThread; for e = 40 they show "40/100" and "40".
        /// </summary>
        private void ResetModelActivity_LoadCacheProgress(object sender, int e)
        {
            progressBar.Progress = e;
            RunOnUiThread(() =>
            {
                RightProgressBarCalculation.Text = e.ToString() + "/100";
                LeftProgressBarCalculation.Text = e.ToString() ?? "";
            });

        }

        private async void PerformBackgroundOp()
        {
           
            await Task.Run(() => BackgroundOperation());
            AfterBackgroundFinished();
        }

        private void BackgroundOperation()
        {
            
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // The old model's audio events are torn down before the reset; AfterBackgroundFinished
            // builds new ones whatever the outcome.
            selectedModel.AudioEvent.DeInitializeEvents();
            selectedModel.AudioEvent.DetachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

            // Each shared subscription and trigger is disposed and nulled, so no handler from the
            // old model fires while the new one loads.
            FlightModeChangedObservableSubscription?.Dispose();
            FlightModeChangedObservableSubscription = null;

            Timer1StickPercentageTrigger?.Dispose();
            Timer1StickPercentageTrigger = null;

            Timer1SwitchPositionTrigger?.Dispose();
            Timer1SwitchPositionTrigger = null;

            Timer2StickPercentageTrigger?.Dispose();
            Timer2StickPercentageTrigger = null;

            Timer2SwitchPositionTrigger?.Dispose();
            Timer2SwitchPositionTrigger = null;

            Timer1ResetTrigger?.Dispose();
            Timer1ResetTrigger = null;

            Timer2ResetTrigger?.Dispose();
            Timer2ResetTrigger = null;

            TrainerNoSignalTimer?.Stop();

            TickProvider.GetTickProviderSingleton().StopTimer();

            // The type is read before any cache is replaced; it picks the default bytes and name
            // below and is passed to HandleResetModel.
            var modelType = selectedModel.Type;
            LapTimerUtils.ResetLaptimer();
            CurModel newModelCache = new CurModel(Globals.ixCp);
            
            newModelCache.LoadCacheProgress += ResetModelActivity_LoadCacheProgress;
         
            switch (modelType)
            {
                case Constants.ModelType.Acro:
                    modelName = this.Resources.GetText(Resource.String.AirWare_30586_79530); //"Airplane";
                    newModelCache.UpdateCPCache(Globals.DefaultAcro.ToBytes());
                    break;

                case Constants.ModelType.Heli:
                    modelName = this.Resources.GetText(Resource.String.AirWare_22566_29882); //"Model Heli";
                    newModelCache.UpdateCPCache(Globals.DefaultHeli.ToBytes());
                    break;

                case Constants.ModelType.Sail:
                    modelName = this.Resources.GetText(Resource.String.AirWare_30609_79875); //"Sail";
                    newModelCache.UpdateCPCache(Globals.DefaultSail.ToBytes());
                    break;

                case Constants.ModelType.MultiRotor:
                    modelName = this.Resources.GetText(Resource.String.AirWare_31417_90923);  //"Multi Rotor";
                    newModelCache.UpdateCPCache(Globals.DefaultMulti.ToBytes());
                    break;
            }

            // The runtime trims and warnings start empty. The unique ID is tied to the slot, and
            // the model match gets a newly generated value.
            newModelCache._runtimeTrimCache = new ModelLib.Common.RuntimeTrims();
            newModelCache._warningsCache = new STRU_WARNINGS();
            newModelCache.ModelInfoCache.uniqueID = (ulong)modelSlotNumber;
            newModelCache.ModelInfoCache.modelMatch = AirWare.UI.Util.Utils.GetNewModelMatch();

            // A load exception is treated the same as a false return, so the failure path in
            // AfterBackgroundFinished runs either way.
            try
            {
                _isModelLoaded = newModelCache.LoadModel();
            }
            catch (System.Exception)
            {
                _isModelLoaded = false;
            }

            // disconnect event listener
            newModelCache.LoadCacheProgress -= ResetModelActivity_LoadCacheProgress;

            // The steps run in order: handle the reset for the slot, name the new cache, copy it
            // into the generic model, and copy the generic model into the selected model. Only
            // then is the integrated timer managed for the slot.
            if (_isModelLoaded)
            {
                Utils.HandleResetModel(this, modelSlotNumber, modelType, modelName);

                newModelCache.SetModelName(modelName);
                ModelUtils.CopyCacheToCache(Globals.GetGenericModel(), newModelCache);
                ModelUtils.CopyCacheToModel(selectedModel, Globals.GetGenericModel(), true);

                Globals.GlobalModelCache.ManageIntegratedTimer(true, true, modelSlotNumber);

            }
        }

        private void AfterBackgroundFinished()
        {
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // re-initialize audio events and audio event handler
            selectedModel.AudioEvent = new AudioEvents(true);
            // The audio events are recreated here because BackgroundOperation detached them even
            // when loading failed.
            selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
            selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

            if (_isModelLoaded)
            {
                AirWare.UI.Util.VtxUtils.SetVtxParameters(selectedModel.VtxModel);
                Globals.ixCp.SaveModelToFlash();

                // Both timers are flagged to reset on the selected model.
                selectedModel.timerFirstViewModel.ShouldTimerReset = true;
                selectedModel.timerSecondViewModel.ShouldTimerReset = true;

                Utils.HandleUpdateModelFile(this, selectedModel);
                Globals.CmContainer.Reset();

                TelemetryHandler.GetInstance().Reset();

                // send model reset broadcast
                DashboardActivity._dashboardActivity.InvokeEvent();

                // The flag is set after the event is invoked, so handlers of that event still see
                // the previous value.
                DashboardActivity._dashboardActivity.ModelIsReset = true;
            }
            else
            {
                Intent intent = new Intent(this.ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                intent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, this.Resources.GetText(Resource.String.Model_Resetting_Failed_Msg));
                StartActivity(intent);
            }

            // The activity finishes on both paths; on failure the message dialog has already been
            // started.
            Finish();
        }
    }
}
