/*
 * Shows live ESC telemetry on a dashboard page: RPM, input voltage, motor and BEC current, output,
 * throttle and temperatures. OnCreate caches the unit labels, and OnCreateView inflates the
 * layout, finds the text views and fills them with "---". The page listens to TelemetryHandler's
 * ESCPropertyChanged only while it is visible and resumed: SetMenuVisibility and OnResume attach
 * the handler, and OnPause or a hidden state detach it. Each event is posted to the UI thread
 * through Application.SynchronizationContext, and the isInEvent flag keeps at most one such update
 * waiting at a time.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.ChannelProcessor.Telemetry;
using System.Threading;
using Shared.StorageModels.Telemetry.Configuration;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class TelemetryEscFragment : TelemetryBaseFragment
    {
        private TextView _valRPM;
        private TextView _valVolt;
        private TextView _valMotor;
        private TextView _valMotorOutput;
        private TextView _valThrottle;
        private TextView _valFETTemp;
        private TextView _valBEC;
        private TextView _valBEC_A;
        private TextView _valBEC_V;

        /// <summary>
        /// True from the moment an event is accepted until its posted update starts on the UI
        /// thread; events arriving in between are dropped, not queued.
        /// </summary>
        private bool isInEvent;


        /// <summary>
        /// Taken once per fragment instance; every subscribe, unsubscribe, RPM read and unit-system
        /// read goes through this reference.
        /// </summary>
        private TelemetryHandler _Instance = TelemetryHandler.GetInstance();

        private string _ampLabel;
        private string _voltLabel;
        private string _tempLabel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The labels are cached for the fragment's lifetime and reused as suffixes on every
            // update.
            _ampLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Current);
            _voltLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Voltage);
            _tempLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Temperature);
        }
        
        /// <summary>
        /// Removing before adding keeps a single subscription however often the page is shown;
        /// delegates built from the same method and target compare equal, so the new instances here
        /// remove the earlier one.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if(!menuVisible)
            {
                _Instance.ESCPropertyChanged -= new PropertyChangedEventHandler(TelemetryEscFragment_ESCPropertyChanged);
            }
            else
            {
                _Instance.ESCPropertyChanged -= new PropertyChangedEventHandler(TelemetryEscFragment_ESCPropertyChanged);
                _Instance.ESCPropertyChanged += new PropertyChangedEventHandler(TelemetryEscFragment_ESCPropertyChanged);
            }
        }

        /// <summary>
        /// Re-attaches after a pause, but only when this page is the one shown, because a hidden
        /// page must not keep receiving updates.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Unsubscribe on pause; re-subscription happens on resume when visible, or through SetMenuVisibility.
            _Instance.ESCPropertyChanged -= new PropertyChangedEventHandler(TelemetryEscFragment_ESCPropertyChanged);
        }
             
        private void TelemetryEscFragment_ESCPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing)
            {
                return;
            }

            if (isInEvent) { return; }
            isInEvent = true;
            // The sender is expected to be the ESCPacket itself; any other sender type throws
            // InvalidCastException here.
            ESCPacket pkt = (ESCPacket)sender;
            UpdateUI(pkt);
        }
        
        private void UpdateUI(ESCPacket pkt)
        {
            // The lambda runs later on the main thread, so it reads the packet's fields as they
            // are then, not as they were when the event fired.
            Application.SynchronizationContext.Post(_ =>
            {
                // Cleared before the views are written, so an event raised during this update can
                // already post the next one.
                isInEvent = false;
                if (pkt.IsValid_RPM_RAW)
                {
                    // RPM comes from the handler, not the packet; "#,0" groups thousands and keeps
                    // zero as "0", so 12345 shows as "12,345" under an en-US culture.
                    _valRPM.Text = string.Format("{0:#,0}", _Instance.Get_RPM_ESC());
                }
                else
                    _valRPM.Text = "---";

                if(pkt.IsValid_voltsInput_RAW)
                {
                    // An invalid reading shows "---" but keeps its unit suffix, so the row's
                    // layout stays the same.
                    _valVolt.Text = string.Format("{0}", pkt.voltsInput) + " " + _voltLabel;
                }
                else
                    _valVolt.Text = "---" + " " + _voltLabel;

                if(pkt.IsValid_currentMotor_RAW)
                {
                    _valMotor.Text = string.Format("{0}", pkt.currentMotor) + " " + _ampLabel;
                }
                else
                    _valMotor.Text = "---" + " " + _ampLabel;

                if (pkt.IsValid_powerOut_RAW)
                {
                    _valMotorOutput.Text = string.Format("{0}", pkt.powerOut) + " % Output";
                }
                else
                    _valMotorOutput.Text = "---" + " % Output";

                if(pkt.IsValid_throttle_RAW)
                {
                    _valThrottle.Text = string.Format("{0}", pkt.throttle) + " %";
                }
                else
                    _valThrottle.Text = "---" + " %";

                if(pkt.IsValid_currentBEC_RAW)
                {
                    _valBEC_A.Text = string.Format("{0}", pkt.currentBEC) + " " + _ampLabel;
                }
                else
                    _valBEC_A.Text = "---" + " " + _ampLabel;

                if(pkt.IsValid_voltsBEC_RAW)
                {
                    _valBEC_V.Text = string.Format("{0}", pkt.voltsBEC) + " " + _voltLabel;
                }
                else
                    _valBEC_V.Text = "---" + " " + _voltLabel;

                if (pkt.IsValid_tempFET_RAW)
                {
                    // A Unit_System of 2 or more selects the metric temperature and anything lower
                    // selects the US one; both use the same cached _tempLabel.
                    if (_Instance.Unit_System >= 2)
                    {
                        _valFETTemp.Text = string.Format("{0}", pkt.tempFET_Metric) + " " + _tempLabel;
                    }
                    else
                    {
                        _valFETTemp.Text = string.Format("{0}", pkt.tempFET_US) + " " + _tempLabel;
                    }
                }
                else
                    _valFETTemp.Text = "---";

                if (pkt.IsValid_tempBEC_RAW)
                {
                    if (_Instance.Unit_System >= 2)
                    {
                        _valBEC.Text = string.Format("{0}", pkt.tempBEC_Metric) + " " + _tempLabel;
                    }
                    else
                    {
                        _valBEC.Text = string.Format("{0}", pkt.tempBEC_US) + " " + _tempLabel;
                    }
                }
                else
                    _valBEC.Text = "---";

            }, null);
        }
      
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                                        Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryEsc, null);
            FindControls(view);
            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.EscStatRootLayout);
            return view;
        }
        
        /// <summary>
        /// Every id must exist in the TelemetryEsc layout; a missing one leaves its field null, and
        /// the placeholder assignment below then throws.
        /// </summary>
        private void FindControls(View view)
        {
            _valRPM = view.FindViewById<TextView>(Resource.Id.valRPM);
            _valVolt = view.FindViewById<TextView>(Resource.Id.valVolt);
            _valMotor = view.FindViewById<TextView>(Resource.Id.valMotor);
            _valMotorOutput = view.FindViewById<TextView>(Resource.Id.valMotorOutput);
            _valThrottle = view.FindViewById<TextView>(Resource.Id.valThrottle);
            _valFETTemp = view.FindViewById<TextView>(Resource.Id.valFETTemp);
            _valBEC = view.FindViewById<TextView>(Resource.Id.valBEC);
            _valBEC_A = view.FindViewById<TextView>(Resource.Id.valBECA);
            _valBEC_V = view.FindViewById<TextView>(Resource.Id.valBECV);

            // These placeholders stay until the first packet's update runs.
            _valRPM.Text = "---";
            _valVolt.Text = "---";
            _valMotor.Text = "---";
            _valMotorOutput.Text = "---";
            _valThrottle.Text = "---";
            _valFETTemp.Text = "---";
            _valBEC.Text = "---";
            _valBEC_A.Text = "---";
            _valBEC_V.Text = "---";
        }
    }
}
