/*
 * Shows text telemetry packets on a dashboard page: a title and eight lines. Visibility changes
 * and the pause and resume calls add or remove one handler on the shared telemetry handler. Each
 * accepted packet is posted to the UI thread, where it sets one label or clears all nine.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using Application = Android.App.Application;

namespace AirWare.UI.Views.Telemetry.Dashboard;

internal partial class TelemetryTextGenFragment : TelemetryBaseFragment
{
    private TextView[] label;

    /// <summary>
    /// Set when a packet is accepted and cleared only when its posted update runs, so packets that
    /// arrive while an update is pending are dropped rather than queued.
    /// </summary>
    private bool isInEvent;

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
    }

    /// <summary>
    /// Only the visible page listens for text packets. Removing before adding avoids a duplicate
    /// subscription.
    /// </summary>
    public override void SetMenuVisibility(bool menuVisible)
    {
        base.SetMenuVisibility(menuVisible);
        if (!menuVisible)
        {
            TelemetryHandler.GetInstance().TextGenPropertyChanged -= TelemetryTextGenFragment_TextGenPropertyChanged;

            return;
        }

        TelemetryHandler.GetInstance().TextGenPropertyChanged -= TelemetryTextGenFragment_TextGenPropertyChanged;
        TelemetryHandler.GetInstance().TextGenPropertyChanged += TelemetryTextGenFragment_TextGenPropertyChanged;
    }

    public override void OnResume()
    {
        base.OnResume();
        // OnPause removed the handler, so a page that is still visible subscribes again here.
        if (IsMenuVisible)
            SetMenuVisibility(true);
    }

    public override void OnPause()
    {
        base.OnPause();
        TelemetryHandler.GetInstance().TextGenPropertyChanged -= TelemetryTextGenFragment_TextGenPropertyChanged;
    }

    private void TelemetryTextGenFragment_TextGenPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (this.Activity.IsFinishing) return;
        if (isInEvent)
            return;
        isInEvent = true;
        updateUI((TextGenPacket)sender);
    }

    private void updateUI(TextGenPacket pkt)
    {
        Application.SynchronizationContext.Post(_ =>
        {
            // Clearing the flag at the start of the posted work lets the next packet through as
            // soon as this update begins.
            isInEvent = false;
            // Line 0 is the title and lines 1 to 8 are text lines, which matches the nine labels.
            // Null text shows as empty.
            if (pkt.lineNumber >= 0 && pkt.lineNumber <= 8)
            {
                label[pkt.lineNumber].Text = pkt.Text ?? "";
            }
            else if (pkt.lineNumber >= 255)
            {
                foreach (var tv in label)
                    tv.Text = "";
            }
        }, null);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.TelemetryTextGen, null);
        FindControls(view);
        UpdateBkgColorForTheme(view, Resource.Id.TxtGRootLayout);
        return view;
    }

    private void FindControls(View view)
    {
        // The nine slots match the 0 to 8 range that updateUI checks, and updateUI indexes this
        // array, so the view must be created before any packet is shown.
        label = new TextView[9];
        // The placeholder texts stay on screen until a packet replaces or clears them.
        label[0] = view.FindViewById<TextView>(Resource.Id.lblTitle);
        label[0].Text = "Title";
        label[1] = view.FindViewById<TextView>(Resource.Id.lblLine1);
        label[1].Text = "Line1";
        label[2] = view.FindViewById<TextView>(Resource.Id.lblLine2);
        label[2].Text = "Line2";
        label[3] = view.FindViewById<TextView>(Resource.Id.lblLine3);
        label[3].Text = "Line3";
        label[4] = view.FindViewById<TextView>(Resource.Id.lblLine4);
        label[4].Text = "Line4";
        label[5] = view.FindViewById<TextView>(Resource.Id.lblLine5);
        label[5].Text = "Line5";
        label[6] = view.FindViewById<TextView>(Resource.Id.lblLine6);
        label[6].Text = "Line6";
        label[7] = view.FindViewById<TextView>(Resource.Id.lblLine7);
        label[7].Text = "Line7";
        label[8] = view.FindViewById<TextView>(Resource.Id.lblLine8);
        label[8].Text = "Line8";
    }
}
