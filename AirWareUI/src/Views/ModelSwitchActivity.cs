/*
 * Switches the active model from a grid. A tap on the current model only closes the screen. Any
 * other tap stores the slot, and the switch runs at once or after the RF deck is turned off in a
 * dialog. SwitchModel tears down and saves the outgoing model, then loads the chosen slot on a
 * worker thread under a progress bar. AfterLoadModel runs back on the calling context, reattaches
 * audio events and restarts the tick timer in either case, then either commits and closes or shows
 * a failure message.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Quick model switch, opened by a long press on the dashboard's model name: the models in a
    /// grid with the selected one filled, and a tap on another model selects it the way the
    /// model profile's Select button does, then returns to the dashboard. The RF deck must be off
    /// first; the RF-off dialog asks for it.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ModelSwitchActivity : ModelManipulationActivityBase
    {
        /// <summary>
        /// Slot of the model to switch to; set on tap and read by the background load.
        /// </summary>
        private int _slotNumber;
        /// <summary>
        /// Written by the background load and read by AfterLoadModel after the await.
        /// </summary>
        private bool _isModelLoaded;

        protected override void SetupContentViewForDerivedClass()
        {
            SetContentView(Resource.Layout.ModelSwitchActivity);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;
            MenuItemType = typeof(ModelSwitchMenuItem);
            FindControls();
            SetupEventHandlers();
        }

        protected override void HandleMenuItemClicked(ModelGridMenuItem menuItem)
        {
            // Tapping the model already selected only closes the screen.
            if (menuItem.Id == Globals.GlobalModelCache.getSelectedModel().ModelSlotNumber)
            {
                Finish();
                return;
            }
            _slotNumber = menuItem.Id;
            if (Utils.IsRFEnabled())
            {
                ShowRFOffDialog();
                return;
            }
            SwitchModel();
        }

        private void ShowRFOffDialog()
        {
            var dialog = new AirWareDialog(this);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dialog.SetContentView(LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null));
            Utils.SetWindowLayout(dialog.Window, 367, 200);
            dialog.FindViewById<Button>(Resource.Id.DialogButtonLeft).Click += (o, e) => dialog.Dismiss();
            // A long press is needed, so a stray tap cannot cut the link.
            dialog.FindViewById<Button>(Resource.Id.DialogButtonRight).LongClick += (o, e) =>
            {
                Utils.TurnOffRfDeck();
                Globals.IsAutoRFOn = false;
                dialog.Dismiss();
                SwitchModel();
            };
            // Touching outside does not dismiss it; back or the left button does.
            dialog.SetCanceledOnTouchOutside(false);
            dialog.SetCancelable(true);
            dialog.Show();
        }

        /// <summary>
        /// The outgoing model's events and triggers are torn down and the model saved before the
        /// new one is loaded into a temporary cache; the generic model is replaced only if that
        /// load succeeds.
        /// </summary>
        private async void SwitchModel()
        {
            Model currentModel = Globals.GlobalModelCache.getSelectedModel();
            // Audio events are torn down and their handlers detached first, so the outgoing
            // model's events stop during the switch.
            currentModel.AudioEvent.DeInitializeEvents();
            currentModel.AudioEvent.DetachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);
            // Each global trigger is disposed and nulled, so nothing holds one until the new model
            // sets them up again.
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
            // The tick timer is stopped here and restarted in AfterLoadModel whatever the outcome.
            TickProvider.GetTickProviderSingleton()?.StopTimer();

            // The live cache is copied into the outgoing model before that model is written to its
            // file.
            ModelUtils.CopyCacheToModel(currentModel, Globals.GetGenericModel(), true);
            Utils.HandleUpdateModelFile(this, currentModel);
            if (Globals.Features.AdvancedModelRecoverySupported)
            {
                // The outgoing model is also queued for backup by its id.
                BackupManager.GetInstance().QueueIdToSave(currentModel.Id);
            }

            BusyIndicator.ShowHorizontalBusyIndicator(this, Resources.GetString(Resource.String.Untranslated_56), "Please wait...");
            BusyIndicator.UpdateProgressBar(0);
            // The load runs on a worker thread; after the await, AfterLoadModel continues on the
            // activity's context.
            await Task.Run(LoadModelInBackground);
            AfterLoadModel();
        }

        private void LoadModelInBackground()
        {
            Model model = Globals.GlobalModelCache.getModel(_slotNumber);
            // A fresh cache, so a failed load leaves the generic model untouched.
            CurModel tempCurModel = new CurModel(Globals.ixCp);
            tempCurModel.LoadCacheProgress += CacheProgress;
            ModelUtils.CopyModelToCache(tempCurModel, model);
            // Only a successful load is copied into the generic model, becomes the selected slot
            // and is saved as the preferred slot.
            _isModelLoaded = tempCurModel.LoadModel();
            if (_isModelLoaded)
            {
                ModelUtils.CopyCacheToCache(Globals.GetGenericModel(), tempCurModel);
                tempCurModel.SetModelName(model.Name);
                Globals.GlobalModelCache.selectModel(_slotNumber);
                AppPreferences._appPrefererence.SaveSeletedModelSlotNumber(_slotNumber);
            }
            // Unhooked on both outcomes, so the temporary cache no longer reaches the progress
            // bar.
            tempCurModel.LoadCacheProgress -= CacheProgress;
        }

        private void CacheProgress(object sender, int progress)
        {
            BusyIndicator.UpdateProgressBar(progress);
        }

        /// <summary>
        /// On failure the previous model stays selected and its audio events are attached again.
        /// </summary>
        private void AfterLoadModel()
        {
            // After a failed load this is still the previous model, since selectModel runs only on
            // success.
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            if (_isModelLoaded)
            {
                // Only a loaded model is saved to flash and has both timers reset.
                Globals.ixCp.SaveModelToFlash();
                selectedModel.timerFirstViewModel.ShouldTimerReset = true;
                selectedModel.timerSecondViewModel.ShouldTimerReset = true;
            }
            // Events are reattached to whichever model is now selected, whether or not the load
            // succeeded.
            selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
            selectedModel.AudioEvent.WarningSync = true;
            selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(Globals.ProcessAudioEvent, Globals.ProcessTelemetryWarning);
            BusyIndicator.DismissHorizontalBusyIndicator();
            TickProvider.GetTickProviderSingleton()?.StartTimer();
            LapTimerUtils.ResetLaptimer();

            if (_isModelLoaded)
            {
                VtxUtils.SetVtxParameters(selectedModel.VtxModel);
                Utils.HandleUpdateModelFile(this, selectedModel);
                Globals.CmContainer.Reset();
                TelemetryHandler.GetInstance().Reset();
                Finish();
            }
            else
            {
                // On failure this screen stays open and a message activity is shown over it.
                Intent intent = new Intent(ApplicationContext, typeof(ModelUtilsMessageDialogActivity));
                intent.PutExtra(ModelUtilsMessageDialogActivity.MESSAGE_STRING, Resources.GetText(Resource.String.Model_Loading_Failed_Msg));
                StartActivity(intent);
            }
        }
    }
}
