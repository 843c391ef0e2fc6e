/*
 * Base screen for per-channel speed settings. A subclass supplies the control for each channel
 * through CreateControl, and a ChannelViewAdapter shows those controls in a CustomGridLayout whose
 * pause, resume and destroy follow the activity. When a control expands, the grid scrolls to that
 * channel. The views load once, on the first resume, on a thread-pool thread when async layout is
 * supported.
 */
using IXInterface.Model;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Controls;
using System.Threading;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public abstract class ChannelSpeedActivity<T> : AirWareActivity where T : ControlWithChannelMonitor, IExpandableChannelControl
    {
        private ChannelViewAdapter<T> _adapter;

        private LinearLayout _topBarLayout;
        private CustomGridLayout _gridLayout;
        private bool _initialLayoutLoaded;

        /// <summary>
        /// The adapter calls this for each channel number. The result must raise Expanded, which
        /// the handler below listens to.
        /// </summary>
        public abstract T CreateControl(Context context, int channelNumber);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //This activity finishes itself when the splash screen hasn't been opened yet. Just return and quit out of this function
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.ChannelSpeedActivity);

            _gridLayout = FindViewById<CustomGridLayout>(Resource.Id.ChannelGridView);
            _adapter = new ChannelViewAdapter<T>(this, (context, channelNumber) => {
                var control = CreateControl(context, channelNumber);
                
                //If the control can be expanded, register an event to scroll to it when it gets expanded
                control.Expanded += (sender, args) => {
                    // Passes the channel number as the grid position to scroll to.
                    _gridLayout.SetSelection(channelNumber);
                };
                return control;
            });
            _gridLayout.Adapter = _adapter;

            var bkgColorID = (int)Globals.Theme == 0 ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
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
            base.OnPause();
            _adapter.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _adapter.Resume();

            // Once LoadLayoutAsync has run, later resumes only resume the adapter and do not
            // reload the grid.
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

        protected void LoadLayoutAsync(bool isAsync)
        {
            _gridLayout.ReloadViewsAsync(isAsync);
            _initialLayoutLoaded = true;
        }
    }
}
