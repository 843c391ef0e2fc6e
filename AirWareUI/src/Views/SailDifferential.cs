/*
 * Runs the screen that edits a sailplane's differential settings for the aileron, flap and tip
 * surfaces. It reads three differential objects from Globals.CPCache.Sailplane, shows one seek bar
 * per surface holding the rate stored at the switch selector's current position, and pushes each
 * edit back through WriteViewModel. The switch selector picks one condition device, which is
 * written as ConditionId on the differentials, and bars are refreshed 500 ms after selector
 * events. When OTF is supported, each surface also gets an OTF selector that edits its Otf
 * condition and range, and OTF button events reload the bar from the live device position.
 * OnCreate must run FindControls, then InitializeFromModelCache, then RegisterEventHandlers,
 * because each step reads the controls or differential fields set by the one before it.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using IXInterface;
using IXInterface.Model;
using ModelLib.GenericModel;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Shared;
using Shared.Events;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label = "SailDifferential")]
    public class SailDifferential : AirWareActivity
    {
        private SwitchSelectorControl _switchSelector;
        /// <summary>
        /// Condition device currently picked in the switch selector; each selector event and each
        /// slider save re-reads it before writing ConditionId.
        /// </summary>
        private DEVID _inputDeviceId;
        private SingleSettingRowSeekBar _expandableRowBarAil;
        private SingleSettingRowSeekBar _expandableRowBarFlaps;
        private SingleSettingRowSeekBar _expandableRowBarTips;
        /// <summary>
        /// Differential objects from the sailplane cache. Rate is indexed by switch position, and
        /// edits reach the cache only through WriteViewModel; the OTF handlers fetch them again
        /// from the cache before editing.
        /// </summary>
        private IDifferential _ailDifferential;
        private IDifferential _flapDifferential;
        private IDifferential _tiperonDifferential;
        private OtfSelectorControl2 _ailOtfControl;
        private OtfSelectorControl2 _flapOtfControl;
        private OtfSelectorControl2 _tiperonOtfControl;
        /// <summary>
        /// Created in OnCreate, so HandleUIChanges posts its delayed refresh onto the UI thread's
        /// looper.
        /// </summary>
        private Android.OS.Handler handler;
        private TextView _positionTextView;
        /// <summary>
        /// Set by UpdateSelectedModelText and read by the flight-mode callback; both DEVAP paths
        /// call UpdateSelectedModelText before InitializeSubscriptions, so it is set before any
        /// event can arrive.
        /// </summary>
        Model _selectedModel;
        /// <summary>
        /// Passed as the throttle interval to GetFirstThrottledObservable for all three bars, so
        /// slider movement is saved after the throttle and not on every step.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Slider subscriptions, kept so OnDestroy can dispose them.
        /// </summary>
        private IDisposable AilFirstValueObservable;
        private IDisposable FlapsFirstValueObservable;
        private IDisposable TipsFirstValueObservable;
        IObservable<FlightModeEvent> _flightModeChangedObservable;
        /// <summary>
        /// Flight-mode subscription; replaced on each SubscribeToFlightMode and disposed whenever
        /// the selector moves off DEVAP.
        /// </summary>
        IDisposable subscription;
        IDisposable _otfAilSubscription;
        IDisposable _otfFlapSubscription;
        IDisposable _otfTipSubscription;
        int _CurrentflightMode;

        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// Set from CPCache SubTypeA and SubTypeB in OnCreate before FindControls, which already
        /// calls ShowAileron, ShowHideFlap and ShowTiperon and needs the wing type to be set.
        /// </summary>
        public SailPlaneWingType SailWingType { get; set; }
        public SailPlaneTailType SailTailType { get; set; }
        /// <summary>
        /// Chooses which differential WriteViewModel saves; Default (or any value not listed) saves
        /// all three.
        /// </summary>
        private enum SeekBarPosition
        {
            AILSeekBar = 1,
            FlapSeekBar = 2,
            TipsSeekBar = 3,
            Default = 4
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash having started, the activity returns before any layout or field
            // is set, which is why OnDestroy uses null-conditional calls throughout.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.SailDifferentialActivity);

            // The cached subtype numbers are cast straight to the wing and tail enums.
            SailWingType = (SailPlaneWingType)Globals.CPCache.SubTypeA;

            SailTailType = (SailPlaneTailType)Globals.CPCache.SubTypeB;

            this.handler = new Android.OS.Handler();

            // FindControls must come first: InitializeFromModelCache reads _switchSelector and the
            // bars, and RegisterEventHandlers attaches to them.
            FindControls();

            InitializeFromModelCache();

            RegisterEventHandlers();
        }

        /// <summary>
        /// Makes the flap bar visible only when the wing type has flaps and an aileron-flap mix is
        /// active, and sets it Gone otherwise; the return value is true exactly when the bar was
        /// made visible.
        /// </summary>
        private bool ShowHideFlap()
        {
            if (ShowFlap())
            {
                if (IsAilFlpMixActive())
                {
                    _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Visible;
                    return true;
                }
                else
                {
                    _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Gone;
                    return false;
                }
            }
            else
            {
                _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Gone;
                return false;
            }

        }

        /// <summary>
        /// Reports the mix as active when any of the first ten mix entries has a non-zero Left or
        /// Right value and the mix has a condition device. For example, if only Mix[3].Left is 5
        /// but ConditionId is DEVNONE, the result is false. The mix must have at least ten entries.
        /// </summary>
        private bool IsAilFlpMixActive()
        {
            bool IsMixEnable = false;
            ISailArAf _afMix;
            DEVID _mixConditionDevice;
            int _leftFlaps;
            int _rightFlaps;

            _afMix = Globals.CPCache.Sailplane.GetAfMix();

            for (int i = 0; i < 10; i++)
            {
                _leftFlaps = _afMix.Mix[i].Left;
                _rightFlaps = _afMix.Mix[i].Right;
                if (_leftFlaps != 0 || _rightFlaps != 0)
                {
                    IsMixEnable = true;
                    break;
                }
            }

            _mixConditionDevice = _afMix.ConditionId;
            if (_mixConditionDevice == DEVID.DEVNONE)
            {
                IsMixEnable = false;
            }

            return IsMixEnable;
        }

        /// <summary>
        /// For switches other than DEVAP the label shows the raw position number; under DEVAP the
        /// label shows flight-mode names and is kept up to date by the flight-mode subscription.
        /// </summary>
        private void _switchSelector_PositionChanged(object sender, EventArgs e)
        {
            _inputDeviceId = _switchSelector.SelectedSwitch;
            if (_inputDeviceId != DEVID.DEVAP)
                _positionTextView.Text = "Pos: " + _switchSelector.Position;

            // Refreshes all three bars 500 ms later from the Rate entry for the new position.
            HandleUIChanges();
        }

        /// <summary>
        /// Loads the three differentials and treats the aileron differential's ConditionId as the
        /// shared switch for the screen.
        /// </summary>
        private void InitializeFromModelCache()
        {
            _ailDifferential = GetAileronDifferentialViewModel();

            _flapDifferential = GetFlapViewModel();

            _tiperonDifferential = GetTiperonViewModel();

            _inputDeviceId = _ailDifferential.ConditionId;

            // The selector may confirm a different switch than requested; in that case the aileron
            // ConditionId is corrected and only the aileron differential is saved, while the flap
            // and tip keep their stored condition until the switch changes.
            var confirmedSelectedSwitchId = _switchSelector.SetSelectedSwitch(_inputDeviceId);

            if (confirmedSelectedSwitchId != _inputDeviceId)
            {
                _inputDeviceId = _ailDifferential.ConditionId = confirmedSelectedSwitchId;
                WriteViewModel(SeekBarPosition.AILSeekBar);
            }

            // Under DEVAP the label follows the current flight mode, so the model's names are
            // loaded and the subscription starts; under any other switch the old subscription is
            // dropped.
            if(_switchSelector.SelectedSwitch == DEVID.DEVAP)
                {
                UpdateSelectedModelText();
                InitializeSubscriptions();
                }
            else
            {
                subscription?.Dispose();
            }

            // With no condition device, every bar and OTF control is hidden, overriding the
            // visibility set earlier in FindControls.
            if (_inputDeviceId == DEVID.DEVNONE)
            {
                _expandableRowBarAil.Visibility = Android.Views.ViewStates.Gone;
                _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Gone;
                _expandableRowBarTips.Visibility = Android.Views.ViewStates.Gone;
                _ailOtfControl.Visibility = Android.Views.ViewStates.Gone;
                _flapOtfControl.Visibility = Android.Views.ViewStates.Gone;
                _tiperonOtfControl.Visibility = Android.Views.ViewStates.Gone;
            }

            // Each bar starts from its differential's Rate at the selector's current position,
            // converted to a percent for display.
            _expandableRowBarAil.FirstValue = MathUtils.PositionToPercent(_ailDifferential.Rate[_switchSelector.Position]);

            _expandableRowBarFlaps.FirstValue = MathUtils.PositionToPercent(_flapDifferential.Rate[_switchSelector.Position]);

            _expandableRowBarTips.FirstValue = MathUtils.PositionToPercent(_tiperonDifferential.Rate[_switchSelector.Position]);

            // OTF controls are loaded with each differential's OTF condition and its Min and Max
            // as the range.
            if (Globals.Features.OtfSupported)
            {
                _ailOtfControl.LeftOTF = _ailDifferential.Otf.ConditionId;
                _flapOtfControl.LeftOTF = _flapDifferential.Otf.ConditionId;
                _tiperonOtfControl.LeftOTF = _tiperonDifferential.Otf.ConditionId;
                _ailOtfControl.LeftRange = new Tuple<int, int>(_ailDifferential.Otf.Min, _ailDifferential.Otf.Max);                    
                _flapOtfControl.LeftRange = new Tuple<int, int>(_flapDifferential.Otf.Min, _flapDifferential.Otf.Max);
                _tiperonOtfControl.LeftRange = new Tuple<int, int>(_tiperonDifferential.Otf.Min, _tiperonDifferential.Otf.Max);
            }
        }

        /// <summary>
        /// Responds to a new switch choice: updates the label source, redoes visibility, writes the
        /// new condition to all three differentials, then schedules a bar refresh.
        /// </summary>
        private void _switchSelector_SelectedSwitchChanged(object sender, EventArgs e)
        {
            _inputDeviceId = _switchSelector.SelectedSwitch;

            if (_switchSelector.SelectedSwitch == DEVID.DEVAP)
            {
                UpdateSelectedModelText();
                InitializeSubscriptions();
            }
            else
            {
                subscription?.Dispose();
            }


            if (_inputDeviceId == DEVID.DEVNONE)
            {
                _expandableRowBarAil.Visibility = Android.Views.ViewStates.Gone;
                _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Gone;
                _expandableRowBarTips.Visibility = Android.Views.ViewStates.Gone;
                _ailOtfControl.Visibility = Android.Views.ViewStates.Gone;
                _flapOtfControl.Visibility = Android.Views.ViewStates.Gone;
                _tiperonOtfControl.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                // Rows hidden by an earlier DEVNONE choice are shown again according to the wing
                // type; the flap row also depends on the mix, through ShowHideFlap.
                if (ShowAileron())
                {
                    _expandableRowBarAil.Visibility = Android.Views.ViewStates.Visible;
                    if(Globals.Features.OtfSupported)
                    {
                        _ailOtfControl.Visibility = Android.Views.ViewStates.Visible;
                    }
                }
                if (ShowHideFlap())
                {
                    _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Visible;
                    if (Globals.Features.OtfSupported)
                    {
                        _flapOtfControl.Visibility = Android.Views.ViewStates.Visible;
                    }
                }
                if (ShowTiperon())
                {
                    _expandableRowBarTips.Visibility = Android.Views.ViewStates.Visible;
                    if (Globals.Features.OtfSupported)
                    {
                        _tiperonOtfControl.Visibility = Android.Views.ViewStates.Visible;
                    }
                }
            }
            // Writes the new condition to all three differentials and saves them, so the three
            // surfaces always share the selector's switch after a change.
            HandlePositionChanged(_inputDeviceId);

            HandleUIChanges();
        }

        /// <summary>
        /// Looks up the views, hooks the selector events, sets up the OTF controls and sets the
        /// first visibility from the wing type.
        /// </summary>
        private void FindControls()
        {

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            _expandableRowBarAil = FindViewById<SingleSettingRowSeekBar>(Resource.Id.SeekBarAil);
            _ailOtfControl = FindViewById<OtfSelectorControl2>(Resource.Id.ailOtfControl);
            _expandableRowBarFlaps = FindViewById<SingleSettingRowSeekBar>(Resource.Id.SeekBarFlaps);
            _flapOtfControl = FindViewById<OtfSelectorControl2>(Resource.Id.flapsOtfControl);
            _expandableRowBarTips = FindViewById<SingleSettingRowSeekBar>(Resource.Id.SeekBarTips);
            _tiperonOtfControl = FindViewById<OtfSelectorControl2>(Resource.Id.tipsOtfControl);
            _positionTextView = FindViewById<TextView>(Resource.Id.positionText);
            _switchSelector.SetActivePositionVisibility(false);
            _switchSelector.SelectedSwitchChanged += _switchSelector_SelectedSwitchChanged;
            _switchSelector.PositionChanged += _switchSelector_PositionChanged;

            if (Globals.Features.OtfSupported)
            {
                // Each OTF control shows a single OTF and is bound to its own function (ADL, FDL
                // or TPL) in slot 0; the same functions are used for the OTF observables in
                // RegisterEventHandlers.
                _ailOtfControl.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _ailOtfControl.LeftOtfLabel = this.Resources.GetString(Resource.String.ailOtfLabel);
                _ailOtfControl.SetFunction(OtfFunction.ADL, 0);

                _flapOtfControl.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _flapOtfControl.LeftOtfLabel = this.Resources.GetString(Resource.String.flpOtfLabel);
                _flapOtfControl.SetFunction(OtfFunction.FDL, 0);

                _tiperonOtfControl.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _tiperonOtfControl.LeftOtfLabel = this.Resources.GetString(Resource.String.tipOtfLabel);
                _tiperonOtfControl.SetFunction(OtfFunction.TPL, 0);
            }

            // Here rows are only switched to Visible; ShowHideFlap may also set the flap row Gone.
            if (ShowAileron())
             {
                 _expandableRowBarAil.Visibility = Android.Views.ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                {
                    _ailOtfControl.Visibility = Android.Views.ViewStates.Visible;
                }
             }
             if (ShowHideFlap())
             {
                 _expandableRowBarFlaps.Visibility = Android.Views.ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                {
                    _flapOtfControl.Visibility = Android.Views.ViewStates.Visible;
                }
             }
             if (ShowTiperon())
             {
                _expandableRowBarTips.Visibility = Android.Views.ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                {
                    _tiperonOtfControl.Visibility = Android.Views.ViewStates.Visible;
                }
             }
         }

        /// <summary>
        /// Saves one bar's value: the selector's switch becomes that differential's ConditionId,
        /// and the percent is converted to a position value and stored as a short at the current
        /// position. For example, with the selector at position 2, an aileron edit stores into
        /// _ailDifferential.Rate[2], and only SetAilDiff is called.
        /// </summary>
        private void SetDifferentialData(SeekBarPosition seekBar, int selectedValue)
        {
            _inputDeviceId = _switchSelector.SelectedSwitch;

            if (seekBar == SeekBarPosition.AILSeekBar)
               {
                  _ailDifferential.ConditionId = _inputDeviceId;
                  _ailDifferential.Rate[_switchSelector.Position] = (short)MathUtils.PercentToPosition(selectedValue);
               }
             else if (seekBar == SeekBarPosition.FlapSeekBar)
            {
                  _flapDifferential.ConditionId = _inputDeviceId;
                  _flapDifferential.Rate[_switchSelector.Position] = (short)MathUtils.PercentToPosition(selectedValue);
               }
             else if (seekBar == SeekBarPosition.TipsSeekBar)
            {
                  _tiperonDifferential.ConditionId = _inputDeviceId;
                  _tiperonDifferential.Rate[_switchSelector.Position] = (short)MathUtils.PercentToPosition(selectedValue);
               }
            WriteViewModel(seekBar);
        }

        /// <summary>
        /// These getters fetch the current differentials from the sailplane cache each time they
        /// are called.
        /// </summary>
        private IDifferential GetAileronDifferentialViewModel()
        {
            return  Globals.CPCache.Sailplane.GetAilDiff();
        }

        private IDifferential GetFlapViewModel()
        {
            return Globals.CPCache.Sailplane.GetFlapDiff();
        }

        private IDifferential GetTiperonViewModel()
        {
            return Globals.CPCache.Sailplane.GetTipDiff();
            }

        /// <summary>
        /// Each bar saves through three paths: OK, Reset and the throttled slider stream, and all
        /// three reach SetDifferentialData.
        /// </summary>
        private void RegisterEventHandlers()
         {
            _expandableRowBarAil.OkClicked += (sender, args) =>
            {
                var selectedValue = this._expandableRowBarAil.FirstValue;

                SetDifferentialData(SeekBarPosition.AILSeekBar, selectedValue);
            };
            _expandableRowBarAil.ResetClicked += (sender, args) =>
            {
                // Reset sets the bar to 0 before storing 0, so the display and the cache agree.
                _expandableRowBarAil.FirstValue = 0; 
                SetDifferentialData(SeekBarPosition.AILSeekBar, 0);

            };
            // The subscription is kept so OnDestroy can dispose it; the value is read from the bar
            // when the event fires, not taken from the event itself.
            AilFirstValueObservable = _expandableRowBarAil.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                var selectedValue = this._expandableRowBarAil.FirstValue;

                SetDifferentialData(SeekBarPosition.AILSeekBar, selectedValue);

            });

            _expandableRowBarFlaps.OkClicked += (sender, args) =>
            {
                var selectedValue = this._expandableRowBarFlaps.FirstValue;
               
                SetDifferentialData(SeekBarPosition.FlapSeekBar, selectedValue);

            };
            _expandableRowBarFlaps.ResetClicked += (sender, args) =>
            {
                _expandableRowBarFlaps.FirstValue = 0; 
                SetDifferentialData(SeekBarPosition.FlapSeekBar, 0);

            };
            FlapsFirstValueObservable = _expandableRowBarFlaps.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                var selectedValue = this._expandableRowBarFlaps.FirstValue;

                SetDifferentialData(SeekBarPosition.FlapSeekBar, selectedValue);

            });

            _expandableRowBarTips.OkClicked += (sender, args) =>
            {
                var selectedValue = this._expandableRowBarTips.FirstValue;

                SetDifferentialData(SeekBarPosition.TipsSeekBar, selectedValue);

            };
            _expandableRowBarTips.ResetClicked += (sender, args) =>
            { 
                _expandableRowBarTips.FirstValue = 0;
                SetDifferentialData(SeekBarPosition.TipsSeekBar, 0);
            };
            TipsFirstValueObservable = _expandableRowBarTips.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                var selectedValue = this._expandableRowBarTips.FirstValue;

                SetDifferentialData(SeekBarPosition.TipsSeekBar, selectedValue);

            });

            if (Globals.Features.OtfSupported)
            {
                // Saves the aileron OTF condition, then fetches the flap and tip differentials
                // again and aligns their controls with whatever the cache now holds.
                _ailOtfControl.LeftOtfChanged += (sender, args) =>
                {
                    _ailDifferential = GetAileronDifferentialViewModel();
                    _ailDifferential.Otf.ConditionId = _ailOtfControl.LeftOTF;
                    WriteViewModel(SeekBarPosition.AILSeekBar);

                    _flapDifferential = GetFlapViewModel();
                    if (_flapOtfControl.LeftOTF != _flapDifferential.Otf.ConditionId)
                    {
                        _flapOtfControl.LeftOTF = _flapDifferential.Otf.ConditionId;
                    }

                    _tiperonDifferential = GetTiperonViewModel();
                    if (_tiperonOtfControl.LeftOTF != _tiperonDifferential.Otf.ConditionId)
                    {
                        _tiperonOtfControl.LeftOTF = _tiperonDifferential.Otf.ConditionId;
                    }
                };

                // Writes only when Min or Max actually differs from the cached range, so an
                // unchanged range does not cause a cache write.
                _ailOtfControl.LeftRangeChanged += (sender, args) =>
                {
                    var AilCont = _ailOtfControl.LeftRange;

                    _ailDifferential = GetAileronDifferentialViewModel();
                    if (_ailDifferential.Otf.Min != AilCont.Item1 || _ailDifferential.Otf.Max != AilCont.Item2)
                     {
                         _ailDifferential.Otf.Min = AilCont.Item1;
                         _ailDifferential.Otf.Max = AilCont.Item2;

                         WriteViewModel(SeekBarPosition.AILSeekBar);
                     }
                };

                // Same pattern as the aileron handler: save the flap OTF condition, then align the
                // aileron and tip controls with the cache.
                _flapOtfControl.LeftOtfChanged += (sender, args) =>
                {
                    _flapDifferential = GetFlapViewModel();
                    _flapDifferential.Otf.ConditionId = _flapOtfControl.LeftOTF;
                    WriteViewModel(SeekBarPosition.FlapSeekBar);

                    _ailDifferential = GetAileronDifferentialViewModel();
                    if (_ailOtfControl.LeftOTF != _ailDifferential.Otf.ConditionId)
                    {
                        _ailOtfControl.LeftOTF = _ailDifferential.Otf.ConditionId;
                    }

                    _tiperonDifferential = GetTiperonViewModel();
                    if (_tiperonOtfControl.LeftOTF != _tiperonDifferential.Otf.ConditionId)
                    {
                        _tiperonOtfControl.LeftOTF = _tiperonDifferential.Otf.ConditionId;
                    }
                };

                _flapOtfControl.LeftRangeChanged += (sender, args) =>
                {
                    var FlapCont = _flapOtfControl.LeftRange;

                    _flapDifferential = GetFlapViewModel();
                    if (_flapDifferential.Otf.Min != FlapCont.Item1 || _flapDifferential.Otf.Max != FlapCont.Item2)
                     {
                         _flapDifferential.Otf.Min = FlapCont.Item1;
                         _flapDifferential.Otf.Max = FlapCont.Item2; 

                         WriteViewModel(SeekBarPosition.FlapSeekBar);
                     }
                };

                // Same pattern for the tip OTF: save the tip condition, then align the aileron and
                // flap controls with the cache.
                _tiperonOtfControl.LeftOtfChanged += (sender, args) =>
                {
                    _tiperonDifferential = GetTiperonViewModel();
                    _tiperonDifferential.Otf.ConditionId = _tiperonOtfControl.LeftOTF;
                    WriteViewModel(SeekBarPosition.TipsSeekBar);

                    _ailDifferential = GetAileronDifferentialViewModel();
                    if (_ailOtfControl.LeftOTF != _ailDifferential.Otf.ConditionId)
                    {
                        _ailOtfControl.LeftOTF = _ailDifferential.Otf.ConditionId;
                    }

                    _flapDifferential = GetFlapViewModel();
                    if (_flapOtfControl.LeftOTF != _flapDifferential.Otf.ConditionId)
                    {
                        _flapOtfControl.LeftOTF = _flapDifferential.Otf.ConditionId;
                    }
                };

                _tiperonOtfControl.LeftRangeChanged += (sender, args) =>
                {
                    var TipCont = _tiperonOtfControl.LeftRange;

                    _tiperonDifferential = GetTiperonViewModel();
                    if (_tiperonDifferential.Otf.Min != TipCont.Item1 || _tiperonDifferential.Otf.Max != TipCont.Item2)
                     {
                         _tiperonDifferential.Otf.Min = TipCont.Item1;
                         _tiperonDifferential.Otf.Max = TipCont.Item2; 

                         WriteViewModel(SeekBarPosition.TipsSeekBar);
                     }
                };

                // On each ADL OTF event with an OTF condition set, the bar shows the rate at the
                // live position of the aileron's ConditionId, not at the selector's position.
                _otfAilSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.ADL).Subscribe(btnEvent =>
                {
                    _ailDifferential = GetAileronDifferentialViewModel();

                      if ((int)_ailDifferential.Otf.ConditionId != (int)DEVID.DEVNONE)
                    {
                        // The bar is updated inside RunOnUiThread whatever thread delivers the OTF
                        // event, and the device position is read there as well.
                        RunOnUiThread(()=>{

                        ushort devPos = Globals.ixCp.GetDevicePosition(_ailDifferential.ConditionId);
                        _expandableRowBarAil.FirstValue = MathUtils.PositionToPercent(_ailDifferential.Rate[devPos]);
                        });
                    }
                });

                // Flap counterpart of the ADL handler, keyed to FDL and the flap differential's
                // ConditionId.
                _otfFlapSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.FDL).Subscribe(btnEvent =>
                {
                    _flapDifferential = GetFlapViewModel();

                    if ((int)_flapDifferential.Otf.ConditionId != (int)DEVID.DEVNONE)
                    {
                        RunOnUiThread(()=>{

                        ushort devPos = Globals.ixCp.GetDevicePosition(_flapDifferential.ConditionId);
                        _expandableRowBarFlaps.FirstValue = MathUtils.PositionToPercent(_flapDifferential.Rate[devPos]);
                        });
                    }
                });

                // Tip counterpart, keyed to TPL and the tip differential's ConditionId.
                _otfTipSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.TPL).Subscribe(btnEvent =>
                {      
                    _tiperonDifferential = GetTiperonViewModel();

                    if ((int)_tiperonDifferential.Otf.ConditionId != (int)DEVID.DEVNONE)
                    {
                        RunOnUiThread(()=>{

                        ushort devPos = Globals.ixCp.GetDevicePosition(_tiperonDifferential.ConditionId);
                        _expandableRowBarTips.FirstValue = MathUtils.PositionToPercent(_tiperonDifferential.Rate[devPos]);
                        });
                    }
                });
            }

         }

        /// <summary>
        /// Pushes the chosen differential into the sailplane cache, or all three for Default.
        /// </summary>
        private void WriteViewModel(SeekBarPosition _seekbarPosition)
        {
                    // Exceptions from the cache setters are caught and not rethrown, so callers
                    // carry on either way.
                    try
                    {
                        if (_seekbarPosition == SeekBarPosition.AILSeekBar)
                    {
                       Globals.CPCache.Sailplane.SetAilDiff(_ailDifferential);
                    }
                    else if (_seekbarPosition == SeekBarPosition.FlapSeekBar)
                    {
                       Globals.CPCache.Sailplane.SetFlapDiff(_flapDifferential);
                    }
                    else if (_seekbarPosition == SeekBarPosition.TipsSeekBar)
                    {
                       Globals.CPCache.Sailplane.SetTipDiff(_tiperonDifferential);
                    }
                    else
                    {
                        Globals.CPCache.Sailplane.SetAilDiff(_ailDifferential);
                        Globals.CPCache.Sailplane.SetFlapDiff(_flapDifferential);
                        Globals.CPCache.Sailplane.SetTipDiff(_tiperonDifferential);

                    }

                    }
                    catch (Exception exception)
                    {
                        exception.ToString();
                    }
        }

        /// <summary>
        /// The parameter hides the field of the same name; the value passed in becomes the
        /// ConditionId of all three differentials, which are then saved together.
        /// </summary>
        private void HandlePositionChanged(DEVID _inputDeviceId)
        {
            try
            {
                    _ailDifferential.ConditionId = _inputDeviceId;
                    _flapDifferential.ConditionId = _inputDeviceId;
                    _tiperonDifferential.ConditionId = _inputDeviceId;
                    WriteViewModel(SeekBarPosition.Default);
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

        private void HandleUIChanges()
        {
            try
            {
                // The runnable reads Rate at the selector position current when it runs, 500 ms
                // later, not when it was posted; bursts of selector events post one refresh each.
                this.handler.PostDelayed(
                () =>
                {
                    _expandableRowBarAil.FirstValue = MathUtils.PositionToPercent(_ailDifferential.Rate[_switchSelector.Position]);
                    _expandableRowBarFlaps.FirstValue = MathUtils.PositionToPercent(_flapDifferential.Rate[_switchSelector.Position]);
                    _expandableRowBarTips.FirstValue = MathUtils.PositionToPercent(_tiperonDifferential.Rate[_switchSelector.Position]);
                }, 500);
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
        }

         /// <summary>
         /// The aileron bar is hidden only for the one-servo wing.
         /// </summary>
         private bool ShowAileron()
         {
            return SailWingType != SailPlaneWingType.One_Servo_Aileron;
         }

         /// <summary>
         /// The tip bar appears only for the seven-servo wing.
         /// </summary>
         private bool ShowTiperon()
         {
            return SailWingType == SailPlaneWingType.Seven_Servo_Aileron;
         }
        
         /// <summary>
         /// These three wing types have no flap bar; every other wing type may show one, subject to
         /// the mix check in ShowHideFlap.
         /// </summary>
         private bool ShowFlap()
         {
            if (SailWingType == SailPlaneWingType.One_Servo_Aileron || SailWingType == SailPlaneWingType.Two_Servo_Aileron || SailWingType == SailPlaneWingType.Two_Aileron_One_Flap)
                  {
                     return false;
                  }
               else
                  {
                     return true ;
                  }
         }

        /// <summary>
        /// Reads the DEVAP device position as the flight-mode index and shows that mode's display
        /// name, or an empty label if the model has no name for it.
        /// </summary>
        private void UpdateSelectedModelText()
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            ushort flightModeindex = Globals.ixCp.GetDevicePosition(DEVID.DEVAP);
            if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModeindex))
            {
                _positionTextView.Text = _selectedModel.FlightModeDisplayName[flightModeindex];
            }
            else
            {
                _positionTextView.Text = string.Empty;
            }

        }

        private void InitializeSubscriptions()
        {
            SubscribeToFlightMode();
        }

        /// <summary>
        /// Disposes the earlier subscription before subscribing again, so repeated DEVAP selections
        /// leave a single live subscription.
        /// </summary>
        private void SubscribeToFlightMode()
        {
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            subscription?.Dispose();
            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                _CurrentflightMode = flightModeEvent.FlightMode;
                // The label is updated through the application's synchronization context, because
                // flight-mode events may arrive on another thread.
                Application.SynchronizationContext.Post(_ =>
                {
                    if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode))
                    {
                        _positionTextView.Text = _selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                    }
                    else
                    {
                        _positionTextView.Text = string.Empty;
                    }
                   
                }, null);
            });
        }


        /// <summary>
        /// Unhooks the selector events and disposes every subscription; each call tolerates null
        /// because OnCreate may have returned before setting anything up.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _switchSelector?.UnsubscribeSwitchEvent();
            AilFirstValueObservable?.Dispose();
            FlapsFirstValueObservable?.Dispose();
            TipsFirstValueObservable?.Dispose();        
            if(_switchSelector!=null)
            {
                _switchSelector.SelectedSwitchChanged -= _switchSelector_SelectedSwitchChanged;
                _switchSelector.PositionChanged -= _switchSelector_PositionChanged;
            }
            subscription?.Dispose();
            _ailOtfControl?.Unsubscribe();
            _flapOtfControl?.Unsubscribe();
            _tiperonOtfControl?.Unsubscribe();
            _otfAilSubscription?.Dispose();
            _otfFlapSubscription?.Dispose();
            _otfTipSubscription?.Dispose();

        }

    }
}
