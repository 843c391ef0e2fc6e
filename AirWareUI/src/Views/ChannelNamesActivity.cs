/*
 * Shows the channel names in a CustomGridLayout fed by a ChannelNamesAdapter, which is paused,
 * resumed and destroyed along with the activity. The grid's views are loaded once, on the first
 * resume. That load runs on a thread-pool thread when async layout is supported and inline
 * otherwise.
 */
using System;
using Shared.DataStructures;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Controls;
using System.Threading;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class ChannelNamesActivity : AirWareActivity
    {
        private ChannelNamesAdapter _adapter;

        private LinearLayout _rootLayout;
        private LinearLayout _topBarLayout;
        private CustomGridLayout _gridLayout;
        private bool _initialLayoutLoaded;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //This activity finishes itself when the splash screen hasn't been opened yet. Just return and quit out of this function
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.ChannelNamesActivity);
            _rootLayout = FindViewById<LinearLayout>(Resource.Id.RootLayout);

            _gridLayout = FindViewById<CustomGridLayout>(Resource.Id.ChannelGridView);
            // The adapter is kept in a field because OnPause, OnResume and OnDestroy all forward
            // to it.
            _adapter = new ChannelNamesAdapter(this);
            _gridLayout.Adapter = _adapter;

            var bkgColorID = (int) Globals.Theme == 0 ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
            _topBarLayout = FindViewById<LinearLayout>(Resource.Id.TopBarLayout);
            _topBarLayout.SetBackgroundResource(bkgColorID);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _adapter?.Destroy();
        }

        protected override void OnPause()
        {
            try
            {
                // Hides the soft keyboard before pausing. Any failure is ignored so that the pause
                // still completes.
                InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(_rootLayout.WindowToken, 0);
            }
            catch (Exception) { };

            base.OnPause();
            _adapter.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _adapter.Resume();

            // The flag is set only after ReloadViewsAsync returns. On the async path, a resume
            // that happens before the worker finishes queues another load.
            if (!_initialLayoutLoaded)
            {
                if (Globals.Features.AsyncLayoutSupported)
                {
                    ThreadPool.QueueUserWorkItem(o => LoadLayoutAsync(true));
                }
                else
                {
                    LoadLayoutAsync(false);
                }
            }
        }

        protected void LoadLayoutAsync( bool isAsync )
        {
            _gridLayout.ReloadViewsAsync(isAsync);
            _initialLayoutLoaded = true;
        }
    }
}
