/*
 * Edits the throttle-cut record held in Globals.CPCache. OnCreate loads the record, corrects the
 * switch and the ramp/stick-reset combination, wires the control events, then hides the controls
 * that heli models don't use. Most control events write the changed field back through
 * WriteThrottleCut and then redraw through UpdateUi. While UpdateUi pushes stored values into the
 * controls it sets _updateInProgress, and the switch, stick-reset and delay handlers skip writing
 * while that flag is set. FindControls must run before InitializeSettingsFromCp, because the
 * latter reads the switch selector and the delay dictionary.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;
using System.Reactive.Linq;
using System.Linq;
using AirWare.UI.BaseClass;
using Shared;
using Android.Widget;
using Shared.DataStructures;
using Shared.ViewModelConversionHelpers;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class ThrottleCutActivity : AirWareActivity
    {
        private LinearLayout _inhibitHideLayout;
        private LinearLayout _delayHideLayout;
        private LinearLayout _stickRstHideLayout;
        private SwitchSelectorControl _switchSelector;
        private SingleSettingRowSeekBar _positionSeekBar;
        private SingleSettingRowSeekBar _delaySeekBar;
        private HeaderBarControl _header;
        private LinearLayout _stickRstLayout;
        private Switch _stickRstSwitch;
        private TextView _stickRstOnOffText;

        /// <summary>
        /// Set only while UpdateUi is assigning control values, so that change events raised by
        /// those assignments are not written back as user edits.
        /// </summary>
        private bool _updateInProgress;
        public ModelType AircraftType;

        public IThrottleCut ThrottleCut { get; set; }
        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash, the method returns before SetContentView and every control field
            // stays null. OnDestroy uses null-conditional calls so it still works in that case.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.ThrottleCutActivity);

            // Read before FindControls, because FindControls calls IsSail to choose the header
            // title.
            AircraftType = Globals.CPCache.AircraftType;
            
            FindControls();

            // Runs before RegisterEventHandlers, so the initial SetSelectedSwitch and UpdateUi
            // assignments reach none of this class's handlers.
            InitializeSettingsFromCp();

            RegisterEventHandlers();

            //Remove delay and stick rst elements if Heli
            RemoveElementsForHeli();

            UpdateSwitchSelectorText();
        }

        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Subscription to the delay slider's continuous value stream; it is disposed in OnDestroy.
        /// </summary>
        private IDisposable delayDisposable;

        private void RemoveElementsForHeli()
        {
            if (IsHeli())
            {
                _delaySeekBar.Visibility = Android.Views.ViewStates.Gone;
                _stickRstLayout.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        private void UpdateSwitchSelectorText()
        {
            // Labels change only when T18 is the selected switch on a heli or sail model; any
            // other case keeps the selector's current text.
            if (IsHeli() && _switchSelector.SelectedSwitch == DEVID.T18)
            {
                _switchSelector.UpdateLableTextForHeli();
            }
            if (IsSail() && _switchSelector.SelectedSwitch == DEVID.T18)
            {
                _switchSelector.UpdateLableTextForSail();
            }
        }

        /// <summary>
        /// Any RampSpeed of 32767 or more counts as ramp off. For example, 32767 gives false and
        /// 500 gives true.
        /// </summary>
        protected bool RampEnabled => ThrottleCut.RampSpeed < 32767;

        /// <summary>
        /// Only the exact value 1 counts as on; 0, 2 or any other value reads as off.
        /// </summary>
        protected bool StickRstEnabled => ThrottleCut.ForceStickRst == 1;

        private void InitializeSettingsFromCp()
        {
            var updated = false;

            ThrottleCut = Globals.CPCache.GetThrCut();

            // SetSelectedSwitch returns the id the selector actually accepted. When that differs
            // from the stored id, the record takes the accepted id and is marked for writing.
            var isLegalSwitch = _switchSelector.SetSelectedSwitch(ThrottleCut.CutSwitchId);
            if (isLegalSwitch != ThrottleCut.CutSwitchId)
            {
                ThrottleCut.CutSwitchId = isLegalSwitch;
                updated = true;
            }

            //If the ramp is enabled and Stick RST is on, then turn stick RST off
            if (RampEnabled && StickRstEnabled)
            {
                // Keeps ramp and stick reset exclusive, with the ramp winning. UpdateUi then hides
                // the stick-reset box while the ramp is on.
                ThrottleCut.ForceStickRst = 0;
                updated = true;
            }

            // The record is written at most once here, and only after a correction, so opening the
            // screen does not rewrite unchanged data.
            if (updated)
                WriteThrottleCut();


            UpdateUi();
        }

        private void WriteThrottleCut() => Globals.CPCache.SetThrCut(ThrottleCut);

        private void FindControls()
        {
            _header = FindViewById<HeaderBarControl>(Resource.Id.headerControl);
            // The motor-cut title is used only for sail models whose SubTypeC holds a device other
            // than NoDevice.
            if (IsSail() && IsSailMotorActive())
            {
                _header.Title = Resources.GetString(Resource.String.Motor_Cut);
            }

            _inhibitHideLayout = FindViewById<LinearLayout>(Resource.Id.InhibitHideBox);
            _delayHideLayout = FindViewById<LinearLayout>(Resource.Id.DelayHideBox);
            _stickRstHideLayout = FindViewById<LinearLayout>(Resource.Id.StickRstHideBox);

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
            _positionSeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.PositionSetting);
            _delaySeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.DelaySetting);
            // The slider value is an index into this dictionary. HandleDelayValueChanged turns the
            // index into text, and UpdateUi maps text back to an index.
            _delaySeekBar.ValueDictionary = TimeIds.GetValueDictionary(TimeIds.DelaysDictionary);
            // The range covers every key. For example, 10 entries give 0 to 9.
            _delaySeekBar.SetFirstRange(0, _delaySeekBar.ValueDictionary.Count - 1);
            _stickRstLayout = FindViewById<LinearLayout>(Resource.Id.StickRstLinearLayout);
            _stickRstSwitch = FindViewById<Switch>(Resource.Id.StickRstSwitch);
            _stickRstOnOffText = FindViewById<TextView>(Resource.Id.StickRstOnOffText);

            // Cached for UpdateUi's stick-reset on/off label.
            _offText = Resources.GetString(Resource.String.AirWare_9911_12290);
            _onText = Resources.GetString(Resource.String.AirWare_9912_12291);
        }

        private bool IsSail()
        {
            return AircraftType == ModelType.Sail;
        }

        private bool IsHeli()
        {
            return AircraftType == ModelType.Heli;
        }

        private bool IsSailMotorActive()
        {
            return Globals.CPCache.SubTypeC != (byte)DEVID.NoDevice;
        }

        private void RegisterEventHandlers()
        {
            _positionSeekBar.OkClicked += (sender, args) =>
            {
                // The stored Percent is PercentToPosition(slider percent) plus 2047 plus
                // TrimLimit[1]. UpdateUi subtracts the same sum before PositionToPercent, so both
                // places must use the same offset.
                var throttleCut = ( 2047 + TrimSetupConstants.TrimLimit[1]);
                ThrottleCut.Percent = MathUtils.PercentToPosition(_positionSeekBar.FirstValue) + throttleCut;
                WriteThrottleCut();
            };

            // Reset only moves the slider to -100; nothing is stored until OK is pressed.
            _positionSeekBar.ResetClicked += (sender, args) => _positionSeekBar.FirstValue = -100;

            _delaySeekBar.OkClicked += (sender, args) => HandleDelayValueChanged();

            _delaySeekBar.ResetClicked += (sender, args) => _delaySeekBar.FirstValue = 0;

            // Besides OK, every value from the continuous stream runs the same handler, so the
            // delay is written as it changes.
            delayDisposable = _delaySeekBar.FirstValueContinuousObservable.Subscribe(_ => HandleDelayValueChanged());

            _switchSelector.ActivePositionsChanged += (sender, args) =>
            {
                // Stored as bit flags. UpdateUi reads them back through a ushort cast, so only the
                // low 16 bits survive the round trip.
                ThrottleCut.ActivePositions = (uint)ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelector.ActivePositions);
                WriteThrottleCut();
            };

            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                if (_updateInProgress)
                    return;

                ThrottleCut.CutSwitchId = _switchSelector.SelectedSwitch;
                WriteThrottleCut();
                // Choosing NoDevice makes UpdateUi hide the inhibit box and leave the other
                // controls untouched.
                UpdateUi();
                UpdateSwitchSelectorText();
            };

            _stickRstSwitch.CheckedChange += (sender, args) =>
            {
                // Only user toggles are written. The UpdateUi call below returns at once while an
                // update is already running.
                if (!_updateInProgress)
                {
                    ThrottleCut.ForceStickRst = _stickRstSwitch.Checked ? 1u : 0u;
                    WriteThrottleCut();
                }
                UpdateUi();
            };
        }

        private string _onText;
        private string _offText;

        private void HandleDelayValueChanged()
        {
            if (_updateInProgress)
                return;

            // Slider index → dictionary text → stored ramp value.
            ThrottleCut.RampSpeed = TimeIds.ConvertDelayTextToValue(_delaySeekBar.ValueDictionary[_delaySeekBar.FirstValue]);
            WriteThrottleCut();
            UpdateUi();
        }

        private void UpdateUi()
        {
            if (_updateInProgress)
                return;

            // With no cut switch, only the inhibit box is hidden. The method returns before any
            // control is set, so hidden controls keep their older values.
            var active = ThrottleCut.CutSwitchId != DEVID.NoDevice;

            _inhibitHideLayout.Visibility = active ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            if (!active)
                return;

            // Set after both early returns, so a call that draws nothing never leaves the flag on.
            _updateInProgress = true;

            _switchSelector.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)ThrottleCut.ActivePositions);

            var throttleCut = (2047 + TrimSetupConstants.TrimLimit[1]);
            _positionSeekBar.FirstValue = MathUtils.PositionToPercent(ThrottleCut.Percent - throttleCut);
            var speedText = TimeIds.ConvertDelayValueToText((ushort)ThrottleCut.RampSpeed);
            // Finds the key whose text matches the stored speed. If no entry matches,
            // FirstOrDefault yields 0 and the slider shows the first entry.
            _delaySeekBar.FirstValue = _delaySeekBar.ValueDictionary.Keys.FirstOrDefault(k => _delaySeekBar.ValueDictionary[k] == speedText);

            _stickRstSwitch.Checked = ThrottleCut.ForceStickRst == 1;
            _stickRstOnOffText.Text = _stickRstSwitch.Checked ? _onText : _offText;

            // Each mode hides the other's box, so the user cannot switch on stick reset while the
            // ramp is on, or the reverse.
            _delayHideLayout.Visibility = StickRstEnabled ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            _stickRstHideLayout.Visibility = RampEnabled ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;

            _updateInProgress = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional calls because OnCreate may have returned before these were created.
            _switchSelector?.UnsubscribeSwitchEvent();
            delayDisposable?.Dispose();
        }
    }
}
