/*
 * Shows a live flight log screen: the latest QoS packet fields, the receiver voltage, a signal
 * value from the RPM packet, and the two model timers. A System.Timers.Timer fires every second
 * and posts the timer refresh to the application's synchronization context. QoS and RPM packets
 * arrive through TelemetryHandler events. These are subscribed while the fragment's menu is
 * visible and dropped when it is hidden or destroyed. Each packet handler stores the newest packet
 * and has at most one UI update outstanding at a time, while RefreshChanged resets every value
 * field to "---".
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using Shared;
using Shared.ViewModels;
using Timer = System.Timers.Timer;

namespace AirWare.UI.Views.Telemetry.Dashboard
{

    partial class TelemetryFlightLog : TelemetryBaseFragment
    {
        private TextView _aValue;
        private TextView _bValue;
        private TextView _lValue;
        private TextView _rValue;
        private TextView _fValue;
        private TextView _hValue;
        private TextView _voltageValue;

        /// <summary>
        /// True from the moment a QoS UI update is handed to RunOnUiThread until its lambda
        /// finishes; packets arriving in between only replace _lastQosPacket.
        /// </summary>
        private bool _qosUpdateActive;
        private bool _rpmUpdateActive;
        private TextView _timerLog;
        private TextView _timerLog2;
        private TextView _rssiLabel;
        private TextView _rssiValue;
        /// <summary>
        /// RSSI display format read in OnResume: 1 selects percent RSSI, 2 selects range, and any
        /// other value selects dBm.
        /// </summary>
        private int _rssiFormat;

        private Timer _timer;

        private QosPacket _lastQosPacket;
        private RpmVoltsTemp _lastRpmPacket;

        #region OnCreateView()

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view =
                inflater.Inflate(Resource.Layout.TelemetryFlightLog, null);

            FindControls(view);

            // Without this, a second OnCreateView on the same instance would leave the old timer
            // firing alongside the new one.
            if(_timer != null)
            {
                _timer.Stop();
                _timer.Close();
            }

            // Enabled = true starts the timer immediately, and Elapsed repeats every 1000 ms
            // because AutoReset defaults to true.
            _timer = new Timer {Enabled = true, Interval = 1000};
            _timer.Elapsed += Timer_Elapsed;

            UpdateBkgColorForTheme(view, Resource.Id.FLogRootLayout);

            return view;
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so the view updates are posted to
        /// Application.SynchronizationContext instead of running here.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                HandleTimer1();
                HandleTimer2();
            }, null);
        }

        /// <summary>
        /// Reads the first timer's mode on every tick, so switching it to Off hides the text within
        /// about a second, and any other mode shows it again with the current display.
        /// </summary>
        protected void HandleTimer1()
        {
            var timer1Mode = Globals.GlobalModelCache.getSelectedModel().timerFirstViewModel.TimerMode;

            if(timer1Mode != TimerViewModel.Mode.Off)
            {
                _timerLog.Visibility = ViewStates.Visible;
                _timerLog.Text = Globals.timer1.TimeDisplay;
            }
            else
            {
                _timerLog.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Same as HandleTimer1, but for the second timer view and Globals.timer2.
        /// </summary>
        protected void HandleTimer2()
        {
            var timer2Mode = Globals.GlobalModelCache.getSelectedModel().timerSecondViewModel.TimerMode;

            if(timer2Mode != TimerViewModel.Mode.Off)
            {
                _timerLog2.Visibility = ViewStates.Visible;
                _timerLog2.Text = Globals.timer2.TimeDisplay;
            }
            else
            {
                _timerLog2.Visibility = ViewStates.Gone;
            }
        }

        #endregion OnCreateView()

        #region SetMenuVisibility()

        /// <summary>
        /// Each subscription is removed before it is added, so repeated calls with true leave a
        /// single handler attached. Hiding removes only the QoS and RPM handlers; RefreshChanged
        /// stays attached until OnDestroy.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if(!menuVisible)
            {
                TelemetryHandler.GetInstance().QosPropertyChanged -= TelemetryFlightLog_QosPropertyChanged;
                TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryFlightLog_RpmPropertyChanged;
            }
            else
            {
                TelemetryHandler.GetInstance().QosPropertyChanged -= TelemetryFlightLog_QosPropertyChanged;
                TelemetryHandler.GetInstance().QosPropertyChanged += TelemetryFlightLog_QosPropertyChanged;

                TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryFlightLog_RpmPropertyChanged;
                TelemetryHandler.GetInstance().RpmPropertyChanged += TelemetryFlightLog_RpmPropertyChanged;

                TelemetryHandler.GetInstance().RefreshChanged -= TelemetryFlightLog_RefreshChanged;
                TelemetryHandler.GetInstance().RefreshChanged += TelemetryFlightLog_RefreshChanged;
            }
        }

        #endregion SetMenuVisibility()

        #region OnResume()

        /// <summary>
        /// The label is chosen again on each resume, so a format change shows when the screen comes
        /// back. UpdateUiValuesRssi uses the same _rssiFormat cases for the value text.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            _rssiFormat = TelemetryHandler.GetInstance().GetRssiFormat();

            switch (_rssiFormat)
            {
                // Any format other than 1 or 2, including 0, falls back to the dBm label.
                default:
                    _rssiLabel.Text = Resources.GetString(Resource.String.DBm_Label);
                    break;

                case 1:
                    _rssiLabel.Text = Resources.GetString(Resource.String.RSSI_Label);
                    break;

                case 2:
                    _rssiLabel.Text = Resources.GetString(Resource.String.Range_Label);
                    break;
            }
        }

        #endregion OnResume()

        #region TelemetryFlightLog_RefreshChanged()

        /// <summary>
        /// Leaves _lastQosPacket and _lastRpmPacket untouched, so the next packet event writes real
        /// values into the fields again.
        /// </summary>
        private void TelemetryFlightLog_RefreshChanged(object sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                _aValue.Text = "---";

                _bValue.Text = "---";

                // L
                _lValue.Text = "---";

                // R
                _rValue.Text = "---";

                // RSSI
                _rssiValue.Text = "---";

                // F
                _fValue.Text = "---";

                // H
                _hValue.Text = "---";

                // RXVolts
                _voltageValue.Text = "---";
            });
        }

        #endregion TelemetryFlightLog_RefreshChanged()

        #region OnDestroy()

        /// <summary>
        /// Stops and releases the per-second timer and detaches all three TelemetryHandler
        /// subscriptions, so the handler no longer calls into this fragment.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if(_timer != null)
            {
                _timer.Stop();
                _timer.Close();
                // Nulling the field lets a later OnCreateView skip stopping and closing a timer
                // that is already closed.
                _timer = null;
            }

            TelemetryHandler.GetInstance().RefreshChanged -= TelemetryFlightLog_RefreshChanged;
            TelemetryHandler.GetInstance().QosPropertyChanged -= TelemetryFlightLog_QosPropertyChanged;
            TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryFlightLog_RpmPropertyChanged;
        }

        #endregion OnDestroy()

        #region FindControls()

        /// <summary>
        /// Must run before SetModelTimer, which writes to _timerLog and _timerLog2 directly.
        /// </summary>
        private void FindControls(View view)
        {
            _aValue = view.FindViewById<TextView>(Resource.Id.AValue);
            _bValue = view.FindViewById<TextView>(Resource.Id.BValue);
            _lValue = view.FindViewById<TextView>(Resource.Id.LValue);
            _rValue = view.FindViewById<TextView>(Resource.Id.RValue);
            _rssiValue = view.FindViewById<TextView>(Resource.Id.RSSIValue);
            _rssiLabel = view.FindViewById<TextView>(Resource.Id.RSSILabel);
            _fValue = view.FindViewById<TextView>(Resource.Id.FValue);
            _hValue = view.FindViewById<TextView>(Resource.Id.HValue);
            _timerLog = view.FindViewById<TextView>(Resource.Id.TimerOutput);
            _timerLog2 = view.FindViewById<TextView>(Resource.Id.TimerOutput2);
            _voltageValue = view.FindViewById<TextView>(Resource.Id.VoltageValue);
            SetModelTimer(_timerLog);
        }

        #endregion FindControls()

        #region TelemetryFlightLog_RpmPropertyChanged()

        /// <summary>
        /// The event sender is the packet itself and is cast to RpmVoltsTemp; a sender of any other
        /// type throws InvalidCastException here.
        /// </summary>
        private void TelemetryFlightLog_RpmPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Events can still arrive while the activity is closing, and they are ignored then.
            if (Activity.IsFinishing)
                return;

            _lastRpmPacket = (RpmVoltsTemp) sender;

            UpdateUiValuesRssi();
        }


        /// <summary>
        /// As the RPM handler: the newest QoS packet is kept for the posted update.
        /// </summary>
        private void TelemetryFlightLog_QosPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (Activity.IsFinishing)
                return;

            _lastQosPacket = (QosPacket) sender;

            UpdateUiValues();
        }

        #endregion TelemetryFlightLog_RpmPropertyChanged()

        #region SetModelTimer()

        /// <summary>
        /// Sets the initial text of both timer views when the view is built and hides any timer
        /// whose mode is Off. Visibility is set back to Visible by HandleTimer1 and HandleTimer2 on
        /// the next tick.
        /// </summary>
        protected void SetModelTimer(TextView textView)
        {
            var timer1Mode = Globals.GlobalModelCache.getSelectedModel().timerFirstViewModel.TimerMode;

            if(timer1Mode != TimerViewModel.Mode.Off)
            {
                _timerLog.Text = Globals.timer1.TimeDisplay;
            }
            else
            {
                _timerLog.Visibility = ViewStates.Gone;
            }

            var timer2Mode = Globals.GlobalModelCache.getSelectedModel().timerSecondViewModel.TimerMode;

            if(timer2Mode != TimerViewModel.Mode.Off)
            {
                _timerLog2.Text = Globals.timer2.TimeDisplay;
            }
            else
            {
                _timerLog2.Visibility = ViewStates.Gone;
            }
        }

        #endregion SetModelTimer()

        #region UpdateUiValuesRssi()

        /// <summary>
        /// Shows the newest RPM packet's signal value in the current format. For example, format 1
        /// with RSSI 87 gives "87%", format 2 with Range 60 gives "60%R", and any other format
        /// prints DBm unchanged.
        /// </summary>
        private void UpdateUiValuesRssi()
        {
            if (_lastRpmPacket == null)
                return;

            // Must wait until completion before launching again
            if (_rpmUpdateActive)
                return;

            // The flag is cleared only at the end of the lambda, so packets arriving before then
            // only replace _lastRpmPacket. The lambda reads that field when it runs, so it shows
            // the newest packet stored by then.
            _rpmUpdateActive = true;

            RunOnUiThread(() =>
            {
                if (_lastRpmPacket.ValidDBm)
                {
                    switch (_rssiFormat)
                    {
                        default:
                            _rssiValue.Text = _lastRpmPacket.DBm.ToString();
                            break;

                        case 1:
                            _rssiValue.Text = $"{_lastRpmPacket.RSSI}%";
                            break;

                        case 2:
                            _rssiValue.Text = $"{_lastRpmPacket.Range}%R";
                            break;
                    }
                }
                else
                {
                    // A false ValidDBm blanks the value in every format, not only in dBm.
                    _rssiValue.Text = "---";
                }

                _rpmUpdateActive = false;
            });
        }

        #endregion UpdateUiValuesRssi()

        #region UpdateUiValues()

        /// <summary>
        /// Writes each QoS field, or "---" when that field's validity flag is false. The flags are
        /// checked one by one, so a single invalid field does not blank the others.
        /// </summary>
        private void UpdateUiValues()
        {
            if (_lastQosPacket == null)
                return;

            // Must wait until completion before launching again
            if (_qosUpdateActive)
                return;

            // As with _rpmUpdateActive, the flag is cleared at the end of the lambda, which reads
            // _lastQosPacket when it runs.
            _qosUpdateActive = true;

            RunOnUiThread(() =>
            {
                if (_lastQosPacket.IsValidA)
                {
                    _aValue.Text = _lastQosPacket.A.ToString();
                }
                else
                {
                    _aValue.Text = "---";
                }

                if (_lastQosPacket.IsValidB)
                {
                    _bValue.Text = _lastQosPacket.B.ToString();
                }
                else
                {
                    _bValue.Text = "---";
                }

                // L
                if (_lastQosPacket.IsValidL)
                {
                    _lValue.Text = _lastQosPacket.L.ToString();
                }
                else
                {
                    _lValue.Text = "---";
                }

                // R
                if (_lastQosPacket.IsValidR)
                {
                    _rValue.Text = _lastQosPacket.R.ToString();
                }
                else
                {
                    _rValue.Text = "---";
                }

                // F
                if (_lastQosPacket.IsValidFrame)
                {
                    _fValue.Text = _lastQosPacket.F.ToString();
                }
                else
                {
                    _fValue.Text = "---";
                }

                // H
                if (_lastQosPacket.IsValidHold)
                {
                    _hValue.Text = _lastQosPacket.H.ToString();
                }
                else
                {
                    _hValue.Text = "---";
                }

                // RXVolts
                if (_lastQosPacket.IsValidVoltage)
                {
                    // Receiver voltage gets a " V" suffix, so 5.1 becomes "5.1 V"; the other
                    // fields show the bare number.
                    _voltageValue.Text = String.Format("{0} V", _lastQosPacket.RxVoltage);
                }
                else
                {
                    _voltageValue.Text = "---";
                }

                _qosUpdateActive = false;
            });
        }

        #endregion UpdateUiValues()
    }
}
