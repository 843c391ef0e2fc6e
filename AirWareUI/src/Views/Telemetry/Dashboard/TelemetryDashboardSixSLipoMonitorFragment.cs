/*
 * Shows the first cell voltage and the temperature from LiPo monitor packets on a dashboard page.
 * The fragment listens to the telemetry handler's LipoMonPropertyChanged event only while its page
 * is visible. SetMenuVisibility attaches or detaches the handler, OnResume attaches it again when
 * visible, and OnPause detaches it. Each event posts one update to the UI thread, and events that
 * arrive before that update has run are dropped.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard;

internal partial class TelemetryDashboardSixSLipoMonitorFragment : TelemetryBaseFragment
{
    private TextView _cellLabel, _tempLabel;

    /// <summary>
    /// Set when an update is posted and cleared when it runs, so at most one update waits in the
    /// queue.
    /// </summary>
    private bool isInEvent;

    private string _voltLbl, _tempLbl;

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        _voltLbl = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volts);
        _tempLbl = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Temp);
    }

    public override void SetMenuVisibility(bool menuVisible)
    {
        base.SetMenuVisibility(menuVisible);
        if (!menuVisible)
        {
            TelemetryHandler.GetInstance().LipoMonPropertyChanged -= TelemetryDashboardSixSLipoMonitorFragment_LipoMonPropertyChanged;

            return;
        }

        // Removing before adding keeps a single subscription when this runs repeatedly, such as
        // from OnResume while already visible.
        TelemetryHandler.GetInstance().LipoMonPropertyChanged -= TelemetryDashboardSixSLipoMonitorFragment_LipoMonPropertyChanged;
        TelemetryHandler.GetInstance().LipoMonPropertyChanged += TelemetryDashboardSixSLipoMonitorFragment_LipoMonPropertyChanged;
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
        TelemetryHandler.GetInstance().LipoMonPropertyChanged -= TelemetryDashboardSixSLipoMonitorFragment_LipoMonPropertyChanged;
    }

    private void TelemetryDashboardSixSLipoMonitorFragment_LipoMonPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (this.Activity.IsFinishing) return;
        if (isInEvent)
            return;
        isInEvent = true;
        // The sender is cast to the packet, so the event must be raised with a LipoMonPacket as
        // sender.
        UpdateUI((LipoMonPacket)sender);
    }

    private void UpdateUI(LipoMonPacket pkt)
    {
        Application.SynchronizationContext.Post(_ =>
        {
            isInEvent = false;
            // Unit system values of 2 or more select the metric temperature, and lower values
            // select the US reading.
            var isMetric = TelemetryHandler.GetInstance().Unit_System >= 2;
            var temp = isMetric ? pkt.temp_Metric : pkt.temp_US;
            // Only cell[0] is shown, so a value of 3.9 reads as 3.9 followed by the volts label.
            _cellLabel.Text = $"{pkt.cell[0]} {_voltLbl}";
            _tempLabel.Text = $"{temp} {_tempLbl}";
        }, null);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.TelemetryDashboardSixSLipoMonitorFragment, null);
        FindControls(view);
        UpdateBkgColorForTheme(view, Resource.Id.Lipo6RootLayout);
        return view;
    }

    private void FindControls(View view)
    {
        _cellLabel = view.FindViewById<TextView>(Resource.Id.CellLabel);
        _tempLabel = view.FindViewById<TextView>(Resource.Id.TempLabel);
        // Dashes with units show until the first packet arrives.
        _cellLabel.Text = "--- " + ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volts);
        _tempLabel.Text = "--- " + ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Temp);
    }
}
