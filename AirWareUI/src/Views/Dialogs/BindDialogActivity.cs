/*
 * Drives the receiver bind dialog through four states: initial, binding, success and failure. A
 * long press on the right button starts binding, and the bind result arrives through a callback.
 * The first telemetry packet after that adds a received line to the success message. Each state
 * change rebuilds the title, subtitle, message and right button from a BindDialogConfiguration,
 * which may also queue a per-model voice alert. A successful bind starts a six-second close timer.
 * Closing after success with telemetry runs telemetry auto-configuration first when the stored
 * auto-config switch is on.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Audio_Events;
using IXInterface.Constants;
using ModelLib;
using ModelLib.Audio_Events;
using Obderex.Toolbox;
using Shared;
using Shared.StorageModels.Telemetry;
using System.Timers;
using System.ComponentModel;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Label = "BindDialogActivity", ScreenOrientation = ScreenOrientation.Landscape, Exported =false)]
    public class BindDialogActivity : AirWareActivity
    {
        /// <summary>
        /// Looked up after the first SetupDialogFromConfiguration call in OnCreate, so every method
        /// that touches it checks for null.
        /// </summary>
        public Button DialogButtonRight;
        private Button DialogButtonLeft;
        private TextView message;
        private LinearLayout DialogImageBack;
        private Switch _autoConfigSwitch;
        /// <summary>
        /// Initial is 0, so a new activity starts in Initial without an explicit assignment.
        /// </summary>
        public enum BindDialogState { Initial = 0, Binding = 1, Success = 2, Failure = 3 };
        private Dictionary<int, EventHandler> ButtonClickHandlers;
        private Dictionary<int, View.LongClickEventArgs> ButtonLongClickEventHandlers;

        private string _selectedModelName;
        private BindDialogState _dialogState;
        private BindType _bindType;
        private bool Force22MsRateFlag;

        /// <summary>
        /// Set by the first telemetry PropertyChanged event and never cleared, so it gates the
        /// auto-config path in LocalFinish.
        /// </summary>
        private bool _isRecivingTelemetryData;
        /// <summary>
        /// Set together with _isRecivingTelemetryData and cleared once the success view has handled
        /// it. The telemetry alert, appended line and security-serial message therefore run once
        /// per telemetry arrival, not on every refresh.
        /// </summary>
        private bool _isBindingCompleted;
        /// <summary>
        /// True only when this activity itself set TextToSpeechEngine.queuein, so OnPause releases
        /// only a flag it owns.
        /// </summary>
        private bool _isTextToSpeechInQueue;

        //Delayed Close Timer
        Timer _successCloseDelayTimer;
        SystemConfigurationRequest _systemConfigurationRequest;
        private TelemetryAutoConfig _autoConfig;

        /// <summary>
        /// Guards LocalFinish so that a second close request while auto-config is running does not
        /// start another analysis.
        /// </summary>
        bool _isPerformingAutoConfig;

        public BindDialogState DialogState
        {
            get
            {
                return _dialogState;
            }
            set
            {
                // Only a real change rebuilds the views and may queue a voice alert. Assigning the
                // current state again does nothing.
                if (_dialogState != value)
                {
                    _dialogState = value;
                    SetupDialogFromConfiguration();
                }
            }
        }


        protected override int DesiredBkgColor()
        {
            if (Globals.Theme == AppTheme.Dark)
                return Resource.Drawable.dialog_border_gray_dark;
            else
                return Resource.Drawable.dialog_border_gray;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash having started, the activity stays as created, with no layout,
            // handlers or timer.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            var selectedModel = (Globals.GlobalModelCache.getSelectedModel());

            if (selectedModel != null)
            {
                _selectedModelName = selectedModel.Name;
            }
            else
            {
                _selectedModelName = string.Empty;
            }

            // Claims the shared text-to-speech queue flag only if nobody else holds it.
            if (!TextToSpeechEngine.queuein)
            {
                TextToSpeechEngine.queuein = true;
                _isTextToSpeechInQueue = true;
            }

            //Create a timer
            StartCloseDelayTimer();

            //Get System Configuration
            GetSystemConfiguration();

            ButtonClickHandlers = new Dictionary<int, EventHandler>();
            ButtonLongClickEventHandlers = new Dictionary<int, View.LongClickEventArgs>();
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.BindDialogActivity);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // This runs before the buttons are found, so the Initial configuration sets texts but
            // skips the right button.
            SetupDialogFromConfiguration();

            DialogButtonLeft = FindViewById<Button>(Resource.Id.DialogButtonLeft);
            DialogButtonLeft.Click += DialogButtonLeft_Click;

            DialogButtonRight = FindViewById<Button>(Resource.Id.DialogButtonRight);
            DialogButtonRight.HapticFeedbackEnabled = false;
            // Binding starts only from a long press; a short click on the right button handles
            // only the OK text.
            DialogButtonRight.LongClick += DialogButtonRight_LongClick;
            DialogButtonRight.Click += DialogButtonRight_Click;

            DialogImageBack = FindViewById<LinearLayout>(Resource.Id.DialogImageBack);
            DialogImageBack.Click += DialogImageBack_Click;

            _autoConfigSwitch = FindViewById<Switch>(Resource.Id.autoConfigSwitch);
            _autoConfigSwitch.Checked = _systemConfigurationRequest.AutoConfigAfterBind;
            // Each toggle writes the switch value into the configuration record and persists it at
            // once.
            _autoConfigSwitch.CheckedChange += (sender, args) =>
            {
                _systemConfigurationRequest.AutoConfigAfterBind = _autoConfigSwitch.Checked;
                Globals.Storage.AddOrUpdate<SystemConfigurationRequest>(_systemConfigurationRequest);
            };
            
        }

        protected override void OnDestroy()
        {
            KillCloseDelayTimer();
            base.OnDestroy();
        }

        /// <summary>
        /// Prepares a single-shot 6000 ms timer without starting it. Only OnBindResult starts it,
        /// on success. The Elapsed event runs off the UI thread, so its handler marshals to the UI
        /// thread.
        /// </summary>
        private void StartCloseDelayTimer()
        {
            _successCloseDelayTimer = new Timer();
            _successCloseDelayTimer.Interval = 6000;
            _successCloseDelayTimer.AutoReset = false; //single shot
            _successCloseDelayTimer.Elapsed += OnSuccessCloseTimer;

            
        }

        private void KillCloseDelayTimer()
        {
            // Stopping, unhooking and nulling the timer turns a later
            // _successCloseDelayTimer?.Start() into a no-op, so the timer cannot fire after the
            // dialog is closing or destroyed.
            if (_successCloseDelayTimer != null)
            {
                _successCloseDelayTimer.Stop();
                _successCloseDelayTimer.Elapsed -= OnSuccessCloseTimer;
                _successCloseDelayTimer = null;
            }
        }

        public void LocalFinish()
        {
            KillCloseDelayTimer();
            // Auto-config runs only after a successful bind that has received telemetry, with the
            // switch on, and not while a run is already active. In that case the activity stays
            // open until AnalysisComplete finishes it. Every other case finishes immediately.
            if (DialogState == BindDialogState.Success && _isRecivingTelemetryData && _systemConfigurationRequest.AutoConfigAfterBind && !_isPerformingAutoConfig)
            {
                _isPerformingAutoConfig = true; //Started;
                SollazaLogger.WriteLine("Performing Auto-Auto Config.");
                _autoConfig = new TelemetryAutoConfig(this, null);
                _autoConfig.AnalysisComplete += AutoConfig_AnalysisComplete;
            }
            else
            {
                this.Finish();
            }
        }

        private void AutoConfig_AnalysisComplete(object sender, PropertyChangedEventArgs e)
        {
            // Unhooks first so that one analysis result is applied once.
            _autoConfig.AnalysisComplete -= AutoConfig_AnalysisComplete;
            // The sensor list is carried as the event sender; any other sender type yields null
            // here.
            List< TelemetrySensor.SensorType > enabledSensors = sender as List<TelemetrySensor.SensorType>;

            bool success = AutoConfigHelper.DoAutoConfig(this, enabledSensors);
            
            // The model is saved after auto-config has changed it. The power-on check is reset
            // before the activity finishes.
            Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());

            TelemetryWarningProcessor.ResetPowerOnCheck();
            _isPerformingAutoConfig = false;//Done
            this.Finish();
        }

        private void OnSuccessCloseTimer(object sender, ElapsedEventArgs args)
        {
            RunOnUiThread(() =>
            {
                LocalFinish();
            });
        }

        protected override void OnResume()
        {
            base.OnResume();

            
                // Removing before adding keeps one subscription across repeated resumes.
                TelemetryPacketCollection.GetInstance().PropertyChanged -= BindDialogActivity_PropertyChanged;
                TelemetryPacketCollection.GetInstance().PropertyChanged += BindDialogActivity_PropertyChanged;

           
        }

        private void GetSystemConfiguration()
        {
            // The record is looked up by a fixed Id. When none is stored, a new default record is
            // used, and the switch saves it on its first toggle.
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");

            if (_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
            }
        }
        private void BindDialogActivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the first event matters. Later events just unsubscribe this handler.
            if (_isRecivingTelemetryData)
            {
                TelemetryPacketCollection.GetInstance().PropertyChanged -= BindDialogActivity_PropertyChanged;
            }
            else
            {
                _isRecivingTelemetryData = true;
                _isBindingCompleted = true;

                // The event may arrive off the UI thread. Rebuilding in Success appends the
                // telemetry line. In Binding it redraws the binding view and queues alert 0 again.
                RunOnUiThread(SetupDialogFromConfiguration);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (_isTextToSpeechInQueue)
            {
                TextToSpeechEngine.queuein = false;
            }

            TelemetryPacketCollection.GetInstance().PropertyChanged -= BindDialogActivity_PropertyChanged;
        }

        protected BindDialogConfiguration GetDialogConfiguration()
        {
            var selectedModel = (Globals.GlobalModelCache.getSelectedModel());

            // Each state refresh can queue a voice alert. BindingAlerts is indexed 0 for binding,
            // 1 for bind success, 2 for telemetry received and 3 for failure; each index is
            // checked against Count.
            switch (DialogState)
            {
                case BindDialogState.Initial:
                    return GetBindInitialDialogConfiguration();
                case BindDialogState.Binding:
                    
                    if (selectedModel != null && selectedModel.AudioEvent.BindingAlerts.Count > 0)
                    {
                        if (selectedModel.AudioEvent.BindingAlerts[0].IsEnable)
                        {
                            AudioEventHandler.QueueInAudioEvent(selectedModel.AudioEvent.BindingAlerts[0].ReportData);
                        }
                    }

                    return GetBindingDialogConfiguration();
                case BindDialogState.Success:

                    return GetBindSuccessDialogConfiguration();
                case BindDialogState.Failure:
                    if (selectedModel != null && selectedModel.AudioEvent.BindingAlerts.Count > 3)
                    {
                        if (selectedModel.AudioEvent.BindingAlerts[3].IsEnable)
                        {
                            AudioEventHandler.QueueInAudioEvent(selectedModel.AudioEvent.BindingAlerts[3].ReportData);
                        }
                    }

                    return GetBindFailureDialogConfiguration();
                // Any unknown state is shown as a failure, with the same alert.
                default:
                    if (selectedModel != null && selectedModel.AudioEvent.BindingAlerts.Count > 3)
                    {
                        if (selectedModel.AudioEvent.BindingAlerts[3].IsEnable)
                        {
                            AudioEventHandler.QueueInAudioEvent(selectedModel.AudioEvent.BindingAlerts[3].ReportData);
                        }
                    }

                    return GetBindFailureDialogConfiguration();
            }

        }

        public BindDialogConfiguration GetBindInitialDialogConfiguration()
        {
            if (DialogButtonRight != null)
            {
                // The long-press icon is shown in the Initial and Binding states and cleared in
                // Success and Failure.
                DialogButtonRight.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.long_press_icon, 0);
            }

            return new BindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.AirWare_30266_74730),
                SubtitleText = _selectedModelName,
                MessageText = this.Resources.GetString(Resource.String.AirWare_19241_22300) ?? "",
                RightButtonText = Resources.GetString(Resource.String.Bind),

            };
        }

        private BindDialogConfiguration GetBindingDialogConfiguration()
        {
            if (DialogButtonRight != null)
            {
                DialogButtonRight.SetCompoundDrawablesWithIntrinsicBounds(0, 0, Resource.Drawable.long_press_icon, 0);
            }

            return new BindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.AirWare_30266_74730),
                SubtitleText = _selectedModelName,
                MessageText = this.Resources.GetString(Resource.String.AirWare_30312_75420),
                RightButtonText = Resources.GetString(Resource.String.Bind),

            };
        }

        private BindDialogConfiguration GetBindSuccessDialogConfiguration()
        {

            // Needs _bindType and Force22MsRateFlag, which OnBindResult sets before it switches to
            // Success. Globals.BindMsg gets this text before any telemetry line is appended.
            string strBindDisplayMsg = Resources.GetString(Resource.String.AirWare_33756_108792) + "\n" + BindProtocolText + " " + BindFrameRateText;
            Globals.BindMsg = strBindDisplayMsg;

            //get Model
            var selectedModel = (Globals.GlobalModelCache.getSelectedModel());

            if (selectedModel != null && selectedModel.AudioEvent.BindingAlerts.Count > 1)
            {
                // Alert 1 plays only while telemetry has not been handled. On the refresh caused
                // by telemetry, alert 2 plays instead.
                if ((selectedModel.AudioEvent.BindingAlerts[1].IsEnable && !_isBindingCompleted))
                {
                    AudioEventHandler.QueueInAudioEvent(selectedModel.AudioEvent.BindingAlerts[1].ReportData);
                }
            }
            if (_isRecivingTelemetryData && _isBindingCompleted)
            {

                if (selectedModel != null && selectedModel.AudioEvent.BindingAlerts.Count > 2 && selectedModel.AudioEvent.BindingAlerts[2].IsEnable)
                {
                    AudioEventHandler.QueueInAudioEvent(selectedModel.AudioEvent.BindingAlerts[2].ReportData);
                }
                strBindDisplayMsg = strBindDisplayMsg + "\n" + Resources.GetString(Resource.String.Untranslated_28);

                _isBindingCompleted = false;

                //send message only when binding successful
                if (Globals.FwdPgmMgr != null)
                {
                    // Splits the 32-bit serial into halves. For 0x12345678, t1 comes from 0x5678
                    // and t2 from 0x1234; each half passes through endian16 before being sent.
                    uint nSecSn = Globals.CmContainer.GetSecuritySerial();
                    ushort t1 = Globals.FwdPgmMgr.endian16((ushort)((nSecSn) & 65535));
                    ushort t2 = Globals.FwdPgmMgr.endian16((ushort)(((nSecSn) >> 16) & 65535));

                    Globals.FwdPgmMgr.FwdSimpleNoSession(0xDD, 6, t1, t2);
                }


            }
     
            if (DialogButtonRight != null)
            {
                DialogButtonRight.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            }

            return new BindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.AirWare_30266_74730),
                SubtitleText = _selectedModelName,
                MessageText = strBindDisplayMsg,
                RightButtonText = this.Resources.GetString(Resource.String.AirWare_14705_9900),
            };
        }

        public void StartBinding()
        {
            // The bind callback can fire on another thread, so the result is handled on the UI
            // thread.
            Action<BindState> action = bindResult =>
            {
                RunOnUiThread(() => { OnBindResult(bindResult); });
            };

            Globals.CmContainer.StartBinding(action);
        }

        private void OnBindResult(BindState bindResult)
        {
            _bindType = Globals.CmContainer.GetBindType();

            Globals.GetGenericModel().ModelInfoCache.bindInfo = Globals.GetGenericModel().GetBindType();
            var byCurrFR = (byte)Globals.CPCache.FrameRate;

            // Tests the low four bits of the frame rate. For example, 0x28 gives 8, so the flag is
            // true; 0x21 gives 1, so it is false.
            Force22MsRateFlag = ((byCurrFR & 0x0F) == 8) ? true : false;
            bool bindSuccess = bindResult == BindState.SUCCESS ? true : false;


            if (bindSuccess)
            {
                // Saves and marks the device only on success. The close timer then calls
                // LocalFinish after 6 seconds unless the user closes first.
                Globals.ixCp.SaveModelToFlash(); //Save Model When Bind Successfully to prevent issue where bad bind
                TelemetryPacketCollection.GetInstance().BIND_DEVICE = "NEW BIND";
                _successCloseDelayTimer?.Start();
            }

            // Assigned last so the success or failure view reads the bind type and rate flag
            // computed above.
            DialogState = bindSuccess ? BindDialogState.Success : BindDialogState.Failure;

        }

        public string BindFrameRateText
        {
            get
            {
                if (Force22MsRateFlag)
                {
                    return Resources.GetString(Resource.String.AirWare_14868_10218);
                }
                else
                {
                    return Resources.GetString(Resource.String.AirWare_14869_10220);
                }
            }
        }

        public string BindProtocolText
        {
            get
            {
                if (_bindType.Protocol == BindProtocol.Proprietary)
                {
                    return Resources.GetString(Resource.String.AirWare_19510_23229);
                }
                else
                {
                    return Resources.GetString(Resource.String.AirWare_19512_23239);
                }
            }
        }

        private BindDialogConfiguration GetBindFailureDialogConfiguration()
        {
            if (DialogButtonRight != null)
            {
                DialogButtonRight.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            }
            return new BindDialogConfiguration
            {
                TitleText = Resources.GetString(Resource.String.AirWare_30266_74730),
                SubtitleText = _selectedModelName,
                MessageText = this.Resources.GetString(Resource.String.AirWare_30323_75585),
                RightButtonText = Resources.GetString(Resource.String.AirWare_14705_9900),
            };
        }

        protected void SetupDialogFromConfiguration()
        {
            BindDialogConfiguration conf = GetDialogConfiguration();

            TextView title = FindViewById<TextView>(Resource.Id.DialogTitle);
            title.Text = conf.TitleText;

            TextView subtitle = FindViewById<TextView>(Resource.Id.DialogSubtitle);
            subtitle.Text = conf.SubtitleText;

            message = FindViewById<TextView>(Resource.Id.DialogMessage);
            message.Text = conf.MessageText;

            if (DialogButtonRight != null)
            {
                DialogButtonRight.Visibility = ViewStates.Visible;
                DialogButtonRight.Text = conf.RightButtonText;
            }

        }

        private void DialogButtonRight_Click(object sender, EventArgs e)
        {
            // The state is inferred from the displayed texts. OK after a completed bind closes the
            // dialog. OK after a failure returns to Initial so the user can bind again.
            if (DialogButtonRight.Text == this.Resources.GetString(Resource.String.AirWare_14705_9900))//OK
            {
                if (message.Text.Contains(this.Resources.GetString(Resource.String.AirWare_33756_108792))) //Bind Complete
                {
                    LocalFinish();
                }
                else
                {
                    DialogState = BindDialogState.Initial;
                }
            }

        }


        private void DialogButtonLeft_Click(object sender, EventArgs e)
        {
            var audioeventbinding = new Intent(this, typeof(AudioEventBindingAlertsActivity));
            StartActivity(audioeventbinding);
        }

        private void DialogButtonRight_LongClick(object sender, View.LongClickEventArgs e)
        {
            // The Bind text appears only in the Initial and Binding states, so a long press
            // elsewhere does nothing. The button is hidden right after binding starts.
            if (DialogButtonRight.Text == this.Resources.GetString(Resource.String.Bind))
            {
                DialogState = BindDialogState.Binding;
                StartBinding();
                DialogButtonRight.Visibility = ViewStates.Gone;

                try
                {
                    var selectedModel = (Globals.GlobalModelCache.getSelectedModel());

                    if (selectedModel != null)
                    {
                        // Clears the stored receiver details for the new bind and saves the model.
                        // Any exception here is discarded and binding continues.
                        selectedModel.RxCapabilities = 0;
                        selectedModel.ReceiverType = 0;
                        Utils.HandleUpdateModelFile(this, selectedModel);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void DialogImageBack_Click(object sender, EventArgs e)
        {
            LocalFinish();
        }    
    }

    /// <summary>
    /// The activity fills only the title, subtitle, message and right-button text.
    /// </summary>
    public class BindDialogConfiguration
    {
        public string TitleText { get; set; }
        public string SubtitleText { get; set; }
        public string MessageText { get; set; }
        public string LeftButtonText { get; set; }
        public string RightButtonText { get; set; }
        public CompoundButton Drawable { get; set; }
        public Action Action { get; set; }
    }
}
