/*
 * Lets the user set how many trim clicks each of up to eight trims has, and assign trimmers to
 * hover throttle, hover pitch, gyro and governor, writing each choice straight into
 * Globals.CPCache. OnCreate builds the option dictionaries, looks up the views and maps each click
 * spinner's view Id to its DEVID. It then loads the current values into the controls before any
 * handler is attached, so those initial selections do not write back. Click spinners go through
 * DoTrims, which turns the spinner value into a TrimLimit entry, recomputes the step size and
 * rescales stored clicks in the runtime trim cache. The four assignment selectors share the
 * SelectedItem and SelectedOption fields, and SetMutexLists rebuilds all four from them after any
 * change, guarded by IsViewRefreshing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using IXInterface.Constants;
using IXInterface.Model;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
	/// <summary>
	/// Trim set up activity.
	/// </summary>
	[Activity(Label = "TrimSetUpHeliActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
	public class TrimSetUpHeliActivity : BaseClass.AirWareActivity
    {
        private AirWareSpinner _throttleSpinner1;
        private AirWareSpinner _aileronSpinner1;
        private AirWareSpinner _elevatorSpinner1;
        private AirWareSpinner _rudderSpinner1;
        private AirWareSpinner _leftTrimmerSpinner1;
        private AirWareSpinner _rightTrimmerSpinner1;
        private AirWareSpinner _leftTopTrimmerSpinner1;
        private AirWareSpinner _rightTopTrimmerSpinner1;
        private AirWareSpinner _trimsSpinner;
        private AirWareSpinner _trimsTypeSpinner;

        private LinearLayout _leftTopLayout;
        private LinearLayout _rightTopLayout;

        private HorizontalRuleControl _leftTopRule;
        private HorizontalRuleControl _rightTopRule;
 
        private SwitchSelectorLightControl _hoverPitchTrim;
        private SwitchSelectorLightControl _hoverThrTrim;
        private SwitchSelectorLightControl _trimsGyro;
        private SwitchSelectorLightControl _trimsGovernor;

        private Button _trimMappingBtn;

        /// <summary>
        /// Set while a selector handler runs; the other selector handlers return without doing
        /// anything while it is true, so if the reconfiguration done by SetMutexLists raises
        /// SelectedSwitchChanged again, no second round of cache writes starts.
        /// </summary>
        private bool IsViewRefreshing;

        /// <summary>
        /// Current assignments of the four selectors, held as DEVID values cast to int;
        /// SetMutexLists passes each selector its own value and the other three.
        /// </summary>
        private int GyroSelectedOption;
        private int GovernorSelectedOption;
        private int HoverThrottleSelectedItem;
        private int HoverPitchSelectedItem;

        // Click Options
        private Dictionary<string, int>           _clickOptions;
        /// <summary>
        /// Values 1 and 2 are the ones SetupModes selects and the trim-type handler tests for 2.
        /// </summary>
        private Dictionary<string, int>           _otherOptions;

        // Lookup tables
        private Dictionary<int, DEVID>            _spinnerDevIDs;
        

        /// <summary>
        /// On create handler
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Without the splash, no layout is set and no handlers are wired, so every control
			// field stays null.
			if (!Globals.IsSplashStarted)
                return;

			SetContentView(Resource.Layout.TrimSetUpHeli);

            IsViewRefreshing = false;

			// Order matters: the dictionaries must exist before SetupTrimmers uses them, views
			// must be found before SetLookups reads their Ids, and handlers come last so that
			// loading current values fires neither DoTrims nor the selector handlers.
			BuildDictionaries();
			FindControls();
			SetLookups();
			SetupTrimmers();
			SetupSoftwareTrimmers();
			SetupModes();

			RegisterEventHandlers();
		}

        private void BuildDictionaries()
        {
            // Spinner values 0 to 10 for the click spinners; value 0 stands for TrimLimit entry 0
            // and any other value v for entry v+1 (see DoTrims and FindTrimLimitIndex). Keys are
            // resource strings, so two equal strings would make this initializer throw.
            _clickOptions = new Dictionary<string, int>() {
                { Resources.GetString(Resource.String.AirWare_21256_27303), 0 },
                { Resources.GetString(Resource.String.AirWare_21821_28002), 1 },
                { Resources.GetString(Resource.String.AirWare_21824_28007), 2 },
                { Resources.GetString(Resource.String.AirWare_21827_28012), 3 },
                { Resources.GetString(Resource.String.AirWare_21830_28017), 4 },
                { Resources.GetString(Resource.String.AirWare_21833_28192), 5 },
                { Resources.GetString(Resource.String.AirWare_18252_18662), 6 },
                { Resources.GetString(Resource.String.AirWare_18253_18667), 7 },
                { Resources.GetString(Resource.String.AirWare_20057_24462), 8 },
                { Resources.GetString(Resource.String.AirWare_16486_12870), 9 },
                { Resources.GetString(Resource.String.AirWare_20059_24466), 10 }
            };

            _otherOptions = new Dictionary<string, int>() {
                { Resources.GetString(Resource.String.AirWare_4260_12222), 1 },
                { Resources.GetString(Resource.String.AirWare_4261_12221), 2 },
            };
        }

        /// <summary>
        /// Initial GUI setup, for principallay for those controls that are omitted for certain CP aircraft types.
        /// </summary>
		private void FindControls()
		{
            _throttleSpinner1               = FindViewById<AirWareSpinner>(Resource.Id.throttleAirWareSpinner1);
            _aileronSpinner1                = FindViewById<AirWareSpinner>(Resource.Id.aileronAirWareSpinner1);
            _elevatorSpinner1               = FindViewById<AirWareSpinner>(Resource.Id.elevatorAirWareSpinner1);
            _rudderSpinner1                 = FindViewById<AirWareSpinner>(Resource.Id.rudderAirWareSpinner1);
            _leftTrimmerSpinner1            = FindViewById<AirWareSpinner>(Resource.Id.leftTrimmerAirWareSpinner1);
            _rightTrimmerSpinner1           = FindViewById<AirWareSpinner>(Resource.Id.rightTrimmerAirWareSpinner1);
            _leftTopTrimmerSpinner1         = FindViewById<AirWareSpinner>(Resource.Id.leftTopTrimmerAirWareSpinner1);
            _rightTopTrimmerSpinner1        = FindViewById<AirWareSpinner>(Resource.Id.rightTopTrimmerAirWareSpinner1);
            _trimsSpinner                   = FindViewById<AirWareSpinner>(Resource.Id.trimsAirWareSpinner);
            _trimsTypeSpinner               = FindViewById<AirWareSpinner>(Resource.Id.trimsTypeAirWareSpinner);
			_hoverPitchTrim                 = FindViewById<SwitchSelectorLightControl>(Resource.Id.hovPitchTrim);
			_hoverThrTrim                   = FindViewById<SwitchSelectorLightControl>(Resource.Id.hovThrTrim);
            _trimsGovernor                  = FindViewById<SwitchSelectorLightControl>(Resource.Id.GovTrimAirWareSpinner);
            _trimsGyro                      = FindViewById<SwitchSelectorLightControl>(Resource.Id.hovGyroAirWareSpinner);
            _leftTopLayout                  = FindViewById<LinearLayout> (Resource.Id.leftTopTrimmerRow);
            _rightTopLayout                 = FindViewById<LinearLayout>(Resource.Id.rightTopTrimmerRow);
            _leftTopRule                    = FindViewById<HorizontalRuleControl>(Resource.Id.leftTopTrimmerRule);
            _rightTopRule                   = FindViewById<HorizontalRuleControl>(Resource.Id.rightTopTrimmerRule);
			_trimMappingBtn                 = FindViewById<Button>(Resource.Id.TrimMappingBtn);
            // A channel processor without a trim map (the IX20's) offers no trim mapping.
            if (Globals.CPCache.GetTrimMap() == null)
                _trimMappingBtn.Visibility = Android.Views.ViewStates.Gone;

            // The top trimmer rows are only made visible here; without horizontal trims they keep
            // the layout's own visibility, and SetupTrimmers leaves their two spinners
            // unconfigured.
            if (Globals.Features.HorizontalTrimsSupported)
            {
                _leftTopLayout.Visibility = Android.Views.ViewStates.Visible;
                _rightTopLayout.Visibility = Android.Views.ViewStates.Visible;
                _leftTopRule.Visibility = Android.Views.ViewStates.Visible;
                _rightTopRule.Visibility = Android.Views.ViewStates.Visible;
			}
		}

        /// <summary>
        /// Maps a stored maximum click count back to a spinner value, the inverse of the index
        /// arithmetic in DoTrims. A match at table index 0 or 1 returns that index, and a match at
        /// index k above 1 returns k-1, so index 3 gives 2, which DoTrims turns back into index 3.
        /// If the table repeats a value the first match wins, and a value absent from TrimLimit
        /// falls back to 0.
        /// </summary>
        private int FindTrimLimitIndex(int maxClickValue)
        {
            for (int idx = 0; idx < TrimSetupConstants.TrimLimit.Length; idx++)
            {
                if (TrimSetupConstants.TrimLimit[idx] == maxClickValue)
                {
                    if (idx > 1)
                    {
                        return (idx-1);
                    }
                    else 
                    {
                        return idx;
                    }
                }
            }

            return 0;
        }

        private void SetLookups()
        {   // Lookup tables
            // Keyed by Android view Id so DoTrims can find the trim DEVID of whichever spinner
            // raised ItemSelected; a repeated Id would make the initializer throw.
            _spinnerDevIDs = new Dictionary<int, DEVID>() {
                { _throttleSpinner1.Id,          DEVID.DEV_THRO_TRIMCLICKS },
                { _aileronSpinner1.Id,           DEVID.DEV_AILE_TRIMCLICKS },
                { _elevatorSpinner1.Id,          DEVID.DEV_ELEV_TRIMCLICKS },
                { _rudderSpinner1.Id,            DEVID.DEV_RUDD_TRIMCLICKS },
                { _leftTrimmerSpinner1.Id,       DEVID.DEV_SUB1_TRIMCLICKS },
                { _rightTrimmerSpinner1.Id,      DEVID.DEV_SUB2_TRIMCLICKS },
                { _leftTopTrimmerSpinner1.Id,    DEVID.DEV_SUB7_TRIMCLICKS },
                { _rightTopTrimmerSpinner1.Id,   DEVID.DEV_SUB8_TRIMCLICKS}
            };
        }

        private void SetupTrimmers()
        {
            IInputTrim trim;
            int trimRange; // Value of either first or second part of trim-fraction.

            // The trims and spinners arrays are parallel: entry i of one belongs with entry i of
            // the other, and the last two of each are the top trimmers.
            DEVID[] trims = new DEVID[]
            {
                DEVID.DEV_THRO_TRIMCLICKS,
                DEVID.DEV_AILE_TRIMCLICKS,
                DEVID.DEV_ELEV_TRIMCLICKS,
                DEVID.DEV_RUDD_TRIMCLICKS,
                DEVID.DEV_SUB1_TRIMCLICKS,
                DEVID.DEV_SUB2_TRIMCLICKS,
                DEVID.DEV_SUB7_TRIMCLICKS,
                DEVID.DEV_SUB8_TRIMCLICKS
            };

            AirWareSpinner[] spinners = new AirWareSpinner[]
            {
                _throttleSpinner1,
                _aileronSpinner1,
                _elevatorSpinner1,
                _rudderSpinner1,
                _leftTrimmerSpinner1,
                _rightTrimmerSpinner1,
                _leftTopTrimmerSpinner1,
                _rightTopTrimmerSpinner1,
            };

            // Drops the last two entries, the top trimmers, when horizontal trims are unsupported,
            // so 8 entries become 6.
            int x = (Globals.Features.HorizontalTrimsSupported) ? trims.Length : (trims.Length - 2);

            for (int i = 0; i < x; i++)
            {
                trim = Globals.CPCache.GetTrim(trims[i]);
                // Reads the trim's current maximum from the cache and turns it into the spinner
                // value to select.
                trimRange = FindTrimLimitIndex(trim.TrimMaxClicks);
                ConfigureSpinner(spinners[i], _clickOptions, trimRange);
            }
        }

		private void SetupSoftwareTrimmers()
		{
            // These trim-id slots must match the ones DoThrottleSelection and DoPitchSelection
            // write to.
            uint hoverThrottleID = 0;
            uint hoverPitchID = 5;

            HoverThrottleSelectedItem = (int)Globals.CPCache.GetTrimId(hoverThrottleID);
            HoverPitchSelectedItem    = (int)Globals.CPCache.GetTrimId(hoverPitchID);

            GyroSelectedOption      = (int)Globals.CPCache.Helicopter.GetGyro().TrimId;  
            GovernorSelectedOption  = (int)Globals.CPCache.Helicopter.GetGovernor().TrimId;

            // A hover throttle slot holding the throttle trim itself is shown as DEV_NULL;
            // DoThrottleSelection stores DEV_THRO_TRIMCLICKS again when DEV_NULL is picked, so the
            // two form a round trip.
            if (HoverThrottleSelectedItem == (int)DEVID.DEV_THRO_TRIMCLICKS)
            {
                HoverThrottleSelectedItem = (int)DEVID.DEV_NULL;
            }

            SetMutexLists();
		}

        /// <summary>
        /// Rebuilds all four selectors from the stored fields after any assignment changes, each
        /// with its own value selected and the other three values passed to RemoveSwitch.
        /// </summary>
        private void SetMutexLists()
        {
            ConfigureHeliSpinner(_hoverThrTrim, HoverThrottleSelectedItem, HoverPitchSelectedItem, GyroSelectedOption, GovernorSelectedOption);
            ConfigureHeliSpinner(_hoverPitchTrim, HoverPitchSelectedItem, HoverThrottleSelectedItem, GyroSelectedOption, GovernorSelectedOption);
            ConfigureHeliSpinner(_trimsGyro, GyroSelectedOption, HoverThrottleSelectedItem, HoverPitchSelectedItem, GovernorSelectedOption);
            ConfigureHeliSpinner(_trimsGovernor, GovernorSelectedOption, HoverThrottleSelectedItem, HoverPitchSelectedItem, GyroSelectedOption);
        }

        private void SetupModes()
		{       
			// Bit 0 of TrimTypeMask picks the trim-type option: set gives 2, clear gives 1.
			bool trimTypeMask = (Globals.CPCache.TrimTypeMask & (1 << 0)) == (1 << 0) ? true : false;
            
            int option = (trimTypeMask ? 2 : 1);
            ConfigureSpinner(_trimsTypeSpinner, _otherOptions, option);

            Dictionary<string, int> options = new Dictionary<string, int>() {
                { Resources.GetString(Resource.String.AirWare_17087_14223), 1},
                { Resources.GetString(Resource.String.AirWare_18406_19113), 0},
            };
            // TrimMode is used directly as the spinner value, 1 or 0 per the dictionary above.
            ConfigureSpinner(_trimsSpinner, options, (int)Globals.CPCache.TrimMode);
       	}
        
        /// <summary>
        /// Replaces the spinner's options, then selects currentValue; during setup this runs before
        /// any handler is attached.
        /// </summary>
        private void ConfigureSpinner(AirWareSpinner spinner, Dictionary<string, int> optionList, int currentValue,
                                      Android.Views.ViewStates visibility = Android.Views.ViewStates.Visible)
		{
			spinner.SetOptions(optionList, /* clearSelectionsList = */ true);
            spinner.SetSelectedItem(currentValue, /* selectNullSwitchOnly = */ true);
			spinner.Visibility = visibility;
		}

        /// <summary>
        /// The clear flag is passed as true only on the last RemoveSwitch call, after all three
        /// other values have been handled.
        /// </summary>
        private void ConfigureHeliSpinner(SwitchSelectorLightControl selector, int currentValue, int valA, int valB, int valC)
        {
            selector.RemoveSwitch((DEVID)valA, /* clearSelectionsList = */ false);
            selector.RemoveSwitch((DEVID)valB, /* clearSelectionsList = */ false);
            selector.RemoveSwitch((DEVID)valC, /* clearSelectionsList = */ true);
            selector.SetSelectedSwitch((DEVID)currentValue, /* selectOnlyNullSwitch = */ true);
            selector.Visibility = Android.Views.ViewStates.Visible;
        }
        
        private void SetupSpinner(AirWareSpinner spinner, Dictionary<string, int> options,
                                  Android.Views.ViewStates visibility = Android.Views.ViewStates.Visible)
        {
            spinner.SetOptions(options, /* clearSelectionsList = */ true);
            spinner.Visibility = visibility;
        }

		private void RegisterEventHandlers()
		{
            _throttleSpinner1.ItemSelected += DoTrims;
            _aileronSpinner1.ItemSelected += DoTrims;
            _elevatorSpinner1.ItemSelected += DoTrims;
            _rudderSpinner1.ItemSelected += DoTrims;
            _leftTrimmerSpinner1.ItemSelected += DoTrims;
            _rightTrimmerSpinner1.ItemSelected += DoTrims;
            _leftTopTrimmerSpinner1.ItemSelected += DoTrims;
            _rightTopTrimmerSpinner1.ItemSelected += DoTrims;

            _hoverThrTrim.SelectedSwitchChanged += DoThrottleSelection;
            _hoverPitchTrim.SelectedSwitchChanged += DoPitchSelection;
            _trimsGovernor.SelectedSwitchChanged += DoGovSelection;
            _trimsGyro.SelectedSwitchChanged += DoGyroSelection;

            // The selected value is stored unconverted as TrimMode, so the option values must
            // match the cache's mode numbering.
            _trimsSpinner.ItemSelected += delegate (object sender, KeyValuePair<string, int> args)
            {
                Globals.CPCache.TrimMode = (uint)args.Value;
            };

            _trimsTypeSpinner.ItemSelected += delegate (object sender, KeyValuePair<string, int> args)
            {
                // The second option sets every bit of the mask and the first clears them; bit 0 is
                // the one SetupModes reads.
                Globals.CPCache.TrimTypeMask = args.Value == 2 ? 0xFFFFFFFFU : 0;
            };

			// The button is hidden when the cache has no trim map.
			_trimMappingBtn.Click += delegate (object s, EventArgs a) 
			{
				StartActivity(typeof(TrimMappingActivity));	
			};
            
   		}

        /// <summary>
        /// Applies a new click count to the trim behind the sending spinner, then writes the whole
        /// trim back to the cache in both the off and the on case.
        /// </summary>
        private void DoTrims(object sender, KeyValuePair<string, int> args)
        {
            AirWareSpinner spinner = sender as AirWareSpinner;
            int selectedTrimClick = args.Value;
            DEVID trimDevID = _spinnerDevIDs[spinner.Id];
            IInputTrim selectedTrim = Globals.CPCache.GetTrim(trimDevID);

            // Spinner value 0 reads TrimLimit[0]; any other value v reads TrimLimit[v+1], skipping
            // entry 1, which the step size calculation below uses as its numerator. Example: v = 2
            // reads TrimLimit[3].
            if (selectedTrimClick > 0)
            {
                selectedTrimClick += 1;
            }

            selectedTrim.TrimMaxClicks = TrimSetupConstants.TrimLimit[selectedTrimClick];

            // A maximum of 0 turns the trim off: step size becomes 0 and the stored clicks of
            // every flight mode are zeroed.
            if (selectedTrim.TrimMaxClicks == 0)
            {
                // Setting to OFF

                selectedTrim.TrimStepSize = 0;
                ResetTrimClicks(trimDevID);
            }
            else
            {
                // Something is being turned ON

                var rtt = Globals.GetGenericModel()._runtimeTrimCache;

                // The old step size is kept so the stored click counts can be rescaled to the new
                // one below.
                uint temporaryTrimStepSize = selectedTrim.TrimStepSize;
                bool exceedsLimits = false;

                // Filter for special case (mixer or cyclic)

                if (trimDevID == DEVID.DEV_SUB1_TRIMCLICKS ||
                    trimDevID == DEVID.DEV_SUB2_TRIMCLICKS ||
                    trimDevID == DEVID.DEV_SUB7_TRIMCLICKS ||
                    trimDevID == DEVID.DEV_SUB8_TRIMCLICKS)
                {
                    // Only the SUB1, SUB2, SUB7 and SUB8 trims get this check, and it multiplies
                    // the new maximum by the old step size, since TrimStepSize has not been
                    // updated yet. Example: new maximum 20 with old step 100 gives 2000, which is
                    // at least 1944.65.
                    exceedsLimits = selectedTrim.TrimMaxClicks * selectedTrim.TrimStepSize >= 1944.65;
                }

                // Past the limit, the step is the ceiling of 2047 over the new maximum, e.g.
                // maximum 20 gives ceil(102.35) = 103; otherwise TrimLimit[1] is divided by the
                // new maximum.
                selectedTrim.TrimStepSize = (uint)(exceedsLimits ? (int)Math.Ceiling(2047.0 / (double)selectedTrim.TrimMaxClicks) : TrimSetupConstants.TrimLimit[1] / selectedTrim.TrimMaxClicks);

                // Rescales the stored clicks of each of the 10 flight modes so the trim keeps
                // about the same offset under the new step. A value within the new maximum becomes
                // value times old step divided by new step, e.g. 10 clicks moved from step 4 to
                // step 8 become 5. A value above the maximum is clamped to the maximum.
                for (int flightMode = 0; flightMode < 10; flightMode++)
                {
                    short trimValue = rtt.GetTrimClicksForFMode(trimDevID, flightMode);
                    int adjustedTrimValue = selectedTrim.TrimMaxClicks;

                    if (trimValue <= selectedTrim.TrimMaxClicks )
                    {
                        adjustedTrimValue = (int)((trimValue * temporaryTrimStepSize) / selectedTrim.TrimStepSize);
                    }

                    // The cache index is the trim's DEVID counted from DEV_THRO_TRIMCLICKS plus
                    // one, so the throttle trim is 1; ResetTrimClicks uses the same arithmetic.
                    rtt.UpdateTrimClick((byte)((int)trimDevID - (int)DEVID.DEV_THRO_TRIMCLICKS + 1), (short)adjustedTrimValue, flightMode);
                }
            }

            Globals.CPCache.SetTrim(selectedTrim, trimDevID);
        }

        /// <summary>
        /// Stores the hover throttle assignment in trim-id slot 0, writing DEV_THRO_TRIMCLICKS when
        /// DEV_NULL is chosen. When moving from SUB1 or SUB2 to another non-null trimmer, it first
        /// sets soft switch 278 or 279 to DEV_NULL. It then binds 278 to SUB1 or 279 to SUB2 if
        /// that is the new choice, and finally refreshes all four selectors.
        /// </summary>
        private void DoThrottleSelection(object sender, EventArgs args)
        {
            if (!IsViewRefreshing)
            {
                IsViewRefreshing = true;

                uint hoverThrottleID = 0;
                // The previous choice is captured before it is overwritten so its soft switch can
                // be released below.
                DEVID previousSelection = (DEVID)HoverThrottleSelectedItem;
                HoverThrottleSelectedItem = (int)_hoverThrTrim.SelectedSwitch;

                if  (HoverThrottleSelectedItem == (int)DEVID.DEV_NULL)
                {
                    Globals.CPCache.SetTrimId(DEVID.DEV_THRO_TRIMCLICKS, hoverThrottleID);
                } 
                else 
                {
                    if (previousSelection == DEVID.DEV_SUB1_TRIMCLICKS)
                    {
                        Globals.CPCache.SetSoftSwitch(DEVID.DEV_NULL, DEVID.DEV_SOFT_278);
                    }
                    else if (previousSelection == DEVID.DEV_SUB2_TRIMCLICKS)
                    {
                        Globals.CPCache.SetSoftSwitch(DEVID.DEV_NULL, DEVID.DEV_SOFT_279);
                    }
                    
                    Globals.CPCache.SetTrimId((DEVID)HoverThrottleSelectedItem, hoverThrottleID);
                }

                if  (HoverThrottleSelectedItem == (int)DEVID.DEV_SUB1_TRIMCLICKS)
                {
                    Globals.CPCache.SetSoftSwitch(DEVID.DEV_SUB1_TRIMCLICKS, DEVID.DEV_SOFT_278);
                }
                else if (HoverThrottleSelectedItem == (int)DEVID.DEV_SUB2_TRIMCLICKS)
                {
                    Globals.CPCache.SetSoftSwitch(DEVID.DEV_SUB2_TRIMCLICKS, DEVID.DEV_SOFT_279);
                }

                SetMutexLists();

                IsViewRefreshing = false;
            }
        }
        
        /// <summary>
        /// Works like the throttle handler but on slot 5: the choice, DEV_NULL included, is stored
        /// as given, and only binding to soft switch 278 or 279 happens here, with no release of an
        /// earlier one.
        /// </summary>
        private void DoPitchSelection(object sender, EventArgs args)
        {
            if (!IsViewRefreshing)
            {
                IsViewRefreshing = true;

                uint hoverPitchID = 5;
                HoverPitchSelectedItem = (int)_hoverPitchTrim.SelectedSwitch;
                Globals.CPCache.SetTrimId((DEVID)HoverPitchSelectedItem, hoverPitchID);
                
                if  (HoverPitchSelectedItem == (int)DEVID.DEV_SUB1_TRIMCLICKS)
                {
                    Globals.CPCache.SetSoftSwitch(DEVID.DEV_SUB1_TRIMCLICKS, DEVID.DEV_SOFT_278);
                }
                else if (HoverPitchSelectedItem == (int)DEVID.DEV_SUB2_TRIMCLICKS)
                {
                    Globals.CPCache.SetSoftSwitch(DEVID.DEV_SUB2_TRIMCLICKS, DEVID.DEV_SOFT_279);
                }

                SetMutexLists();

                IsViewRefreshing = false;
            }
        }
        
        /// <summary>
        /// Gyro and governor changes fetch the setting from the helicopter model, change only
        /// TrimId and pass it back through the matching setter.
        /// </summary>
        private void DoGyroSelection(object sender, EventArgs args)
        {
            if (!IsViewRefreshing)
            {
                IsViewRefreshing = true;

                GyroSelectedOption = (int)_trimsGyro.SelectedSwitch;
                IGovGyro gyro = Globals.CPCache.Helicopter.GetGyro();
                gyro.TrimId = (DEVID)GyroSelectedOption;
                Globals.CPCache.Helicopter.SetGyro(gyro);

                SetMutexLists();

                IsViewRefreshing = false;
            }
        }
        
        private void DoGovSelection(object sender, EventArgs args)
        {
            if (!IsViewRefreshing)
            {
                IsViewRefreshing = true;

                GovernorSelectedOption = (int)_trimsGovernor.SelectedSwitch;
                IGovGyro gov = Globals.CPCache.Helicopter.GetGovernor();
                gov.TrimId = (DEVID)GovernorSelectedOption;
                Globals.CPCache.Helicopter.SetGovernor(gov);

                SetMutexLists();

                IsViewRefreshing = false;
            }
        }

        /// <summary>
        /// Zeroes the trim's stored clicks in each of the 10 flight modes, using the same index
        /// arithmetic as DoTrims.
        /// </summary>
        private void ResetTrimClicks(DEVID trimID)
        {
            for (int flightModeIdx = 0; flightModeIdx < 10; flightModeIdx++)
            {
                Globals.GetGenericModel()._runtimeTrimCache.UpdateTrimClick((byte)((int)trimID - (int)DEVID.DEV_THRO_TRIMCLICKS + 1), 0, flightModeIdx);
            }
        }

        /// <summary>
        /// On destroy handler
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Resets the global flag to false whenever this activity is destroyed, even if
            // OnCreate returned early.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}
