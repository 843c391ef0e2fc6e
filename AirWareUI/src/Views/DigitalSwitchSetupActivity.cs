/*
 * Drives an Android screen for setting the value a chosen switch sends at each of its positions,
 * with one slider per position. OnCreate loads the layout, looks up the views and wires the
 * handlers. It then shows the rows for the selected switch and loads their stored values. When the
 * selected switch is DEVID.AirWare_Mixer_Rack_4, the ten sliders map to the flight mode's
 * Analog[0..9]. For any other switch only sliders 0 to 2 map to the digital input's Pos0 to Pos2.
 * Values are read from and written back to Globals.CPCache, converting between slider percent and
 * stored position through MathUtils.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface;
using IXInterface.Model;
using Newtonsoft.Json;
using Shared;
using IXInterface.Constants;
using Shared.Events;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported, so only this app can start it, and fixed to landscape.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class DigitalSwitchSetupActivity : AirWareActivity
    {
        /// <summary>
        /// Interval handed to each slider's GetFirstThrottledObservable, so HandleSeekbarChange
        /// reacts to throttled slider changes rather than being subscribed to raw value events.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        private const int DefaultDigitalValue = 0;

        private SwitchSelectorControl _switchSelector;
        /// <summary>
        /// Sliders indexed 0 to 9 by switch position; index N reads and writes Analog[N] for
        /// Rack_4, and PosN only for N of 0 to 2 on other switches.
        /// </summary>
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
        /// Row containers for the sliders; UpdateVisiblePosFields shows or collapses each one
        /// according to the selected switch.
        /// </summary>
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
        /// Tab labels that navigate to the status and assignment screens.
        /// </summary>
        private TextView _statusTab;
        private TextView _assignTab;
        /// <summary>
        /// Set while HandleSeekbarChange or HandleSwitchChanged runs; each returns at once if it
        /// finds the flag already set, so neither can start inside the other.
        /// </summary>
        private bool _isInUiUpdate;

        public static readonly int NumPositionsSupported= 5;

        /// <summary>
        /// Read once in OnCreate and used only for the Rack_4 flight mode display names.
        /// </summary>
        private ModelLib.GenericModel.Model selectedModel;
        /// <summary>
        /// Button event subscription, disposed in OnDestroy.
        /// </summary>
        IDisposable buttonEventSubscription;
        /// <summary>
        /// One subscription per slider's throttled observable, each disposed in OnDestroy.
        /// </summary>
        IDisposable SeekBar0Observable;
        IDisposable SeekBar1Observable;
        IDisposable SeekBar2Observable;
        IDisposable SeekBar3Observable;
        IDisposable SeekBar4Observable;
        IDisposable SeekBar5Observable;
        IDisposable SeekBar6Observable;
        IDisposable SeekBar7Observable;
        IDisposable SeekBar8Observable;
        IDisposable SeekBar9Observable;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, the activity stays empty with no views or handlers.
            // That is why OnDestroy uses null-conditional calls.
            if (Globals.IsSplashStarted != true) return;
            SetContentView(Resource.Layout.DigitalSwitchSetupActivity);
            selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // Views must be found before RegisterEventHandlers attaches to them. Rows and labels
            // are then set before HandleSwitchChanged loads values into the sliders.
            FindControls();
            RegisterEventHandlers();

            UpdateVisiblePosFields();
            HandleSwitchChanged();
        }

        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchAirWareSpinner);
            _position0SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position0Setting);
            _position1SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position1Setting);
            _position2SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position2Setting);
            _position3SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position3Setting);
            _position4SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position4Setting);
            _position5SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position5Setting);
            _position6SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position6Setting);
            _position7SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position7Setting);
            _position8SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position8Setting);
            _position9SeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position9Setting);

            _row0 = FindViewById<LinearLayout>(Resource.Id.Row0);
            _row1 = FindViewById<LinearLayout>(Resource.Id.Row1);
            _row2 = FindViewById<LinearLayout>(Resource.Id.Row2);
            _row3 = FindViewById<LinearLayout>(Resource.Id.Row3);
            _row4 = FindViewById<LinearLayout>(Resource.Id.Row4);
            _row5 = FindViewById<LinearLayout>(Resource.Id.Row5);
            _row6 = FindViewById<LinearLayout>(Resource.Id.Row6);
            _row7 = FindViewById<LinearLayout>(Resource.Id.Row7);
            _row8 = FindViewById<LinearLayout>(Resource.Id.Row8);
            _row9 = FindViewById<LinearLayout>(Resource.Id.Row9);

            _statusTab = FindViewById<TextView>(Resource.Id.SwitchStatusText);
            _assignTab = FindViewById<TextView>(Resource.Id.SwitchAssignmentText);

            // Replaces the display name of the Rack_0 entry in the selector with a string
            // resource.
            _switchSelector.ChangeName(DEVID.AirWare_Mixer_Rack_0, Resources.GetString(Resource.String.AirWare_32006_96179));
        }

        private void RegisterEventHandlers()
        {
            // On a new selection, rows, highlight and labels are updated first, then the sliders
            // are loaded from the cache for the new switch.
            Observable
                .FromEventPattern(
                    handler => _switchSelector.SelectedSwitchChanged += handler,
                    handler => _switchSelector.SelectedSwitchChanged -= handler)
                    .Subscribe(_ =>
                    {
                        UpdateVisiblePosFields();
                        HandleSwitchChanged();
                    });

            // Update the visible positions when the selected switch is moved
            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            // Tabs click events
            _statusTab.Click += (sender, args) =>
            {
                // Each tab starts the other screen and finishes this one, so OnDestroy runs and
                // releases the subscriptions.
                StartActivity(typeof(DigitalSwitchStatusActivity));
                Finish();
            };

            _assignTab.Click += (sender, args) =>
            {
                StartActivity(typeof(DigitalSwitchAssignActivity));
                Finish();
            };

            // Reset button events
            _position0SeekBar.ResetClicked += (sender, args) =>
            {
                // Reset values depend on the selected switch. For Rack_4, resets across sliders 0
                // to 9 give -100, -50, 0, 50, 100 twice. Slider 0 otherwise resets to 100.
                if (_switchSelector.SelectedSwitch == DEVID.AirWare_Mixer_Rack_4)
                {
                    _position0SeekBar.FirstValue = -100;
                }
                else
                {
                    _position0SeekBar.FirstValue = 100;
                }
            };

            _position1SeekBar.ResetClicked += (sender, args) =>
            {
                // Slider 1 resets to -50 for Rack_4, to -100 for Rack_1, Rack_2 and Rack_3, and to
                // 0 for every other switch.
                var os = _switchSelector.SelectedSwitch;
                if (os == DEVID.AirWare_Mixer_Rack_4)
                {
                    _position1SeekBar.FirstValue = -50;
                }
                else if (os == DEVID.AirWare_Mixer_Rack_1 || os == DEVID.AirWare_Mixer_Rack_2 || os == DEVID.AirWare_Mixer_Rack_3)
                {
                    _position1SeekBar.FirstValue = -100;
                }
                else
                {
                    _position1SeekBar.FirstValue = 0;
                }
            };

            _position2SeekBar.ResetClicked += (sender, args) =>
            {
                // Slider 2 resets to 0 for Rack_4 and to -100 otherwise.
                if (_switchSelector.SelectedSwitch == DEVID.AirWare_Mixer_Rack_4)
                {
                    _position2SeekBar.FirstValue = 0;
                }
                else
                {
                    _position2SeekBar.FirstValue = -100;
                }
            };

            _position3SeekBar.ResetClicked += (sender, args) =>
            {
                // Sliders 3 to 9 reset to fixed values whatever switch is selected.
                _position3SeekBar.FirstValue = 50;
            };

            _position4SeekBar.ResetClicked += (sender, args) =>
            {
                _position4SeekBar.FirstValue = 100;
            };

            _position5SeekBar.ResetClicked += (sender, args) =>
            {
                _position5SeekBar.FirstValue = -100;
            };

            _position6SeekBar.ResetClicked += (sender, args) =>
            {
                _position6SeekBar.FirstValue = -50;
            };

            _position7SeekBar.ResetClicked += (sender, args) =>
            {
                _position7SeekBar.FirstValue = 0;
            };

            _position8SeekBar.ResetClicked += (sender, args) =>
            {
                _position8SeekBar.FirstValue = 50;
            };

            _position9SeekBar.ResetClicked += (sender, args) =>
            {
                _position9SeekBar.FirstValue = 100;
            };

            // on seekbar move events
            SeekBar0Observable = _position0SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            // Every slider triggers the same handler, which rereads and writes all sliders'
            // values, not only the one that moved.
            SeekBar1Observable = _position1SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar2Observable = _position2SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar3Observable = _position3SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar4Observable = _position4SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar5Observable = _position5SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar6Observable = _position6SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar7Observable = _position7SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar8Observable = _position8SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());

            SeekBar9Observable = _position9SeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => HandleSeekbarChange());
        }
        /// <summary>
        /// Only events for the currently selected switch matter. They refresh row visibility,
        /// highlight and labels but not slider values. The view work goes through RunOnUiThread
        /// because Android views may only be touched on the UI thread.
        /// </summary>
        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            if (buttonClick.Button == _switchSelector.SelectedSwitch)
                RunOnUiThread(() => UpdateVisiblePosFields());
        }

        /// <summary>
        /// Looks up the digital input record for a switch in the cache; HandleSeekbarChange and
        /// HandleSwitchChanged skip their work when this returns null.
        /// </summary>
        private IInputData GetViewModelForSwitch(DEVID switchId)
        {
            return Globals.CPCache.GetDigital(switchId);
        }

        /// <summary>
        /// Looks up the flight mode record whose Analog array backs the ten Rack_4 sliders.
        /// </summary>
        private IFlightMode GetViewModelForFModeAnalog()
        {
            return Globals.CPCache.GetFlightMode();
        }

        /// <summary>
        /// Pushes slider values into the cache. Percentages pass through
        /// MathUtils.PercentToPosition and are cast to short before storing.
        /// </summary>
        private void HandleSeekbarChange()
        {
            if (_isInUiUpdate)
                return;

            _isInUiUpdate = true;

            // Snapshot of all ten sliders in index order; ints[N] pairs with slider N.
            var ints = new[]
            {
                _position0SeekBar.FirstValue, _position1SeekBar.FirstValue, _position2SeekBar.FirstValue,
                _position3SeekBar.FirstValue,_position4SeekBar.FirstValue,_position5SeekBar.FirstValue,
                _position6SeekBar.FirstValue,_position7SeekBar.FirstValue,_position8SeekBar.FirstValue, _position9SeekBar.FirstValue
            };
            var os = _switchSelector.SelectedSwitch;
            // Rack_4 writes all ten entries into the flight mode record; other switches write only
            // the first three into the digital record.
            if (os == DEVID.AirWare_Mixer_Rack_4)
            {
                var iFMode = GetViewModelForFModeAnalog();
                if (iFMode != null)
                {
                    iFMode.Analog[0] = (short)MathUtils.PercentToPosition(ints[0]);
                    iFMode.Analog[1] = (short)MathUtils.PercentToPosition(ints[1]);
                    iFMode.Analog[2] = (short)MathUtils.PercentToPosition(ints[2]);
                    iFMode.Analog[3] = (short)MathUtils.PercentToPosition(ints[3]);
                    iFMode.Analog[4] = (short)MathUtils.PercentToPosition(ints[4]);
                    iFMode.Analog[5] = (short)MathUtils.PercentToPosition(ints[5]);
                    iFMode.Analog[6] = (short)MathUtils.PercentToPosition(ints[6]);
                    iFMode.Analog[7] = (short)MathUtils.PercentToPosition(ints[7]);
                    iFMode.Analog[8] = (short)MathUtils.PercentToPosition(ints[8]);
                    iFMode.Analog[9] = (short)MathUtils.PercentToPosition(ints[9]);
                    // The changed record is handed back to the cache with SetFlightMode. If the
                    // lookup returned null, nothing is written.
                    Globals.CPCache.SetFlightMode(iFMode);
                }
            }
            else
            {
                var viewModel = GetViewModelForSwitch(os);
                if (viewModel != null)
                {
                    viewModel.Pos0 = (short)MathUtils.PercentToPosition(ints[0]);
                    viewModel.Pos1 = (short)MathUtils.PercentToPosition(ints[1]);
                    viewModel.Pos2 = (short)MathUtils.PercentToPosition(ints[2]);
                    // SetDigital is keyed by the switch id, so the values land on the switch
                    // selected at this moment.
                    Globals.CPCache.SetDigital(viewModel, os);
                }
            }
            _isInUiUpdate = false;
        }

        /// <summary>
        /// Loads stored positions into the sliders for the selected switch using
        /// MathUtils.PositionToPercent; the inverse of HandleSeekbarChange.
        /// </summary>
        private void HandleSwitchChanged()
        {
            if (_isInUiUpdate)
                return;

            _isInUiUpdate = true;

            var os = _switchSelector.SelectedSwitch;
            if (os == DEVID.AirWare_Mixer_Rack_4)
            {
                var iFModel = GetViewModelForFModeAnalog();
                if (iFModel != null)
                {
                    _position0SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[0]);
                    _position1SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[1]);
                    _position2SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[2]);
                    _position3SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[3]);
                    _position4SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[4]);
                    _position5SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[5]);
                    _position6SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[6]);
                    _position7SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[7]);
                    _position8SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[8]);
                    _position9SeekBar.FirstValue = MathUtils.PositionToPercent(iFModel.Analog[9]);
                }
            }
            else
            {
                // For switches other than Rack_4, sliders 3 to 9 keep whatever values they had;
                // only sliders 0 to 2 are reloaded.
                var viewModel = GetViewModelForSwitch(os);
                if (viewModel != null)
                {
                    _position0SeekBar.FirstValue = MathUtils.PositionToPercent(viewModel.Pos0);
                    _position1SeekBar.FirstValue = MathUtils.PositionToPercent(viewModel.Pos1);
                    _position2SeekBar.FirstValue = MathUtils.PositionToPercent(viewModel.Pos2);
                }
            }
            _isInUiUpdate = false;
        }

        /// <summary>
        /// Refreshes which rows are visible, which slider label is highlighted and the label texts,
        /// for the selected switch.
        /// </summary>
        private void UpdateVisiblePosFields()
        {
            var os = _switchSelector.SelectedSwitch;

            // Show the rows of the switch and highlight the current position
            var visibleRows = Util.SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(os);
            // The selector's current position picks the one highlighted label; for example,
            // Position 2 highlights slider 2 only. A position outside 0 to 9 highlights none.
            var curPosition = _switchSelector.Position;
            _position0SeekBar.HighlightLabel = curPosition == 0;
            _position1SeekBar.HighlightLabel = curPosition == 1;
            _position2SeekBar.HighlightLabel = curPosition == 2;
            _position3SeekBar.HighlightLabel = curPosition == 3;
            _position4SeekBar.HighlightLabel = curPosition == 4;
            _position5SeekBar.HighlightLabel = curPosition == 5;
            _position6SeekBar.HighlightLabel = curPosition == 6;
            _position7SeekBar.HighlightLabel = curPosition == 7;
            _position8SeekBar.HighlightLabel = curPosition == 8;
            _position9SeekBar.HighlightLabel = curPosition == 9;
            // A row is shown when the resource id list for the switch contains its SwitchValue id,
            // and removed from layout (Gone) otherwise.
            _row0.Visibility = visibleRows.Contains(Resource.Id.SwitchValue0) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row1.Visibility = visibleRows.Contains(Resource.Id.SwitchValue1) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row2.Visibility = visibleRows.Contains(Resource.Id.SwitchValue2) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row3.Visibility = visibleRows.Contains(Resource.Id.SwitchValue3) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row4.Visibility = visibleRows.Contains(Resource.Id.SwitchValue4) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row5.Visibility = visibleRows.Contains(Resource.Id.SwitchValue5) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row6.Visibility = visibleRows.Contains(Resource.Id.SwitchValue6) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row7.Visibility = visibleRows.Contains(Resource.Id.SwitchValue7) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row8.Visibility = visibleRows.Contains(Resource.Id.SwitchValue8) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _row9.Visibility = visibleRows.Contains(Resource.Id.SwitchValue9) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            // Set the name
            if (os == DEVID.AirWare_Mixer_Rack_4)
            {
                // Flight mode names come from the model's dictionary keyed by slider index. A
                // missing key leaves that slider's previous label in place, which may be a label
                // set for another switch.
                if (selectedModel.FlightModeDisplayName.ContainsKey(0))
                    _position0SeekBar.LabelName = selectedModel.FlightModeDisplayName[0];
                if (selectedModel.FlightModeDisplayName.ContainsKey(1))
                    _position1SeekBar.LabelName = selectedModel.FlightModeDisplayName[1];
                if (selectedModel.FlightModeDisplayName.ContainsKey(2))
                    _position2SeekBar.LabelName = selectedModel.FlightModeDisplayName[2];
                if (selectedModel.FlightModeDisplayName.ContainsKey(3))
                    _position3SeekBar.LabelName = selectedModel.FlightModeDisplayName[3];
                if (selectedModel.FlightModeDisplayName.ContainsKey(4))
                    _position4SeekBar.LabelName = selectedModel.FlightModeDisplayName[4];
                if (selectedModel.FlightModeDisplayName.ContainsKey(5))
                    _position5SeekBar.LabelName = selectedModel.FlightModeDisplayName[5];
                if (selectedModel.FlightModeDisplayName.ContainsKey(6))
                    _position6SeekBar.LabelName = selectedModel.FlightModeDisplayName[6];
                if (selectedModel.FlightModeDisplayName.ContainsKey(7))
                    _position7SeekBar.LabelName = selectedModel.FlightModeDisplayName[7];
                if (selectedModel.FlightModeDisplayName.ContainsKey(8))
                    _position8SeekBar.LabelName = selectedModel.FlightModeDisplayName[8];
                if (selectedModel.FlightModeDisplayName.ContainsKey(9))
                    _position9SeekBar.LabelName = selectedModel.FlightModeDisplayName[9];
            }
            else
            {
                // Every other switch uses fixed string resources for all ten labels.
                _position0SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_15503_22449);
                _position1SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_15507_11191);
                _position2SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_15531_31269);
                _position3SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_24571_46491);
                _position4SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_24573_46506);
                _position5SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_26930_56234);
                _position6SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_26933_56264);
                _position7SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_26936_56294);
                _position8SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_26939_56324);
                _position9SeekBar.LabelName = Resources.GetString(Resource.String.AirWare_26942_56354);
            }
        }

        /// <summary>
        /// Delegates to Util.ChannelNameUtils for the channels returned for the current wing and
        /// tail type.
        /// </summary>
        public VSourceId[] GetCpControlledChannels()
        {
            return Util.ChannelNameUtils.GetCpControlledChannelsForWingAndTailType();
        }

        /// <summary>
        /// Releases the button subscription, the selector's switch event and the ten slider
        /// subscriptions. The null-conditional calls cover the case where OnCreate returned early.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            buttonEventSubscription?.Dispose();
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
    }
}
