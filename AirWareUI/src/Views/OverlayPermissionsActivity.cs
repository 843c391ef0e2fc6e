/*
 * Steps the user through three pager pages and then opens the system screen for the overlay
 * permission. OnCreate finds the controls, fills the pager with the three fragments and then
 * attaches the handlers. That order matters because each step uses fields set by the step before
 * it. The page-selected handler sets _curPage, which drives the indicator dots, the Next label and
 * what Next does. On return from settings, a granted permission clears OverlayCheckRequired on the
 * stored DebugConfig, and the activity closes either way.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using Obderex.Toolbox.StorageInterfaces;
using Shared;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class OverlayPermissionsActivity : AirWareActivity
    {
        /// <summary>
        /// This must equal the number of fragments added in SetupViewPager and the number of
        /// indicator views. Next treats index MAX_PAGES - 1 as the last page.
        /// </summary>
        private const int MAX_PAGES = 3;
        /// <summary>
        /// OnActivityResult uses this code to recognise the overlay settings result. For any other
        /// code it only makes the base call.
        /// </summary>
        private const int OVERLAY_REQUEST_CODE = 12345;

        private Button _skipButton;
        private Button _nextButton;
        private ImageView[] _indicators;
        private Controls.NonSwipeableDashboardViewPager _viewPager;
        /// <summary>
        /// Starts at 0 and changes only when the pager raises PageSelected, including after
        /// SetCurrentItem calls.
        /// </summary>
        private int _curPage;

        private Switch _showHideSwitch;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When Globals.IsSplashStarted is false, no layout is set and no handlers are
            // attached.
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.OverlayPermissionsActivity);

            FindControls();
            SetupViewPager();
            RegisterEventHandlers();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void FindControls()
        {
            _skipButton = FindViewById<Button>(Resource.Id.SkipButton);
            _nextButton = FindViewById<Button>(Resource.Id.NextButton);

            _indicators = new ImageView[MAX_PAGES];
            _indicators[0] = FindViewById<ImageView>(Resource.Id.PageIndicator1);
            _indicators[1] = FindViewById<ImageView>(Resource.Id.PageIndicator2);
            _indicators[2] = FindViewById<ImageView>(Resource.Id.PageIndicator3);

            _viewPager = FindViewById<Controls.NonSwipeableDashboardViewPager>(Resource.Id.StepPager);
            // With a limit of 3 and only three pages, every page is kept alive while the user
            // moves between them.
            _viewPager.OffscreenPageLimit = MAX_PAGES;

            _showHideSwitch = FindViewById<Switch>(Resource.Id.showHideSwitch);

        }

        private void SetupViewPager()
        {
            // Pages are indexed in the order they are added, so the skip target and the label
            // change both treat index 2 as page three.
            var pagerAdapter = new OverlayPermissionAdapter(SupportFragmentManager);
            pagerAdapter.AddFragment(new OverlayPageOneFragment());
            pagerAdapter.AddFragment(new OverlayPageTwoFragment());
            pagerAdapter.AddFragment(new OverlayPageThreeFragment());
            _viewPager.Adapter = pagerAdapter;
        }

        private void RegisterEventHandlers()
        {
            // These factory methods are called here, and the lambdas they return are what get
            // subscribed.
            _skipButton.Click += SkipButtonOnClick();
            _nextButton.Click += NextButtonOnClick();
            _viewPager.PageSelected += ViewPagerOnPageSelected();
            _showHideSwitch.Click += OnSwitchClick;
        }
        private void OnSwitchClick(object s, EventArgs e)
        {
            // If no DebugConfig with Id "DBGCFG" is stored, the switch change is not saved.
            var item = Globals.Storage.GetEntity<DebugConfig>(c => c.Id == "DBGCFG");
            if (item != null)
            {
                var checkSetting = _showHideSwitch.Checked;
                // The stored flag is the inverse of the switch, so turning the switch on writes
                // OverlayCheckRequired = false.
                item.OverlayCheckRequired = !checkSetting;
                Globals.Storage.AddOrUpdate<DebugConfig>(item);
            }
        }

        private EventHandler SkipButtonOnClick()
        {
            return (s, e) =>
            {
                // Jumps straight to the last page. The PageSelected handler updates _curPage; this
                // handler does not.
                _viewPager.SetCurrentItem(2, true);
            };
        }

        private EventHandler NextButtonOnClick()
        {
            return (s, e) =>
            {
                // Example: on page 2, nextPage is 3, which reaches MAX_PAGES, so the settings
                // screen opens instead of the pager moving.
                var nextPage = _curPage + 1;
                if (nextPage >= MAX_PAGES)
                {
                    var intent = new Android.Content.Intent("android.settings.action.MANAGE_OVERLAY_PERMISSION");
                    StartActivityForResult(intent, OVERLAY_REQUEST_CODE);
                    return;
                }
                _viewPager.SetCurrentItem(nextPage, true);

            };
        }

        private EventHandler<ViewPager.PageSelectedEventArgs> ViewPagerOnPageSelected()
        {
            return (s, e) =>
            {
                _curPage = e.Position;
                for (int i = 0; i < _indicators.Length; i++)
                {
                    // Only the current page's dot is turned on: for _curPage 1, indicator 1 gets
                    // the on drawable and indicators 0 and 2 get the off drawable.
                    _indicators[i].SetImageResource(_curPage == i ? Resource.Drawable.WidgetPageIndicatorOn : Resource.Drawable.WidgetPageIndicatorOff);
                }
                // On the last page Next gets a different label because pressing it there opens
                // settings rather than changing page.
                if (_curPage == 2)
                {
                    _nextButton.Text = Resources.GetString(Resource.String.AirWare_27014_13721);
                }
                else
                {
                    _nextButton.Text = Resources.GetString(Resource.String.Label_Next);
                }
            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == OVERLAY_REQUEST_CODE)
            {
                // The permission state is queried directly instead of reading resultCode.
                var canDrawOverlays = Settings.CanDrawOverlays(this);
                SollazaLogger.WriteLine($"Overlay Request: Result = {canDrawOverlays}");
                if (canDrawOverlays)
                {
                    var item = Globals.Storage.GetEntity<DebugConfig>(c => c.Id == "DBGCFG");
                    if (item != null)
                    {
                        item.OverlayCheckRequired = false;
                        Globals.Storage.AddOrUpdate<DebugConfig>(item);
                    }
                }
                // The activity finishes whether or not the permission was granted.
                Finish();
            }
        }
    }
}
