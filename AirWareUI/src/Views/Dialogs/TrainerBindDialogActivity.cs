/*
 * Concrete trainer bind dialog driving a four-state flow: Initial, Binding, Success and Failure.
 * Every change of DialogState rebuilds the dialog through the base class, which calls
 * GetDialogConfiguration. Building the Binding, Success and Failure configurations also queues the
 * selected model's binding audio alert at index 0, 1 or 3 when that entry exists and is enabled.
 * The result from Globals.CmContainer arrives in a callback that is marshalled to the UI thread. A
 * successful bind also starts a one-shot 6000 ms timer that finishes the activity. Lifecycle
 * methods log with a random instance id.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using Shared;
using System;
using System.Timers;
using IXInterface.Constants;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false, Label = "TrainerBindDialogActivity")]
    public class TrainerBindDialogActivity : TrainerBindDialog
    {
        public enum EDialogState
        {
            /// <summary>
            /// Initial is 0, so a new activity starts in Initial without setting the field.
            /// </summary>
            Initial = 0,
            Binding,
            Success,
            Failure
        };

        private Model _selectedModel;
        private EDialogState _dialogState;

        /// <summary>
        /// 6000 ms delay before the activity closes itself after a successful bind; the Elapsed
        /// handler runs on a timer thread.
        /// </summary>
        private readonly Timer successCloseDelayTimer = new Timer(6000);

        /// <summary>
        /// Set by OnBindResult; the success text reads its frame rate and protocol.
        /// </summary>
        private BindType _bindType;

        /// <summary>
        /// Random.Next excludes the upper bound, so the id is from 1 to 32766; it only tells
        /// instances apart in the log.
        /// </summary>
        private int _ID = new Random().Next(1, 32767);

        protected override bool logActivityCycle => false;

        public EDialogState DialogState
        {
            get => _dialogState;
            set
            {
                // Rebuilds only on a real change, so setting the same state again does not
                // re-queue an audio alert.
                if (_dialogState != value)
                {
                    _dialogState = value;
                    SetupDialogFromConfiguration();
                }
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SollazaLogger.WriteLine($"TrainerBindDialog.OnCreate({_ID})");

            // Must be set before base.OnCreate, because the base builds the dialog there and each
            // configuration reads _selectedModel.Name.
            _selectedModel = GetSelectedModel();

            // Fires once rather than every 6000 ms.
            successCloseDelayTimer.AutoReset = false;
            successCloseDelayTimer.Elapsed += OnSuccessCloseTimer;

            base.OnCreate(savedInstanceState);
        }

        protected override void OnDestroy()
        {
            SollazaLogger.WriteLine($"TrainerBindDialog.OnDestroy({_ID})");

            // Stopping and unhooking prevents a pending timer from finishing an activity that is
            // already destroyed.
            if (successCloseDelayTimer != null)
            {
                successCloseDelayTimer.Stop();
                successCloseDelayTimer.Elapsed -= OnSuccessCloseTimer;
            }
            
            base.OnDestroy();
        }

        private void OnSuccessCloseTimer(object sender, ElapsedEventArgs args)
        {
            SollazaLogger.WriteLine($"TrainerBindDialog.OnSuccessCloseTimer({_ID})");

            Finish();
        }

        protected override void OnResume()
        {
            SollazaLogger.WriteLine($"TrainerBindDialog.OnResume({_ID})");

            base.OnResume();
        }

        protected override void OnPause()
        {
            SollazaLogger.WriteLine($"TrainerBindDialog.OnPause({_ID})");

            base.OnPause();
        }

        private static Model GetSelectedModel() => Globals.GlobalModelCache.getSelectedModel();

        /// <summary>
        /// Builds the configuration for the current state; the audio alerts queued here are side
        /// effects of each rebuild.
        /// </summary>
        protected override TrainerBindDialogConfiguration GetDialogConfiguration()
        {
            Model curModel = Globals.GlobalModelCache.getSelectedModel();
            
            switch (DialogState)
            {
                case EDialogState.Initial:
                    return GetBindInitialDialogConfiguration();

                case EDialogState.Binding:
                    if (curModel.AudioEvent.BindingAlerts.Count > 0 && curModel.AudioEvent.BindingAlerts[0].IsEnable)
                        AudioEventHandler.QueueInAudioEvent(curModel.AudioEvent.BindingAlerts[0].ReportData);
                    return GetBindingDialogConfiguration();

                case EDialogState.Success:
                    return GetBindSuccessDialogConfiguration();

                // Any value outside the named states is shown as a failure.
                case EDialogState.Failure:
                default:
                    // Index 3 needs at least four entries.
                    if (curModel.AudioEvent.BindingAlerts.Count > 3 && curModel.AudioEvent.BindingAlerts[3].IsEnable)
                        AudioEventHandler.QueueInAudioEvent(curModel.AudioEvent.BindingAlerts[3].ReportData);
                    return GetBindFailureDialogConfiguration();
            }
        }

        public TrainerBindDialogConfiguration GetBindInitialDialogConfiguration()
        {
            var config = new TrainerBindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.Untranslated_65),
                SubtitleText = _selectedModel.Name,
                MessageText = Resources.GetString(Resource.String.Untranslated_64) ?? "",
                RightButtonText = Resources.GetString(Resource.String.Bind)
            };
            return config;
        }

        private TrainerBindDialogConfiguration GetBindingDialogConfiguration()
        {
            var config = new TrainerBindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.Untranslated_65),
                SubtitleText = _selectedModel.Name,
                MessageText = Resources.GetString(Resource.String.AirWare_30312_75420), 
                RightButtonText = Resources.GetString(Resource.String.Bind)
            };
            return config;
        }

        private TrainerBindDialogConfiguration GetBindSuccessDialogConfiguration()
        {
            // Message is the success string, a newline, then protocol text and frame rate text
            // separated by a space; the base click handler detects success by the first part.
            var successText = Resources.GetString(Resource.String.AirWare_33756_108792) + "\n" + BindProtocolText + " " + BindFrameRateText;
            // The same text is also kept globally in Globals.BindMsg.
            Globals.BindMsg = successText;
            var model = Globals.GlobalModelCache.getSelectedModel();
            
            if (model.AudioEvent.BindingAlerts.Count > 1 && model.AudioEvent.BindingAlerts[1].IsEnable)
                AudioEventHandler.QueueInAudioEvent(model.AudioEvent.BindingAlerts[1].ReportData);

            var config = new TrainerBindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.Untranslated_65),
                SubtitleText = _selectedModel.Name,
                MessageText = successText,
                RightButtonText = Resources.GetString(Resource.String.AirWare_14705_9900)
            };
            return config;
        }

        /// <summary>
        /// Called by the base long-press handler after the state is set to Binding.
        /// </summary>
        public void StartBinding()
        {
            Action<BindState> bindResultHandler = bindResult =>
            {
                // The handler may be called on a non-UI thread, so the result is passed to the UI
                // thread before views change.
                RunOnUiThread(() => OnBindResult(bindResult));
            };

            Globals.CmContainer.StartTrainerBinding(bindResultHandler);
        }

        private void OnBindResult(BindState bindResult)
        {
            // The bind type is read before the state changes, since the Success rebuild uses it.
            _bindType = Globals.CmContainer.GetTrainerBindType();
            SollazaLogger.WriteLine($"TrainerBindDialog({_ID}): OnBindResult - _bindType ({_bindType.FrameRate}, {_bindType.Protocol}), bindResult ({bindResult})");

            var success = bindResult == BindState.BindingSuccess;

            if (success)
            {
                SollazaLogger.WriteLine($"TrainerBindDialog({_ID}): Starting Close Timer");
                successCloseDelayTimer.Start();
            }

            // Any result other than BindingSuccess is treated as failure.
            DialogState = success
                ? EDialogState.Success
                : EDialogState.Failure;
        }

        /// <summary>
        /// Fr45Hz selects the first string; every other frame rate selects the second.
        /// </summary>
        public string BindFrameRateText => _bindType.FrameRate == BindFrameRate.Fr45Hz
            ? Resources.GetString(Resource.String.AirWare_14869_10220) // DSMX
            : Resources.GetString(Resource.String.AirWare_14868_10218); // DSM2

        /// <summary>
        /// DSM2xx selects the first string; every other protocol selects the second.
        /// </summary>
        public string BindProtocolText => _bindType.Protocol == BindProtocol.DSM2xx
            ? Resources.GetString(Resource.String.AirWare_19512_23239) // 2048 bit
            : Resources.GetString(Resource.String.AirWare_19510_23229); // 1024 bit

        /// <summary>
        /// Uses the same right button text as success, so the base click handler handles both
        /// outcomes and tells them apart by the message.
        /// </summary>
        private TrainerBindDialogConfiguration GetBindFailureDialogConfiguration()
        {
            var config = new TrainerBindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.Untranslated_65),
                SubtitleText = _selectedModel.Name,
                MessageText = Resources.GetString(Resource.String.AirWare_30323_75585), // "BINDING FAILED"
                RightButtonText = Resources.GetString(Resource.String.AirWare_14705_9900)
            };
            return config;
        }
    }
}
