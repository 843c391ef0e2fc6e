/*
 * Landscape screen for editing the two timers, with three tabs. The first two swap the index shown
 * by a single TimerFragment, and the third opens IntegratedTimerActivity and closes this one. The
 * starting tab comes from the intent extra that the dashboard tile sets.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Google.Android.Material.Tabs;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class TimerActivity : AirWareActivity
    {
        public static readonly string TIMER_INDEX_EXTRA_INTENT_LABEL = "TimerIndex";

        int _curTabIndex;
        TimerFragment _timerFragment;
        TabLayout _tabLayout;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, the activity stays blank, with no layout or tabs.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.TimerActivity);

            InitializeTabLayout();

            _curTabIndex = Intent.GetIntExtra(TIMER_INDEX_EXTRA_INTENT_LABEL, 0);

            // Values outside 0..1, including 2 for the integrated tab, fall back to the first
            // timer.
            if ((_curTabIndex < 0) | (_curTabIndex > 1))
                _curTabIndex = 0;

            LoadTimerFragment();

            // Selecting the tab that is already current leaves the fragment as it is, because the
            // handler first compares against _curTabIndex.
            TabLayout.Tab myTab = _tabLayout.GetTabAt(_curTabIndex);
            if (myTab != null)
                myTab.Select();
        }

        private void InitializeTabLayout()
        {
            _tabLayout = FindViewById<TabLayout>(Resource.Id.TabLayout);
            _tabLayout.RemoveAllTabs();  //To prevent tabs being added when the phone is rotated
            _tabLayout.AddTab(_tabLayout.NewTab().SetText(Resources.GetText(Resource.String.AirWare_15668_11282))); //Timer 1
            _tabLayout.AddTab(_tabLayout.NewTab().SetText(Resources.GetText(Resource.String.AirWare_15669_11284))); //Timer 2
            _tabLayout.AddTab(_tabLayout.NewTab().SetText(Resources.GetText(Resource.String.AirWare_15670_11286))); //Integrated Timer Tab
            // The handler is attached after the tabs exist, so the first tab's automatic selection
            // during AddTab never reaches it.
            _tabLayout.TabSelected += (sender, args) =>
            {
                if (_curTabIndex != args.Tab.Position)
                {
                    if (args.Tab.Position == 2)
                    {
                        // integrated timer tab is selected, launch the IntegratedTimeractivity and finish this activity
                        StartActivity(typeof(IntegratedTimerActivity));
                        Finish();
                    }
                    else
                    {
                        _curTabIndex = args.Tab.Position;
                        // The same fragment instance is reused; only its timer index changes.
                        _timerFragment.SetTimerIndex(_curTabIndex);
                    }
                }

            };
        }

        protected void LoadTimerFragment()
        {
            _timerFragment = new TimerFragment(_curTabIndex);

            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.FragmentHolder, _timerFragment).Commit();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
