/*
 * Shows one tab per active gyro, chosen from bits of Globals.CPCache.SubTypeC, in a pager linked
 * to a tab layout, with a servo monitor fragment in its own container. OnCreate must read the
 * flags and create the three fragments before the adapter is built, since the adapter reads both.
 * Selecting a page reloads that gyro's fragment after a short delay, and returning from another
 * activity puts a new servo monitor in place.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using AirWare.UI.Controls;
using Google.Android.Material.Tabs;
using System;
using ModelLib;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Unspecified, Exported = false)]
    public class GyroActivity : BaseClass.AirWareActivity, ViewPager.IOnPageChangeListener
    {
        #region Variables
        ViewPager _viewPager;
        GenericFragmentPagerAdapter adapter;
        bool IsGyro1Active;
        bool IsGyro2Active;
        bool IsGyro3Active;
        GyroFragment GFragment1;
        GyroFragment GFragment2;
        GyroFragment GFragment3;
        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash flag the activity returns after base.OnCreate with no layout,
            // pager or fragments set up.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.GyroActivity);
            GetGyroParameters();
            SetUpServoMonitorFragment();
            // Must run before InitializeViewPager, because CreatePagerAdapter adds these fragment
            // fields and would add nulls otherwise.
            CreateInstances();
            InitializeViewPager();
            ConnectTabLayoutToViewPager();
        }
        private void SetUpServoMonitorFragment()
        {
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.GyroServoMonitor, new ServoMonitorHorizontalFragment()).Commit();
        }

        #region Methods

        public void GetGyroParameters()
        {

            uint SubTypeC = Globals.CPCache.SubTypeC;

            // Each low bit turns on one gyro. For example, SubTypeC 5 (binary 101) activates gyros
            // 1 and 3 but not 2. The flags are only ever set, never cleared.
            if ((SubTypeC & 0x1) == 0x1)
            {
                IsGyro1Active = true;
            }
            if ((SubTypeC & 0x2) == 0x2)
            {
                IsGyro2Active = true;
            }
            if ((SubTypeC & 0x4) == 0x4)
            {
                IsGyro3Active = true;
            }
        }

        private void CreateInstances()
        {

            GFragment1 = new GyroFragment(1);
            GFragment2 = new GyroFragment(2);
            GFragment3 = new GyroFragment(3);
        }
        private void InitializeViewPager()
        {
            _viewPager = FindViewById<NonSwipeableViewPager>(Resource.Id.ViewPager);
            _viewPager.Adapter = CreatePagerAdapter();
            // There are at most three pages, so a limit of two on each side keeps every gyro
            // fragment alive while others are shown.
            _viewPager.OffscreenPageLimit = 2;
            _viewPager.AddOnPageChangeListener(this);

        }
        void ConnectTabLayoutToViewPager()
        {
            TabLayout tabLayout = FindViewById<TabLayout>(Resource.Id.TabLayout);
            tabLayout.SetupWithViewPager(_viewPager);
        }

        GenericFragmentPagerAdapter CreatePagerAdapter()
        {
            // Kept in a field because OnPageSelected indexes its fragment list.
            adapter = new GenericFragmentPagerAdapter(SupportFragmentManager);

            if (IsGyro1Active == true)
            {
                adapter.AddFragment(GFragment1, Resources.GetString(Resource.String.AirWare_18516_19483));
            }
            if (IsGyro2Active == true)
            {
                adapter.AddFragment(GFragment2, Resources.GetString(Resource.String.AirWare_30374_76350));
            }
            if (IsGyro3Active == true)
            {
                adapter.AddFragment(GFragment3, Resources.GetString(Resource.String.AirWare_30375_76365));
            }

            return adapter;
        }

        #endregion


        public void OnPageSelected(int position)
        {
            new Handler().PostDelayed(() =>
            {
                // The position counts only the added tabs, not the gyro number. With SubTypeC 6,
                // position 0 is gyro 2.
                GyroFragment gyroFragment = (GyroFragment)adapter._fragmentList[position];
                gyroFragment.ReloadFragment();

            }, 500);


        }

        public void OnPageScrollStateChanged(int state)
        {

        }
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            RunOnUiThread(() =>
            {
                // The monitor is replaced after 500 ms for any request and result code; the
                // incoming data is not read.
                new Handler().PostDelayed(() =>
                {
                    SupportFragmentManager.BeginTransaction().Replace(Resource.Id.GyroServoMonitor, new ServoMonitorHorizontalFragment()).Commit();

                }, 500);
            });
        }
    }
}
