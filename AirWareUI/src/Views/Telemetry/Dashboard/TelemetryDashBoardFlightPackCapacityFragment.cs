/*
 * Shows flight pack current, charge used and temperature from FlightPackmAhPacket events on three
 * labels. OnCreate resolves the unit labels, and OnCreateView finds the labels and blanks them.
 * SetMenuVisibility, OnResume and OnPause keep a single subscription to
 * FlightPackmAhPropertyChanged while the page is visible and resumed. Each event passes a busy
 * flag, and UpdateUI then posts the label writes to the UI thread, where the flag is cleared.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using System.Threading;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
#nullable enable
    partial class TelemetryDashBoardFlightPackCapacityFragment : TelemetryBaseFragment
    {
        private TextView? _CurrentMinLabel1;
        private TextView? _CapacityMinLabel2;
        private TextView? _tempMinLabel3;

        /// <summary>
        /// Busy flag shared by the event handler and the posted work. It is set before posting and
        /// cleared only when the UI thread runs the post, so packets arriving in between are
        /// dropped rather than queued.
        /// </summary>
        private bool isInEvent = false;

        private string? _ampLabel;
        private string? _capacityLabel;
        private string? _tempLabel;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Resolved once per fragment creation; UpdateUI appends these after each value,
            // separated by a space.
            _ampLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.milli_Ampere);
            _capacityLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Ampere_hour);
            _tempLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Celscius);
        }
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (!menuVisible)
            {
                // When the page is hidden, only the packet feed is dropped, because this fragment
                // has no refresh handler.
                TelemetryHandler.GetInstance().FlightPackmAhPropertyChanged -= TelemetryFlightPackCapacityFragment_FlightPackmAhPropertyChanged;
                return;
            }

            // Unsubscribing first means a second visible call replaces the handler instead of
            // adding another.
            TelemetryHandler.GetInstance().FlightPackmAhPropertyChanged -= TelemetryFlightPackCapacityFragment_FlightPackmAhPropertyChanged;
            TelemetryHandler.GetInstance().FlightPackmAhPropertyChanged += TelemetryFlightPackCapacityFragment_FlightPackmAhPropertyChanged;

        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().FlightPackmAhPropertyChanged -= TelemetryFlightPackCapacityFragment_FlightPackmAhPropertyChanged;

        }

        private void TelemetryFlightPackCapacityFragment_FlightPackmAhPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Checked first so that no work is posted once the activity is closing.
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            // Direct cast, so a sender that is not a FlightPackmAhPacket throws
            // InvalidCastException here.
            UpdateUI((FlightPackmAhPacket)sender);
        }

        /// <summary>
        /// Writes current, charge used and temperature from one packet on the UI thread; invalid
        /// fields show "---".
        /// </summary>
        private void UpdateUI(FlightPackmAhPacket pkt)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                // Cleared at the start of the posted work, so a packet raised while these labels
                // are being written can schedule the next update.
                isInEvent = false;


                // Uses the current culture's default number formatting, not fixed decimals. For
                // example, 12.5 shows as "12.5", then a space and the unit label.
                _CurrentMinLabel1.Text = (pkt.IsValid_Current_A ? string.Format("{0}", pkt.current_A) : "---") + " " + _ampLabel;
                _CapacityMinLabel2.Text = (pkt.IsValid_chargeUsed_A ? string.Format("{0}", pkt.chargeUsed_A) : "---") + " " + _capacityLabel;
                if (pkt.IsValid_temp_A)
                {
                    // Unit_System values of 2 and above select the metric temperature, lower
                    // values the US one; each is shown with its own unit label.
                    if (TelemetryHandler.GetInstance().Unit_System >= 2)
                    {
                        _tempMinLabel3.Text = string.Format("{0} {1}", pkt.temp_A_Metric, _tempLabel);
                    }
                    else
                    {
                        // The Fahrenheit label is a literal here, while the metric branch uses the
                        // configured Celsius unit label.
                        _tempMinLabel3.Text = string.Format("{0} {1}", pkt.temp_A_US, "°F");
                    }
                }
                else
                {
                    // Invalid temperature shows "---" without a unit, unlike current and capacity.
                    _tempMinLabel3.Text = "---";
                }
            }, null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryDashBoardFlightPackCapacityFragment, null);

            FindControls(view);

            UpdateShading(view);

            UpdateBkgColorForTheme(view, Resource.Id.FPackRootLayout);

            return view;
        }

        private void FindControls(View view)
        {
            _CurrentMinLabel1 = view.FindViewById<TextView>(Resource.Id.minLabel1);
            _CapacityMinLabel2 = view.FindViewById<TextView>(Resource.Id.minLabel2);
            _tempMinLabel3 = view.FindViewById<TextView>(Resource.Id.minLabel3);

            // Labels start as "---" because nothing here posts a refresh before the first packet.
            _CurrentMinLabel1.Text = "---";
            _CapacityMinLabel2.Text = "---";
            _tempMinLabel3.Text = "---";
        }
    }
}
