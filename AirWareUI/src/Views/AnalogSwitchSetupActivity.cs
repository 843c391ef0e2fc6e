/*
 * Sets up the screen holding the analog switch controls for the sticks, levers, knob and trims,
 * and unbinds them from their channels when the screen is destroyed. FindControls looks up eleven
 * controls by resource id and hides the two top trim controls unless horizontal trims are
 * supported. RegisterEventHandlers attaches nothing, so any live channel behaviour comes from the
 * controls themselves. OnDestroy unbinds every one of them.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Unspecified,
        Exported = false
    )]
    public class AnalogSwitchSetupActivity : BaseClass.AirWareActivity
    {
        /// <summary>
        /// Seven single-axis analog controls. The four trim fields below use the separate
        /// AnalogTrimSwitchControl type.
        /// </summary>
        private AnalogSwitchControl _throSeekBar;
        private AnalogSwitchControl _aileSeekBar;
        private AnalogSwitchControl _elevSeekBar;
        private AnalogSwitchControl _ruddSeekBar;
        private AnalogSwitchControl _llevSeekBar;
        private AnalogSwitchControl _rlevSeekBar;
        private AnalogSwitchControl _rknbSeekBar;
        private AnalogTrimSwitchControl _lTrimSeekBar;
        private AnalogTrimSwitchControl _rTrimSeekBar;
        private AnalogTrimSwitchControl _lTopTrimSeekBar;
        private AnalogTrimSwitchControl _rTopTrimSeekBar;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With the splash not started, the method returns before FindControls, so every
            // control field stays null.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.AnalogSwitchSetupActivity);

            FindControls();
            RegisterEventHandlers();
        }

        private void FindControls()
        {
            _throSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.throAnalogSwitch);
            _aileSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.aileAnalogSwitch);
            _elevSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.elevAnalogSwitch);
            _ruddSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.ruddAnalogSwitch);
            _llevSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.llevAnalogSwitch);
            _rlevSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.rlevAnalogSwitch);
            _rknbSeekBar = FindViewById<AnalogSwitchControl>(Resource.Id.rknbAnalogSwitch);
            _lTrimSeekBar = FindViewById<AnalogTrimSwitchControl>(Resource.Id.LeftTrimAnalogSwitch);
            _rTrimSeekBar = FindViewById<AnalogTrimSwitchControl>(Resource.Id.RightTrimAnalogSwitch);

            _lTopTrimSeekBar = FindViewById<AnalogTrimSwitchControl>(Resource.Id.LeftTopTrimAnalogSwitch);
            _rTopTrimSeekBar = FindViewById<AnalogTrimSwitchControl>(Resource.Id.RightTopTrimAnalogSwitch);
            // Gone rather than Invisible, so the hidden top trims take up no layout space.
            var viewState = Globals.Features.HorizontalTrimsSupported ? ViewStates.Visible : ViewStates.Gone;
            _lTopTrimSeekBar.Visibility = viewState;
            _rTopTrimSeekBar.Visibility = viewState;
        }

        /// <summary>
        /// Empty, though OnCreate still calls it after FindControls.
        /// </summary>
        private void RegisterEventHandlers()
        {
        }

        protected override void OnDestroy()
        {
            // The base call runs first, then each control is unbound. The ?. guards cover the
            // early return in OnCreate, where no controls were looked up and every field is still
            // null.
            base.OnDestroy();
            //  50ms watchdog on CM connectivity is causing async calls to the AnalogSwitchControl here and below
            //    after activity is closed.  
            //    SetChannelState() uses Globals.cmContainer, which is now null, dead pointer.  Boom.
            _throSeekBar?.UnbindFromChannel();
            _aileSeekBar?.UnbindFromChannel();
            _elevSeekBar?.UnbindFromChannel();
            _ruddSeekBar?.UnbindFromChannel();
            _llevSeekBar?.UnbindFromChannel();
            _rlevSeekBar?.UnbindFromChannel();
            _rknbSeekBar?.UnbindFromChannel();
            _lTrimSeekBar?.UnbindFromChannel();
            _rTrimSeekBar?.UnbindFromChannel();
            _lTopTrimSeekBar?.UnbindFromChannel();
            _rTopTrimSeekBar?.UnbindFromChannel();
        }

    }
}
