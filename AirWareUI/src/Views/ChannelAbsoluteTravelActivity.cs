/*
 * Hosts a grid of per-channel controls. A concrete subclass supplies CreateControl, the adapter
 * calls it for each channel, and the grid lays the controls out. The grid's views are loaded once,
 * on the first resume, either on a pool thread or inline depending on a feature flag. The small
 * classes at the end each pair a control type with an activity.
 */
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.ChannelProcessor;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Views.Adapters;
using Newtonsoft.Json;

namespace AirWare.UI.Views
{
    /// <summary>
    /// T must be both a channel-monitor control and expandable, so the factory below can hook its
    /// Expanded event.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation =Android.Content.PM.ScreenOrientation.Landscape, Label = "ChannelAbsoluteTravelActivity")]
    public abstract class ChannelAbsoluteTravelActivity<T> : AirWareActivity where T : ControlWithChannelMonitor, IExpandableChannelControl
    {
        private ChannelViewAdapter<T> _adapter;
        private LinearLayout _topBarLayout;
        private CustomGridLayout _gridLayout;
        private bool _initialLayoutLoaded;

        public abstract T CreateControl(Android.Content.Context context, int channelNumber);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.ChannelAbsoluteTravelActivity);
            _gridLayout = FindViewById<CustomGridLayout>(Resource.Id.ChannelGridView);

            // Every control the adapter creates moves the grid selection to its channel when it is
            // expanded.
            _adapter = new ChannelViewAdapter<T>(this, (context, channelNumber) =>
            {
                T control = CreateControl(context, channelNumber);
                control.Expanded += (sender, args) =>
                {
                    _gridLayout.SetSelection(channelNumber);
                };

                return control;
            });

            _gridLayout.Adapter = _adapter;

            // The light theme gets a white top bar; every other theme gets the dark button
            // background.
            int backgroundColorResource = (int)Globals.Theme == (int)AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
            _topBarLayout = FindViewById<LinearLayout>(Resource.Id.TopBarLayout);
            _topBarLayout.SetBackgroundResource(backgroundColorResource);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _adapter?.Destroy();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // The adapter's pause and resume follow the activity's own lifecycle.
            _adapter.Pause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _adapter.Resume();

            // The flag makes the grid load only on the first resume; later resumes just resume the
            // adapter.
            if(!_initialLayoutLoaded)
            {
                if (Globals.Features.AsyncLayoutSupported)
                {
                    // With async layout the reload runs on a pool thread, and the flag is set
                    // there once ReloadViewsAsync returns; without it, both happen on the UI
                    // thread.
                    ThreadPool.QueueUserWorkItem(o => LoadLayoutAsync(true));
                }
                else
                {
                    LoadLayoutAsync(false);
                }
            }
        }

        /// <summary>
        /// Runs in the caller's thread and passes isAsync through to the grid; the flag is set only
        /// after the reload call returns.
        /// </summary>
        protected void LoadLayoutAsync(bool isAsync)
        {
            _gridLayout.ReloadViewsAsync(isAsync);
            _initialLayoutLoaded = true;
        }
    }

    /// <summary>
    /// Each of these subclasses only chooses the control to create; the boolean constructor
    /// arguments are passed as they stand.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    internal class NewChannelTravelAdjust : ChannelTravelAdjustActivity<ChannelTravelAdjustControl>
    {
        public override ChannelTravelAdjustControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            return new ChannelTravelAdjustControl(context, channelNumber, true);
        }
    }

    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class NewChannelSubTrim : ChannelSubTrimActivity<ChannelSubTrimControl>
    {
        public override ChannelSubTrimControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            return new ChannelSubTrimControl(context, channelNumber);
        }

    }

    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class NewChannelSpeed : ChannelSpeedActivity<ChannelSpeedControl>
    {
        public override ChannelSpeedControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            return new ChannelSpeedControl(context, channelNumber, false);
        }
    }

    /// <summary>
    /// This is the only subclass here built on the class above; the others build on their own
    /// activity bases.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class NewChannelAbsoluteTravel : ChannelAbsoluteTravelActivity<ChannelAbsoluteTravelControl>
    {
        public override ChannelAbsoluteTravelControl CreateControl(Android.Content.Context context, int channelNumber)
        {
            return new ChannelAbsoluteTravelControl(context, channelNumber);
        }
    }
}
