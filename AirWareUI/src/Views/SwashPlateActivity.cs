/*
 * Edits the helicopter swashplate settings: three rate sliders for aileron, elevator and pitch,
 * expo and E-ring switches, and an elevator compensation spinner, with a servo monitor fragment
 * alongside. The swashplate object is fetched once from the CP cache into _swashPlateStr. Each
 * handler changes one member of that object, then writes the whole object back through
 * WriteViewModel. Sliders are written on OK, on reset to 60, and through a throttled observable
 * whose subscriptions are disposed in OnDestroy. SubTypeA from the CP cache decides which
 * elevator-related controls stay visible.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class SwashPlateActivity : AirWareActivity
    {
        /// <summary>
        /// Tells SetDiffentialData which rate member of the swashplate a slider value belongs to.
        /// </summary>
        private enum SeekBarPosition
        {
            AILSeekBar = 1,
            EleSeekBar = 2,
            PitchSeekBar = 3,
        }

        /// <summary>
        /// Interval passed to each slider's GetFirstThrottledObservable in RegisterEventHandlers.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        private AirWareSpinner _airWareSpinner;
        private SingleSettingRowSeekBar _seekBarAil;
        private SingleSettingRowSeekBar _seekBarEle;
        private SingleSettingRowSeekBar _seekBarPitch;
        /// <summary>
        /// The one swashplate object this screen edits; handlers change it in place, and
        /// WriteViewModel sends all of it back.
        /// </summary>
        public ISwashPlate _swashPlateStr;
        private Switch _switchExpo;
        private Switch _switchEring;
        private RelativeLayout _relAirWareSpinner;
        private LinearLayout _llEring;

        /// <summary>
        /// Slider subscriptions kept so OnDestroy can dispose them; they stay null if OnCreate
        /// returned early.
        /// </summary>
        System.IDisposable _seekBarAliFirstObservable;
        System.IDisposable _seekBarEleFirstObservable;
        System.IDisposable _seekBarPitchFirstObservable;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns before layout and handlers when the splash has not started, which leaves
            // every control field null.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.SwashPlateActivity);

            // Replaces whatever is in the frg container with a new servo monitor fragment.
            AndroidX.Fragment.App.Fragment mContent = new ServoMonitorHorizontalFragment();
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frg, mContent).Commit();

            // Controls and spinner options must exist before InitializeFromModelCache sets them.
            // Handlers are registered afterwards so the loaded values set on the switches are not
            // written straight back.
            FindControls();

            //bind the view model to the controls
            InitializeFromModelCache();

            //hook-up event handlers
            RegisterEventHandlers();

            #region //ELERON_Type_MIX
            // SubTypeA 1 hides the spinner, the elevator slider and the E-ring row. The check
            // below then decides only the spinner, which is shown only for 3, so the elevator
            // slider and E-ring row stay visible for every value other than 1.
            if (Globals.CPCache.SubTypeA == 1)
            {
                _relAirWareSpinner.Visibility = ViewStates.Gone;
                _seekBarEle.Visibility = ViewStates.Gone;
                _llEring.Visibility = ViewStates.Gone;
            }
            #endregion
            //hide and show windows
            if (Globals.CPCache.SubTypeA == 3)
            {
                _relAirWareSpinner.Visibility = ViewStates.Visible;
            }
            else
            {
                _relAirWareSpinner.Visibility = ViewStates.Gone;
            }

        }

        private void InitializeFromModelCache()
        {
            _swashPlateStr = GetSwashViewModel();

            // Any stored value other than 1 shows as off.
            uint eringEnabled = _swashPlateStr.ERingEnabled;
            if (eringEnabled == 1)
            {
                _switchEring.Checked = true;
            }
            else
            {
                _switchEring.Checked = false;
            }

            uint expoEnabled = _swashPlateStr.ExpoEnabled;
            if (expoEnabled == 1)
            {
                _switchExpo.Checked = true;
            }
            else
            {
                _switchExpo.Checked = false;
            }

            _seekBarAil.FirstValue = _swashPlateStr.RateAileron;
            _seekBarEle.FirstValue = _swashPlateStr.RateElevator;
            _seekBarPitch.FirstValue = _swashPlateStr.RatePitch;

            // Zero (inhibit) leaves the spinner on its default item; the others take the item that
            // stores them (reversed, as the spinner's handler stores them).
            if (_swashPlateStr.EleComp > 0)
            {
                // For example, EleComp 30 gives 32 - 30 = 2, the option value of label 1, and
                // EleComp 1 gives 31, the value of label 30.
                _airWareSpinner.SetSelectedItem(32 - _swashPlateStr.EleComp);
            }
        }

        private void FindControls()
        {
            _airWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.elecomairware);
            _seekBarAil = FindViewById<SingleSettingRowSeekBar>(Resource.Id.SeekBarAil);
            _seekBarEle = FindViewById<SingleSettingRowSeekBar>(Resource.Id.SeekBarEle);
            _seekBarPitch = FindViewById<SingleSettingRowSeekBar>(Resource.Id.SeekBarPitch);
            _switchExpo = FindViewById<Switch>(Resource.Id.SwitchExpo);
            _switchEring = FindViewById<Switch>(Resource.Id.SwitchEring);
            _relAirWareSpinner = FindViewById<RelativeLayout>(Resource.Id.ele_relLayout);
            _llEring = FindViewById<LinearLayout>(Resource.Id.llEring);
            // Maps labels to values: Inhibit to 1, then labels 1 to 30 to values 2 to 31.
            Dictionary<string, int> spinnerEleconValues = new Dictionary<string, int>();
            for (int i = 1; i <= 31; i++)
            {
                if (i == 1)
                {
                    spinnerEleconValues.Add(Resources.GetString(Resource.String.Inhibit), 1);
                    continue;
                }
                spinnerEleconValues.Add((i - 1).ToString(), i);
            }
            _airWareSpinner.SetOptions(spinnerEleconValues, true);
        }

        private void RegisterEventHandlers()
        {
            _seekBarAil.OkClicked += (sender, args) =>
            {
                int ailSeekBarValue = _seekBarAil.FirstValue;
                SetDiffentialData(ailSeekBarValue, SeekBarPosition.AILSeekBar);
            };
            _seekBarAil.ResetClicked += (sender, args) =>
            {
                // Reset puts the slider at 60 and writes 60 at once, without waiting for OK.
                _seekBarAil.FirstValue = 60;
                SetDiffentialData(60, SeekBarPosition.AILSeekBar);
            };

            _seekBarEle.OkClicked += (sender, args) =>
            {
                var eleSeekBarValue = _seekBarEle.FirstValue;
                SetDiffentialData(eleSeekBarValue, SeekBarPosition.EleSeekBar);
            };
            _seekBarEle.ResetClicked += (sender, args) =>
            {
                _seekBarEle.FirstValue = 60;
                SetDiffentialData(60, SeekBarPosition.EleSeekBar);
            };

            _seekBarPitch.OkClicked += (sender, args) =>
            {
                var pitchSeekBarValue = _seekBarPitch.FirstValue;
                SetDiffentialData(pitchSeekBarValue, SeekBarPosition.PitchSeekBar);
            };
            _seekBarPitch.ResetClicked += (sender, args) =>
            {
                _seekBarPitch.FirstValue = 60;
                SetDiffentialData(60, SeekBarPosition.PitchSeekBar);
            };

            _airWareSpinner.ItemSelected += (sender, args) =>
            {


                // Turns the option value back into the stored compensation: value 1 (Inhibit)
                // gives 0, value 2 (label 1) gives 30, and value 31 (label 30) gives 1.
                int selectedIndex = args.Value - 1;
                if (selectedIndex == 0)
                {
                    _swashPlateStr.EleComp = 0;
                }
                else
                {
                    _swashPlateStr.EleComp = (short)(31 - selectedIndex);
                }
                WriteViewModel();
            };

            _switchExpo.CheckedChange += (sender, args) =>
            {
                if (args.IsChecked)
                {
                    _swashPlateStr.ExpoEnabled = 1;
                }
                else
                {
                    _swashPlateStr.ExpoEnabled = 0;
                }

                WriteViewModel();
            };

            _switchEring.CheckedChange += (sender, args) =>
            {
                if (args.IsChecked)
                {
                    _swashPlateStr.ERingEnabled = 1;
                }
                else
                {
                    _swashPlateStr.ERingEnabled = 0;
                }

                WriteViewModel();
            };

            // Besides OK and reset, each slider also writes its current value through a throttled
            // observable that uses UserLetGoOfSliderTimeout.
            _seekBarAliFirstObservable = _seekBarAil.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                SetDiffentialData(_seekBarAil.FirstValue, SeekBarPosition.AILSeekBar);
            });

            _seekBarEleFirstObservable = _seekBarEle.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                SetDiffentialData(_seekBarEle.FirstValue, SeekBarPosition.EleSeekBar);
            });

            _seekBarPitchFirstObservable = _seekBarPitch.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                SetDiffentialData(_seekBarPitch.FirstValue, SeekBarPosition.PitchSeekBar);
            });

        }

        private void SetDiffentialData(int firstValue, SeekBarPosition seekBarPosition)
        {
            // Sets only the member matching the slider, narrowing the int to short, then writes
            // the whole swashplate.
            if (seekBarPosition == SeekBarPosition.AILSeekBar)
            {
                _swashPlateStr.RateAileron = (short)firstValue;
            }
            else if (seekBarPosition == SeekBarPosition.EleSeekBar)
            {
                _swashPlateStr.RateElevator = (short)firstValue;
            }
            else if (seekBarPosition == SeekBarPosition.PitchSeekBar)
            {
                _swashPlateStr.RatePitch = (short)firstValue;
            }
            WriteViewModel();
        }

        private ISwashPlate GetSwashViewModel()
        {
            // Read once in InitializeFromModelCache; later edits work on this object, not on a
            // fresh read.
            return Globals.CPCache.Helicopter.GetSwashplate();
        }

        private void WriteViewModel()
        {
            Globals.CPCache.Helicopter.SetSwashplate(_swashPlateStr);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional because OnCreate can return before RegisterEventHandlers runs.
            _seekBarAliFirstObservable?.Dispose();
            _seekBarEleFirstObservable?.Dispose();
            _seekBarPitchFirstObservable?.Dispose();
        }
    }
}
