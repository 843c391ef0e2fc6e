/*
 * An Android screen for editing trim settings. It shows one TrimSetupControl for each of throttle,
 * aileron, elevator, rudder and the left and right side trims, plus two top trims when horizontal
 * trims are supported. OnCreate fills option dictionaries, finds the views and keys lookup tables
 * by view Id. It then loads each control's mode, type and step from Globals.CPCache and only after
 * that attaches the change handlers. The handlers write trims, the trim type bit mask and the
 * throttle curve back to CPCache. Step changes also rescale or zero the per-flight-mode clicks in
 * the generic model's runtime trim cache. The throttle handlers share _currentThrottleMode, which
 * records the last throttle mode they applied.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using IXInterface.Model;
using IXInterface.Constants;
using ModelLib.Common;
using Shared.DataStructures;
using Shared.DataStructures.TrimSetup;

using AirWare.UI.Controls;
using AirWare.UI.BaseClass;

using TrimLimits = IXInterface.Constants.TrimSetupConstants;
using Android.Widget;

namespace AirWare.UI.Views
{
    /// <summary>
    /// The activity is not exported and is locked to landscape. Every control here edits shared
    /// cache state directly; nothing is held back for a separate save step.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class TrimSetupActivity : AirWareActivity
    {
        /// <summary>
        /// Holds the throttle mode as last loaded or applied. The SetThr helpers read it to decide
        /// between toggling the throttle flight bit and resetting the trim, then overwrite it.
        /// </summary>
        TrimMode _currentThrottleMode;

        AirWareSpinner _crossedSpinner;

        HorizontalRuleControl _leftTopRule;
        HorizontalRuleControl _rightTopRule;

        TrimSetupControl _throttleControl;
        TrimSetupControl _aileronControl;
        TrimSetupControl _elevatorControl;
        TrimSetupControl _rudderControl;
        TrimSetupControl _leftControl;
        TrimSetupControl _rightControl;
        TrimSetupControl _leftTopControl;
        TrimSetupControl _rightTopControl;
        Button _trimMappingBtn;

        /// <summary>
        /// Maps step labels to the values 0 to 10. OnTrimStepChange turns each value into a
        /// TrimLimit position.
        /// </summary>
        Dictionary<string, int> _clickOptions;
        Dictionary<string, int> _normalModeOptions;
        Dictionary<string, int> _sideTypeOptions;
        /// <summary>
        /// Maps the throttle mode labels to the values 1 to 7. OnThrottleModeChange casts the
        /// selected value straight to TrimMode.
        /// </summary>
        Dictionary<string, int> _thrModeOptions;
        Dictionary<string, int> _dirOptions;
        Dictionary<string, int> _crossedOptions;

        /// <summary>
        /// All three lookups are keyed by the controls' view Ids, so each control must have a
        /// distinct Id. Duplicate keys would make the collection initializers throw.
        /// </summary>
        Dictionary<int, DEVID> _spinnerDevIDs;
        Dictionary<int, TrimBitMask> _spinnerBitMasks;

        /// <summary>
        /// Lists the controls whose type spinner picks normal or fixed-position behaviour.
        /// OnSideTrimModeChange checks this list before acting.
        /// </summary>
        List<int> _sideTrimIDs;

        /// <summary>
        /// Set from CPCache in FindControls. SetNamesAndVisiblity reads it to choose the throttle
        /// and stick labels, so it must run after FindControls.
        /// </summary>
        public ModelType AircraftType { get; set; }
        
        /// <summary>
        /// Runs the setup steps in a fixed order. The lookups need the controls found first.
        /// Options are assigned before ConfigureControls writes Steps, Mode and Type. Handlers are
        /// attached last, once the initial values are in place.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // When the splash has not run, the method returns before any layout is set. The fields
            // then stay null and no handler is registered.
            if (Globals.IsSplashStarted == false)
            {
                return;
            }
            
            this.SetContentView(Resource.Layout.TrimSetupActivity);

            BuildDictionaries();

            FindControls();
            MakeLookups();

            SetNamesAndVisiblity();
            SetOptions();
            ConfigureControls();
            RegisterEventHandlers();
        }

        /// <summary>
        /// Clears the shared RF state selection flag when the screen goes away. The code shown here
        /// never sets that flag.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Globals.IsRFStateSelectionDisabled = false;
        }

        /// <summary>
        /// Besides finding the views, this copies the aircraft type out of CPCache. It also hides
        /// the trim mapping button when GetTrimMap returns null.
        /// </summary>
        void FindControls()
        {
            AircraftType = Globals.CPCache.AircraftType;

            _throttleControl = FindViewById<TrimSetupControl>(Resource.Id.throttleControl);
            _aileronControl = FindViewById<TrimSetupControl>(Resource.Id.aileronControl);
            _elevatorControl = FindViewById<TrimSetupControl>(Resource.Id.elevatorControl);
            _rudderControl = FindViewById<TrimSetupControl>(Resource.Id.rudderControl);
            _leftControl = FindViewById<TrimSetupControl>(Resource.Id.leftControl);
            _rightControl = FindViewById<TrimSetupControl>(Resource.Id.rightControl);
            _leftTopControl = FindViewById<TrimSetupControl>(Resource.Id.leftTopControl);
            _rightTopControl = FindViewById<TrimSetupControl>(Resource.Id.rightTopControl);
            _crossedSpinner = FindViewById<AirWareSpinner>(Resource.Id.trimsAirWareSpinner);
            _leftTopRule = FindViewById<HorizontalRuleControl>(Resource.Id.leftTopTrimmerRule);
            _rightTopRule = FindViewById<HorizontalRuleControl>(Resource.Id.rightTopTrimmerRule);
            _trimMappingBtn = FindViewById<Button>(Resource.Id.TrimMappingBtn);
            // A channel processor without a trim map (the IX20's) offers no trim mapping.
            if (Globals.CPCache.GetTrimMap() == null)
                _trimMappingBtn.Visibility = Android.Views.ViewStates.Gone;
        }

        void BuildDictionaries()
        {
            // The insertion order of these eleven entries matches their values 0 to 10, so a step
            // value is also its position in the list.
            _clickOptions = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.AirWare_21256_27303), 0},
                {Resources.GetString(Resource.String.AirWare_21821_28002), 1},
                {Resources.GetString(Resource.String.AirWare_21824_28007), 2},
                {Resources.GetString(Resource.String.AirWare_21827_28012), 3},
                {Resources.GetString(Resource.String.AirWare_21830_28017), 4},
                {Resources.GetString(Resource.String.AirWare_21833_28192), 5},
                {Resources.GetString(Resource.String.AirWare_18252_18662), 6},
                {Resources.GetString(Resource.String.AirWare_18253_18667), 7},
                {Resources.GetString(Resource.String.AirWare_20057_24462), 8},
                {Resources.GetString(Resource.String.AirWare_16486_12870), 9},
                {Resources.GetString(Resource.String.AirWare_20059_24466), 10}
            };

            // Value 2 selects flight mode, meaning the trimmer's bit is set in TrimTypeMask. Value
            // 1 selects normal mode. Both the mode handler and ConfigureSideTrimmer read it this
            // way.
            _normalModeOptions = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.AirWare_4260_12222), 1},
                {Resources.GetString(Resource.String.AirWare_4261_12221), 2},
            };

            // The values 1, 3 and 4 are the cases SetTrimMode handles. 1 is normal, and 3 and 4
            // are the fixed positions stored as step size 254 and 255. No entry for 2 exists.
            _sideTypeOptions = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.Normal), 1},
                {Resources.GetString(Resource.String.AirWare_22883_31073), 3},
                {Resources.GetString(Resource.String.AirWare_24743_49659), 4},
            };

            _thrModeOptions = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.AirWare_4260_12223), 1},
                {Resources.GetString(Resource.String.AirWare_4261_12222), 2},
                {Resources.GetString(Resource.String.AirWare_22883_31074), 3},
                {Resources.GetString(Resource.String.AirWare_24743_49660), 4},
                {Resources.GetString(Resource.String.AirWare_15471_11124), 5},
                {Resources.GetString(Resource.String.AirWare_22066_53711), 6},
                {Resources.GetString(Resource.String.AirWare_22064_53716), 7},
            };
            
            // Normal is 0 and Reversed is 1, the values ThrTrimRev stores.
            _dirOptions = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.Normal), 0},
                {Resources.GetString(Resource.String.Reversed), 1},
            };
            
            // Only the values 1 and 2 exist here. The crossed spinner handler and
            // ConfigureControls translate between them and CPCache.TrimMode.
            _crossedOptions = new Dictionary<string, int>
            {
                {Resources.GetString(Resource.String.AirWare_17087_14223), 1},
                {Resources.GetString(Resource.String.AirWare_18406_19113), 2},
            };
        }

        /// <summary>
        /// The top trims are configured only when horizontal trims are supported. Otherwise those
        /// hidden controls keep whatever the layout gives them.
        /// </summary>
        void ConfigureControls()
        {
            ConfigureThrottle();

            ConfigureNormalTrimmer(_aileronControl);
            ConfigureNormalTrimmer(_elevatorControl);
            ConfigureNormalTrimmer(_rudderControl);

            ConfigureSideTrimmer(_leftControl);
            ConfigureSideTrimmer(_rightControl);

            if (Globals.Features.HorizontalTrimsSupported == true)
            {
                ConfigureSideTrimmer(_leftTopControl);
                ConfigureSideTrimmer(_rightTopControl);
            }

            // CPCache.TrimMode 1 selects the first item. Any other stored value, not only 0,
            // selects the second.
            _crossedSpinner.SetSelectedItem(Globals.CPCache.TrimMode == 1 ? 1 : 2, true);
        }

        /// <summary>
        /// The throttle has a DEVID entry but no bit mask entry. Its flight bit is handled through
        /// TrimBitMask.Throttle in the throttle-specific code, so passing the throttle control to
        /// ConfigureNormalTrimmer or OnTrimModeChange would throw KeyNotFoundException.
        /// </summary>
        void MakeLookups()
        {
            _spinnerDevIDs = new Dictionary<int, DEVID>
            {
                { _throttleControl.Id, DEVID.DEVID_TRIM_THR },
                { _aileronControl.Id, DEVID.DEVID_TRIM_AIL },
                { _elevatorControl.Id, DEVID.DEVID_TRIM_ELE },
                { _rudderControl.Id, DEVID.DEVID_TRIM_RUD },
                { _leftControl.Id, DEVID.DEVID_TRIM_LFTSD },
                { _rightControl.Id, DEVID.DEVID_TRIM_RGTSD },
                { _leftTopControl.Id, DEVID.DEVID_TRIM_FIXED5 },
                { _rightTopControl.Id, DEVID.DEVID_TRIM_FIXED6 },
            };

            // The top-left and top-right controls use the AuxThr and AuxPit bits. Their device IDs
            // are DEVID_TRIM_FIXED5 and DEVID_TRIM_FIXED6.
            _spinnerBitMasks = new Dictionary<int, TrimBitMask>
            {
                { _aileronControl.Id, TrimBitMask.Aile },
                { _elevatorControl.Id, TrimBitMask.Elev },
                { _rudderControl.Id, TrimBitMask.Rudd },
                { _leftControl.Id, TrimBitMask.Left },
                { _rightControl.Id, TrimBitMask.Right },
                { _leftTopControl.Id, TrimBitMask.AuxThr },
                { _rightTopControl.Id, TrimBitMask.AuxPit },
            };

            // These are the controls whose type spinner drives SetTrimMode.
            _sideTrimIDs = new List<int>
            {
                _leftControl.Id,
                _rightControl.Id,
                _leftTopControl.Id,
                _rightTopControl.Id
            };
        }

        /// <summary>
        /// Every control shares OnTrimStepChange. The throttle gets its own mode handler because
        /// its modes also change the throttle curve's trimmer. Only the throttle and the side and
        /// top controls get type handlers.
        /// </summary>
        void RegisterEventHandlers()
        {
            _throttleControl.StepChanged += OnTrimStepChange;
            _aileronControl.StepChanged += OnTrimStepChange;
            _elevatorControl.StepChanged += OnTrimStepChange;
            _rudderControl.StepChanged += OnTrimStepChange;
            _leftControl.StepChanged += OnTrimStepChange;
            _rightControl.StepChanged += OnTrimStepChange;
            _leftTopControl.StepChanged += OnTrimStepChange;
            _rightTopControl.StepChanged += OnTrimStepChange;

            _throttleControl.ModeChanged += OnThrottleModeChange;
            _aileronControl.ModeChanged += OnTrimModeChange;
            _elevatorControl.ModeChanged += OnTrimModeChange;
            _rudderControl.ModeChanged += OnTrimModeChange;
            _leftControl.ModeChanged += OnTrimModeChange;
            _rightControl.ModeChanged += OnTrimModeChange;
            _leftTopControl.ModeChanged += OnTrimModeChange;
            _rightTopControl.ModeChanged += OnTrimModeChange;

            // The throttle type is a direction. The selected value, 0 or 1, is stored as
            // ThrTrimRev without further checks.
            _throttleControl.TypeChanged += (sender, args) =>
            {
                Globals.CPCache.ThrTrimRev = (uint)args.Value;
            };

            _leftControl.TypeChanged += OnSideTrimModeChange;
            _rightControl.TypeChanged += OnSideTrimModeChange;
            _leftTopControl.TypeChanged += OnSideTrimModeChange;
            _rightTopControl.TypeChanged += OnSideTrimModeChange;

            _crossedSpinner.ItemSelected += (sender, args) =>
            {
                // The first item is TrimMode 1 and the second 0, as ConfigureControls reads them.
                Globals.CPCache.TrimMode = args.Value == 1 ? 1u : 0u;
            };

            _trimMappingBtn.Click += (s, a) =>
            {
                StartActivity(typeof(TrimMappingActivity));
            };
        }

        /// <summary>
        /// Aileron, elevator and rudder have no type options, so their type spinners are hidden.
        /// </summary>
        void SetNamesAndVisiblity()
        {
            _aileronControl.TypeIsVisible = false;
            _elevatorControl.TypeIsVisible = false;
            _rudderControl.TypeIsVisible = false;

            // When horizontal trims are not supported, the top controls and rules keep their
            // layout visibility and their default names.
            if (Globals.Features.HorizontalTrimsSupported)
            {
                _leftTopControl.Visibility = Android.Views.ViewStates.Visible;
                _rightTopControl.Visibility = Android.Views.ViewStates.Visible;
                _leftTopRule.Visibility = Android.Views.ViewStates.Visible;
                _rightTopRule.Visibility = Android.Views.ViewStates.Visible;
                _leftTopControl.Name = Resources.GetString(Resource.String.AirWare_20557_25614);
                _rightTopControl.Name = Resources.GetString(Resource.String.AirWare_20558_25619);
            }

            // The heli branch and the fallback branch use the same aileron, elevator and rudder
            // labels and differ only in the throttle label. Multi uses its own label set for all
            // four.
            if (AircraftType == ModelType.heli)
            {
                _throttleControl.Name = Resources.GetString(Resource.String.Throttle_TextHeli);
                _aileronControl.Name = Resources.GetString(Resource.String.AirWare_20542_25588);
                _elevatorControl.Name = Resources.GetString(Resource.String.AirWare_20543_25593);
                _rudderControl.Name = Resources.GetString(Resource.String.AirWare_20544_25598);
            }
            else if (AircraftType == ModelType.multi)
            {
                _throttleControl.Name = Resources.GetString(Resource.String.Throttle_TextMulti);
                _aileronControl.Name = Resources.GetString(Resource.String.Aileron_TextMulti);
                _elevatorControl.Name = Resources.GetString(Resource.String.Elevator_TextMulti);
                _rudderControl.Name = Resources.GetString(Resource.String.Rudder_TextMulti);
            }
            else
            {
                _throttleControl.Name = Resources.GetString(Resource.String.AirWare_19392_22894);
                _aileronControl.Name = Resources.GetString(Resource.String.AirWare_20542_25588);
                _elevatorControl.Name = Resources.GetString(Resource.String.AirWare_20543_25593);
                _rudderControl.Name = Resources.GetString(Resource.String.AirWare_20544_25598);
            }
            
            _leftControl.Name = Resources.GetString(Resource.String.AirWare_20557_25613);
            _rightControl.Name = Resources.GetString(Resource.String.AirWare_20558_25618);
        }

        void SetOptions()
        {
            _throttleControl.StepOptions = _clickOptions;
            _aileronControl.StepOptions = _clickOptions;
            _elevatorControl.StepOptions = _clickOptions;
            _rudderControl.StepOptions = _clickOptions;
            _leftControl.StepOptions = _clickOptions;
            _rightControl.StepOptions = _clickOptions;
            _leftTopControl.StepOptions = _clickOptions;
            _rightTopControl.StepOptions = _clickOptions;

            // Only the throttle gets the extended mode list. Every other control chooses only
            // between normal and flight.
            _throttleControl.ModeOptions = _thrModeOptions;

            _aileronControl.ModeOptions = _normalModeOptions;
            _elevatorControl.ModeOptions = _normalModeOptions;
            _rudderControl.ModeOptions = _normalModeOptions;
            _leftControl.ModeOptions = _normalModeOptions;
            _rightControl.ModeOptions = _normalModeOptions;
            _leftTopControl.ModeOptions = _normalModeOptions;
            _rightTopControl.ModeOptions = _normalModeOptions;

            _throttleControl.TypeOptions = _dirOptions;

            _leftControl.TypeOptions = _sideTypeOptions;
            _rightControl.TypeOptions = _sideTypeOptions;
            _leftTopControl.TypeOptions = _sideTypeOptions;
            _rightTopControl.TypeOptions = _sideTypeOptions;

            _crossedSpinner.SetOptions(_crossedOptions, false);
        }

        /// <summary>
        /// Decodes a side trim's stored settings. A maximum of 50 clicks reads as Normal. One click
        /// with step size 254 reads as NumPosUp, and with 255 as NumPosDown. Every other
        /// combination, including any maximum other than 50, returns None.
        /// </summary>
        TrimMode FindTrimmerMode(IInputTrim trim)
        {
            if (trim.TrimMaxClicks == 50)
            {
                return TrimMode.Normal;
            }
            else if (trim.TrimMaxClicks == 1)
            {
                if (trim.TrimStepSize == 254)
                {
                    return TrimMode.NumPosUp;
                }
                else if (trim.TrimStepSize == 255)
                {
                    return TrimMode.NumPosDown;
                }
            }

            return TrimMode.None;
        }

        /// <summary>
        /// Converts a click limit into a step control value by searching TrimLimit. A match at
        /// index i greater than 1 gives i-1, so index 3 gives 2. Indexes 0 and 1 give themselves. A
        /// limit not in the table gives 0.
        /// </summary>
        int GetStepIndex(Dictionary<string, int> options, int maxClickValue)
        {
            for (int i = 0; i < TrimLimits.TrimLimit.Length; i++)
            {
                if (TrimLimits.TrimLimit[i] == maxClickValue)
                {
                    // The offeset -1 is because the first limit value (0) is not availabe as an option.
                    return i > 1 ? i - 1 : i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Reports Flight when the trimmer's bit is set in CPCache.TrimTypeMask and Normal
        /// otherwise. No other mode is returned.
        /// </summary>
        TrimMode GetTrimMode(TrimBitMask mask)
        {
            if ((Globals.CPCache.TrimTypeMask & (uint)mask) != 0)
            {
                return TrimMode.Flight;
            }

            return TrimMode.Normal;
        }

        /// <summary>
        /// Derives the throttle mode from the throttle curve's trimmer ID. DEVID_FIXED3,
        /// DEVID_FIXED4 and DEVID_FIXED5 give the analog aux modes and show the direction type.
        /// DEVID_TRIM_THR gives a fixed-position mode or Normal/Flight, depending on the trim's
        /// step size and mask bit. Any other ID falls back to Normal.
        /// </summary>
        void ConfigureThrottle()
        {
            bool stepsEnabled = false;
            DEVID trimmerID = Globals.CPCache.GetThrCurve().TrimmerId;
            IInputTrim trim = Globals.CPCache.GetTrim(DEVID.DEVID_TRIM_THR);
            int stepLimit = trim.TrimMaxClicks;

            if (trimmerID == DEVID.DEVID_FIXED3)
            {
                _currentThrottleMode = TrimMode.AnalogAuxThr;
                _throttleControl.TypeIsVisible = true;
            }
            else if (trimmerID == DEVID.DEVID_FIXED4)
            {
                _currentThrottleMode = TrimMode.AnalogAuxPit;
                _throttleControl.TypeIsVisible = true;
            }
            else if (trimmerID == DEVID.DEVID_FIXED5)
            {
                _currentThrottleMode = TrimMode.AnalogAuxRud;
                _throttleControl.TypeIsVisible = true;
            }
            else if (trimmerID == DEVID.DEVID_TRIM_THR)
            {
                _throttleControl.TypeIsVisible = false;

                // Step sizes 254 and 255 mark fixed-position trims, which have no step setting.
                // Their stepLimit is zeroed and steps stay disabled.
                if (trim.TrimStepSize == 254)
                {
                    _currentThrottleMode = TrimMode.NumPosUp;
                    stepLimit = 0;
                }
                else if (trim.TrimStepSize == 255)
                {
                    _currentThrottleMode = TrimMode.NumPosDown;
                    stepLimit = 0;
                }
                else
                {
                    stepsEnabled = true;
                    // Only this branch enables steps. Normal or Flight depends solely on the
                    // Throttle bit in TrimTypeMask.
                    _currentThrottleMode = ((Globals.CPCache.TrimTypeMask & (uint)TrimBitMask.Throttle) == 0) ? TrimMode.Normal : TrimMode.Flight;
                }
            }
            else
            {
                // Analog -> Normal
                _currentThrottleMode = TrimMode.Normal;
                _throttleControl.TypeIsVisible = false;
            }

            _throttleControl.Mode = (int)_currentThrottleMode;

            // Any stored ThrTrimRev other than 1 shows as Normal (0).
            _throttleControl.Type = Globals.CPCache.ThrTrimRev == 1 ? 1 : 0;

            // When steps are disabled, the step control is parked at value 5. Otherwise the trim's
            // current click limit is converted into a step value.
            _throttleControl.Steps = stepsEnabled ? GetStepIndex(_throttleControl.StepOptions, stepLimit) : 5;
            _throttleControl.StepsEnabled = stepsEnabled;
        }

        /// <summary>
        /// Used for aileron, elevator and rudder. It loads the step from the trim's click limit and
        /// the mode from the trimmer's bit in TrimTypeMask.
        /// </summary>
        void ConfigureNormalTrimmer(TrimSetupControl control)
        {
            DEVID trimmerID = _spinnerDevIDs[control.Id];
            TrimBitMask trimmerBitMask = _spinnerBitMasks[control.Id];
            IInputTrim trim = Globals.CPCache.GetTrim(trimmerID);
            TrimMode mode = GetTrimMode(trimmerBitMask);

            control.Steps = GetStepIndex(control.StepOptions, trim.TrimMaxClicks);
            control.Mode = (int)mode;
        }

        /// <summary>
        /// Loads a side or top trim. Its mode value comes from the TrimTypeMask bit, and its type
        /// value comes from the decoded click and step settings.
        /// </summary>
        void ConfigureSideTrimmer(TrimSetupControl control)
        {
            DEVID trimmerID = _spinnerDevIDs[control.Id];
            TrimBitMask trimmerBitMask = _spinnerBitMasks[control.Id];
            IInputTrim trim = Globals.CPCache.GetTrim(trimmerID);
            TrimMode mode = FindTrimmerMode(trim);
            bool isFlight = (Globals.CPCache.TrimTypeMask & (uint)trimmerBitMask) != 0;
            // Fixed-position trims have no meaningful click limit, so 0 is used. In that case the
            // steps are parked at 5 below anyway.
            int maxClicks = mode == TrimMode.NumPosUp || mode == TrimMode.NumPosDown ? 0 : trim.TrimMaxClicks;

            // An undecodable setting is treated as Normal and passed through SetTrimMode. Example:
            // 25 maximum clicks with step size 6 decodes to None and becomes Normal. Because the
            // step size is below 253, SetTrimMode leaves the trim unchanged, and the steps then
            // load from the 25-click limit.
            if (mode == TrimMode.None)
            {
                // Analog -> Normal
                mode = TrimMode.Normal;
                SetTrimMode(control, (int)mode);
            }

            // 2 and 1 are the flight and normal values of the mode options.
            control.Mode = isFlight ? 2 : 1;
            control.Type = (int)mode;

            if (mode == TrimMode.Normal)
            {
                control.Steps = GetStepIndex(control.StepOptions, maxClicks);
                control.StepsEnabled = true;
            }
            else
            {
                control.Steps = 5;
                control.StepsEnabled = false;
            }
        }

        /// <summary>
        /// Sets or clears the sender's bit in TrimTypeMask. Value 2 sets it, and any other value
        /// clears it. Only the trim bit mask is changed; clicks and step size are left alone.
        /// </summary>
        void OnTrimModeChange(object sender, KeyValuePair<string, int> args)
        {
            TrimSetupControl control = sender as TrimSetupControl;
            int mode = args.Value;
            TrimBitMask devIDMask = _spinnerBitMasks[control.Id];

            if (mode == 2)
            {
                Globals.CPCache.TrimTypeMask |= (uint)devIDMask;
            }
            else
            {
                Globals.CPCache.TrimTypeMask &= ~(uint)devIDMask;
            }
        }

        /// <summary>
        /// Applies the chosen type to the trim. Steps stay editable only for type 1 (normal). A
        /// sender outside the side trim list is ignored.
        /// </summary>
        void OnSideTrimModeChange(object sender, KeyValuePair<string, int> args)
        {
            TrimSetupControl control = sender as TrimSetupControl;

            if (_sideTrimIDs.Contains(control.Id))
            {
                SetTrimMode(control, args.Value);
                control.StepsEnabled = args.Value == 1;
            }
        }

        /// <summary>
        /// Applies a new click limit from the step control and rescales the saved clicks so each
        /// flight mode keeps roughly the same trim offset.
        /// </summary>
        void OnTrimStepChange(object sender, KeyValuePair<string, int> args)
        {
            TrimSetupControl control = sender as TrimSetupControl;
            int position = args.Value;
            DEVID trimmerID = _spinnerDevIDs[control.Id];
            IInputTrim trim = Globals.CPCache.GetTrim(trimmerID);

            // Skip the first limit value of (0) since that isn't avalible in the UI.
            if (position > 0)
            {
                position += 1;
            }

            // Example: step value 0 reads TrimLimit[0], while step value 3 becomes position 4 and
            // reads TrimLimit[4]. This reverses the i-1 mapping in GetStepIndex for positions
            // above 1.
            int newLimit = TrimLimits.TrimLimit[position];
            trim.TrimMaxClicks = newLimit;

            // A limit of 0 leaves nothing to scale, so the step size is zeroed and every flight
            // mode's clicks are reset to 0.
            if (newLimit == 0)
            {
                trim.TrimStepSize = 0;
                ResetTrimClicks(trimmerID);
            }
            else
            {
                RuntimeTrims rrt = Globals.GetGenericModel()._runtimeTrimCache;
                uint oldStepSize = trim.TrimStepSize;
                // The step size is TrimLimit[1] divided by the new limit in integer arithmetic, so
                // any remainder is dropped. Step size times limit therefore never exceeds
                // TrimLimit[1].
                trim.TrimStepSize = (uint)(TrimLimits.TrimLimit[1] / newLimit);

                // Takes the new stepsize and determines new trim clicks based on the old stepsize.
                for (int flightMode = 0; flightMode < 10; flightMode++)
                {
                    short clicks = rrt.GetTrimClicksForFMode(trimmerID, flightMode);
                    // Rescales the clicks as clicks times old step divided by new step. Example:
                    // 10 clicks at step 12 become 20 clicks at step 6, keeping the product at 120.
                    // The arithmetic runs in long, so negative clicks keep their sign.
                    int newClicks = (int)(clicks * oldStepSize / trim.TrimStepSize);

                    // Only results above the new maximum are capped. Results below its negative
                    // are stored as computed.
                    if (newClicks > trim.TrimMaxClicks)
                    {
                        newClicks = trim.TrimMaxClicks;
                    }

                    // The runtime trim cache takes a 1-based index counted from DEVID_TRIM_THR.
                    // The same expression is used in ConstrainTrimClicks and ResetTrimClicks.
                    rrt.UpdateTrimClick((byte)(trimmerID - DEVID.DEVID_TRIM_THR + 1), (short)newClicks, flightMode);
                }
            }

            // The modified trim is written back here, after the clicks have been rescaled with
            // both the old and the new step sizes.
            Globals.CPCache.SetTrim(trim, trimmerID);
        }

        /// <summary>
        /// Applies the selected throttle mode to both the throttle trim and the throttle curve and
        /// stores both back. Steps stay enabled only for Normal and Flight. The direction type is
        /// shown only for the three analog modes.
        /// </summary>
        void OnThrottleModeChange(object sender, KeyValuePair<string, int> args)
        {
            IInputTrim trim = Globals.CPCache.GetTrim(DEVID.DEVID_TRIM_THR);
            IThrottlePitchCurve control = Globals.CPCache.GetThrCurve();
            bool stepsEnabled = true;
            bool typeVisible = false;

            // A value outside the seven known modes matches no case. The trim and curve are still
            // written back unchanged, steps are enabled and the type is hidden.
            switch ((TrimMode)args.Value)
            {
                case TrimMode.Normal:
                    SetThrCommonMode(trim, control);
                    break;
                case TrimMode.Flight:
                    SetThrFlightMode(trim, control);
                    break;
                case TrimMode.NumPosUp:
                    stepsEnabled = false;
                    SetThrNumPos(trim, control, TrimMode.NumPosUp);
                    break;
                case TrimMode.NumPosDown:
                    stepsEnabled = false;
                    SetThrNumPos(trim, control, TrimMode.NumPosDown);
                    break;
                case TrimMode.AnalogAuxThr:
                    stepsEnabled = false;
                    typeVisible = true;
                    SetThrAnalog(trim, control, DEVID.DEVID_FIXED3, TrimMode.AnalogAuxThr);
                    break;
                case TrimMode.AnalogAuxPit:
                    stepsEnabled = false;
                    typeVisible = true;
                    SetThrAnalog(trim, control, DEVID.DEVID_FIXED4, TrimMode.AnalogAuxPit);
                    break;
                case TrimMode.AnalogAuxRud:
                    stepsEnabled = false;
                    typeVisible = true;
                    SetThrAnalog(trim, control, DEVID.DEVID_FIXED5, TrimMode.AnalogAuxRud);
                    break;
            }

            Globals.CPCache.SetTrim(trim, DEVID.DEVID_TRIM_THR);
            Globals.CPCache.SetThrCurve(control);
            _throttleControl.StepsEnabled = stepsEnabled;
            _throttleControl.TypeIsVisible = typeVisible;
        }

        /// <summary>
        /// Type 1 restores a trim to 50 clicks and step size 12 only if it was a fixed-position
        /// trim (step size 253 or above). In that case it also parks the steps at 5 and zeroes the
        /// clicks; a normal trim keeps its settings. Types 3 and 4 fix the trim at one click with
        /// step size 254 or 255 and zero the clicks.
        /// </summary>
        void SetTrimMode(TrimSetupControl control, int mode)
        {
            DEVID trimmerID = _spinnerDevIDs[control.Id];
            IInputTrim trim = Globals.CPCache.GetTrim(trimmerID);
            
            switch (mode)
            {
                case 1:
                    if (trim.TrimStepSize >= 253)
                    {
                        trim.TrimMaxClicks = 50;
                        trim.TrimStepSize = 12;
                        control.Steps = 5;
                        ResetTrimClicks(trimmerID);
                    }
                    break;
                case 3:
                    trim.TrimMaxClicks = 1;
                    trim.TrimStepSize = 254;
                    ResetTrimClicks(trimmerID);
                    break;
                case 4:
                    trim.TrimMaxClicks = 1;
                    trim.TrimStepSize = 255;
                    ResetTrimClicks(trimmerID);
                    break;
            }

            // The trim is written back for every type, including ones that matched no case.
            Globals.CPCache.SetTrim(trim, trimmerID);
        }
        
        /// <summary>
        /// Switching from Flight toggles the Throttle bit, clearing it if it was set, and keeps the
        /// current click limit and step size. Switching from any other mode clears the bit and
        /// resets the trim to 50 clicks and step size 12. In both cases the curve's trimmer becomes
        /// DEVID_TRIM_THR.
        /// </summary>
        void SetThrCommonMode(IInputTrim trim, IThrottlePitchCurve thrCurve)
        {
            thrCurve.TrimmerId = DEVID.DEVID_TRIM_THR;
            
            if (_currentThrottleMode == TrimMode.Flight)
            {
                Globals.CPCache.TrimTypeMask ^= (uint)TrimBitMask.Throttle;
            }
            else
            {
                Globals.CPCache.TrimTypeMask &= ~(uint)TrimBitMask.Throttle;
                trim.TrimMaxClicks = 50;
                trim.TrimStepSize = 12;
            }
            
            _currentThrottleMode = TrimMode.Normal;
        }

        /// <summary>
        /// Mirrors SetThrCommonMode. Coming from Normal, the Throttle bit is toggled and the step
        /// settings are kept. Coming from a fixed-position or analog mode, the bit is set and the
        /// trim is reset to 50 clicks and step size 12.
        /// </summary>
        void SetThrFlightMode(IInputTrim trim, IThrottlePitchCurve thrCurve)
        {
            thrCurve.TrimmerId = DEVID.DEVID_TRIM_THR;

            if (_currentThrottleMode == TrimMode.Normal)
            {
                Globals.CPCache.TrimTypeMask ^= (uint)TrimBitMask.Throttle;
            }
            else
            {
                Globals.CPCache.TrimTypeMask |= (uint)TrimBitMask.Throttle;
                trim.TrimMaxClicks = 50;
                trim.TrimStepSize = 12;
            }

            _currentThrottleMode = TrimMode.Flight;
        }

        void SetThrNumPos(IInputTrim trim, IThrottlePitchCurve thrCurve, TrimMode which)
        {
            // Guards against being called with a non-fixed mode. In that case nothing is changed,
            // including _currentThrottleMode.
            if (which != TrimMode.NumPosDown && which != TrimMode.NumPosUp)
            {
                return;
            }

            thrCurve.TrimmerId = DEVID.DEVID_TRIM_THR;
            // Fixed positions always store the direction as 0, so no reversal carries over.
            Globals.CPCache.ThrTrimRev = 0;
            trim.TrimMaxClicks = 1;
            trim.TrimStepSize = (uint)(which == TrimMode.NumPosUp ? 254 : 255);
            Globals.CPCache.TrimTypeMask &= ~(uint)TrimBitMask.Throttle;
            _currentThrottleMode = which;
        }

        /// <summary>
        /// Hands the throttle trim to the given aux device through the curve's trimmer ID. It
        /// resets the trim to 50 clicks and step size 12 and clears the throttle flight bit.
        /// </summary>
        void SetThrAnalog(IInputTrim trim, IThrottlePitchCurve thrCurve, DEVID trimmerID, TrimMode mode)
        {
            thrCurve.TrimmerId = trimmerID;
            trim.TrimMaxClicks = 50;
            trim.TrimStepSize = 12;
            Globals.CPCache.TrimTypeMask &= ~(uint)TrimBitMask.Throttle;
            _currentThrottleMode = mode;
        }

        /// <summary>
        /// Clamps each of the ten flight modes' clicks into the range from minus to plus the trim's
        /// current maximum. Example: with a maximum of 20, 35 becomes 20 and -30 becomes -20.
        /// Values already in range are not rewritten.
        /// </summary>
        void ConstrainTrimClicks(DEVID trimID)
        {
            IInputTrim trim = Globals.CPCache.GetTrim(trimID);
            RuntimeTrims rrt = Globals.GetGenericModel()._runtimeTrimCache;

            for (int flightMode = 0; flightMode < 10; flightMode++)
            {
                short clicks = rrt.GetTrimClicksForFMode(trimID, flightMode);

                // Constrain positive.
                if (clicks > trim.TrimMaxClicks)
                {
                    rrt.UpdateTrimClick((byte)(trimID - DEVID.DEVID_TRIM_THR + 1), (short)trim.TrimMaxClicks, flightMode);
                }
                // Constrain negative.
                else if (clicks < -trim.TrimMaxClicks)
                {
                    rrt.UpdateTrimClick((byte)(trimID - DEVID.DEVID_TRIM_THR + 1), (short)-trim.TrimMaxClicks, flightMode);
                }
            }
        }

        /// <summary>
        /// Zeroes the clicks in all ten flight modes. This is used whenever a trim's step meaning
        /// changes so completely that the old clicks cannot be rescaled.
        /// </summary>
        void ResetTrimClicks(DEVID trimID)
        {
            for (int flightMode = 0; flightMode < 10; flightMode++)
            {
                Globals.GetGenericModel()._runtimeTrimCache.UpdateTrimClick((byte)(trimID - DEVID.DEVID_TRIM_THR + 1), (short)0, flightMode);
            }
        }
    }
}
