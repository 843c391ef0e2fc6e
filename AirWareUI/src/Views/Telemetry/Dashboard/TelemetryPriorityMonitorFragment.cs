/*
 * Refreshes a table of up to 12 priority monitor lines while the page is visible. A
 * System.Timers.Timer ticks every 250 ms on a background thread, and each tick checks that the
 * priority monitor is enabled and the page is shown, then posts the work to the UI thread. There
 * the line data is sorted by count, highest first, each displayed line gets its whole-number share
 * of the total, and rows are shown or hidden by device. The timer starts in OnResume, stops in
 * OnPause and OnStop, and is detached and released in OnDestroy.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using System;
using System.Linq;
using System.Timers;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard;

internal class TelemetryPriorityMonitorFragment : TelemetryBaseFragment
{
    private Timer timerUI;

    /// <summary>
    /// Index i holds the row whose visibility follows line control i.
    /// </summary>
    private LinearLayout[] _lineLayouts;

    private PriorityMonitorLine[] _lineControls;

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // Both arrays have 12 slots, which caps the number of lines displayed.
        _lineLayouts = new LinearLayout[12];
        _lineControls = new PriorityMonitorLine[12];

        timerUI = new Timer();
        timerUI.Interval = 250;
        // Created disabled so no tick arrives before OnResume starts it.
        timerUI.Enabled = false;
        timerUI.Elapsed += TimerUI_Elapsed;
    }

    public override void SetMenuVisibility(bool menuVisible)
    {
        base.SetMenuVisibility(menuVisible);
    }

    public override void OnResume()
    {
        base.OnResume();

        // Disabling and resetting the interval restarts the countdown, so the first tick comes a
        // full 250 ms after resume.
        timerUI.Enabled = false;
        timerUI.Interval = 250;
        timerUI.Enabled = true;
    }

    public override void OnPause()
    {
        base.OnPause();

        if (timerUI.Enabled) timerUI.Stop();
    }

    public override void OnStop()
    {
        base.OnStop();

        if (timerUI.Enabled) timerUI.Stop();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (timerUI != null)
        {
            if (timerUI.Enabled) timerUI.Stop();
            timerUI.Elapsed -= TimerUI_Elapsed;
            timerUI.Enabled = false;
            timerUI = null;
        }
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.TelemetryPriorityMonitor, null);
        FindControls(view);
        UpdateShading(view);
        UpdateBkgColorForTheme(view, Resource.Id.PMonRootLayout);
        return view;
    }

    private void FindControls(View view)
    {
        _lineControls[0] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line1);
        _lineControls[1] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line2);
        _lineControls[2] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line3);
        _lineControls[3] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line4);
        _lineControls[4] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line5);
        _lineControls[5] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line6);
        _lineControls[6] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line7);
        _lineControls[7] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line8);
        _lineControls[8] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line9);
        _lineControls[9] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line10);
        _lineControls[10] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line11);
        _lineControls[11] = view.FindViewById<PriorityMonitorLine>(Resource.Id.Line12);

        _lineLayouts[0] = view.FindViewById<LinearLayout>(Resource.Id.light_row_0);
        _lineLayouts[1] = view.FindViewById<LinearLayout>(Resource.Id.dark_row_0);
        _lineLayouts[2] = view.FindViewById<LinearLayout>(Resource.Id.light_row_1);
        _lineLayouts[3] = view.FindViewById<LinearLayout>(Resource.Id.dark_row_1);
        _lineLayouts[4] = view.FindViewById<LinearLayout>(Resource.Id.light_row_2);
        _lineLayouts[5] = view.FindViewById<LinearLayout>(Resource.Id.dark_row_2);
        _lineLayouts[6] = view.FindViewById<LinearLayout>(Resource.Id.light_row_3);
        _lineLayouts[7] = view.FindViewById<LinearLayout>(Resource.Id.dark_row_3);
        _lineLayouts[8] = view.FindViewById<LinearLayout>(Resource.Id.light_row_4);
        _lineLayouts[9] = view.FindViewById<LinearLayout>(Resource.Id.dark_row_4);
        _lineLayouts[10] = view.FindViewById<LinearLayout>(Resource.Id.light_row_5);
        _lineLayouts[11] = view.FindViewById<LinearLayout>(Resource.Id.dark_row_5);
    }

    private void TimerUI_Elapsed(object sender, ElapsedEventArgs e)
    {
        if (!Globals.PriorityMon.Enabled) return;
        if (!IsMenuVisible) return;

        try
        {
            // Line controls must be changed on the UI thread, so the work is posted to the main
            // synchronization context.
            Application.SynchronizationContext.Post(_ =>
            {
                var pmd = Globals.PriorityMon.GetLineData()
                    .ToArray();

                var cntLines = Math.Min(_lineControls.Length, pmd.Count());

                var swapped = false;

                // Bubble sort, descending by Count, repeated until a pass makes no swap. Only a
                // strictly greater count swaps, so equal counts keep their order. The whole array
                // is sorted before the first 12 are taken, so the 12 highest counts are shown.
                while (!swapped)
                {
                    swapped = true;

                    for (var i = 0; i < pmd.Length - 1; i++)
                    {
                        if (pmd[i + 1].Count > pmd[i].Count)
                        {
                            swapped = false;
                            var tmp = pmd[i].Copy();
                            pmd[i] = pmd[i + 1].Copy();
                            pmd[i + 1] = tmp;
                        }
                    }
                }

                var cntAll = 0;
                // The total covers only displayed lines, so percentages are shares of what is on
                // screen.
                for (var i = 0; i < cntLines; ++i) cntAll += pmd[i].Count;
                if (cntAll == 0) cntAll = 1; // prevent divide by 0
                for (var i = 0; i < cntLines; ++i)
                {
                    // Integer division truncates: counts 30, 10 and 0 give 75, 25 and 0, and three
                    // counts of 1 give 33 each, totalling 99.
                    pmd[i].Percent = pmd[i].Count * 100 / cntAll;
                    _lineControls[i].UpdateUI(pmd[i]);
                    // When fewer than 12 lines are returned, the controls and rows past that count
                    // keep their last state.
                    _lineLayouts[i].Visibility = pmd[i].Device == 0 ? ViewStates.Gone : ViewStates.Visible;
                }
            }, null);
        }
        catch (Exception) { }
    }
}
