/*
 * Edits one mixer entry, picked by an id passed in the intent, and writes every change back
 * through the global cache. On creation the right-hand layout is inflated, with or without the
 * async inflater. Then the controls are found, the entry is read, the controls are filled from it
 * and the handlers are attached, in that order, so filling the controls does not trigger any
 * saves. Each handler copies control state into the shared `_viewModel` and calls
 * `WriteViewModel`. The `_updateInProgress` flag is raised whenever code sets controls itself,
 * which stops those settings from being echoed back into the cache. Combo-switch and OTF logic run
 * only when their layouts or feature flags allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AsyncLayoutInflater.View;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using Shared.DataStructures;
using Shared.Events;
using Shared.ViewModelConversionHelpers;

namespace AirWare.UI.Views
{
	[Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
	public class NormalMixingActivity : AirWareActivity
	{
		/// <summary>
		/// Intent extra key holding the mixer id as an int; when it is absent, `OnCreate` falls
		/// back to `DEVID_INPUT_MIX01`.
		/// </summary>
		public static readonly String MIX_ID = "MIX_ID";

		/// <summary>
		/// Passed to `SetMaxLength` on the name field, so a typed name never exceeds 16 characters.
		/// </summary>
		private const int MAX_MIX_NAME_LEN = 16;
		private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

		HeaderBarControl _headerBar = null;
		//Left content
		private MixMapControl _mixMap;
		private DoubleSettingRowSeekBar _rateSeekBar;
		private SingleSettingRowSeekBar _offsetSeekBar;
		private PMixSwitchCurveControl _switchCurveSelector;

		private SwitchSelectorControl _comboSwitch1SelectorControl;
		private SwitchSelectorControl _comboSwitch2SelectorControl;
		private OtfSelectorControl2 _otfSelectorControl;
		private HorizontalRuleControl _otfRule;
		private AirWareSpinner _relationSpinner;
		private Android.Widget.LinearLayout _comboSwitchLayout;
		private Android.Widget.LinearLayout _comboSwitch2Layout;
		private Android.Widget.LinearLayout _trimSwitchLayout;

		private Android.Widget.Switch ComboStatusSwitch;
		//Right content
		private Android.Widget.Switch _trimSwitch;
		private Android.Widget.Button _resetButton;
		private Android.Widget.Switch _originMixingSwitch;
		private AndroidX.ConstraintLayout.Widget.ConstraintLayout _originMixingLayout;
		private EditTextWithIcon _mixName;

		private Android.Widget.LinearLayout _rightView;
		/// <summary>
		/// Index into `_viewModel.Curve` for the curve the seek bars currently show and edit; every
		/// curve read and write uses it.
		/// </summary>
		private int _selectedCurve;
		/// <summary>
		/// Mixer id from the intent; it selects the cache entry and gives the OTF function index.
		/// </summary>
		private DEVID _mixId;

		/// <summary>
		/// Shared working copy of the mixer entry; handlers mutate it, and the OTF handlers and the
		/// reset button replace it with a fresh read from the cache.
		/// </summary>
		private IPMix _viewModel;
		public ModelType AircraftType;

		private IDisposable offsetSeekBarFirstThrottleValueObservable;
		/// <summary>
		/// Set when a combo line's options were rebuilt from the other line's selection; the
		/// matching `SelectedSwitchChanged` handler then skips one event and clears the flag.
		/// </summary>
		bool ComboSwitch1OptionsChanged;
		bool ComboSwitch2OptionsChanged;

		private IDisposable _otfSubscription;
		/// <summary>
		/// Static so the reset confirmation dialog stays reachable outside this instance; it is
		/// reassigned on every reset click.
		/// </summary>
		public static Dialog CurrentDialog;
		/// <summary>
		/// Guard raised while code sets controls itself; most handlers, `WriteViewModel` and
		/// `HandleUiValueChanged` return early while it is set.
		/// </summary>
		private bool _updateInProgress;

		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Without the splash having started, nothing is loaded, so all control fields stay
			// null; `OnDestroy` checks for null for this reason.
			if(!Globals.IsSplashStarted) return;

			SetContentView(Resource.Layout.NormalMixingActivity);
			AircraftType = Globals.CPCache.AircraftType;
			// Falls back to the first mixer id when the intent carries no `MIX_ID` extra.
			_mixId = (DEVID)Intent.GetIntExtra(MIX_ID, (int)DEVID.DEVID_INPUT_MIX01);
			_selectedCurve = 0;

			//Left View

			_headerBar = FindViewById<HeaderBarControl>(Resource.Id.headerBar);
			// The header title is set right after this call returns, even on the async path, so it
			// does not wait for the right pane to finish.
			LoadInternalStuff();
			_headerBar.Title = MixUtils.GetDefaultMixName(_mixId);
		}

		protected void LoadInternalStuff()
		{
			//Right content
			_rightView = FindViewById<LinearLayout>(Resource.Id.RightView);
			_rightView = FindViewById<LinearLayout>(Resource.Id.RightView);
			// The async path must attach the inflated view itself in `FinishInflatingRight`,
			// whereas the synchronous `Inflate(resource, root)` attaches to `_rightView` directly.
			if (Globals.Features.AsyncLayoutSupported)
			{
				var layoutInflater = new AsyncLayoutInflater(this);
				var listener = new AsyncInflateFinishedListener(
					(view) =>
					{
						// Runs once inflation completes; everything that touches controls waits
						// until then.
						FinishInflatingRight(view);
					}
				);
				layoutInflater.Inflate(Resource.Layout.NormalMixingRight, _rightView, listener);
			}
			else
			{
				var inflater = (LayoutInflater)GetSystemService(LayoutInflaterService);
				inflater.Inflate(Resource.Layout.NormalMixingRight, _rightView);
				FinishLoadingInternal();
			}
		}

		protected void FinishInflatingRight(View view)
		{
			// Posts to the application synchronization context, so attaching the view and loading
			// the settings run as a later step on that context.
			Android.App.Application.SynchronizationContext.Post((_) =>
			{
				_rightView.AddView(view);
				FinishLoadingInternal();
			}, null);
		}

		protected void FinishLoadingInternal()
		{
			LinearLayout loadingTemp = FindViewById<LinearLayout>(Resource.Id.loadingLayout);
			// Hides the placeholder pane once the right-hand content is in place.
			loadingTemp.Visibility = ViewStates.Gone;
			FindControls();
			// The view model must be read before `ApplySettingsFromCp`, and handlers are attached
			// only after the controls are filled, so the initial values cause no writes.
			_viewModel = GetViewModelForChannel(_mixId);
			ApplySettingsFromCp();
			RegisterEventHandlers();
			UpdateFieldEnable();
		}

		private void FindControls()
		{
			//Left content
			_mixName = FindViewById<EditTextWithIcon>(Resource.Id.mixName);
			// Limits the editable mix name to `MAX_MIX_NAME_LEN` characters.
			_mixName.SetMaxLength(MAX_MIX_NAME_LEN);
			_mixMap = FindViewById<MixMapControl>(Resource.Id.mixMap);
			_rateSeekBar = FindViewById<DoubleSettingRowSeekBar>(Resource.Id.rateSeekBar);
			_offsetSeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.offsetSeekBar);
			_switchCurveSelector = FindViewById<PMixSwitchCurveControl>(Resource.Id.switchCurveControl);
			_otfSelectorControl = FindViewById<OtfSelectorControl2>(Resource.Id.otfControl);
			_otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);

			_rateSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
			// Both rate thumbs span every index of the half-percent value table, from 0 to
			// Count-1; stored curve values are converted to and from these indexes.
			_rateSeekBar.SetFirstRange(0, _rateSeekBar.ValueDictionary.Count() - 1);
			_rateSeekBar.SetSecondRange(0, _rateSeekBar.ValueDictionary.Count() - 1);
			_rateSeekBar.SetDragInterval(HalfPercentUtils.IntegerInterval());		// Drag by 1 increments (don't allow half percents during drag)


			//ComboSwitchControl
			_comboSwitchLayout = FindViewById<LinearLayout>(Resource.Id.comboSwitchLayout);
			_comboSwitch2Layout = FindViewById<LinearLayout>(Resource.Id.comboSwitch2Layout);

			_comboSwitch1SelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.comboSwitch1Selector);
			_comboSwitch2SelectorControl = FindViewById<SwitchSelectorControl>(Resource.Id.comboSwitch2Selector);
			_relationSpinner = FindViewById<AirWareSpinner>(Resource.Id.RelationSpinner);
			InitializeSpinner();
			ComboStatusSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.ComboStatusSwitch);
			ComboStatusSwitch.Checked = false;
			// The combo status switch only displays the result of `CalculateComboStatus`; the user
			// cannot toggle it.
			Utils.MakeViewClickable(ComboStatusSwitch, false); // this disable switch button to clicks, touch event wont work

			//Right content
			_trimSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.trimEnabledSwitch);
			_trimSwitchLayout = FindViewById<LinearLayout>(Resource.Id.trimEnabledLayout);

			List<ChName> disabledDestList = new List<ChName>();
			// Helicopter models drop both rotor entries from the mix map's source options.
			if (IsHeli())
			{
				disabledDestList.Add(ChName.P_PMIX_HELI_ROTOR);
				disabledDestList.Add(ChName.V_PMIXABS_HELI_ROTOR);

				_mixMap.RemoveOptionsForSourceSpinner(disabledDestList);
			}

			if (Globals.Features.OtfSupported)
			{
				//otfOptions
				_otfSelectorControl.DisplayMode = OtfSelectorControl2.DisplayModes.DualOtfInv;
				_otfSelectorControl.LeftOtfLabel = this.Resources.GetString(Resource.String.AirWare_18072_53652);
				_otfSelectorControl.RightOtfLabel = this.Resources.GetString(Resource.String.AirWare_18072_53653);
				_otfSelectorControl.Visibility = ViewStates.Visible;
				_otfRule.Visibility = ViewStates.Visible;
				// The OTF function index is the mixer id's offset from `DEVID_INPUT_MIX01`, so
				// `DEVID_INPUT_MIX01` itself maps to 0.
				_otfSelectorControl.SetFunction(OtfFunction.MixerRates, (uint)_mixId - (uint)DEVID.DEVID_INPUT_MIX01);
			}
			_resetButton = FindViewById<Button>(Resource.Id.ResetMixButton);

			//New views
			_originMixingSwitch = FindViewById<Android.Widget.Switch>(Resource.Id.originMixingSwitch);
			_originMixingLayout = FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.originMixingLayout);
		}

		private void UpdateFieldEnable()
		{
			// True when the mix map has a source selected, meaning it is not `DEVID_NULL`; the
			// origin toggle and both seek bars are enabled only in that case.
			var sourceSwitchIsOff = _mixMap.SelectedSourceSwitch != DEVID.DEVID_NULL;

			_originMixingSwitch.Enabled = sourceSwitchIsOff;
			_rateSeekBar.Enabled = sourceSwitchIsOff;
			_offsetSeekBar.Enabled = sourceSwitchIsOff;
		}

		private bool IsHeli()
		{
			return AircraftType == ModelType.Heli;
		}

		private void InitializeSpinner()
		{
			Dictionary<String, int> relationOptions = new Dictionary<string, int>() {
				{ this.Resources.GetString(Resource.String.AirWare_16853_13370), (int)PMIX_COMBO_RELATION.Match_None},
				{ this.Resources.GetString(Resource.String.AirWare_21082_26742), (int)PMIX_COMBO_RELATION.Match_Or  },
				{ this.Resources.GetString(Resource.String.AirWare_21083_26747), (int)PMIX_COMBO_RELATION.Match_And }
			};
			_relationSpinner.SetOptions(relationOptions, true);
		}

		/// <summary>
		/// True only for the three origin-mix source ids: T, R and A.
		/// </summary>
		private bool IsOriginMixing(DEVID id)
		{
			bool originMixEnabled = false;
			if (id == DEVID.DEVID_SWITCH_ORIGINMIX_T || id == DEVID.DEVID_SWITCH_ORIGINMIX_R || id == DEVID.DEVID_SWITCH_ORIGINMIX_A)
			{
				originMixEnabled = true;
			}
			return originMixEnabled;
		}

		private void ApplySettingsFromCp()
		{
			// Set when any control corrects a stored id, so the corrected model is written once at
			// the end rather than after each correction.
			bool foundSwitch = false;

			//origin mixing settings
			_originMixingSwitch.Checked = IsOriginMixing(_viewModel.AnalogId);
			// Enabled state follows the feature flag here, but `UpdateFieldEnable` later overrides
			// it based on the selected source.
			_originMixingSwitch.Enabled = Globals.Features.OriginMixSupported;

			//basic settings
			_mixName.EditText.Text = MixUtils.GetMixName(_viewModel, _mixId);
			_mixMap.SetSelectedSourceSwitch(GuiMixTable.SourceSwitchToDisplay(_viewModel.AnalogId));
			// A stored output channel that is not among the target options is cleared to
			// `DEVID_NULL` and written immediately.
			if (_mixMap.GetValuesForTargetSpinner().ContainsKey((int)_viewModel.OutChan))
			{
				_mixMap.SetSelectedTargetSwitch(_viewModel.OutChan);
			}
			else
			{
				//Not in list, set to null
				_viewModel.OutChan = DEVID.DEVID_NULL;
				_mixMap.SetSelectedTargetSwitch(_viewModel.OutChan);
				WriteViewModel();
			}

			//curves and rates
			foundSwitch = _switchCurveSelector.ApplyViewModel(_viewModel);
			if (Globals.Features.PMixCurvePerSwitchSupported)
			{
				// With a curve per switch, the selected switch's current position indexes
				// `AssignedCurve` to pick which curve to show. For example, position 1 with
				// `AssignedCurve[1] == 2` shows curve 2.
				var switchPosition = Globals.ixCp.GetDevicePosition(_switchCurveSelector.SelectedSwitch);
				_selectedCurve = (int)_viewModel.AssignedCurve[switchPosition];
				ChangeCurve(_selectedCurve);
			}
			else
			{
				ChangeCurve(0);
			}

			if (Globals.Features.OtfSupported)
			{
				//Set OTF Switches
				_otfSelectorControl.LeftOTF = _viewModel.OtfY2.ConditionId;
				_otfSelectorControl.RightOTF = _viewModel.OtfY0.ConditionId;
				//Set OTFRange Switches
				_otfSelectorControl.LeftRange = new Tuple<int, int>(_viewModel.OtfY2.Min, _viewModel.OtfY2.Max);
				_otfSelectorControl.RightRange = new Tuple<int, int>(_viewModel.OtfY0.Min, _viewModel.OtfY0.Max);
			}

			//Other
			_trimSwitch.Checked = (_viewModel.TrimId != DEVID.DEVID_NULL);

			UpdateTrimVisibility();
			ShowHideCombolayout();
			// `SetSelectedSwitch` returns the id the control actually selected; if that differs
			// from the stored id, the model takes the control's value and a write is scheduled.
			var cs1Id = _comboSwitch1SelectorControl.SetSelectedSwitch(_viewModel.Combo.ConditionId1);
			if (cs1Id != _viewModel.Combo.ConditionId1)
			{
				_viewModel.Combo.ConditionId1 = cs1Id;
				foundSwitch = true;
			}
			// The stored bit flags are expanded into the list of active position indexes that the
			// selector shows.
			_comboSwitch1SelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_viewModel.Combo.ActivePositions1);
			_relationSpinner.SetSelectedItem((int)_viewModel.Combo.Relation, true);
			// The second combo line is shown only when the relation is Or or And.
			ShowHideLayoutForComboSwitch2(_viewModel.Combo.Relation != (uint)PMIX_COMBO_RELATION.Match_None);
			var cs2Id = _comboSwitch2SelectorControl.SetSelectedSwitch(_viewModel.Combo.ConditionId2);
			if (cs2Id != _viewModel.Combo.ConditionId2)
			{
				_viewModel.Combo.ConditionId2 = cs2Id;
				foundSwitch = true;
			}
			_comboSwitch2SelectorControl.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_viewModel.Combo.ActivePositions2);
			// Removing each line's selection from the other's options keeps the two combo lines
			// from choosing the same switch.
			RemoveItemFromComboSwitch2();
			RemoveItemFromComboSwitch1();
			CalculateComboStatus();

			UpdateOriginMixingVisibility();

			if (foundSwitch)
			{
				WriteViewModel();
			}
		}

		private void UpdateTrimVisibility()
		{
			//Right
			ViewStates trimState = ViewStates.Gone;

			// The trim row is shown only on non-helicopter models, only when the source has a trim
			// id, and only when the source is not an origin mix.
			if (Globals.CPCache.AircraftType != ModelType.Heli)
			{

				DEVID selectedTrimId = GetSelectedTrimId(_viewModel.AnalogId);
				if (selectedTrimId != DEVID.DEVID_NULL)
				{
					if (!IsOriginMixing(_viewModel.AnalogId))
					{
						trimState = ViewStates.Visible;
					}
				}
			}

			_trimSwitchLayout.Visibility = trimState;
		}

		private void UpdateOriginMixingVisibility()
		{
			var shouldBeVisible = false;

			bool isMixingSourceOrigin = (_mixMap.SelectedSourceSwitch == DEVID.DEVID_JOYSTICK_THRT ||
										 _mixMap.SelectedSourceSwitch == DEVID.DEVID_JOYSTICK_RDDR ||
										 _mixMap.SelectedSourceSwitch == DEVID.DEVID_JOYSTICK_ELEV);

			// With origin mixing supported, the row appears only for throttle, rudder or elevator
			// sources; otherwise it appears only while the stored source is already an origin mix.
			if (Globals.Features.OriginMixSupported)
			{
				shouldBeVisible = isMixingSourceOrigin; //Only showing for Originmix switch if mixed source switch is throttle, rudder, elevator
			}
			else
			{
				// List not available, show if currently set
				shouldBeVisible = IsOriginMixing(_viewModel.AnalogId);
			}
			_originMixingLayout.Visibility = shouldBeVisible ? ViewStates.Visible : ViewStates.Gone;

		}

		private IPMix GetViewModelForChannel(DEVID mixId)
		{
			return Globals.CPCache.GetPMix(mixId);
		}

		private void WriteViewModel()
		{
			// Suppressed while the guard is up, so programmatic updates never reach the cache;
			// callers that batch updates under the guard write explicitly afterwards.
			if (_updateInProgress)
			{
				return;
			}
			Globals.CPCache.SetPMix(_viewModel, _mixId);
		}

		private void RegisterEventHandlers()
		{
			//Left content
			_mixName.EditText.TextChanged += (s, a) => {
				if (_updateInProgress) return;
				_viewModel.MixName = _mixName.EditText.Text;
				WriteViewModel();
			};

			_mixMap.SourceSwitchChanged += (sender, args) => {
				if (_updateInProgress) return;
				// The displayed source and the origin toggle together give the analog id to store.
				DEVID analogId = GuiMixTable.DisplayToSourceSwitch(_mixMap.SelectedSourceSwitch, _originMixingSwitch.Checked);
				// A mismatch means the toggle state does not fit the chosen source; the toggle is
				// cleared under the guard, and the id is then mapped through
				// `SourceSwitchToDisplay` before being applied.
				if (analogId != _viewModel.AnalogId)
				{
					//We selected one of the origin mix positions on the mix map, but didn't enable the toggle
					bool wasUpdating = _updateInProgress;
					_updateInProgress = true;
					_originMixingSwitch.Checked = false;
					_updateInProgress = wasUpdating;

					analogId = GuiMixTable.SourceSwitchToDisplay(analogId);
				}
				HandleSourceSwitchChanged(analogId);

				// Passing false records the target, switch, positions and trim without touching
				// curve points.
				HandleUiValueChanged(false);
				WriteViewModel();
				// Selecting or clearing a source changes which editing controls are enabled.
				UpdateFieldEnable();
			};

			_mixMap.TargetSwitchChanged += (sender, args) => {
				if (_updateInProgress) return;
				HandleUiValueChanged(false);
				WriteViewModel();
			};

			_rateSeekBar.ResetClicked += (sender, args) => {
				// Both rates are reset to the table index for analog 0, then written.
				_rateSeekBar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
				_rateSeekBar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);

				WriteViewModel();
			};

			_rateSeekBar.FirstValueChanged += HandleSeekbarValueChanged;
			_rateSeekBar.SecondValueChanged += HandleSeekbarValueChanged;

			_offsetSeekBar.ResetClicked += (sender, args) => {
				_offsetSeekBar.FirstValue = 0;
				WriteViewModel();
			};
			// Reacts to every intermediate offset value during a drag, saving the curve each time;
			// the subscription is disposed in `OnDestroy`.
			offsetSeekBarFirstThrottleValueObservable = _offsetSeekBar.FirstValueContinuousObservable.Subscribe((int newValue) => {
				if (_updateInProgress) return;
				HandleUiValueChanged(true);
				WriteViewModel();
			});
			_switchCurveSelector.SelectedSwitchChanged += (sender, args) => {
				// Runs before the guard check, so the combo layout follows the selected switch
				// even during programmatic updates.
				ShowHideCombolayout();
				if (_updateInProgress) return;

				HandleUiValueChanged(false);
				WriteViewModel();
			};

			_switchCurveSelector.ActivePositionsChanged += (sender, args) => {
				if (_updateInProgress) return;

				HandleUiValueChanged(false);
				WriteViewModel();
			};

			_trimSwitch.CheckedChange += (sender, args) => {
				if (_updateInProgress) return;

				HandleUiValueChanged(false);
				WriteViewModel();
			};

			_relationSpinner.ItemSelected += (sender, args) => {
				if (_updateInProgress) return;
				// Relation 0 (`Match_None`) hides the second combo line.
				ShowHideLayoutForComboSwitch2(args.Value != 0);
				// The value is cast through byte, so only its low 8 bits are stored.
				_viewModel.Combo.Relation = (uint)(byte)args.Value;
				CalculateComboStatus();
				WriteViewModel();
			};

			_comboSwitch1SelectorControl.SelectedSwitchChanged += (sender, args) => {
				// Ignores the single event raised when `RemoveItemFromComboSwitch1(true)`
				// reselected the stored switch after rebuilding the options.
				if (ComboSwitch1OptionsChanged)
				{
					ComboSwitch1OptionsChanged = false;
					return;
				}
				if (_updateInProgress) return;
				_viewModel.Combo.ConditionId1 = _comboSwitch1SelectorControl.SelectedSwitch;
				_viewModel.Combo.ActivePositions1 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch1SelectorControl.ActivePositions);
				// Passing true marks the second line so that its reselection event is ignored.
				RemoveItemFromComboSwitch2(true);
				WriteViewModel();
			};

			_comboSwitch1SelectorControl.ActivePositionsChanged += (sender, args) => {
				if (_updateInProgress) { return; }
				_viewModel.Combo.ActivePositions1 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch1SelectorControl.ActivePositions);
				CalculateComboStatus();
				WriteViewModel();
			};

			// Moving the physical switch only refreshes the status indicator; nothing is written.
			_comboSwitch1SelectorControl.PositionChanged += (sender, args) => {
				if (_updateInProgress) return;
				CalculateComboStatus();
			};

			_comboSwitch2SelectorControl.SelectedSwitchChanged += (sender, args) => {
				if (ComboSwitch2OptionsChanged)
				{
					ComboSwitch2OptionsChanged = false;
					return;
				}
				if (_updateInProgress) return;
				_viewModel.Combo.ConditionId2 = _comboSwitch2SelectorControl.SelectedSwitch;
				_viewModel.Combo.ActivePositions2 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch2SelectorControl.ActivePositions);
				RemoveItemFromComboSwitch1(true);
				WriteViewModel();
			};

			_comboSwitch2SelectorControl.ActivePositionsChanged += (sender, args) => {
				if (_updateInProgress) return;
				_viewModel.Combo.ActivePositions2 = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_comboSwitch2SelectorControl.ActivePositions);
				CalculateComboStatus();
				WriteViewModel();
			};

			_comboSwitch2SelectorControl.PositionChanged += (sender, args) => {
				if (_updateInProgress) return;
				CalculateComboStatus();
			};

			_switchCurveSelector.CurveItemSelected += (sender, args) => {
				// The curve change is posted so that the selector finishes its own update before
				// the seek bars are reloaded.
				_selectedCurve = args;	// selected item position

				Application.SynchronizationContext.Post((_) =>
				{
					ChangeCurve(_selectedCurve);
				}, null);
			};

			if (Globals.Features.OtfSupported)
			{
				//OTF events
				_otfSelectorControl.LeftOtfChanged += (sender, args) => {
					if (_updateInProgress)
						return;
					// Each OTF handler reads a fresh entry from the cache, changes only its own
					// field and writes it back, replacing `_viewModel`.
					_viewModel = Globals.CPCache.GetPMix(_mixId);
					_viewModel.OtfY2.ConditionId = _otfSelectorControl.LeftOTF;
					Globals.CPCache.SetPMix(_viewModel, _mixId);
				};

				_otfSelectorControl.LeftRangeChanged += (sender, args) => {
					if (_updateInProgress)
						return;
					var temp = _otfSelectorControl.LeftRange;

					_viewModel = Globals.CPCache.GetPMix(_mixId);
					_viewModel.OtfY2.Min = temp.Item1;
					_viewModel.OtfY2.Max = temp.Item2;
					Globals.CPCache.SetPMix(_viewModel, _mixId);
				};

				_otfSelectorControl.RightOtfChanged += (sender, args) => {
					if (_updateInProgress)
						return;
					_viewModel = Globals.CPCache.GetPMix(_mixId);
					_viewModel.OtfY0.ConditionId = _otfSelectorControl.RightOTF;
					Globals.CPCache.SetPMix(_viewModel, _mixId);
				};

				_otfSelectorControl.RightRangeChanged += (sender, args) => {
					if (_updateInProgress)
						return;
					var temp = _otfSelectorControl.RightRange;

					_viewModel = Globals.CPCache.GetPMix(_mixId);
					_viewModel.OtfY0.Min = temp.Item1;
					_viewModel.OtfY0.Max = temp.Item2;
					Globals.CPCache.SetPMix(_viewModel, _mixId);
				};
				// When OTF changes the mixer rates, the fresh entry's rates for the selected curve
				// are shown under the guard, so the display change is not written back.
				_otfSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.MixerRates).Subscribe(
					(OtfEvent evt) =>
					{//OnNext
						_viewModel = Globals.CPCache.GetPMix(_mixId);
						RunOnUiThread(() =>
						{
							_updateInProgress = true; //dont write the changes back when updating the ui
							_rateSeekBar.FirstValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Curve[_selectedCurve].YValues[2]);
							_rateSeekBar.SecondValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Curve[_selectedCurve].YValues[0]);
							_updateInProgress = false;
						});
					}
				);
			}

			_resetButton.Click += (sender, args) =>
			{
				ResetButtonClick();
			};

			// `Click` is used rather than `CheckedChange`, so setting `Checked` in code, as the
			// source handler does, does not run this handler.
			_originMixingSwitch.Click += (sender, args) =>
			{
				if (_updateInProgress)
					return;

				// Recomputes the stored source from the current display source and the new toggle
				// state.
				DEVID analogId = GuiMixTable.DisplayToSourceSwitch(_mixMap.SelectedSourceSwitch, _originMixingSwitch.Checked);
				HandleSourceSwitchChanged(analogId);

				HandleUiValueChanged(false);
				WriteViewModel();
			};
		}

		private void HandleSeekbarValueChanged(object sender, SeekbarValueChangedEventArgs args)
		{
			if (_updateInProgress) { return; }
			// Rate changes use the same path as offset drags and store all three curve points for
			// the selected curve.
			HandleUiValueChanged(true);	// save curve because user moved seekbar
			WriteViewModel();
		}

		private void ResetButtonClick()
		{
			CurrentDialog = new BusyDialog(this);
			CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
			View view = LayoutInflater.From(this).Inflate(Resource.Layout.NoticeDialog, null);
			CurrentDialog.SetContentView(view);
			Utils.SetWindowLayout(CurrentDialog.Window, 367, 200); // width,height

			// addding text to dialog box
			var centerTitle = CurrentDialog.FindViewById<TextView>(Resource.Id.NoticeTitle);
			var centerMessage = CurrentDialog.FindViewById<TextView>(Resource.Id.NoticeMessage);
			var leftButton = CurrentDialog.FindViewById<Button>(Resource.Id.NoticeButtonLeft);
			var rightButton = CurrentDialog.FindViewById<Button>(Resource.Id.NoticeButtonRight);

			centerMessage.Text = this.Resources.GetString(Resource.String.RESET_MIX_VALUES);
			centerTitle.Text = this.Resources.GetString(Resource.String.Warning_Title);
			// The left button only closes the dialog; the right button performs the reset.
			leftButton.Text = this.Resources.GetString(Resource.String.Untranslated_7);
			rightButton.Text = this.Resources.GetString(Resource.String.Untranslated_39);

			leftButton.Click += (a, b) => {
				CurrentDialog.Dismiss();
			};

			rightButton.Click += (a, b) => {
				// The entry is reread before the reset; settings are reapplied under the guard so
				// that no partial writes occur, then the result is written once.
				_viewModel = GetViewModelForChannel(_mixId);
				if (_viewModel != null)
				{
					MixUtils.ResetPMix(this, _viewModel, MixingListView.NormalMix);
					_updateInProgress = true;
					ApplySettingsFromCp();
					_updateInProgress = false;
					WriteViewModel();
				}
				CurrentDialog.Dismiss();
				UpdateFieldEnable();
			};

			CurrentDialog.SetCanceledOnTouchOutside(false);
			// The dialog can be cancelled with back but not by touching outside it.
			CurrentDialog.SetCancelable(true);
			CurrentDialog.Show();
		}

		private void ChangeCurve(int which)
		{
			// Guard raised so that setting the seek bars below does not trigger the change
			// handlers, which would save the curve being displayed into whichever curve was
			// selected before; a guard raised by the caller stays up.
			bool wasUpdating = _updateInProgress;
			_updateInProgress = true;	// don't write the changes back when updating the UI

			//rate seek bar curve
			_rateSeekBar.FirstValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Curve[which].YValues[2]);
			_rateSeekBar.SecondValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Curve[which].YValues[0]);
			//offset seek bar value
			var offsetAnalog = _viewModel.Curve[which].XValues[1];
			_offsetSeekBar.FirstValue = MathUtils.PositionToPercent(offsetAnalog);

			//end
			_updateInProgress = wasUpdating;
		}

		private void CalculateComboStatus()
		{
			bool switch1On = false;
			bool switch2On = false;
			// condition checking for combo line comparator1
			if (_comboSwitch1SelectorControl.SelectedSwitch != DEVID.DEVID_NULL)
			{
				// A line is on when its switch is set and its current position is one of its
				// active positions. For example, active positions {0, 2} with position 2 give on.
				foreach (int i in _comboSwitch1SelectorControl.ActivePositions)
				{
					if (i == _comboSwitch1SelectorControl.Position)
						switch1On = true;
				}
			}
			else
			{
				switch1On = false;
			}

			// condition checking for combo line comparator2
			if (_comboSwitch2SelectorControl.SelectedSwitch != DEVID.DEVID_NULL)
			{
				foreach (int i in _comboSwitch2SelectorControl.ActivePositions)
				{
					if (i == _comboSwitch2SelectorControl.Position)
						switch2On = true;
				}
			}
			else
			{
				switch2On = false;
			}

			// changing animation status for switch
			switch (_viewModel.Combo.Relation)
			{
				case (uint)PMIX_COMBO_RELATION.Match_None:
					ComboStatusSwitch.Checked = switch1On;
					break;

				case (uint)PMIX_COMBO_RELATION.Match_Or:
					ComboStatusSwitch.Checked = switch1On || switch2On;
					break;

				case (uint)PMIX_COMBO_RELATION.Match_And:
					ComboStatusSwitch.Checked = switch1On && switch2On;
					break;

				default:
					ComboStatusSwitch.Checked = false;
					break;
			}
		}



		/// <summary>
		/// Remove Selected SwitchComboline2's DEVID from SwitchComboLine1 Options 
		/// </summary>
		private void RemoveItemFromComboSwitch2(bool IsFromSwitchChanged = false)
		{
			// The second line's options lose the first line's switch; if its list changed, the
			// stored second id is reselected.
			var changed = _comboSwitch2SelectorControl.RemoveSwitch(_comboSwitch1SelectorControl.SelectedSwitch, false);
			if (changed)
			{
				// The skip flag is set only for calls coming from a switch-change handler, and is
				// otherwise cleared.
				ComboSwitch2OptionsChanged = IsFromSwitchChanged;
				_comboSwitch2SelectorControl.SetSelectedSwitch(_viewModel.Combo.ConditionId2);
			}
		}

		/// <summary>
		/// Remove Selected SwitchComboline1's DEVID from SwitchComboLine2 Options
		/// </summary>
		private void RemoveItemFromComboSwitch1(bool IsFromSwitchChanged = false)
		{
			// Mirror of the method above: the first line's options lose the second line's switch.
			var changed = _comboSwitch1SelectorControl.RemoveSwitch(_comboSwitch2SelectorControl.SelectedSwitch, false);
			if (changed)
			{
				ComboSwitch1OptionsChanged = IsFromSwitchChanged;
				_comboSwitch1SelectorControl.SetSelectedSwitch(_viewModel.Combo.ConditionId1);
			}
		}

		private void ShowHideCombolayout()
		{
			// Combo lines apply only when the curve switch is `DEVID_SWITCH09`.
			if (_switchCurveSelector.SelectedSwitch == DEVID.DEVID_SWITCH09)
			{
				_comboSwitchLayout.Visibility = ViewStates.Visible;
			}
			else
			{
				_comboSwitchLayout.Visibility = ViewStates.Gone;
			}

		}

		private void ShowHideLayoutForComboSwitch2(bool show)
		{
			if (show)
				_comboSwitch2Layout.Visibility = ViewStates.Visible;
			else
				_comboSwitch2Layout.Visibility = ViewStates.Gone;
		}

		private void HandleSourceSwitchChanged(DEVID newAnalogId)
		{
			var oldAnalog = _viewModel.AnalogId;
			if (_viewModel.AnalogId != newAnalogId)
			{
				_viewModel.AnalogId = newAnalogId;
				// A mix that had no source and no curve switch is treated as new: its switch
				// becomes `DEVID_SWITCH03`, the selector is refreshed under the guard, and the
				// curve assigned to position 1 is shown.
				if (oldAnalog == DEVID.DEVID_NULL && _switchCurveSelector.SelectedSwitch == DEVID.DEVID_NULL)
				{
					//This is a new mix, reset mixer curves
					bool wasUpdating = _updateInProgress;
					_updateInProgress = true;
					_viewModel.ConditionId = DEVID.DEVID_SWITCH03;
					_switchCurveSelector.ApplyViewModel(_viewModel);
					_updateInProgress = wasUpdating;
					_selectedCurve = (int)_viewModel.AssignedCurve[1];
					ChangeCurve(_selectedCurve);
				}
			}
		}

		private void HandleUiValueChanged(bool saveCurve)
		{
			// Skipped during programmatic updates, so control values set by code never overwrite
			// the model.
			if (_updateInProgress) { return; }

			_viewModel.OutChan = _mixMap.SelectedTargetSwitch;
			if (saveCurve)
			{
				// The first rate thumb saves to `YValues[2]`, the second to `YValues[0]`, and the
				// offset percent is converted back to a position and stored in `XValues[1]`.
				_viewModel.Curve[_selectedCurve].YValues[2] = HalfPercentUtils.GetAnalogForIndex(_rateSeekBar.FirstValue);
				_viewModel.Curve[_selectedCurve].YValues[0] = HalfPercentUtils.GetAnalogForIndex(_rateSeekBar.SecondValue);
				//offset seek bar value update
				var thrAnalog = MathUtils.PercentToPosition(_offsetSeekBar.FirstValue);
				_viewModel.Curve[_selectedCurve].XValues[1] = (short) thrAnalog;
			}
			_viewModel.ConditionId = _switchCurveSelector.SelectedSwitch;
			_viewModel.ActivePositions = _switchCurveSelector.ActivePositions;
			// Only the overlapping length is copied. For example, 3 selector entries and 5 model
			// entries copy indexes 0 to 2 and leave 3 and 4 unchanged.
			var end = Math.Min(_switchCurveSelector.AssignedCurve.Count(), _viewModel.AssignedCurve.Count());
			for (int i = 0; i < end; i++)
			{
				_viewModel.AssignedCurve[i] = _switchCurveSelector.AssignedCurve[i];
			}

			DEVID selectedTrimId = GetSelectedTrimId(_viewModel.AnalogId);
			// The trim id comes from the source's table entry when the toggle is on, and is
			// `DEVID_NULL` otherwise.
			_viewModel.TrimId = _trimSwitch.Checked ? selectedTrimId : DEVID.DEVID_NULL;
			UpdateTrimVisibility();
			UpdateOriginMixingVisibility();
		}

		private DEVID GetSelectedTrimId(DEVID inputId)
		{
			// Returns `DEVID_NULL` when the table has no entry for the input id.
			DEVID retval = DEVID.DEVID_NULL;
			var displayEntry = GuiMixTable.GetEntryForInputId(inputId);
			if (displayEntry != null)
			{
				retval = displayEntry.TrimId;
			}
			return retval;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Controls may be null if loading never finished, so each release step is guarded.
			if (_rateSeekBar != null)
			{
				_rateSeekBar.FirstValueChanged -= HandleSeekbarValueChanged;
				_rateSeekBar.SecondValueChanged -= HandleSeekbarValueChanged;
			}
			offsetSeekBarFirstThrottleValueObservable?.Dispose();
			offsetSeekBarFirstThrottleValueObservable = null;
			if (_switchCurveSelector != null)
			{
				_switchCurveSelector.UnsubscribeSwitchEvent();
			}
			if (_comboSwitch1SelectorControl != null)
			{
				_comboSwitch1SelectorControl.UnsubscribeSwitchEvent();
			}
			if (_comboSwitch2SelectorControl != null)
			{
				_comboSwitch2SelectorControl.UnsubscribeSwitchEvent();
			}
			if (_otfSelectorControl != null)
			{
				_otfSelectorControl.Unsubscribe();
			}
			_otfSubscription?.Dispose();
		}

		/// <summary>
		/// Subclasses `Java.Lang.Object` so that it can implement the Java callback interface,
		/// forwarding only the inflated view to the supplied action.
		/// </summary>
		private class AsyncInflateFinishedListener : Java.Lang.Object, AsyncLayoutInflater.IOnInflateFinishedListener
		{
			private readonly Action<View> _onCreated;

			public AsyncInflateFinishedListener(Action<View> onCreated)
			{
				_onCreated = onCreated;
			}

			public void OnInflateFinished(View p0, int p1, ViewGroup p2)
			{
				_onCreated?.Invoke(p0);
			}
		}
	}
}
