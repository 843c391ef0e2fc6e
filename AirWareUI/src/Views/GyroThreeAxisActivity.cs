/*
 * Edits gyro 0 of the cached Acro setup: five seek bars set the authority curve values for the
 * positions of the chosen switch, two selectors pick that switch and the trim that feeds the gain,
 * and a spinner assigns one servo channel to virtual stick 3. OnCreate finds the views, fills the
 * channel list, loads values from the cached gyro and sets row visibility, and only then hooks the
 * events. Seek bar and selector handlers edit _viewModel and push it back through SaveViewModel,
 * while the spinner handler writes servos straight into the cache. Button and trim events from
 * Globals.cpEvents only redraw the rows on the UI thread, and every subscription made in
 * RegisterEvents is disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using IXInterface.Constants;
using Shared;
using AndroidX.Fragment.App;
using System.Reactive.Linq;
using IXInterface.Model;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Shared.Events;
using Shared.DataStructures;
using Newtonsoft.Json;
using AirWare.UI.Controls;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported, so only this app can start the screen, and it is fixed to landscape.
    /// </summary>
    [Activity(
        Exported = false, 
        ScreenOrientation =Android.Content.PM.ScreenOrientation.Landscape)]
    public class GyroThreeAxisActivity : AirWareActivity
    {
        private const int DEFAULT_SEEKBAR_VALUE = 0;

        private readonly TimeSpan _sliderReleaseTimout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Source a servo gets back when it stops being the gyro channel, indexed by zero-based
        /// servo index: indices 4 to 9 return to DEVID_STICK_T, _R, _P and the three
        /// DEVID_STICK_TRG values, and every other listed index returns to DEVID_OFF.
        /// </summary>
        private readonly DEVID[] _defaultSourceId = new[]
            {
                DEVID.DEVID_OFF, // LLiB
                DEVID.DEVID_OFF, // LLiB
                DEVID.DEVID_OFF, // LLiB
                DEVID.DEVID_OFF, // LLiB
                DEVID.DEVID_STICK_T,
                DEVID.DEVID_STICK_R,
                DEVID.DEVID_STICK_P,
                DEVID.DEVID_STICK_TRG_L,
                DEVID.DEVID_STICK_TRG_M,
                DEVID.DEVID_STICK_TRG_R,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
                DEVID.DEVID_OFF,
            };
        /// <summary>
        /// Converts between stored authority Y values (range -2558 to 2558) and seek bar values
        /// (range -125 to 125): Transform fills the bars in SetValues and InvTransform turns a bar
        /// value back for storage.
        /// </summary>
        private readonly ScaleMap _stickToPercentScaleMap = new ScaleMap()
        {
            ToMax = 125,
            ToMin = -125,
            FromMax = 2558,
            FromMin = -2558,
        };

        /// <summary>
        /// One-based channel of the servo now driven by virtual stick 3, held as a DEVID cast from
        /// servo index + 1 (servo index 5 is held as 6), or DEVID_OFF when there is none; the
        /// spinner handler subtracts 1 to find the servo it must restore.
        /// </summary>
        private DEVID _configuredServo;
        
        /// <summary>
        /// Spinner entries mapping a short channel name to a zero-based servo index, with value 0
        /// reserved for OFF.
        /// </summary>
        private Dictionary<string, int> _channelOptions;

        /// <summary>
        /// Gyro 0 is read from the Acro cache when the activity is constructed; handlers edit it
        /// and SaveViewModel writes it back.
        /// </summary>
        private IGyroAcro _viewModel = Globals.CPCache.Acro.GetGyro(0);
        private readonly ModelLib.GenericModel.Model _selectedModel;        
        /// <summary>
        /// Last output value read for the gain source; HandleSeekbarChange redraws with this cached
        /// value instead of reading the device again.
        /// </summary>
        private double _currentTrimValue;
        private Trim _selectedTrim;
        private IDisposable _buttonObservable;
        private IDisposable _trimObservable;
        private IDisposable[] seekBarObservables;
        private AirWareSpinner _chanSpinner;
        private SingleSettingRowSeekBar[] _seekBars;
        private HorizontalRuleControl _chanLayoutRule;
        private LinearLayout _chanLayout;
        private LinearLayout[] _rows;
        private SwitchSelectorControl _switchSelector;
        private SwitchSelectorLightControl _trimmerSelector;
        private TextView[] _trimTextViews;
        /// <summary>
        /// Set while the spinner handler rebuilds and reselects the list, so a nested ItemSelected
        /// returns without touching any servo.
        /// </summary>
        bool _updatingSpinner;
        public GyroThreeAxisActivity()
        {
            // The selected model is read once, at construction, and only supplies the flight mode
            // row names.
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not run, the activity shows no layout and skips all setup, so
            // every control field stays null; the null-conditional calls in OnDestroy cover this
            // case.
            if (!Globals.IsSplashStarted)
                return; 
            else
                SetContentView(Resource.Layout.GyroThreeAxisActivity);

            FindControls();
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.ServoMonitor, new ServoMonitorHorizontalFragment())
                .Commit();

            // SetOptions must run before SetValues, which only selects a spinner item already
            // present in _channelOptions; events are hooked last, so the values set here are not
            // handled by this activity's handlers.
            SetOptions();
            SetValues();
            UpdateVisiblePosFields();
            RegisterEvents();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _switchSelector?.UnsubscribeSwitchEvent();
            _buttonObservable?.Dispose();
            _trimObservable?.Dispose();
            if (seekBarObservables != null)
                foreach (var observable in seekBarObservables)
                    observable?.Dispose();
        }

        private void FindControls()
        {
            _chanLayout = FindViewById<LinearLayout>(Resource.Id.ChanLinearLayout3);
            _chanLayoutRule = FindViewById<HorizontalRuleControl>(Resource.Id.chanLayoutRule);
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchAirWareSpinner);
            _trimmerSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.trimmerSelector);
            _chanSpinner = FindViewById<AirWareSpinner>(Resource.Id.ChanAirWareSpinner);
            _seekBars = new[]
            {
                FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position0Setting),
                FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position1Setting),
                FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position2Setting),
                FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position3Setting),
                FindViewById<SingleSettingRowSeekBar>(Resource.Id.Position4Setting)
            };
            _rows = new[]
            {
                FindViewById<LinearLayout>(Resource.Id.Row0),
                FindViewById<LinearLayout>(Resource.Id.Row1),
                FindViewById<LinearLayout>(Resource.Id.Row2),
                FindViewById<LinearLayout>(Resource.Id.Row3),
                FindViewById<LinearLayout>(Resource.Id.Row4),
            };
            // Each seek bar's extra title view doubles as the trim readout for its row.
            _trimTextViews = new TextView[_seekBars.Length];
            for (int i = 0; i < _seekBars.Length; i++)
            {
                _trimTextViews[i] = _seekBars[i].ExtraRowTitle;
            }
        }

        private void SetOptions()
        {
            _channelOptions = new Dictionary<string, int>();

            // Hardcoded first item to the name "OFF".
            _channelOptions.Add(ChannelNameUtils.GetShortNameById(Resources, ChName.CH_OFF), 0);

            // Starts at servo index 4, so indices 0 to 3 are never offered and value 0 can only
            // mean OFF. A missing servo falls back to the default name for channel i + 1. Empty
            // names are skipped, and a repeated name keeps the first index that used it.
            for (int i = 4; i < Globals.Features.MaxChannelsSupported; i++)
            {
                string name;
                var servo = Globals.CPCache.GetServo((uint)i);
                if (servo != null)
                    name = ChannelNameUtils.GetShortName(Resources, servo);
                else
                    name = ChannelNameUtils.GetShortNameById(Resources, (ChName)(i + 1));

                if (!string.IsNullOrEmpty(name) && !_channelOptions.ContainsKey(name))
                    _channelOptions.Add(name, i);
            }
            _chanSpinner.SetOptions(_channelOptions, true);
        }

        private void SetValues()
        {
            _switchSelector.SetSelectedSwitch(_viewModel.AnalogId);
            _trimmerSelector.SetSelectedSwitch(_viewModel.GainId, true);
            SetSelectedTrim();

            // The row index is the switch position: bar n shows YValues[n] of authority curve 1.
            for (int index = 0; index < _seekBars.Length; index++)
                _seekBars[index].FirstValue = _stickToPercentScaleMap.Transform(_viewModel.Authority[1].YValues[index]);

            int assignedChannelIndex = 0;
            _configuredServo = DEVID.DEVID_OFF;
            // Finds the first servo whose source is virtual stick 3. If servo index 6 matches,
            // assignedChannelIndex and _configuredServo become 7 and the spinner selects value 6.
            for (int index = 0; index < Globals.CPCache.NumServos; index++)
            {
                IServo servo = Globals.CPCache.GetServo((uint)index);
                if (servo != null && servo.SourceId == DEVID.DEVID_VIRTUAL_STICK1 + 2) // Virtual stick 3
                {
                    assignedChannelIndex = index + 1;
                    _configuredServo = (DEVID)(index + 1);
                    break;
                }
            }
            // With no match selectedIndex is -1, which is never an option value, so the spinner
            // keeps its default item.
            var selectedIndex = assignedChannelIndex - 1;
            if (_channelOptions.ContainsValue(selectedIndex))
                _chanSpinner.SetSelectedItem(selectedIndex, false);
            
        }

        private void RegisterEvents()
        {
            seekBarObservables = new IDisposable[_seekBars.Length];

            _seekBars[0].ResetClicked += (s, a) => HandleSeekbarReset(0);
            _seekBars[1].ResetClicked += (s, a) => HandleSeekbarReset(1);
            _seekBars[2].ResetClicked += (s, a) => HandleSeekbarReset(2);
            _seekBars[3].ResetClicked += (s, a) => HandleSeekbarReset(3);
            _seekBars[4].ResetClicked += (s, a) => HandleSeekbarReset(4);

            // A bar's value reaches HandleSeekbarChange only through a stream throttled with
            // _sliderReleaseTimout (100 ms). Each subscription is stored so OnDestroy can dispose
            // it.
            seekBarObservables[0] = _seekBars[0].GetFirstThrottledObservable(_sliderReleaseTimout)
                .Subscribe((value) =>
                {
                    HandleSeekbarChange(value, 0);
                });
            seekBarObservables[1] = _seekBars[1].GetFirstThrottledObservable(_sliderReleaseTimout)
                .Subscribe((value) =>
                {
                    HandleSeekbarChange(value, 1);
                });
            seekBarObservables[2] = _seekBars[2].GetFirstThrottledObservable(_sliderReleaseTimout)
                .Subscribe((value) =>
                {
                    HandleSeekbarChange(value, 2);
                });
            seekBarObservables[3] = _seekBars[3].GetFirstThrottledObservable(_sliderReleaseTimout)
                .Subscribe((value) =>
                {
                    HandleSeekbarChange(value, 3);
                });
            seekBarObservables[4] = _seekBars[4].GetFirstThrottledObservable(_sliderReleaseTimout)
                .Subscribe((value) =>
                {
                    HandleSeekbarChange(value, 4);
                });
            // Redraws are posted to the UI thread with RunOnUiThread and happen only when the
            // event concerns the selected switch or the selected trim.
            _buttonObservable = Globals.cpEvents.GetButonEventObservable().Subscribe(evt =>
            {
                if (evt.Button == _switchSelector.SelectedSwitch)
                    RunOnUiThread(UpdateVisiblePosFields);
            });
            _trimObservable = Globals.cpEvents.GetTrimEventObservable().Subscribe(evt =>
            {
                Trim id = (Trim)evt.TrimId;
                if (id == _selectedTrim)
                    RunOnUiThread(UpdateVisiblePosFields);
            });
            _switchSelector.SelectedSwitchChanged += (s, e) =>
            {
                // Only a real change is handled: the condition becomes DEVID_FANCY_3POS, the
                // analog source becomes the new switch, and authority curve 1 gets one point per
                // switch position, e.g. a switch reported with 3 positions sets Points to 3.
                if (_viewModel.AnalogId != _switchSelector.SelectedSwitch)
                {
                    _viewModel.ConditionId = DEVID.DEVID_FANCY_3POS;
                    _viewModel.AnalogId = _switchSelector.SelectedSwitch;
                    _viewModel.Authority[1].Points = (uint)SwitchSelectorData.GetSwitchPositions(_viewModel.AnalogId);
                    Task.Delay(500);
                    UpdateVisiblePosFields();
                    SaveViewModel();
                }
            };
            _trimmerSelector.SelectedSwitchChanged += (s, e) =>
            {
                // SetSelectedTrim runs before the redraw, so later trim events are filtered
                // against the new gain source.
                _viewModel.GainId = _trimmerSelector.SelectedSwitch;
                SetSelectedTrim();
                UpdateVisiblePosFields();
                SaveViewModel();
            };
            _chanSpinner.ItemSelected += new EventHandler<KeyValuePair<string, int>>((sender, args) =>
            {
                if (_updatingSpinner)
                    return;

                // Clear the old assigned channel.
                if (_configuredServo != DEVID.DEVID_OFF)
                {
                    // The servo index is the stored channel minus 1. The old servo gets back its
                    // default source, the default name for channel index + 1 and its own VSource,
                    // e.g. channel 5 restores servo index 4 to DEVID_STICK_T with name (ChName)5.
                    int oldIndex = (int)_configuredServo - 1;
                    IServo oldServo = Globals.CPCache.GetServo((uint)oldIndex);
                    oldServo.SourceId = _defaultSourceId[oldIndex];
                    oldServo.Name = (ChName)(oldIndex + 1);
                    oldServo.VSource = (VSourceId)oldIndex;
                    Globals.CPCache.SetServo(oldServo, (uint)oldIndex);
                }


                // Set the newly assigned channel.
                if (args.Value == 0) // The user selected "OFF"
                {
                    // Do nothing, since we cleared the only channel assigned to the gyro above
                    _configuredServo = DEVID.DEVID_OFF;
                }
                else // The user selected a controller.
                {
                    int index = args.Value;
                    IServo servo = Globals.CPCache.GetServo((uint)index);
                    // A missing servo leaves no channel assigned; the previous one has already
                    // been restored above.
                    if (servo == null)
                    {
                        _configuredServo = DEVID.DEVID_OFF;
                        return;
                    }
                    _configuredServo = (DEVID)(index + 1);
                    // The new servo is driven by virtual stick 3 and renamed. The option list is
                    // then rebuilt so the new name appears and the same index is reselected, all
                    // while _updatingSpinner is set.
                    servo.SourceId = DEVID.DEVID_VIRTUAL_STICK1 + 2;
                    servo.Name = ChName.CH_AS3X;
                    Globals.CPCache.SetServo(servo, (uint)index);
                    _updatingSpinner = true;
                    SetOptions();
                    _chanSpinner.SetSelectedItem(index, false);
                    _updatingSpinner = false;
                }

            });
        }

        private void HandleSeekbarReset(int index)
        {
            _seekBars[index].FirstValue = DEFAULT_SEEKBAR_VALUE;
        }

        private void HandleSeekbarChange(int value, int index)
        {
            // Stores the bar value, converted back to authority units, into the matching curve
            // point.
            _viewModel.Authority[1].YValues[index] = _stickToPercentScaleMap.InvTransform(value);

            // When the edited row is the switch's current position and a gain source is set, the
            // trim readout is redrawn with the cached trim value, because only the curve part
            // changed.
            if (index == _switchSelector.Position && _viewModel.GainId != DEVID.DEVID_OFF)
                UpdateUIForTrim(false);

            SaveViewModel();
        }

        private void SetSelectedTrim()
        {
            // Maps the four trim DEVIDs to Trim values; any other gain source leaves _selectedTrim
            // as it was.
            switch (_trimmerSelector.SelectedSwitch)
            {
                case DEVID.DEVID_TRIM_R: _selectedTrim = Trim.Trim_Roll; break;
                case DEVID.DEVID_TRIM_P: _selectedTrim = Trim.Trim_Pitch; break;
                case DEVID.DEVID_TRIM_R_THR: _selectedTrim = Trim.Trim_Roll_tw; break;
                case DEVID.DEVID_TRIM_P_THR: _selectedTrim = Trim.Trim_Pitch_tw; break;
            }
        }

        /// <summary>
        /// Highlights/de-highlights the position fields based on the position of the switch,
        /// as well as the trim that is currently selected.
        /// </summary>
        private void UpdateVisiblePosFields()
        {
            // Assign the proper visibility to the seekbars.
            var seekBarIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(_switchSelector.SelectedSwitch);
            // Position the device reports for the switch; the seek bar with the same index gets a
            // highlighted label.
            ushort posId = Globals.ixCp.GetDevicePosition(_switchSelector.SelectedSwitch);

            // Highlight/De-highlight rows
            for (int i = 0; i < _seekBars.Length; i++)
            {
                _seekBars[i].HighlightLabel = posId == i;
            }

            // Determine which rows to show
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FANCY_3POS) // 3pt HH Hardware
            {
                // Only the middle row is shown for this switch.
                _rows[0].Visibility = ViewStates.Gone;
                _rows[1].Visibility = ViewStates.Visible;
                _rows[2].Visibility = ViewStates.Gone;
                _rows[3].Visibility = ViewStates.Gone;
                _rows[4].Visibility = ViewStates.Gone;
            }
            else
            {
                // Other switches show one row per position, e.g. 3 positions show rows 0 to 2 and
                // hide rows 3 and 4.
                int positions = SwitchSelectorData.GetSwitchPositions(_switchSelector.SelectedSwitch);
                for (int i = 0; i < _rows.Length; i++)
                {
                    _rows[i].Visibility = i < positions ? ViewStates.Visible : ViewStates.Gone;
                }
            }

            // Update the labels on each row
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_FM_SWITCH) // Flight mode switch
            {
                for (int index = 0; index < _seekBars.Length; index++)
                {
                    // Rows without a flight mode display name keep their previous label.
                    if (_selectedModel.FlightModeDisplayName.ContainsKey(index))
                        _seekBars[index].LabelName = _selectedModel.FlightModeDisplayName[index];
                }
            }
            else
            {
                for (int index = 0; index < _seekBars.Length; index++)
                    _seekBars[index].LabelName = $"POS {index}";
            }

            // Handle Trim updates - setting trim on each row
            if (_viewModel.GainId != DEVID.DEVID_OFF)
                UpdateUIForTrim(); // Setting the trim value
            else
            {
                // With no gain source, every trim readout is hidden.
                for (int i = 0; i < _trimTextViews.Length; i++)
                    _trimTextViews[i].Visibility = ViewStates.Gone;
            }

            // With no switch selected, the channel row, the trimmer selector and its rule are
            // hidden together.
            _chanLayout.Visibility = _switchSelector.SelectedSwitch == DEVID.DEVID_OFF ? ViewStates.Gone : ViewStates.Visible;
            _trimmerSelector.Visibility = _chanLayout.Visibility;
            _chanLayoutRule.Visibility = _chanLayout.Visibility;
        }

        private void UpdateUIForTrim(bool shouldUpdateTrimValue = true)
        {

            if (shouldUpdateTrimValue)
            {
                var trim = Globals.ixCp.GetOutputValue(_viewModel.GainId);
                _currentTrimValue = trim;
            }

            // Update position on current row
            int selectedcurve = 0;
            // The switch's current position picks the curve point; a position outside 0 to 4
            // leaves the curve part at 0 and hides every readout.
            int positionForRow = _switchSelector.Position;
            if (positionForRow >= 0 && positionForRow < _seekBars.Length)
                selectedcurve = _viewModel.Authority[1].YValues[positionForRow];

            // Update the trim value
            double trimPlusCurve = _currentTrimValue + selectedcurve;


            // Visibility Trim on appropriate row(s)
            for (int i = 0; i < _seekBars.Length; i++)
            {
                // Only the row that matches the position shows the readout, e.g. trim 10 plus
                // curve point 20 at position 2 shows " ( 30 ) " on row 2.
                _trimTextViews[i].Visibility = positionForRow == i ? ViewStates.Visible : ViewStates.Gone;
            }

            // Update the textview with the trim value
            if (positionForRow >= 0 && positionForRow < _trimTextViews.Length)
                _trimTextViews[positionForRow].Text = $" ( {trimPlusCurve} ) ";
        }

        private void SaveViewModel()
        {
            // Writes the edited gyro back as gyro 0 of the Acro cache; each handler that edits
            // _viewModel calls this.
            Globals.CPCache.Acro.SetGyro(_viewModel, 0);
        }
    }
}
