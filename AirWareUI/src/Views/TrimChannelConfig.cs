/*
 * An Android screen for four trim channels (altitude, roll, pitch and yaw), each with an on/off
 * switch and a spinner that picks which trim source drives it. On create it finds the views, fills
 * the spinners and reads the current flight mode. It also subscribes to flight mode changes and
 * loads the stored trim-active bit mask and per-servo trim ids from the cached channel processor,
 * then attaches the handlers. Switch changes write a bit mask into the channel set of the current
 * flight mode, and spinner picks write a trim id into servo 0 to 3. The _internalUpdate flag stops
 * writes while the code itself sets controls, and the previous-value fields remember the last real
 * choice so that turning a switch back on restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using Shared;
using Shared.Events;
using static AirWare.UI.Util.Utils;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Exported = false keeps other apps from starting this activity through an intent.
    /// </summary>
    [Activity(
       Exported = false,
       ScreenOrientation = ScreenOrientation.Unspecified,
       Label = "TrimChannelConfig"
       )]
    public class TrimChannelConfig : AirWareActivity
    {
        /// <summary>
        /// Each switch is paired with the spinner below it: the switch sets the channel's bit in
        /// the trim-active mask, and the spinner sets the trim id of the matching servo.
        /// </summary>
        private Switch _altitudeSwitch;
        private AirWareSpinner _altitudeAirWareSpinner;
        private Switch _rollSwitch;
        private AirWareSpinner _rollAirWareSpinner;
        private Switch _pitchSwitch;
        private AirWareSpinner _pitchAirWareSpinner;
        private Switch _yawSwitch;
        private AirWareSpinner _yawAirWareSpinner;

        /// <summary>
        /// The last non-Inhibit trim id picked for each channel, where -1 means none yet. Turning a
        /// switch on restores this value, or uses the channel's default (150 to 153) when it is -1.
        /// </summary>
        private int _altitidePrevValue = -1;
        private int _rollPrevValue = -1;
        private int _pitchPrevValue = -1;
        private int _yawPrevValue = -1;

        /// <summary>
        /// Spinner label to trim id, with 0 meaning Inhibit. SetSpinner and WriteServoTrimId accept
        /// only ids found in these values, so ids 160 and 161 count as valid only when
        /// SetUpControls adds them.
        /// </summary>
        private readonly Dictionary<string, int> _trimOptions = new()
        {
            {"Inhibit", 0 },
            {"Altitude Trim", 150 },
            {"Roll Trim", 151 },
            {"Pitch Trim", 152 },
            {"Yaw Trim", 153 },
            {"Left TrimD", 154 },
            {"Right TrimD", 155 },
        };

        private TextView _flightModeText;
        private ModelLib.GenericModel.Model _selectedModel;
        private IDisposable _subscription;
        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        private IXInterface.Model.IChanProc _multiCP;
        /// <summary>
        /// Index of the channel set that trim-active writes go to. It is set from the device
        /// position at start and updated by flight mode events.
        /// </summary>
        private int _flightMode;
        /// <summary>
        /// True while the code sets controls from stored data, so the handlers skip writing those
        /// values back.
        /// </summary>
        private bool _internalUpdate;

        /// <summary>
        /// Bit positions in the trim-active mask. For example, altitude and yaw on sets bits 0 and
        /// 3, which gives 0b1001 = 9.
        /// </summary>
        const int CH_ALT = 0;
        const int CH_ROL = 1;
        const int CH_PIT = 2;
        const int CH_YAW = 3;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns right after base.OnCreate with no layout, controls or subscription.
            // OnDestroy's null-conditional dispose copes with the missing subscription.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.TrimSetUpConfig);
            FindControls();
            SetUpControls();
            // UpdateSelectedModelText sets _selectedModel and _flightMode, which the subscription
            // callback and InitializeViewModel rely on. _multiCP must be assigned before
            // InitializeViewModel reads from it.
            UpdateSelectedModelText();
            InitializeSubscriptions();
            _multiCP = Globals.CPCache;
            InitializeViewModel();
            // Handlers are attached last, so the values set while loading cause no writes and no
            // previous-value updates.
            RegisterHandler();
        }

        private void FindControls()
        {
            _altitudeSwitch = FindViewById<Switch>(Resource.Id.altiSwitch);
            _altitudeAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.altitudeAirWareSpinner2);
            _rollSwitch = FindViewById<Switch>(Resource.Id.rollSwitch);
            _rollAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.rollAirWareSpinner2);
            _pitchSwitch = FindViewById<Switch>(Resource.Id.pitchSwitch);
            _pitchAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.pitchAirWareSpinner2);
            _yawSwitch = FindViewById<Switch>(Resource.Id.yawSwitch);
            _yawAirWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.yawAirWareSpinner2);
            _flightModeText = FindViewById<TextView>(Resource.Id.FlightModeText);
        }

        private void SetUpControls()
        {
            // The dictionary is created per activity instance by its field initializer, so these
            // two keys are added once per screen without a duplicate-key error.
            if (Globals.Features.HorizontalTrimsSupported)
            {
                _trimOptions.Add("Left Top TrimD", 160);
                _trimOptions.Add("Right Top TrimD", 161);
            }

            _altitudeSwitch.Checked = false;
            _pitchSwitch.Checked = false;
            _rollSwitch.Checked = false;
            _yawSwitch.Checked = false;

            _altitudeAirWareSpinner.SetOptions(_trimOptions,true);
            _rollAirWareSpinner.SetOptions(_trimOptions,true);
            _pitchAirWareSpinner.SetOptions(_trimOptions,true);
            _yawAirWareSpinner.SetOptions(_trimOptions,true);
        }

        private void RegisterHandler()
        {
            // Turning the switch off selects Inhibit (0) and locks the spinner. Turning it on
            // restores the remembered id, or 150 when there is none, and unlocks the spinner.
            _altitudeSwitch.CheckedChange += (sender, args) =>
            {
                if (!args.IsChecked)
                {
                    _altitudeAirWareSpinner.SetSelectedItem(0, true);
                    _altitudeAirWareSpinner.MakeViewClickable(false);
                }
                else
                {
                    if (_altitidePrevValue == -1)
                    {
                        _altitudeAirWareSpinner.SetSelectedItem(150, true);
                    }
                    else
                    {
                        _altitudeAirWareSpinner.SetSelectedItem(_altitidePrevValue, true);
                    }

                    _altitudeAirWareSpinner.MakeViewClickable(true);
                }

                // Skipped during internal updates, so a mask loaded by ApplyTrimActive after a
                // flight mode change is not written straight back.
                if (_internalUpdate != true)
                    WriteTrimActive();
            };

            // Same pattern as altitude, with 151 as the default trim id.
            _rollSwitch.CheckedChange += (sender, args) =>
            {
                if (!args.IsChecked)
                {
                    _rollAirWareSpinner.SetSelectedItem(0, true);
                    _rollAirWareSpinner.MakeViewClickable(false);
                }
                else
                {
                    if (_rollPrevValue == -1)
                    {
                        _rollAirWareSpinner.SetSelectedItem(151, true);
                    }
                    else
                    {
                        _rollAirWareSpinner.SetSelectedItem(_rollPrevValue, true);
                    }

                    _rollAirWareSpinner.MakeViewClickable(true);
                }

                if (_internalUpdate != true)
                    WriteTrimActive();
            };

            // Same pattern as altitude, with 152 as the default trim id.
            _pitchSwitch.CheckedChange += (sender, args) =>
            {
                if (!args.IsChecked)
                {
                    _pitchAirWareSpinner.SetSelectedItem(0, true);
                    _pitchAirWareSpinner.MakeViewClickable(false);
                }
                else
                {
                    if (_pitchPrevValue == -1)
                    {
                        _pitchAirWareSpinner.SetSelectedItem(152, true);
                    }
                    else
                    {
                        _pitchAirWareSpinner.SetSelectedItem(_pitchPrevValue, true);
                    }

                    _pitchAirWareSpinner.MakeViewClickable(true);
                }

                if (_internalUpdate != true)
                    WriteTrimActive();
            };

            // Same pattern as altitude, with 153 as the default trim id.
            _yawSwitch.CheckedChange += (sender, args) =>
            {
                if (!args.IsChecked)
                {
                    _yawAirWareSpinner.SetSelectedItem(0, true);
                    _yawAirWareSpinner.MakeViewClickable(false);
                }
                else
                {
                    if (_yawPrevValue == -1)
                    {
                        _yawAirWareSpinner.SetSelectedItem(153, true);
                    }
                    else
                    {
                        _yawAirWareSpinner.SetSelectedItem(_yawPrevValue, true);
                    }

                    _yawAirWareSpinner.MakeViewClickable(true);
                }

                if (_internalUpdate != true)
                    WriteTrimActive();
            };

            _altitudeAirWareSpinner.ItemSelected += (sender, args) =>
            {
                // Inhibit is not remembered, so the 0 selected when the switch goes off keeps the
                // last real choice for turning it back on.
                if (_altitudeAirWareSpinner.SelectedItem.Value != 0)
                    _altitidePrevValue = _altitudeAirWareSpinner.SelectedItem.Value;

                // Servo index 0 lines up with CH_ALT. WriteServoTrimId checks the id against the
                // options again.
                if (_internalUpdate != true)
                    WriteServoTrimId(0, (DEVID)_altitudeAirWareSpinner.SelectedItem.Value);
            };

            _rollAirWareSpinner.ItemSelected += (sender, args) =>
            {
                if (_rollAirWareSpinner.SelectedItem.Value != 0)
                    _rollPrevValue = _rollAirWareSpinner.SelectedItem.Value;

                if (_internalUpdate != true)
                    WriteServoTrimId(1, (DEVID)_rollAirWareSpinner.SelectedItem.Value);
            };

            _pitchAirWareSpinner.ItemSelected += (sender, args) =>
            {
                if (_pitchAirWareSpinner.SelectedItem.Value != 0)
                    _pitchPrevValue = _pitchAirWareSpinner.SelectedItem.Value;

                if (_internalUpdate != true)
                    WriteServoTrimId(2, (DEVID)_pitchAirWareSpinner.SelectedItem.Value);
            };

            _yawAirWareSpinner.ItemSelected += (sender, args) =>
            {
                if (_yawAirWareSpinner.SelectedItem.Value != 0)
                    _yawPrevValue = _yawAirWareSpinner.SelectedItem.Value;

                if (_internalUpdate != true)
                    WriteServoTrimId(3, (DEVID)_yawAirWareSpinner.SelectedItem.Value);
            };
        }

        private void InitializeSubscriptions()
        {
            SubscribeToFlightMode();
        }

        private void SubscribeToFlightMode()
        {
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            // The subscription is kept in _subscription so that OnDestroy can dispose it.
            _subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                // Events are posted to the UI thread's synchronization context because the
                // callback changes views.
                Application.SynchronizationContext.Post(_ =>
                {
                    // found in selected model - set the active flight mode and text block
                    if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode))
                    {
                        _flightModeText.Text = _selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                        _flightMode = flightModeEvent.FlightMode;

                        // For a known mode, the mode's own channel set is read and its trim mask
                        // is applied to the switches. Servo trim ids are not reloaded, because
                        // GetServo takes only a servo index and not a flight mode.
                        IXInterface.Model.IMultiChan chanSet = _multiCP.Multirotor.GetChannelSet((uint)_flightMode);

                        uint trimActive = chanSet.TrimActive;
                        ApplyTrimActive(trimActive);
                    }
                    else // not found in selected model - clear the data
                    {
                        // An unknown mode only clears the text. _flightMode keeps the last known
                        // mode, so later switch writes still go to that channel set.
                        _flightModeText.Text = String.Empty;
                    }
                }, null);
            });

        }
        private void UpdateSelectedModelText()
        {
            try
            {
                _selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // The position of DEVID_PLACE is used as the flight mode index for the channel
                // set.
                ushort placeId = Globals.ixCp.GetDevicePosition(DEVID.DEVID_PLACE);
                _flightMode = placeId;

                // found in selected model - set the active flight mode and text block
                if (_selectedModel.FlightModeDisplayName.ContainsKey(placeId))
                {
                    _flightModeText.Text = _selectedModel.FlightModeDisplayName[placeId];
                }
                // not found in selected model - if only one always use that one flight mode. otherwise clear 
                else
                {
                    // When placeId has no entry and the model has exactly one flight mode, that
                    // single entry at 0 is shown.
                    _flightModeText.Text = _selectedModel.FlightModeDisplayName.Count == 1
                        ? _selectedModel.FlightModeDisplayName[0]
                        : String.Empty;
                }
            }
            catch (Exception)
            {
                // On any failure the text is cleared. _flightMode stays 0 if the failure came
                // before it was assigned, and placeId otherwise.
                _flightModeText.Text = String.Empty;
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // release the flight mode subscription when the screen closes
            _subscription?.Dispose();
        }

        /// <summary>
        /// Builds the mask from the four switches, with bits 4 to 7 always 0. For example, roll and
        /// pitch on sets bits 1 and 2, so CopyTo gives byte 6. The channel set of the current
        /// flight mode is then read, changed and written back, so its other fields keep their
        /// values.
        /// </summary>
        private void WriteTrimActive()
        {
            BitArray bits = new BitArray(new bool[8]);
            bits[CH_ALT] = _altitudeSwitch.Checked;
            bits[CH_ROL] = _rollSwitch.Checked;
            bits[CH_PIT] = _pitchSwitch.Checked;
            bits[CH_YAW] = _yawSwitch.Checked;

            byte[] bytes = new byte[1];
            bits.CopyTo(bytes, 0);

            uint bitValue = bytes[0];

            IXInterface.Model.IMultiChan chanSet = _multiCP.Multirotor.GetChannelSet((uint)_flightMode);
            chanSet.TrimActive = bitValue;
            _multiCP.Multirotor.SetChannelSet(chanSet,(uint)_flightMode);
        }

        /// <summary>
        /// Servos 0 to 3 line up with altitude, roll, pitch and yaw. An out-of-range index falls
        /// back to servo 0. Any trim id that is not one of the spinner options is stored as 0.
        /// </summary>
        private void WriteServoTrimId(int servoIndex, DEVID trimId)
        {
            if (servoIndex < 0 || servoIndex > 3)
                servoIndex = 0;
            if (!_trimOptions.ContainsValue((int)trimId))
                trimId = 0;

            // Read, change and write back, so the servo's other settings are kept.
            IXInterface.Model.IServo servo = _multiCP.GetServo((uint)servoIndex);
            servo.TrimId = trimId;
            _multiCP.SetServo(servo,(uint)servoIndex);
        }


        private void InitializeViewModel()
        {
            // Reads the channel set of the starting flight mode and servos 0 to 3, which line up
            // with CH_ALT to CH_YAW.
            IXInterface.Model.IMultiChan trimData = _multiCP.Multirotor.GetChannelSet((uint)_flightMode);
            IXInterface.Model.IServo trimAltitude = _multiCP.GetServo(0);
            IXInterface.Model.IServo trimRoll = _multiCP.GetServo(1);
            IXInterface.Model.IServo trimPitch = _multiCP.GetServo(2);
            IXInterface.Model.IServo trimYaw = _multiCP.GetServo(3);

            uint trimActive = trimData.TrimActive;
            // The switches are set here before the handlers exist, so no mask write follows.
            ApplyTrimActive(trimActive);

            _internalUpdate = true;

            // SetSpinner shows any id outside the options as Inhibit.
            _altitudeAirWareSpinner.SetSelectedItem(SetSpinner(trimAltitude.TrimId), true);
            _rollAirWareSpinner.SetSelectedItem(SetSpinner(trimRoll.TrimId), true);
            _pitchAirWareSpinner.SetSelectedItem(SetSpinner(trimPitch.TrimId), true);
            _yawAirWareSpinner.SetSelectedItem(SetSpinner(trimYaw.TrimId), true);

            // A stored id of 0 becomes -1, so turning the switch on later picks the channel
            // default instead of Inhibit.
            _altitidePrevValue = (int)trimAltitude.TrimId;

            if (_altitidePrevValue == 0)
                _altitidePrevValue = -1;


            _rollPrevValue = (int)trimRoll.TrimId;

            if (_rollPrevValue == 0)
                _rollPrevValue = -1;


            _pitchPrevValue = (int)trimPitch.TrimId;

            if (_pitchPrevValue == 0)
                _pitchPrevValue = -1;


            _yawPrevValue = (int)trimYaw.TrimId;

            if (_yawPrevValue == 0)
                _yawPrevValue = -1;

            _internalUpdate = false;
        }

        private void ApplyTrimActive(uint trimActive)
        {
            // Only the low byte is used, and bits above 7 are dropped. For example, 9 gives the
            // bit list 1,0,0,1,0,0,0,0, which turns altitude and yaw on and roll and pitch off.
            byte[] bytes = { (byte)trimActive };
            BitArray bits = new BitArray(bytes);
            int[] intArray = bits.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();

            _internalUpdate = true;

            _altitudeSwitch.Checked = GetBoolValue(intArray[CH_ALT]);
            _rollSwitch.Checked = GetBoolValue(intArray[CH_ROL]);
            _pitchSwitch.Checked = GetBoolValue(intArray[CH_PIT]);
            _yawSwitch.Checked = GetBoolValue(intArray[CH_YAW]);

            // Clickability is set directly because assigning Checked its current value raises no
            // CheckedChange, and during OnCreate no handlers are attached yet.
            if (_altitudeSwitch.Checked)
                _altitudeAirWareSpinner.MakeViewClickable(true);
            else
                _altitudeAirWareSpinner.MakeViewClickable(false);

            if (_rollSwitch.Checked)
                _rollAirWareSpinner.MakeViewClickable(true);
            else
                _rollAirWareSpinner.MakeViewClickable(false);

            if (_pitchSwitch.Checked)
                _pitchAirWareSpinner.MakeViewClickable(true);
            else
                _pitchAirWareSpinner.MakeViewClickable(false);

            if (_yawSwitch.Checked)
                _yawAirWareSpinner.MakeViewClickable(true);
            else
                _yawAirWareSpinner.MakeViewClickable(false);

            _internalUpdate = false;
        }

        private bool GetBoolValue(int value)
        {
            // 0 is false - 1 is true
            if (value == 1) return true;
            return false;
        }

        /// <summary>
        /// Maps a stored trim id to a spinner value. Anything that is not one of the spinner
        /// options shows as Inhibit (0).
        /// </summary>
        private int SetSpinner(DEVID value)
        {
            if (_trimOptions.ContainsValue((int)value))
                return (int)value;

            return 0;
        }
    }
}
