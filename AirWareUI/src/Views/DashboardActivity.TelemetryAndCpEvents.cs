/*
 * Connects the dashboard to channel-processor and telemetry events and turns them into logging,
 * forwarding, sounds and screen actions. Loggable telemetry bytes are filtered and then forwarded
 * to the telemetry messenger, to Bluetooth and to the priority monitor. Runtime stick data drives
 * activity registration, analog volume control and input logging. Button, trim, on-the-fly,
 * throttle-cut and power-button events become tones, voice reports, trainer announcements and
 * sleep or RF-state actions. Trim reports pass from OnTrimEvent or OnOtfEvent into
 * ProcessTrimEvent, which enqueues content in TrimAlarmQueue and sets _postTrimEvent for
 * OnButtonEvent, and then ExecuteTrimReports drains the queue. Several PropertyChanged handlers
 * rebuild the pager or menu on the UI thread the first time data appears, and then unsubscribe.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.App;
using Android.App.Admin;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using IXInterface;
using Constants = IXInterface.Constants;
using ModelLib.Audio_Events;
using System.ComponentModel;
using Shared.Sounds;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using AirWare.Ui.Services;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using Shared;
using AirWare.UI;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Android.Views;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using PortableStorage;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Telemetry;
using System.Threading;
using Shared.DataStructures;
using System.Reactive.Linq;
using Shared.Events;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using EventType = Shared.StorageModels.Telemetry.TelemetrySensor.SensorType;

namespace AirWare.UI.Views
{
    public partial class DashboardActivity : TimerContentActivity, Application.IActivityLifecycleCallbacks, MediaPlayer.IOnPreparedListener
    {
        #region private members
        /// <summary>
        /// Copies sensor settings from the selected model's telemetry configuration into oHandler:
        /// the RPM pole count and ratio, the ESC pole type and ratio, and the GPS time offset. With
        /// no selected model, or with a null configuration list, oHandler keeps whatever values it
        /// already had.
        /// </summary>
        private void SetupTelemetryConfigSettings()
        {
            var model = Globals.GlobalModelCache.getSelectedModel();
            if (model != null)
            {
                var telemConfigs = model.telemetryConfiguration.SensorConfigurations;
                if (telemConfigs != null)
                {
                    // Entries of other sensor types are skipped. If a type appears twice, the
                    // later entry overwrites the values taken from the earlier one. Each cast
                    // below assumes the entry's Configuration object is the type that matches its
                    // SensorType.
                    foreach (var config in telemConfigs)
                    {
                        if (config.SensorType == EventType.RPM)
                        {
                            var configDetail = (RpmSensorConfiguration)config.Configuration;
                            oHandler.Pole_Kount = configDetail.Poles.Value;
                            oHandler.Roll_Out = configDetail.Ratio;
                        }
                        else if (config.SensorType == EventType.ElectronicSpeedControl)
                        {
                            var configDetail = (ElectronicSpeedControlSensorConfiguration)config.Configuration;
                            oHandler.Esc_Pole_Kount = configDetail.PolesType.Value;
                            oHandler.Esc_Roll_Out = configDetail.Ratio;
                        }
                        else if (config.SensorType == EventType.GPS || config.SensorType == EventType.DGPS || config.SensorType == EventType.GPSData)
                        {
                            var configDetail = (GpsSensorConfiguration)config.Configuration;
                            oHandler.UTC_Offset_String = configDetail.TimeOffSet;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes an altitude-zero packet into the open log whenever the base altitude changes, so
        /// that the log carries the new reference. When no log file is open, nothing is written.
        /// </summary>
        private void DashboardActivity_BaseAltitudeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_logFile != null)
            {
                // The altitude is stored in tenths and rounded. For example, a base altitude of
                // 12.34 becomes Math.Round(123.4) = 123.
                var alt = (uint)(Math.Round(AirWare.UI.Util.TelemetryHandler.GetInstance().BaseAltitude() * 10.0));
                SollazaLogger.WriteLine($"Logging Zero Altitude Packet: alt = {alt}");
                _logFile.WritePacket(new AirWare.ChannelProcessor.Telemetry.AltitudeZeroPacket(alt).ToBytes());
            }
        }
        /// <summary>
        /// Subscribes HandleLoggableTelemetry to the loggable telemetry stream at most once. If
        /// cpEvents or its observable is null, the handle stays null, so a later call can still
        /// subscribe. Exceptions are logged and swallowed.
        /// </summary>
        private void SetupLoggableTelemetry()
        {
            try
            {
                if (loggableTelemSubscription == null)
                {
                    var observer = Globals.cpEvents?.GetTelemetryLoggableObservable();
                    if (observer != null)
                    {
                        loggableTelemSubscription = observer.Subscribe(HandleLoggableTelemetry);
                    }
                }
            }
            catch (Exception ex)
            {
                SollazaLogger.WriteLine(ex);
            }
        }
        /// <summary>
        /// Null packets are dropped entirely. A packet that passes ValidateTelemetry goes to the
        /// telemetry messenger, and also to Bluetooth when Bluetooth is available. Every non-null
        /// packet reaches the priority monitor.
        /// </summary>
        private void HandleLoggableTelemetry(byte[] bytes)
        {
            if (bytes != null)
            {
                if (ValidateTelemetry(bytes))
                {
                    if (Globals.TelemMessenger != null)
                    {
                        var msgBundle = new Bundle();
                        // The receiver of this message has to read the payload under the
                        // "telem_message" key, with the message's what code set to
                        // SEND_TELEMENTRY_DATA.
                        msgBundle.PutByteArray("telem_message", bytes);
                        Message msg = Message.Obtain(null, TelemConstants.SEND_TELEMENTRY_DATA);
                        msg.Data = msgBundle;
                        Globals.TelemMessenger.Send(msg);
                    }
                    // Bluetooth forwarding does not depend on the messenger: it still runs when
                    // TelemMessenger is null.
                    if (BluetoothSupportedAndEnabled())
                    {
                        ProcessBluetoothTelemetry(bytes);
                    }
                }
                // This call sits outside the validation check, so packets that ValidateTelemetry
                // rejects are still processed here.
                Globals.PriorityMon.Process(bytes);
            }
        }
        /// <summary>
        /// Returns false for packets shorter than 16 bytes, for packets whose byte 1 is in
        /// _typesToFilter, and for packets whose byte 1 is zero and whose byte 0 is in
        /// _typesToFilter. The length test runs first, so indexes 0 and 1 always exist by the time
        /// they are read. The array must not be null; HandleLoggableTelemetry checks that before
        /// calling.
        /// </summary>
        protected bool ValidateTelemetry(byte[] bytes)
        {
            var isValid = true;
            if (bytes.Length < 16)
            {
                isValid = false;
            } else if (_typesToFilter.Contains(bytes[1]))
            {
                isValid = false;
            } else if ((bytes[1] == 0) && (_typesToFilter.Contains(bytes[0])))
            {
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// This handler and the next two do the same thing: each redraws the status bar through
        /// ShowBar, whatever property changed.
        /// </summary>
        private void DashboardActivity_PropertyFirstPacketFound(object sender, PropertyChangedEventArgs e)
        {
            ShowBar();
        }

        private void DashboardActivity_PropertyNotChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowBar();
        }

        private void DashboardActivity_SignalStrengthChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowBar();
        }

        /// <summary>
        /// Both calls update views, such as the protocol label, so they are marshalled onto the UI
        /// thread.
        /// </summary>
        private void DashboardActivity_PropertyBind(object sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                UpdateFlightModeFromCp();
                SetMenuItems();
            });
        }

        /// <summary>
        /// The first event sets the flag and rebuilds the pager, status bar and menu on the UI
        /// thread. The next event finds the flag set and only unsubscribes. The rebuild therefore
        /// runs once, but the handler stays attached until a second event arrives.
        /// </summary>
        private void DashboardActivity_PropertyChanged1(object sender, PropertyChangedEventArgs e)
        {
            if (_isRecievedTelemetryDataFirstTime)
            {
                TelemetryPacketCollection.GetInstance().PropertyChanged -= DashboardActivity_PropertyChanged1;
            }
            else
            {
                _isRecievedTelemetryDataFirstTime = true;
                RunOnUiThread(() =>
                {
                    // The selected page is saved before the pager is rebuilt and set back
                    // afterwards, so the user stays on the same tab index.
                    var curItem = _viewPager.CurrentItem;
                    CurTabSelected = _viewPager.CurrentItem;
                    // Update the fragments to support the current mode
                    UpdateFragmentPager();
                    // Status bar
                    UpdateFlightModeFromCp();
                    SetMenuItems();
                    _viewPager.Invalidate();
                    _viewPager.CurrentItem = curItem;
                });
            }
        }

        /// <summary>
        /// Follows the same once-then-unsubscribe pattern for AS3X data. IsAs6x is captured only at
        /// the first event, so a later change to it is not picked up here.
        /// </summary>
        private void DashboardActivity_AS3XPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isRecievedAS3XDataFirstTime)
            {
                TelemetryHandler.GetInstance().AS3XPropertyChanged -= DashboardActivity_AS3XPropertyChanged;
            }
            else
            {
                _isRecievedAS3XDataFirstTime = true;
                _isAS6XData = TelemetryHandler.GetInstance().IsAs6x;
                RunOnUiThread(() =>
                {
                    SetMenuItems();
                });
            }
        }

        private void TelemetryTextGenFragment_TextGenPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The first TextGen packet adds the TextGen page; its title line (0) names the page
            // once. After both, the dashboard stops listening and the page updates itself.
            TextGenPacket pkt = sender as TextGenPacket;
            // The packet arrives as the event sender; events with any other sender are ignored.
            if (pkt == null)
            {
                return;
            }
            bool titleLine = pkt.lineNumber == 0 && !string.IsNullOrEmpty(pkt.Text);
            if (_isRecievedTextGenFirstTime && (_isTextGenTitleUpdated || !titleLine))
            {
                if (_isTextGenTitleUpdated)
                {
                    TelemetryHandler.GetInstance().TextGenPropertyChanged -= TelemetryTextGenFragment_TextGenPropertyChanged;
                }
                return;
            }
            _isRecievedTextGenFirstTime = true;
            if (titleLine)
            {
                _textGenLabel = pkt.Text;
                _isTextGenTitleUpdated = true;
            }
            // A rebuild happens both when the page first appears and when its title arrives,
            // keeping the selected page index each time.
            RunOnUiThread(() =>
            {
                var curItem = _viewPager.CurrentItem;
                UpdateFragmentPager();
                _viewPager.CurrentItem = curItem;
            });
        }

        /// <summary>
        /// Sets the protocol label from UpdateBindInfo's result: DSMX, DSM2, or dots for any other
        /// protocol value.
        /// </summary>
        private void UpdateFlightModeFromCp()
        {
            // Update Protocol icon
            var protocol = UpdateBindInfo();
            if (protocol.Protocol == Constants.BindProtocol.DSMX)
            {
                _protocol.Text = Resources.GetString(Resource.String.Dsmx);
            }
            else if (protocol.Protocol == Constants.BindProtocol.DSM2)
            {
                _protocol.Text = Resources.GetString(Resource.String.Dsm_Two);
            }
            else
            {
                _protocol.Text = Resources.GetString(Resource.String.Dots);
            }
        }

        /// <summary>
        /// A model-adjust result needs nothing beyond the base call. For the Bluetooth-enable
        /// request, nothing happens unless Bluetooth is now supported and enabled. In that case an
        /// Ok result starts Bluetooth telemetry, and any other result shows a warning toast.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == MODEL_ADJUST_REQUEST)
            {
                return;
            }
            else if (requestCode == REQUEST_ENABLE_BT)
            {
                if (BluetoothSupportedAndEnabled())
                {
                    if (resultCode == Result.Ok)
                    {
                        SetupBluetoothTelemetry();
                    }
                    else
                    {
                        Toast.MakeText(this, GetString(Resource.String.Warning_BluetoothNotEnabled), ToastLength.Long).Show();
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes each of six channel-processor streams once, storing each handle in its own
        /// field; a field that is already set is left as it is. Globals.cpEvents is not
        /// null-checked here, so a missing instance throws, and the exception is logged. Any stream
        /// not yet subscribed keeps a null handle, which lets a later call retry it.
        /// </summary>
        private void SubscribeToCpEvents()
        {
            try
            {
                if (monitorObservable == null)
                {
                    var observer = Globals.cpEvents.GetRuntimeEventObservable();
                    if (observer != null)
                    {
                        monitorObservable = observer.Subscribe(OnRuntimeEvent);
                    }
                }
                if (btnObservable == null)
                {
                    var observer = Globals.cpEvents.GetButonEventObservable();
                    if (observer != null)
                    {
                        btnObservable = observer.Subscribe(OnButtonEvent);
                    }
                }

                if (trimEventObservable == null)
                {
                    var observer = Globals.cpEvents.GetTrimEventObservable();
                    if (observer != null)
                    {
                        trimEventObservable = observer.Subscribe(OnTrimEvent);
                    }
                }

                if (otfEventObservable == null)
                {
                    var observer = Globals.cpEvents.GetOtfEventObservable();
                    if (observer != null)
                    {
                        otfEventObservable = observer.Subscribe(OnOtfEvent);
                    }
                }

                if (throttleCutObservable == null)
                {
                    // Only generic events of type ThrottleCut pass this filter, and each one's
                    // Payload is cast to ThrottleCutEvent before it reaches OnThrottleCutEvent.
                    var observer = from evt in Globals.cpEvents.GetEventObservable()
                                   where evt.Type == Shared.Events.EventType.ThrottleCut
                                   select (ThrottleCutEvent)evt.Payload;
                    if (observer != null)
                    {
                        throttleCutObservable = observer.Subscribe(OnThrottleCutEvent);
                    }
                }

                if (powerBtnObservable == null)
                {
                    var observer = Globals.cpEvents.GetPowerButtonObservable();
                    if (observer != null)
                    {
                        powerBtnObservable = observer.Subscribe(HandlePowerButton);
                    }
                }
            }
            catch (Exception ex)
            {
                SollazaLogger.WriteLine(ex);
            }
        }

        /// <summary>
        /// Chooses the sleep-mode trigger, which defaults to double click or comes from the system
        /// configuration when the power button is configurable. A click matching the trigger opens
        /// RFStateActivity, or shows a toast when RF-state selection is disabled, provided the
        /// screen is on and that screen is not already open. A single click that does not match the
        /// trigger puts the screen to sleep. A double click that does not match does nothing.
        /// </summary>
        private void HandlePowerButton(PowerButtonEvent pwrBtnEvent)
        {
            var sleepModeTrigger = RFStateActivity.Triggers.DoubleClick;
            if (Globals.Features.ConfigurablePowerButtonSupported)
            {
                _systemConfigurationRequest = GetSystemConfiguration();
                if (_systemConfigurationRequest != null)
                {
                    // A stored key that matches neither SingleClick nor DoubleClick means every
                    // double click is ignored and every single click turns the screen off.
                    sleepModeTrigger = (RFStateActivity.Triggers)_systemConfigurationRequest.SleepModeTriggerKey;
                }
            }
            // The activity that currently has focus is used as the launch context, falling back to
            // this dashboard when none is tracked.
            var activity = AirWareActivityManager.CurrentActivity;
            if (activity == null)
            {
                activity = this;
            }
            if (pwrBtnEvent.ClickType == PwrClickType.DoubleClick)
            {
                if (sleepModeTrigger == RFStateActivity.Triggers.DoubleClick)
                {
                    SollazaLogger.WriteLine($"Power Button Double Click Received: IsScreenOn = {Globals.IsScreenOn}");
                    if (Globals.IsScreenOn && !Globals.IsRFScreenAlreadyOpened)
                    {
                        if (Globals.IsRFStateSelectionDisabled)
                        {
                            // The toast is posted through the application's synchronization
                            // context, so it is built on the main thread rather than on the thread
                            // that delivered the event.
                            Android.App.Application.SynchronizationContext.Post(el =>
                            {
                                Toast.MakeText(Android.App.Application.Context, Resources.GetText(Resource.String.SleepModeMsg), ToastLength.Long).Show();
                            }, null);
                        } else
                        {
                            var actIntent = new Intent(activity, typeof(RFStateActivity));
                            actIntent.PutExtra("IsFromMenuRadio", false);
                            StartActivity(actIntent);
                        }
                    }
                }
            }
            else if (pwrBtnEvent.ClickType == PwrClickType.SingleClick)
            {
                SollazaLogger.WriteLine($"Power Button Single Click Received: IsScreenOn = {Globals.IsScreenOn}");
                if (sleepModeTrigger == RFStateActivity.Triggers.SingleClick)
                {
                    if (Globals.IsScreenOn && !Globals.IsRFScreenAlreadyOpened)
                    {
                        if (Globals.IsRFStateSelectionDisabled)
                        {
                            Android.App.Application.SynchronizationContext.Post(el =>
                            {
                                Toast.MakeText(Android.App.Application.Context, Resources.GetText(Resource.String.SleepModeMsg), ToastLength.Long).Show();
                            }, null);
                        }
                        else
                        {
                            var actIntent = new Intent(activity, typeof(RFStateActivity));
                            actIntent.PutExtra("IsFromMenuRadio", false);
                            StartActivity(actIntent);
                        }
                    }
                } else if (Globals.IsScreenOn)
                {
                    try
                    {
                        SollazaLogger.WriteLine("Putting screen to sleep");
                        Utils.PutScreenToSleep(activity);
                        // The flag is cleared only after PutScreenToSleep succeeds; if the call
                        // throws, IsScreenOn stays true.
                        Globals.IsScreenOn = false;
                    }
                    catch (Java.Lang.SecurityException )
                    {
                        /*In android 10, user cannot turn off display from application.
                         * In case, the shortkey power user has selected is single click, we need to give proper message to user.
                         * from here we start activity which will ask the user for device admin permision.*/
                        SollazaLogger.WriteLine("Unable to turn screen off, requesting permissions");
                        // The flag is set before the device-admin request starts. The outcome
                        // comes back to that activity's result handler under
                        // DEVICE_ADMIN_ACTIVATION_REQUEST.
                        AirWareActivity.DeviceAdminRequestActive = true;
                        ComponentName cn = new ComponentName(activity, Java.Lang.Class.FromType(typeof(AdminReciever)));
                        var intent = new Intent(DevicePolicyManager.ActionAddDeviceAdmin).PutExtra(DevicePolicyManager.ExtraDeviceAdmin, cn);
                        activity.StartActivityForResult(intent, AirWareActivity.DEVICE_ADMIN_ACTIVATION_REQUEST);
                    }
                }
            }
        }


        /// <summary>
        /// Scans the channels covered by both the stick cache and the event. A channel whose value
        /// moves more than 50 from its cached value updates the cache and registers user activity.
        /// Smaller jitter leaves the cache, and therefore the volume input, unchanged. Afterwards,
        /// the event is written to the input log when logging is active.
        /// </summary>
        private void OnRuntimeEvent(AirRuntimeDataEvent evt)
        {
            for (int i = 0, count = Math.Min(_stickCache.Length, evt.OutputValues.Length); i < count; i++) // first 4 are sticks
            {
                var delta = evt.OutputValues[i] - _stickCache[i];
                // For example, with a cached value of 1000, a reading of 1040 (delta 40) is
                // ignored, while 1060 (delta 60) replaces the cache with 1060. Exactly ±50 is also
                // ignored.
                if (delta < -50 || delta > 50)
                {
                    _stickCache[i] = evt.OutputValues[i];
                    Utils.RegisterActivity(true);
                }
                // CheckVolume receives the cached value rather than the raw reading, and it runs
                // for every channel whether or not that channel moved.
                CheckVolume(i, _stickCache[i]);
            }
            try
            {
                // The log is written only when both the log file and the input encoder exist. Any
                // failure while encoding or writing is swallowed, so the stick and volume handling
                // above is never undone by it.
                if (_logFile != null && _txInput != null)
                {
                    _txInput.ApplyRuntimeData(evt);
                    _logFile.WritePacket(_txInput.GetNextPacket());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the stick assigned as the volume control to a master-volume percentage. The change
        /// is applied to the system, to Player and to VarioPlayer, and a toast shows the new level.
        /// The volume model is loaded lazily, even before the dashboard has resumed.
        /// </summary>
        private void CheckVolume(int analogIdx, short value)
        {
            // Enable a little later so the display has time to draw, since this may pop a Toast too early in this 
            // instance, causing a hang on the RuntimeData thread
            if (_volumeModel == null)
            {
                ReloadVolumeModel(true);
            }
            if (!_dashboardResumed)
            {
                return;
            }
            // Stick index i is treated as the device i places after ANALOG1, so only the channel
            // whose device matches the model's AnalogId drives the volume.
            var analogDevId = Constants.DEVID.ANALOG1 + analogIdx; // first 4 are sticks
            if (_volumeModel.AnalogId == (int) analogDevId)
            {
                var currentVolumePercent = _volumeModel.Master * 100f;
                short analogVolPercent = MathUtils.MakePercentThr(value);
                if (_volumeModel.AnalogInvert)
                {
                    // When inverted, the percentage is mirrored; for example, a stick at 73% sets
                    // the volume to 27%.
                    analogVolPercent = (short)(100 - analogVolPercent);
                }
                // For example, a current Master of 0.50 (50%) against a stick at 73% differs by
                // 23, so the volume is applied. A stick at 50% is skipped unless _volumeDirty
                // forces the update.
                if ((Math.Abs(currentVolumePercent - analogVolPercent) >= 1) || _volumeDirty)
                {
                    _volumeModel.Master = analogVolPercent / 100f;
                    Utils.SetVolume(_volumeModel.Master);
                    Globals.Player.SetVolume(_volumeModel.Master);
                    Globals.VarioPlayer.SetVolume(_volumeModel.Master);
                    _volumeDirty = false;
                    
                    Application.SynchronizationContext.Post(_ =>
                    {
                        try
                        {
                            // The previous toast is cancelled first, so a fast stick sweep shows
                            // one updating toast instead of a stack of them.
                            _volumeToast?.Cancel();
                            _volumeToast = Toast.MakeText(this, $"{_volumeStr}: {analogVolPercent}%", ToastLength.Short);
                            _volumeToast.Show();
                        }
                        catch (Exception ex)
                        {
                            // If the volume slider gets suppressed while the dash is on top, we get an object disposed exception
                            // but it doesn't affect functionality, so let it go.
                        }
                    }, null);
                }
            }
        }

        /// <summary>
        /// While _postTrimEvent is set by the last trim report, a trim button at Position 0 or 1
        /// queues the exclusive voice from the matching cached report. A trainer button press
        /// announces instructor, student or no-signal status. Every button event, of any kind,
        /// registers user activity.
        /// </summary>
        private void OnButtonEvent(ButtonClickEvent evt)
        {
            // Minus buttons 1–4 map to cache entries 0–3. The horizontal trims 5 and 6 map to
            // entries 6 and 7, and each of those is read only when the cache is long enough.
            if (_postTrimEvent && evt.Position == 0)
            {
                switch(evt.Button)
                {
                    case Constants.DEVID.TRIM1_MINUS:
                        AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[0].ExclusiveVoice);
                        break;
                    case Constants.DEVID.TRIM2_MINUS:
                        AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[1].ExclusiveVoice);
                        break;
                    case Constants.DEVID.TRIM3_MINUS:
                        AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[2].ExclusiveVoice);
                        break;
                    case Constants.DEVID.TRIM4_MINUS:
                        AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[3].ExclusiveVoice);
                        break;
                }
                if (Globals.Features.HorizontalTrimsSupported)
                {
                    if (evt.Button == Constants.DEVID.TRIM5_MINUS)
                    {
                        if (_localTrimReportCache.Count >= 7)
                        {
                            AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[6].ExclusiveVoice);
                        }
                    }
                    else if (evt.Button == Constants.DEVID.TRIM6_MINUS)
                    {
                        if (_localTrimReportCache.Count >= 8)
                        {
                            AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[7].ExclusiveVoice);
                        }
                    }
                }
                
            }
            // At Position 1, only the plus buttons of trims 1 and 2 report, using cache entries 4
            // and 5.
            if (_postTrimEvent && evt.Position == 1)
            {
                if (evt.Button == Constants.DEVID.TRIM1_PLUS)
                {
                    AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[4].ExclusiveVoice);
                }
                else if (evt.Button == Constants.DEVID.TRIM2_PLUS)
                {
                    AudioEventHandler.QueueInAudioEvent(_localTrimReportCache[5].ExclusiveVoice);
                }
            }

            // Trainer button pressed
            var trainer = Globals.CPCache.GetTrainer();
            var selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // A trainer type of 0 disables the announcements below entirely.
            if (trainer.Type != 0  && evt.Button == Constants.DEVID.TRAINER)
            {
                var trainerState = selectedModel.AudioEvent.TrainerStateReport;
                if (trainerState != null)
                {
                    if (evt.Position == 0) {
                        if (trainerState.InstructorSwitch)
                        {
                            AudioEventHandler.QueueInAudioEvent(trainerState.Instructor._IContent);
                            Globals.TrainerNoSignalTimer?.Stop();
                        }
                    }
                    else {
                        // At any position other than 0, the trainer-status read and the
                        // announcement are posted to the synchronization context, so they run
                        // after this handler returns. A status of 0 with the no-signal switch on
                        // also starts the repeat timer and resets its countdown.
                        Application.SynchronizationContext.Post(_ =>
                        {
                            var trainerStatus = GetTrainerStatus();
                            if (trainerStatus == 1)
                            {
                                AudioEventHandler.QueueInAudioEvent(trainerState.Student._IContent);
                                Globals.TrainerNoSignalTimer?.Stop();
                            } else if (trainerState.NoSignalSwitch && trainerStatus == 0)
                            {                                 
                                AudioEventHandler.QueueInAudioEvent(trainerState.NoSignal._IContent);
                                Globals.TrainerNoSignalTimer?.Start();
                                _noSignalCountdown = NO_SIGNAL_COUNT_MAX;
                            }
                        }, null);
                    }
                }
            }
            Utils.RegisterActivity(true);
        }

        /// <summary>
        /// Reads the trainer status byte from the channel processor. Any exception during the read
        /// yields 0, so a failed read counts as no signal. Callers treat 1 as connected and 0 as no
        /// signal, and other values trigger neither announcement.
        /// </summary>
        private byte GetTrainerStatus()
        {
            byte status = 0;

            try
            {
                status = Globals.ixCp.GetCPField<byte>(_trainerStatusFieldId);
            }
            catch (System.Exception)
            {
                status = 0; // false
            }
            return status;
        }
             
        /// <summary>
        /// Attaches the no-signal tick handler to the shared timer. Each call adds another handler,
        /// so it must run only once. On each tick the countdown is clamped and decremented; a
        /// connected status announces the student and stops the timer.
        /// </summary>
        private void SetupTrainerNoSignalTimer()
        {
            Globals.TrainerNoSignalTimer.Elapsed += (object sender, System.Timers.ElapsedEventArgs args) =>
            {
                // A.  If the student turns on trainer mode within 5 seconds of the transmitter being turned on 
                // Student trainer mode announced (non critical).  Any subsequent no signal announcements suppressed
                var status = GetTrainerStatus();

                var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                if (selectedModel != null)
                {
                    var trainerState = selectedModel.AudioEvent.TrainerStateReport;

                    // Values above the maximum are reset to it; otherwise the countdown drops by
                    // one and stops at zero.
                    if (_noSignalCountdown > NO_SIGNAL_COUNT_MAX)
                    { // Overflowed
                        _noSignalCountdown = NO_SIGNAL_COUNT_MAX;
                    } else
                    {
                        _noSignalCountdown--;
                        if (_noSignalCountdown < 0)
                        {
                            _noSignalCountdown = 0;
                        }
                    }
                    if (status == 1)
                    { // Connected
                        AudioEventHandler.QueueInAudioEvent(trainerState.Student._IContent);
                        Globals.TrainerNoSignalTimer?.Stop();
                    } else if (trainerState.NoSignalSwitch && (status == 0) && (_noSignalCountdown == 0) )
                    {
                        AudioEventHandler.QueueInAudioEvent(trainerState.NoSignal._IContent);
                        _noSignalCountdown = NO_SIGNAL_COUNT_MAX;
                    }
                }
            };
        }

        /// <summary>
        /// Trims assigned to an on-the-fly function are skipped here, because OnOtfEvent reports
        /// those.
        /// </summary>
        private void OnTrimEvent(TrimClickEvent evt)
        {
            var trimDevId = Util.TrimUtils.MapTrimToDevId((Trim)evt.TrimId);
            if (!_otfMapping.IsAssigned(trimDevId))
            {
                if (_customTrimReportActive)
                {
                    // ClicksAwayFromZero chooses the report state: 0 gives state 2 (centre),
                    // positive gives state 0, and negative gives state 1.
                    if (evt.ClicksAwayFromZero == 0)
                    {
                        ProcessTrimEvent((Trim)evt.TrimId, 2);
                    }
                    else if (evt.ClicksAwayFromZero > 0)
                    {
                        ProcessTrimEvent((Trim)evt.TrimId, 0);
                    }
                    else
                    {
                        ProcessTrimEvent((Trim)evt.TrimId, 1);
                    }
                }
                else
                {
                    // Without custom trim reports, only a centre tone or a click tone plays.
                    if (evt.ClicksAwayFromZero == 0)
                    {
                        Globals.Player.PlayTone(AlertSound.TrimCenter, 1);
                    }
                    else
                    {
                        Globals.Player.PlayTone(AlertSound.TrimClick, 1);
                    }
                }
                // The trim id is stored and TrimClickEvent is raised only for trims that are not
                // assigned.
                _postTrimId = evt.TrimId;
                TrimClickEvent?.Invoke(this, evt);
            }
            
        }

        /// <summary>
        /// Finds the trim device assigned to the on-the-fly function and reports a click on it.
        /// Unassigned functions (NONE) are ignored.
        /// </summary>
        private void OnOtfEvent(OtfEvent evt)
        {
            try
            {
                var otfDevId = _otfMapping.GetTrimmerAssigned(evt.FuncType, (uint)evt.SubFuncType, (byte)evt.ItemIndex);
                if (otfDevId != Constants.DEVID.NONE)
                {
                    if (_customTrimReportActive)
                    {
                        // Dir 1 maps to state 0 and any other direction maps to state 1. The
                        // centre state 2 never occurs on this path.
                        var trimState = evt.Dir == 1 ? 0 : 1;
                        Trim trimId = Util.TrimUtils.MapDevIdToTrim(otfDevId);
                        ProcessTrimEvent(trimId, trimState);
                    }
                    else
                    {
                        Globals.Player.PlayTone(AlertSound.TrimClick, 1);
                    }
                }
            } catch(Exception ex)
            {
                // If the Otf mapping changes while this is trying to iterate over it, we get an index out of bounds
                // exception and the dashboard can crash.
            }
        }

        private void OnThrottleCutEvent(ThrottleCutEvent evt)
        {
            // With switch sounds off, the event is dropped before activity is registered.
            if(!Utils.GetVolumeModel().SwitchSoundsEnabled)
            {
                return;
            }
            Globals.Player.PlayTone(AlertSound.ThrottleCut, 1);
            Utils.RegisterActivity(true);
        }

        /// <summary>
        /// Runs on the thread pool. It selects the trim's report, enqueues the content for
        /// TrimState (0, 1 or 2 as chosen by the callers), sets _postTrimEvent from the report's
        /// EnableDisableSwitch, and then drains the queue. Aux1 and Aux2 use fixed cache entries 4
        /// and 5. Aux3 and Aux4 use entries 6 and 7, but only with horizontal-trim support and a
        /// long enough cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public async void ProcessTrimEvent(Trim TrimId, int TrimState)
        {
            await Task.Run(() =>
            {
                // A stick trim's report is the entry of its trim device, as TrimReportsActivity
                // finds it (the list runs throttle, aileron, elevator, rudder).
                var trimReport = _localTrimReportCache.Find(p => p.AssociatedTrim.EventId == (int)Util.TrimUtils.MapTrimToDevId(TrimId));
                switch (TrimId)
                {
                    case Trim.Aile:
                        {
                            // Aileron sets _postTrimEvent even when its report is disabled. The
                            // other trims change it only when their report is enabled.
                            if (trimReport.EnableDisableSwitch)
                            {
                                _postTrimEvent = true;
                            }
                            else
                            {
                                _postTrimEvent = false;
                            }
                            if (trimReport.Enable)
                            {
                                dummyTrimEvt.iContent = trimReport.TrimReports[TrimState];
                                dummyTrimEvt.trimState = TrimState;
                                // TrimStateContent is a struct, so each Enqueue stores a copy of
                                // dummyTrimEvt; reusing that field for the next event does not
                                // change entries already queued.
                                TrimAlarmQueue.Enqueue(dummyTrimEvt);
                            }
                            break;
                        }

                    case Trim.Elevator:
                        {
                            if (trimReport.Enable)
                            {
                                dummyTrimEvt.iContent = trimReport.TrimReports[TrimState];

                                dummyTrimEvt.trimState = TrimState;
                                TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                if (trimReport.EnableDisableSwitch)
                                {
                                    _postTrimEvent = true;
                                }
                                else
                                {
                                    _postTrimEvent = false;
                                }
                            }
                            break;
                        }
                    case Trim.Rudder:
                        {
                            if (trimReport.Enable)
                            {
                                // Rudder swaps states 0 and 1 and keeps the centre state. For
                                // example, a positive click arriving as 0 plays the content stored
                                // at index 1.
                                if (TrimState != 2)
                                {
                                    TrimState = TrimState == 1 ? 0 : 1;
                                }

                                dummyTrimEvt.iContent = trimReport.TrimReports[TrimState];

                                dummyTrimEvt.trimState = TrimState;
                                TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                if (trimReport.EnableDisableSwitch)
                                {
                                    _postTrimEvent = true;
                                }
                                else
                                {
                                    _postTrimEvent = false;
                                }
                            }
                            break;
                        }
                    case Trim.Throttle:
                        {
                            if (trimReport.Enable)
                            {
                                dummyTrimEvt.iContent = trimReport.TrimReports[TrimState];

                                dummyTrimEvt.trimState = TrimState;
                                TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                if (trimReport.EnableDisableSwitch)
                                {
                                    _postTrimEvent = true;
                                }
                                else
                                {
                                    _postTrimEvent = false;
                                }
                            }
                            break;
                        }
                    case Trim.Aux1:
                        {
                            if (_localTrimReportCache[4].Enable)
                            {
                                dummyTrimEvt.iContent = _localTrimReportCache[4].TrimReports[TrimState];

                                dummyTrimEvt.trimState = TrimState;
                                TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                if (_localTrimReportCache[4].EnableDisableSwitch)
                                {
                                    _postTrimEvent = true;
                                }
                                else
                                {
                                    _postTrimEvent = false;
                                }
                            }
                            break;
                        }
                    case Trim.Aux2:
                        {
                            if (_localTrimReportCache[5].Enable)
                            {
                                dummyTrimEvt.iContent = _localTrimReportCache[5].TrimReports[TrimState];

                                dummyTrimEvt.trimState = TrimState;
                                TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                if (_localTrimReportCache[5].EnableDisableSwitch)
                                {
                                    _postTrimEvent = true;
                                }
                                else
                                {
                                    _postTrimEvent = false;
                                }
                            }
                            break;
                        }
                    case Trim.Aux3:
                        {
                            if (Globals.Features.HorizontalTrimsSupported)
                            {
                                if (_localTrimReportCache.Count >= 7)
                                {
                                    if (_localTrimReportCache[6].Enable)
                                    {
                                        dummyTrimEvt.iContent = _localTrimReportCache[6].TrimReports[TrimState];

                                        dummyTrimEvt.trimState = TrimState;
                                        TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                        if (_localTrimReportCache[6].EnableDisableSwitch)
                                        {
                                            _postTrimEvent = true;
                                        }
                                        else
                                        {
                                            _postTrimEvent = false;
                                        }
                                    }
                                }
                                break;
                            }
                            break;
                        }
                    case Trim.Aux4:
                        {
                            if (Globals.Features.HorizontalTrimsSupported)
                            {
                                if (_localTrimReportCache.Count >= 8)
                                {
                                    if (_localTrimReportCache[7].Enable)
                                    {
                                        dummyTrimEvt.iContent = _localTrimReportCache[7].TrimReports[TrimState];

                                        dummyTrimEvt.trimState = TrimState;
                                        TrimAlarmQueue.Enqueue(dummyTrimEvt);

                                        if (_localTrimReportCache[7].EnableDisableSwitch)
                                        {
                                            _postTrimEvent = true;
                                        }
                                        else
                                        {
                                            _postTrimEvent = false;
                                        }
                                    }
                                }
                                break;
                            }
                            break;
                        }
                }
                // The queue is drained at the end of every call, including calls that enqueued
                // nothing.
                ExecuteTrimReports();
            });
        }

        /// <summary>
        /// Pairs report content with its trim state, so that ExecuteTrimReports can pick a centre
        /// or click tone when the content carries no data.
        /// </summary>
        struct TrimStateContent
        {
            public ModelLib.Audio_Events.IContent iContent;
            public int trimState;
        };

        /// <summary>
        /// Dequeues until the queue is empty, so each entry is handled once even if several trim
        /// tasks drain the queue at the same time.
        /// </summary>
        public void ExecuteTrimReports()
        {
            TrimStateContent TrimStateAlarm;
            while (TrimAlarmQueue.TryDequeue(out TrimStateAlarm))
            { 
                 // For the switch-and-tone report types, content with data is spoken as an audio
                 // event; content with empty data falls back to a built-in tone. Every other
                 // report type is queued to the audio handler directly.
                 if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndTone ||
                    TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate150 ||
                    TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate350 ||
                    TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate550)
                {
                    if (TrimStateAlarm.iContent.data.Length != 0)
                    {
                        AudioEventHandler.QueueInAudioEvent(TrimStateAlarm.iContent);
                    }
                    else
                    {
                        // State 2 plays the centre tone and any other state plays the click tone.
                        // The 150, 350 and 550 variants add the vibration pairs (20, 200), (20,
                        // 400) and (20, 600).
                        switch (TrimStateAlarm.trimState)
                        {
                            case 2:
                                Globals.Player.PlayTone(AlertSound.TrimCenter, 1);
                                if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate150) { Globals.Player.Vibrate(20, 200); }
                                else if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate350) { Globals.Player.Vibrate(20, 400); }
                                else if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate550) { Globals.Player.Vibrate(20, 600); }
                                break;
                            default:
                                Globals.Player.PlayTone(AlertSound.TrimClick, 1);
                                if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate150) { Globals.Player.Vibrate(20, 200); }
                                else if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate350) { Globals.Player.Vibrate(20, 400); }
                                else if (TrimStateAlarm.iContent.type == WarningReportTypes.SwitchAndToneAndVibrate550) { Globals.Player.Vibrate(20, 600); }
                                break;
                        }
                    }
                }
                else
                {
                    AudioEventHandler.QueueInAudioEvent(TrimStateAlarm.iContent);
                }
            }
        }
        #endregion
    }
}
