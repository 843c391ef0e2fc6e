/*
 * Shows a confirmation dialog for deleting the model in the slot passed through the intent, and on
 * confirmation deletes it from the global model cache on a background thread. The busy indicator
 * covers the work, and afterwards both this dialog and the model profile screen are closed. If the
 * deleted model was the selected one, the timer, flight-mode and trainer hooks of the old model
 * are torn down. The model with the lowest SortOrder is then loaded, selected, persisted and
 * written to flash. If that load fails or anything throws, a failure message dialog is started
 * instead.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class DeleteModelActivity : DialogActivity
    {
        /// <summary>
        /// Intent extra key for the slot to delete; the caller must set it, because a missing extra
        /// reads as -1 and GetDialogConfiguration then throws.
        /// </summary>
        public static readonly string MODEL_SLOT_NUMBER = "MODEL_SLOT_NUMBER";

        /// <summary>
        /// Elapsed-realtime timestamp in milliseconds of the last accepted tap on the confirm
        /// button, used to ignore repeated taps.
        /// </summary>
        private long mLastClickTime = 0;

        protected override DialogConfiguration GetDialogConfiguration()
        {
            var modelSlotNumber = Intent.GetIntExtra(MODEL_SLOT_NUMBER, -1);
            if (modelSlotNumber == -1)
            {
                throw new ArgumentException("Invalid model slot number for delete.");
            }

            var config = new DialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_23852_37568), // Delete Model
                MessageText = Resources.GetText(Resource.String.Untranslated_17),
                LeftButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7), // No
                    Action = CloseAction()
                },
                RightButtonConfig = new DialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_18), // Yes
                    Action = () =>
                    {
                        // Debounce: if the waiting time were 1000 ms and a second tap came 400 ms
                        // after the first, 400 < 1000 and the tap is dropped, so deletion starts
                        // once.
                        if (SystemClock.ElapsedRealtime() - mLastClickTime < Utils.GetDoubleClickWaitingTime())
                        {
                            return;
                        }

                        // Record the accepted tap before starting the work so that taps arriving
                        // while it runs are filtered.
                        mLastClickTime = SystemClock.ElapsedRealtime();
                        PerformBackgroundOp(modelSlotNumber);
                    }
                }
            };
            return config;

        }

        /// <summary>
        /// async void, so nothing awaits this method; the await resumes on the UI thread that
        /// started it, which lets AfterBackgroundFinished finish activities and dismiss the busy
        /// indicator.
        /// </summary>
        private async void PerformBackgroundOp(int modelSlotNumber)
        {
            BusyIndicator.showBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82326));

            await Task.Run(() => { BackgroundOperation(modelSlotNumber); });

            AfterBackgroundFinished();
        }

#region BackgroundOperations
        /// <summary>
        /// Runs on a thread-pool thread via Task.Run.
        /// </summary>
        private void BackgroundOperation(int modelSlotNumber)

        {
            Model curModel = Globals.GlobalModelCache.getSelectedModel();
            // Captured before deleting, since the selection check has to compare against the model
            // that was selected before the cache changes.
            bool isSelectedModel = curModel.ModelSlotNumber == modelSlotNumber;

            // Finds the cache entry by slot number rather than by dictionary key.
            KeyValuePair<int, Model> entryToDelete = Globals.GlobalModelCache.getModelCache().FirstOrDefault(m => m.Value.ModelSlotNumber == modelSlotNumber);
            Globals.GlobalModelCache.deleteModel(entryToDelete.Value);

            //if deleted model is currently selected model be sure to select a new model.
            //there must be a model selected at all times.
            if (isSelectedModel)
            {
                try
                {
                    // Each trigger of the old model is disposed and its global reference cleared,
                    // so none of them keeps firing for a model that no longer exists.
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
                    TickProvider.GetTickProviderSingleton().StopTimer();

                    // Picks the remaining model with the smallest SortOrder; if the cache is now
                    // empty, First throws and the catch below shows the failure dialog.
                    Model newSelectedModel = Globals.GlobalModelCache.getModelCache().OrderBy(e => e.Value.SortOrder).First().Value;
                    CurModel newCurModel = new CurModel(Globals.ixCp);
                    ModelUtils.CopyModelToCache(newCurModel, newSelectedModel);
                    // LoadModel is tried a second time before giving up.
                    var loadSucceeded = newCurModel.LoadModel();
                    if (!loadSucceeded)
                    {
                        loadSucceeded = newCurModel.LoadModel();
                    }
                    if (loadSucceeded)
                    {
                        // The loaded data is copied into the app-wide generic model, and the name
                        // is set explicitly from the cache entry.
                        ModelUtils.CopyCacheToCache(Globals.GetGenericModel(), newCurModel);
                        newCurModel.SetModelName(newSelectedModel.Name);

                        LapTimerUtils.ResetLaptimer();

                        // Selection is updated both in memory and in app preferences, so the new
                        // model is also the selected one after a restart.
                        Globals.GlobalModelCache.selectModel(newSelectedModel.ModelSlotNumber);
                        AppPreferences._appPrefererence.SaveSeletedModelSlotNumber(newSelectedModel.ModelSlotNumber);
                        // Both timers of the new model are flagged to reset rather than carry over
                        // the deleted model's times.
                        newSelectedModel.timerFirstViewModel.ShouldTimerReset = true;
                        newSelectedModel.timerSecondViewModel.ShouldTimerReset = true;

                        // Audio events are rebuilt against the current interface and event source
                        // and re-attached to the global audio and telemetry-warning handlers.
                        newSelectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                        newSelectedModel.AudioEvent.WarningSync = true;
                        newSelectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);

                        VtxUtils.SetVtxParameters(newSelectedModel.VtxModel);
                        Globals.CurrentModelIndex = newSelectedModel.ModelSlotNumber;
                        Globals.CmContainer.Reset();
                        AirWare.UI.Util.TelemetryHandler.GetInstance().Reset();

                        // Flash is written only after every in-memory update above has succeeded.
                        Globals.ixCp.SaveModelToFlash();
                    }
                    else
                    {
                        // Load failed twice; the user is told deletion failed through a separate
                        // message dialog activity.
                        var intent = new Android.Content.Intent(ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                        intent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, Resources.GetText(Resource.String.Model_Deleting_Failed_Msg));
                        StartActivity(intent);
                    }
                }
                catch (Exception ex)
                {
                    string s = ex.Message;
                    Shared.SollazaLogger.WriteLine(ex);
                    var intent = new Android.Content.Intent(ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                    intent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, Resources.GetText(Resource.String.Model_Deleting_Failed_Msg));
                    StartActivity(intent);
                }
            }

        }

        /// <summary>
        /// Runs on the UI thread after the background work, whether or not loading the new model
        /// succeeded.
        /// </summary>
        private void AfterBackgroundFinished()
        {
            Finish();

            // Also closes the model profile screen through its static instance, so the user does
            // not return to a profile of the deleted model.
            ModelProfileActivity._modelProfileActivity.Finish();
            BusyIndicator.DismissBusyIndicator();
        }
#endregion
    }
}
