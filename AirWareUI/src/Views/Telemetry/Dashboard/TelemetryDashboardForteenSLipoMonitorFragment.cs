/*
 * Shows one cell voltage from LipoMon14Packet events on a single label. OnCreate resolves the volt
 * unit label, and OnCreateView finds the label. SetMenuVisibility, OnResume and OnPause keep a
 * single subscription to LipoMon14PropertyChanged while the page is visible and resumed. Each
 * event passes a busy flag, and UpdateUI then posts the label write to the UI thread, where the
 * flag is cleared.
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
    partial class TelemetryDashboardForteenSLipoMonitorFragment : TelemetryBaseFragment
    {
        private TextView? _cellLabel;

        /// <summary>
        /// Set by the handler and cleared inside the posted work, so packets that arrive before the
        /// UI thread runs the update are dropped.
        /// </summary>
        private bool isInEvent = false;
         
        private string? _voltLabel;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _voltLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volt);
        }
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (!menuVisible)
            {
                TelemetryHandler.GetInstance().LipoMon14PropertyChanged -= TelemetryDashboardForteenSLipoMonitorFragment_LipoMon14PropertyChanged;
                return;
            }

            TelemetryHandler.GetInstance().LipoMon14PropertyChanged -= TelemetryDashboardForteenSLipoMonitorFragment_LipoMon14PropertyChanged;
            TelemetryHandler.GetInstance().LipoMon14PropertyChanged += TelemetryDashboardForteenSLipoMonitorFragment_LipoMon14PropertyChanged;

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

            // Only the packet feed is removed while paused; OnResume adds it back through
            // SetMenuVisibility if the page is still visible.
            TelemetryHandler.GetInstance().LipoMon14PropertyChanged -= TelemetryDashboardForteenSLipoMonitorFragment_LipoMon14PropertyChanged;

        }

        private void TelemetryDashboardForteenSLipoMonitorFragment_LipoMon14PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            // Direct cast, so a sender that is not a LipoMon14Packet throws InvalidCastException
            // here.
            UpdateUI((LipoMon14Packet)sender);
        }

        /// <summary>
        /// Shows only the first cell voltage of the packet; the array must hold at least one
        /// element.
        /// </summary>
        private void UpdateUI(LipoMon14Packet pkt)
        {
            Application.SynchronizationContext.Post(_ =>
            {

                isInEvent = false;

                // No validity check is made, and default formatting is used. For example, a value
                // of 4.1 shows as "4.1", then a space and the volt label.
                _cellLabel.Text = string.Format("{0} {1}", pkt.cell[0], _voltLabel);
            }, null);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryDashboardForteenSLipoMonitorFragment, null);
            FindControls(view);

            UpdateBkgColorForTheme(view, Resource.Id.Lipo14RootLayout);
            return view;
            
        }

        private void FindControls(View view)
        {

            // No initial text is set, so the label keeps its layout text until the first packet
            // arrives.
            _cellLabel = view.FindViewById<TextView>(Resource.Id.CellLabel);
        }
    }
}
