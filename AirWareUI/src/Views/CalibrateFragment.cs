/*
 * Runs the calibration screen for the analog sticks, knob and sliders. While the fragment is
 * resumed, a 100 ms one-shot timer, re-armed on each tick, reads the raw analog values and widens
 * each channel's min and max. A channel is done once it has gone below 6000 and above 10000 and
 * returned near its midpoint; that reading becomes its neutral. A second timer cycles a help image
 * every 2 seconds. Save stops the animation, writes status 1 to a CP field, checks and sends the
 * done channels' settings to the CM container, then raises CalibrationSaved. OnPause disposes both
 * timers, but OnResume restarts only the polling timer.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using IXInterface.CPComms;
using Shared;
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using UseCase.Boundary.Exceptions;

namespace AirWare.UI.Views
{
    class CalibrateFragment : Fragment
    {

        private System.Timers.Timer _timer;
        private System.Timers.Timer _animateTimer;
        private FrameLayout _touchConfigLayout;
        private Button _touchConfigButton;
        private Button _saveButton;
        private ImageView _helpImage;
        private AnalogMonitorControl[] _calibrateControl;
        /// <summary>
        /// Per-channel done flags, indexed like the array from GetGlueDataDirect. Once a flag is
        /// true, CheckStatus keeps it true.
        /// </summary>
        public bool[] _done;
        /// <summary>
        /// Help image sequence. Center appears twice, so it stays on screen for two ticks.
        /// </summary>
        private int[] _imageOrder;
        private Controls.HeaderBarControl _headerBar;

        private bool _factoryTest;

        public event EventHandler? CalibrationSaved;
        public bool DidSucceed { get; set; }
        public Exception? Error { get; set; }
        /// <summary>
        /// Set to 7 in Initialize. It sizes every per-channel array and the control array.
        /// </summary>
        public byte NumCalibratedChannels { get; set; }
        public int[] MinValues { get; set; }
        public int[] NeutralValues { get; set; }
        public int[] MaxValues { get; set; }
        /// <summary>
        /// Source of raw analog readings for CheckStatus. It defaults to the CM container's
        /// GetGlueData, but a caller can replace it.
        /// </summary>
        public Func<short[]> GetGlueDataDirect { get; set; }

        public bool BackButtonVisible { set { if (_headerBar != null) _headerBar.BackButtonVisible = value; } }

        /// <summary>
        /// Starts at -1 so that the first UpdateHelpImage call moves to index 0.
        /// </summary>
        private int _lastHelpImage = -1;

        public CalibrateFragment(bool factoryTest = false)
        {
            Initialize(factoryTest);
        }

        public CalibrateFragment()
        {
            Initialize(false);
        }

        private void Initialize(bool factoryTest)
        {
            _factoryTest = factoryTest;
            NumCalibratedChannels = 7;
            // Min starts at 16000 and max at 0, so the first positive reading up to 16000 replaces
            // both.
            MinValues = Enumerable.Range(0, NumCalibratedChannels).Select((int x) => 16000).ToArray();
            MaxValues = Enumerable.Range(0, NumCalibratedChannels).Select((int x) => 0).ToArray();
            NeutralValues = Enumerable.Range(0, NumCalibratedChannels).Select((int x) => 0).ToArray();
            _done = Enumerable.Range(0, NumCalibratedChannels).Select(x => false).ToArray();
            // Binding the method group dereferences Globals.CmContainer, so it must be non-null
            // when the fragment is constructed.
            GetGlueDataDirect = Globals.CmContainer.GetGlueData;
            _imageOrder = new int[6] {
                Resource.Drawable.calibrate_stick_up,
                Resource.Drawable.calibrate_stick_down,
                Resource.Drawable.calibrate_stick_right,
                Resource.Drawable.calibrate_stick_left,
                Resource.Drawable.calibrate_stick_center,
                Resource.Drawable.calibrate_stick_center
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.CalibrateFragment, null);
            UpdateBkgColorForTheme(view, Resource.Id.CalibFragMainLayout);

            _headerBar = view.FindViewById<Controls.HeaderBarControl>(Resource.Id.CalibrateHeaderBar);
            // Factory-test mode hides the header bar.
            _headerBar.Visibility = _factoryTest ? ViewStates.Gone : ViewStates.Visible;

            // Array position matches the position in the analog data. Reading 0 drives the right
            // knob control, and SaveCalibrationToCp sends position i as AnalogIndex i+1.
            _calibrateControl = new AnalogMonitorControl[NumCalibratedChannels];
            _calibrateControl[0] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.RightKnob);
            _calibrateControl[1] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.LeftStickVertical);
            _calibrateControl[2] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.LeftStickHorizontal);
            _calibrateControl[3] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.RightStickVertical);
            _calibrateControl[4] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.RightStickHorizontal);
            _calibrateControl[5] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.LeftSlider);
            _calibrateControl[6] = view.FindViewById<Controls.AnalogMonitorControl>(Resource.Id.RightSlider);

            _helpImage = view.FindViewById<ImageView>(Resource.Id.CalibrationHelpImage);
            UpdateHelpImage();

            // Elapsed runs off the UI thread, which is why UpdateHelpImage posts its drawable
            // change to the UI context.
            _animateTimer = new System.Timers.Timer(2000);
            _animateTimer.Elapsed += (object sender, ElapsedEventArgs args) =>
            {
                UpdateHelpImage();
            };
            _animateTimer.AutoReset = true;
            _animateTimer.Start();

            _saveButton = view.FindViewById<Button>(Resource.Id.SaveButton);
            // The status is written before the settings are checked. If a channel fails the check,
            // the throw happens after the status is set, and CalibrationSaved is not raised.
            _saveButton.Click += (object sender, EventArgs args) =>
            {
                _animateTimer?.Stop();
                SetCalibrationStatus(1);
                SaveCalibrationToCp();
                CalibrationSaved?.Invoke(this, null);
            };

            _touchConfigLayout = view.FindViewById<FrameLayout>(Resource.Id.TouchConfigLayout);
            _touchConfigButton = view.FindViewById<Button>(Resource.Id.TouchConfigButton);
            if (Globals.Features.HasTouchEvents)
            {
                _touchConfigLayout.Visibility = ViewStates.Visible;
                _touchConfigButton.Click += (object sender, EventArgs args) =>
                {
                    Activity.StartActivity(typeof(TouchSwitchSensitivityActivity));
                };
            }
            else
            {
                _touchConfigLayout.Visibility = ViewStates.Gone;
            }

            if (Activity is BaseClass.AirWareActivity act)
            {
                act.SetupSimpleHelp(_headerBar, Shared.ViewModels.MenuActivityID.ChannelCalibrationAndTest);
            }
            
            return view;
        }
        protected void UpdateBkgColorForTheme(View view, int resId)
        {
            int lightOrDarkBkgResId;
            if (Globals.Theme == AppTheme.Light)
                lightOrDarkBkgResId = Resource.Color.BackgroundGrey;
            else
                lightOrDarkBkgResId = Resource.Color.themeDark;

            LinearLayout layout = view.FindViewById<LinearLayout>(resId);
            if (layout != null)
                layout.SetBackgroundResource(lightOrDarkBkgResId);
        }

        public void SetCalibrationStatus(byte state)
        {
            // Only writes when Globals.ixCp is set. With no CP, nothing is sent.
            if (Globals.ixCp != null)
            {
                var field = new FieldDataX
                {
                    GroupId = 0xAC,
                    GroupIndex = 0,
                    SubGroupId = 1,
                    SubGroupIndex = 0
                };
                Globals.ixCp.SetField(field, state);
            }
        }

        private void UpdateHelpImage()
        {
            // The index runs from 0 to 5, then wraps back to 0.
            _lastHelpImage++;
            if (_lastHelpImage >= _imageOrder.Length)
            {
                _lastHelpImage = 0;
            }
            // Posted to the UI context because the animation timer calls this from a pool thread.
            Application.SynchronizationContext.Post(_ =>
            {
                _helpImage?.SetImageDrawable(this.Activity.GetDrawable(_imageOrder[_lastHelpImage]));
            }, null);
        }

        private void SaveCalibrationToCp()
        {
            // Stops polling so that min, max and neutral stop changing while they are saved.
            _timer?.Stop();

            var calibrationSettings = new System.Collections.Generic.List<Shared.Records.CalibrationSettings>();
            for (int i = 0; i < NumCalibratedChannels; i++)
            {
                // Only done channels are saved. The others are logged and skipped, so a save with
                // no done channel sends nothing.
                if (_done[i])
                {
                    var neutral = NeutralValues[i];
                    calibrationSettings.Add(new Shared.Records.CalibrationSettings
                    {
                        AnalogIndex = (byte)(i + 1),
                        Max = (short)MaxValues[i],
                        Neutral = (short)neutral,
                        Min = (short)MinValues[i]
                    });
                }
                else
                {
                    SollazaLogger.WriteLine($"Analog {i} calibration not done, skipping");
                }
            }

            if (calibrationSettings.Count > 0)
            {
                foreach (var calibrationSetting in calibrationSettings)
                {
                    // Throws on the first channel whose neutral lies outside min to max. Nothing
                    // is sent to the CM container in that case.
                    if (calibrationSetting.Min > calibrationSetting.Neutral ||
                      calibrationSetting.Neutral > calibrationSetting.Max)
                    {
                        throw new InvalidCalibrationSettings(calibrationSetting.AnalogIndex);
                    }
                }
                Globals.CmContainer.SetCalibration(calibrationSettings);
            }
        }

        private int GetMidpoint(int channel)
        {
            // For example, min 2000 and max 14000 give (12000 / 2) + 2000 = 8000. The integer
            // division rounds down.
            return ((MaxValues[channel] - MinValues[channel]) / 2) + MinValues[channel];
        }

        public override void OnResume()
        {
            base.OnResume();
            SetupTimer();
        }

        public override void OnPause()
        {
            base.OnPause();
            _timer?.Stop();
            _timer?.Dispose();
            _timer = null;
            _animateTimer?.Stop();
            _animateTimer?.Dispose();
            _animateTimer = null;
        }

        private void SetupTimer()
        {
            const double TIMER_MS = 100;
            // Prevents a second polling timer when one already exists.
            if (_timer != null) return;
            _timer = new System.Timers.Timer(TIMER_MS);
            _timer.Elapsed += (object sender, ElapsedEventArgs args) =>
            {
                CheckStatus();
            };
            // One-shot timer. CheckStatus restarts it after reading, so ticks never overlap.
            _timer.AutoReset = false;
            _timer.Start();
        }

        private void CheckStatus()
        {
            var analogs = GetGlueDataDirect();
            // Restarted only after the read succeeds, so an exception from GetGlueDataDirect stops
            // the polling.
            _timer.Start();
            var index = -1;
            // The index assumes the data holds at most NumCalibratedChannels values, one per array
            // slot.
            foreach (var analogValue in analogs)
            {
                index++;
                // Zero or negative readings are ignored, leaving that channel's bounds, flag and
                // control untouched.
                if (analogValue > 0)
                {
                    if (analogValue < MinValues[index]) MinValues[index] = analogValue;
                    if (analogValue > MaxValues[index]) MaxValues[index] = analogValue;
                    _done[index] = IsChannelDone(index, analogValue) || _done[index];
                    _calibrateControl[index].SetComplete(_done[index]);
                    _calibrateControl[index].Update(MinValues[index], analogValue, MaxValues[index]);
                }
            }
        }

        private bool IsChannelDone(int i, short analogValue)
        {
            // For example, min 3000 and max 13000 give a range of 10000, a threshold of 1000 and a
            // midpoint of 8000. A reading strictly between 7000 and 9000 then completes the
            // channel and becomes its neutral.
            int range = MaxValues[i] - MinValues[i];
            double threshold = range * 0.10;
            var midPoint = GetMidpoint(i);
            if (MinValues[i] < 6000 && MaxValues[i] > 10000 && analogValue > midPoint - threshold && analogValue < midPoint + threshold)
            {
                NeutralValues[i] = analogValue;
                return true;
            }
            return false;
        }

    }
}
