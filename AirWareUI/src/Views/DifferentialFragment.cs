/*
 * Shows ten per-position rate sliders for a differential setting, tied to the switch chosen in a
 * switch selector, plus an optional OTF selector. OnCreateView looks up the controls, wires their
 * handlers and sets which rows are visible. The owner then pushes data in through ApplyViewModel
 * and UpdateRate. Slider edits come back through throttled observables into HandleSeekbarChange,
 * which compares the values with the last applied snapshot and raises ValueChanged with all ten
 * values. A change of switch raises SelectedSwitchChanged, and a hardware button event on the
 * current switch refreshes the row highlighting. The IsUIUpdating flag and the _appliedValues
 * snapshot are shared state that keeps programmatic updates from being reported as user edits.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;
using ModelLib;
using ModelLib.GenericModel;
using Shared;
using Shared.Events;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace AirWare.UI.Views
{
    internal class DifferentialFragment : AirWareFragment
    {
        /// <summary>
        /// Passed in RegisterEventHandlers as the throttle interval to every slider's
        /// GetFirstThrottledObservable.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Matches the ten sliders, the ten rows and the ten-element arrays built by
        /// GetSliderValues and read from viewModel.Rate.
        /// </summary>
        public static readonly int NumPositionsSupported = 10;
        /// <summary>
        /// Each reset handler writes this straight into FirstValue, so it never goes through
        /// SetRateValue's rudder conversion.
        /// </summary>
        private const int DefaultDifferentialValue = 0; //Use 0 always for differential swash/rudder so Min/Max field ranges hold.

        /// <summary>
        /// Raised only from OnSwitchSelectedSwitchChanged, and only while IsUIUpdating is false.
        /// </summary>
        public event EventHandler<DEVID> SelectedSwitchChanged;
        /// <summary>
        /// The payload is a new array of slider values indexed by position. In rudder mode these
        /// are the displayed figures produced by MathUtils.PositionToPercent, not the raw rates
        /// that were passed in.
        /// </summary>
        public event EventHandler<int[]> ValueChanged;

        private SwitchSelectorControl _switchSelector;

        private SingleSettingRowSeekBar _position0SeekBar;
        private SingleSettingRowSeekBar _position1SeekBar;
        private SingleSettingRowSeekBar _position2SeekBar;
        private SingleSettingRowSeekBar _position3SeekBar;
        private SingleSettingRowSeekBar _position4SeekBar;
        private SingleSettingRowSeekBar _position5SeekBar;
        private SingleSettingRowSeekBar _position6SeekBar;
        private SingleSettingRowSeekBar _position7SeekBar;
        private SingleSettingRowSeekBar _position8SeekBar;
        private SingleSettingRowSeekBar _position9SeekBar;

        /// <summary>
        /// Slider subscriptions created in RegisterEventHandlers and disposed in OnDestroy.
        /// </summary>
        private IDisposable SeekBar0Observable;
        private IDisposable SeekBar1Observable;
        private IDisposable SeekBar2Observable;
        private IDisposable SeekBar3Observable;
        private IDisposable SeekBar4Observable;
        private IDisposable SeekBar5Observable;
        private IDisposable SeekBar6Observable;
        private IDisposable SeekBar7Observable;
        private IDisposable SeekBar8Observable;
        private IDisposable SeekBar9Observable;

        private LinearLayout _row0;
        private LinearLayout _row1;
        private LinearLayout _row2;
        private LinearLayout _row3;
        private LinearLayout _row4;
        private LinearLayout _row5;
        private LinearLayout _row6;
        private LinearLayout _row7;
        private LinearLayout _row8;
        private LinearLayout _row9;
        /// <summary>
        /// Public so the owner can reach it; it is only made visible and filled in by
        /// ApplyViewModel when Globals.Features.OtfSupported is set.
        /// </summary>
        public OtfSelectorControl2 OtfSelector;
        /// <summary>
        /// Subscription to the global button event stream, disposed and nulled in OnDestroy.
        /// </summary>
        private IDisposable btnObservable;

        /// <summary>
        /// Chooses whether SetRateValue converts incoming rates with MathUtils.PositionToPercent.
        /// UpdateRate uses whatever the last ApplyViewModel call set here.
        /// </summary>
        private bool _isRudderDifferential = false;
        
        /// <summary>
        /// Captured once in OnCreateView. Flight mode labels in UpdateVisiblePosFields read from
        /// this instance, not from a fresh cache lookup.
        /// </summary>
        private Model selectedModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent; the fragment host attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.DifferentialFragment, null);

            selectedModel = Globals.GlobalModelCache.getSelectedModel();

            _isRudderDifferential = false;

            // FindControls must run first, because RegisterEventHandlers and
            // UpdateVisiblePosFields both dereference the fields it sets.
            FindControls(view);
            RegisterEventHandlers(view);
            UpdateVisiblePosFields();

            UpdateBkgColorForTheme(view, Resource.Id.DiffFragRootLayout);

            return view;
        }

        /// <summary>
        /// True only for the length of ApplyViewModel. Switch and slider notifications that arrive
        /// during that time are ignored instead of being sent to listeners.
        /// </summary>
        private bool IsUIUpdating = false;
        /// <summary>
        /// Slider values right after the last ApplyViewModel. HandleSeekbarChange uses it to drop
        /// throttled notifications that only echo the applied data, which can arrive after
        /// IsUIUpdating has been cleared. It is set to null after the first real change, so every
        /// later change is reported.
        /// </summary>
        private int[] _appliedValues;

        /// <summary>
        /// Each lookup uses a layout id. If an id is missing the field ends up null, and the
        /// handlers and updates that use it would fail.
        /// </summary>
        private void FindControls(View view)
        {
            _switchSelector = view.FindViewById<SwitchSelectorControl>(Resource.Id.switchAirWareSpinner);
            _position0SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position0Setting);
            _position1SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position1Setting);
            _position2SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position2Setting);
            _position3SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position3Setting);
            _position4SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position4Setting);
            _position5SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position5Setting);
            _position6SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position6Setting);
            _position7SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position7Setting);
            _position8SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position8Setting);
            _position9SeekBar = view.FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position9Setting);

            _row0 = view.FindViewById<LinearLayout>(Resource.Id.Row0);
            _row1 = view.FindViewById<LinearLayout>(Resource.Id.Row1);
            _row2 = view.FindViewById<LinearLayout>(Resource.Id.Row2);
            _row3 = view.FindViewById<LinearLayout>(Resource.Id.Row3);
            _row4 = view.FindViewById<LinearLayout>(Resource.Id.Row4);
            _row5 = view.FindViewById<LinearLayout>(Resource.Id.Row5);
            _row6 = view.FindViewById<LinearLayout>(Resource.Id.Row6);
            _row7 = view.FindViewById<LinearLayout>(Resource.Id.Row7);
            _row8 = view.FindViewById<LinearLayout>(Resource.Id.Row8);
            _row9 = view.FindViewById<LinearLayout>(Resource.Id.Row9);

            OtfSelector = view.FindViewById<OtfSelectorControl2>(Resource.Id.otfControl);

        }

        public override void OnDestroy()
        {
            // The null-conditional calls below let this run even if OnCreateView never set the
            // fields.
            base.OnDestroy();
            btnObservable?.Dispose();
            btnObservable = null;

            // Lets the switch control release its own switch event subscription. The
            // SelectedSwitchChanged handler added in RegisterEventHandlers is not removed here.
            _switchSelector?.UnsubscribeSwitchEvent();

            SeekBar0Observable?.Dispose();
            SeekBar1Observable?.Dispose();
            SeekBar2Observable?.Dispose();
            SeekBar3Observable?.Dispose();
            SeekBar4Observable?.Dispose();
            SeekBar5Observable?.Dispose();
            SeekBar6Observable?.Dispose();
            SeekBar7Observable?.Dispose();
            SeekBar8Observable?.Dispose();
            SeekBar9Observable?.Dispose();

        }

        private void RegisterEventHandlers(View view)
        {
            // _switchSelector selected switch changed
            _switchSelector.SelectedSwitchChanged += OnSwitchSelectedSwitchChanged;
            // OnButtonEvent moves its work onto the UI thread itself, so it does not depend on
            // which thread this stream calls back on.
            btnObservable = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            // A reset only sets the slider's value. Any outgoing ValueChanged depends on that
            // slider's throttled observable reporting the change.
            _position0SeekBar.ResetClicked += (sender, args) => _position0SeekBar.FirstValue = DefaultDifferentialValue;
            _position1SeekBar.ResetClicked += (sender, args) => _position1SeekBar.FirstValue = DefaultDifferentialValue;
            _position2SeekBar.ResetClicked += (sender, args) => _position2SeekBar.FirstValue = DefaultDifferentialValue;
            _position3SeekBar.ResetClicked += (sender, args) => _position3SeekBar.FirstValue = DefaultDifferentialValue;
            _position4SeekBar.ResetClicked += (sender, args) => _position4SeekBar.FirstValue = DefaultDifferentialValue;
            _position5SeekBar.ResetClicked += (sender, args) => _position5SeekBar.FirstValue = DefaultDifferentialValue;
            _position6SeekBar.ResetClicked += (sender, args) => _position6SeekBar.FirstValue = DefaultDifferentialValue;
            _position7SeekBar.ResetClicked += (sender, args) => _position7SeekBar.FirstValue = DefaultDifferentialValue;
            _position8SeekBar.ResetClicked += (sender, args) => _position8SeekBar.FirstValue = DefaultDifferentialValue;
            _position9SeekBar.ResetClicked += (sender, args) => _position9SeekBar.FirstValue = DefaultDifferentialValue;

            // The notification payload is ignored; HandleSeekbarChange reads all ten sliders
            // again. IsUIUpdating is checked here and again inside the handler.
            SeekBar0Observable = _position0SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar1Observable = _position1SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar2Observable = _position2SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar3Observable = _position3SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar4Observable = _position4SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar5Observable = _position5SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar6Observable = _position6SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar7Observable = _position7SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar8Observable = _position8SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
            SeekBar9Observable = _position9SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => { if (!IsUIUpdating) HandleSeekbarChange(); });
        }

        /// <summary>
        /// Returns true only when the switch selector replaced viewModel.ConditionId, which tells
        /// the caller that its model was changed. viewModel.Rate must have at least ten entries.
        /// </summary>
        public bool ApplyViewModel(IDifferential viewModel, bool isRudderDifferential = false)
        {
            // Set before anything changes the switch or the sliders, so those changes are not
            // reported back as user edits.
            IsUIUpdating = true;
            bool modifiedModel = false;
            // Must be stored before the SetRateValue calls below, which read it.
            _isRudderDifferential = isRudderDifferential;

            // Translate the viewModel's ConditionId into something we display in our spinner.
            DEVID selectedSwitch = _switchSelector.SetSelectedSwitch(viewModel.ConditionId);

            // We need to check if it got manipulated.
            if (selectedSwitch != viewModel.ConditionId)
            {
                // The view model takes the switch the selector actually shows, and the method then
                // reports true.
                viewModel.ConditionId = selectedSwitch;
                modifiedModel = true;
            }

            SetRateValue(_position0SeekBar, viewModel.Rate[0]);
            SetRateValue(_position1SeekBar, viewModel.Rate[1]);
            SetRateValue(_position2SeekBar, viewModel.Rate[2]);
            SetRateValue(_position3SeekBar, viewModel.Rate[3]);
            SetRateValue(_position4SeekBar, viewModel.Rate[4]);
            SetRateValue(_position5SeekBar, viewModel.Rate[5]);
            SetRateValue(_position6SeekBar, viewModel.Rate[6]);
            SetRateValue(_position7SeekBar, viewModel.Rate[7]);
            SetRateValue(_position8SeekBar, viewModel.Rate[8]);
            SetRateValue(_position9SeekBar, viewModel.Rate[9]);

            // Apply OTF here
            if (Globals.Features.OtfSupported)
            {
                // When OTF is not supported this block is skipped, and the selector keeps whatever
                // visibility the layout gave it.
                OtfSelector.Visibility = ViewStates.Visible;
                OtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;

                OtfSelector.LeftOtfLabel = this.Resources.GetString(Resource.String.AirWare_18415_19134);
                OtfSelector.LeftOTF = viewModel.Otf.ConditionId;
                // The range is the Otf model's Min and Max taken as a pair.
                OtfSelector.LeftRange = new Tuple<int, int>(viewModel.Otf.Min, viewModel.Otf.Max);
            }

            // Run after the switch has been set, so the row visibility, highlight and labels match
            // the selected switch.
            UpdateVisiblePosFields();

            // The snapshot is taken after all ten sliders are set and before the flag is cleared.
            // This is the baseline HandleSeekbarChange compares against.
            _appliedValues = GetSliderValues();
            IsUIUpdating = false;
            return modifiedModel;
        }

        /// <summary>
        /// Example: after values of all zeros are applied, a late notification still reads all
        /// zeros, matches _appliedValues and is dropped. If the user moves position 3 to 20, the
        /// values differ, the snapshot is cleared and ValueChanged fires. If the user then moves it
        /// back to 0, the snapshot is null, so ValueChanged fires again with all zeros.
        /// </summary>
        private void HandleSeekbarChange()
        {
            if (IsUIUpdating)
                return;
            int[] values = GetSliderValues();
            if (_appliedValues != null && values.SequenceEqual(_appliedValues))
                return;
            _appliedValues = null;
            ValueChanged?.Invoke(this, values);
        }

        /// <summary>
        /// A new array is built on each call, so ValueChanged receivers and the _appliedValues
        /// snapshot never share storage with one another.
        /// </summary>
        private int[] GetSliderValues()
        {
            return new[]{
                _position0SeekBar.FirstValue,
                _position1SeekBar.FirstValue,
                _position2SeekBar.FirstValue,
                _position3SeekBar.FirstValue,
                _position4SeekBar.FirstValue,
                _position5SeekBar.FirstValue,
                _position6SeekBar.FirstValue,
                _position7SeekBar.FirstValue,
                _position8SeekBar.FirstValue,
                _position9SeekBar.FirstValue
            };
        }

        /// <summary>
        /// Only a button that matches the currently selected switch triggers a refresh, so the
        /// highlight can follow the selector's new Position. Other buttons are ignored.
        /// </summary>
        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            DEVID currentSwitch = _switchSelector.SelectedSwitch;

            if (buttonClick.Button == currentSwitch)
            {
                this.RunOnUiThread(()=> UpdateVisiblePosFields());
            }
        }

        private void SetRateValue(SingleSettingRowSeekBar bar, int newValue)
        {
                // For rudder differential the incoming value is converted with
                // MathUtils.PositionToPercent before display. Otherwise it is shown unchanged.
                bar.FirstValue = _isRudderDifferential ? MathUtils.PositionToPercent(newValue) : newValue;
        }

        /// <summary>
        /// Updates one slider from outside. Any which above 9 is ignored, and the uint type rules
        /// out negative indices. It neither sets IsUIUpdating nor refreshes _appliedValues.
        /// </summary>
        public void UpdateRate(uint which, int newValue)
        {
            switch (which)
            {
                case 0:
                    SetRateValue(_position0SeekBar, newValue);
                    break;
                case 1:
                    SetRateValue(_position1SeekBar, newValue);
                    break;
                case 2:
                    SetRateValue(_position2SeekBar, newValue);
                    break;
                case 3:
                    SetRateValue(_position3SeekBar, newValue);
                    break;
                case 4:
                    SetRateValue(_position4SeekBar, newValue);
                    break;
                case 5:
                    SetRateValue(_position5SeekBar, newValue);
                    break;
                case 6:
                    SetRateValue(_position6SeekBar, newValue);
                    break;
                case 7:
                    SetRateValue(_position7SeekBar, newValue);
                    break;
                case 8:
                    SetRateValue(_position8SeekBar, newValue);
                    break;
                case 9:
                    SetRateValue(_position9SeekBar, newValue);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Refreshes three things for the current switch: which row is highlighted, which rows are
        /// shown and what each row is labelled.
        /// </summary>
        private void UpdateVisiblePosFields()
        {
            DEVID selectedSwitchDevId = _switchSelector.SelectedSwitch;
            int[] resourceIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(selectedSwitchDevId);

            // Highlight the label only for the selected switch position row
            int pos = _switchSelector.Position;
            // Exactly one row is highlighted when Position is between 0 and 9; any other Position
            // highlights none.
            _position0SeekBar.HighlightLabel = (pos == 0);
            _position1SeekBar.HighlightLabel = (pos == 1);
            _position2SeekBar.HighlightLabel = (pos == 2);
            _position3SeekBar.HighlightLabel = (pos == 3);
            _position4SeekBar.HighlightLabel = (pos == 4);
            _position5SeekBar.HighlightLabel = (pos == 5);
            _position6SeekBar.HighlightLabel = (pos == 6);
            _position7SeekBar.HighlightLabel = (pos == 7);
            _position8SeekBar.HighlightLabel = (pos == 8);
            _position9SeekBar.HighlightLabel = (pos == 9);

            // Hide the rows that don't apply to the selected switch type.
            _row0.Visibility = resourceIds.Contains(Resource.Id.SwitchValue0) ? ViewStates.Visible : ViewStates.Gone;
            _row1.Visibility = resourceIds.Contains(Resource.Id.SwitchValue1) ? ViewStates.Visible : ViewStates.Gone;
            _row2.Visibility = resourceIds.Contains(Resource.Id.SwitchValue2) ? ViewStates.Visible : ViewStates.Gone;
            _row3.Visibility = resourceIds.Contains(Resource.Id.SwitchValue3) ? ViewStates.Visible : ViewStates.Gone;
            _row4.Visibility = resourceIds.Contains(Resource.Id.SwitchValue4) ? ViewStates.Visible : ViewStates.Gone;
            _row5.Visibility = resourceIds.Contains(Resource.Id.SwitchValue5) ? ViewStates.Visible : ViewStates.Gone;
            _row6.Visibility = resourceIds.Contains(Resource.Id.SwitchValue6) ? ViewStates.Visible : ViewStates.Gone;
            _row7.Visibility = resourceIds.Contains(Resource.Id.SwitchValue7) ? ViewStates.Visible : ViewStates.Gone;
            _row8.Visibility = resourceIds.Contains(Resource.Id.SwitchValue8) ? ViewStates.Visible : ViewStates.Gone;
            _row9.Visibility = resourceIds.Contains(Resource.Id.SwitchValue9) ? ViewStates.Visible : ViewStates.Gone;

            #region Set Labels

            //If flight mode switch use flight mode names instead.
            if (selectedSwitchDevId == DEVID.DEVID_SWITCH_FLGT)
            {
                // Keys are the flightStates values in order FLT1 to FLT10, mapped onto positions 0
                // to 9. A missing key leaves that slider's previous label in place, for example
                // the generic label set earlier for a different switch.
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT1))
                {
                    _position0SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT1];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT2))
                {
                    _position1SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT2];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT3))
                {
                    _position2SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT3];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT4))
                {
                    _position3SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT4];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT5))
                {
                    _position4SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT5];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT6))
                {
                    _position5SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT6];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT7))
                {
                    _position6SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT7];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT8))
                {
                    _position7SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT8];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT9))
                {
                    _position8SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT9];
                }
                if (selectedModel.FlightModeDisplayName.ContainsKey((int)flightStates.FLT10))
                {
                    _position9SeekBar.LabelName = selectedModel.FlightModeDisplayName[(int)flightStates.FLT10];
                }
            }
            else
            {
                // For any switch other than the flight mode switch, each position gets a fixed
                // string resource as its label.
                _position0SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_15503_22449);
                _position1SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_15507_11191);
                _position2SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_15531_31269);
                _position3SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_24571_46491);
                _position4SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_24573_46506);
                _position5SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_26930_56234);
                _position6SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_26933_56264);
                _position7SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_26936_56294);
                _position8SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_26939_56324);
                _position9SeekBar.LabelName = this.Resources.GetString(Resource.String.AirWare_26942_56354);
            }

            #endregion
        }


        /// <summary>
        /// Ignored during ApplyViewModel, so the programmatic SetSelectedSwitch there does not
        /// re-raise. Otherwise the rows are refreshed before listeners are told the new switch.
        /// </summary>
        private void OnSwitchSelectedSwitchChanged(object sender, System.EventArgs e)
        {
            if (!IsUIUpdating)
            {
                UpdateVisiblePosFields();
                SelectedSwitchChanged?.Invoke(this, _switchSelector.SelectedSwitch);
            }
        }
    }
}
