/*
 * Shows a three-tab timer screen whose third tab hosts the integrated timer fragment. OnCreate
 * builds the tabs, places the fragment and then selects the third tab. Picking either of the first
 * two tabs opens TimerActivity with that tab's index and closes this screen.
 */
using AirWare.UI.Util;
using Android.App;
using Android.OS;
using Android.Content;
using AirWare.UI.BaseClass;
using Google.Android.Material.Tabs;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.NoSensor)]
    public class IntegratedTimerActivity : AirWareActivity
    {
        private TimerIntegratedFragment _timerFragment;
        private TabLayout _tabLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) { return; }
            SetContentView(Resource.Layout.IntegratedTimerActivity);

            InitializeTabLayout();
            LoadFragment();

            // Selected after the TabSelected handler is attached; the handler ignores position 2,
            // so this does not navigate away. The null-conditional skips the call if the tab is
            // absent.
            _tabLayout.GetTabAt(2)?.Select();
        }

        private void InitializeTabLayout()
        {
            _tabLayout = FindViewById<TabLayout>(Resource.Id.TabLayout);
            // Clearing any tabs from the layout makes positions 0 to 2 match the three tabs added
            // below.
            _tabLayout.RemoveAllTabs();

            _tabLayout.AddTab(_tabLayout.NewTab().SetText(Resources.GetText(Resource.String.AirWare_15668_11282)));
            _tabLayout.AddTab(_tabLayout.NewTab().SetText(Resources.GetText(Resource.String.AirWare_15669_11284)));
            _tabLayout.AddTab(_tabLayout.NewTab().SetText(Resources.GetText(Resource.String.AirWare_15670_11286)));
            _tabLayout.TabSelected += (object sender, TabLayout.TabSelectedEventArgs args) =>
            {
                if (args.Tab.Position != 2)
                {
                    // The tab position is passed directly as the timer index, e.g. the second tab
                    // sends 1.
                    int timerIndex = args.Tab.Position;
                    Intent intent = new Intent(this, typeof(TimerActivity));
                    intent.PutExtra(TimerActivity.TIMER_INDEX_EXTRA_INTENT_LABEL, timerIndex);
                    AirWareActivityManager.CurrentActivity.StartActivity(intent);
                    this.Finish();

                }
            };
        }

        protected void LoadFragment()
        {
            _timerFragment = new TimerIntegratedFragment();
            // Replace swaps out whatever fragment FragmentHolder already holds.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.FragmentHolder, _timerFragment).Commit();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
