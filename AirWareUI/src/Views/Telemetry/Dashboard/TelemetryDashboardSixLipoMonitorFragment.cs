/*
 * Two fragments each fill their page with a resizable gauge layout built for a given panel number,
 * one using CustomDashboardResizableLayout and the other CustomResizableLayout. Each forwards
 * resume and pause to its layout and disposes the layout on destroy. While the layout reports edit
 * mode, the dashboard's view pager is locked so swipes do not change pages, and leaving edit mode
 * unlocks it.
 */
using Android.OS;
using Android.Views;
using AirWare.UI.Util;
namespace AirWare.UI.Views.Telemetry.Dashboard
{
    internal class TelemetryDashboardGaugePanelFragment : AirWareFragment
    {
        private CustomDashboardResizableLayout layout;
        readonly int GaugePanelNumber = 1;
        public TelemetryDashboardGaugePanelFragment(int GaugePanelNumber)
        {
            this.GaugePanelNumber = GaugePanelNumber;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
          // The layout is created here, so OnResume and OnPause depend on the view having been
          // created first, which the fragment lifecycle does before resume.
          layout = new CustomDashboardResizableLayout(Activity,GaugePanelNumber);
            layout.PanelResizing += OnGaugePanelResizing;
            // -1 by -1 is match-parent in both directions, so the layout fills the whole page.
            layout.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(-1,-1);
            return layout;
        }

        public override void OnResume()
        {
            base.OnResume();
            layout.Resume();
        }
        public override void OnPause()
        {
            base.OnPause();
            layout.Pause();
        }


        /// <summary>
        /// The flag goes straight to the pager lock: true stops page swiping while panels are
        /// resized, false restores it.
        /// </summary>
        private void OnGaugePanelResizing(object sender, bool isEditeMode)
        {
            DashboardActivity._dashboardActivity._viewPager.Locked = isEditeMode;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional because the view, and so the layout, may never have been created.
            layout?.Dispose();
        }
    }
}
namespace AirWare.UI.Views.Telemetry.Dashboard
{
    internal class TelemetryGaugePanelFragment : AirWareFragment
    {
        private CustomResizableLayout layout;
        readonly int GaugePanelNumber = 1;
        public TelemetryGaugePanelFragment(int GaugePanelNumber)
        {
            this.GaugePanelNumber = GaugePanelNumber;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
          layout = new CustomResizableLayout(Activity,GaugePanelNumber);
            layout.PanelResizing += OnGaugePanelResizing;
            layout.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(-1,-1);
            return layout;
        }

        public override void OnResume()
        {
            base.OnResume();
            layout.Resume();
        }
        public override void OnPause()
        {
            base.OnPause();
            layout.Pause();
        }


        private void OnGaugePanelResizing(object sender, bool isEditeMode)
        {
            DashboardActivity._dashboardActivity._viewPager.Locked = isEditeMode;
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            layout?.Dispose();
        }
    }
}
