/*
 * Edits one sequencer record, picked by an index passed in the launching intent. It shows the
 * record as forward and reverse duration sliders, switch active-position selectors, two output
 * channels A and B with names and spinners, and two five-point graphs. OnCreate runs FindControls,
 * InitializeFromCp, UpdateUi and RegisterEventHandlers in that order, so every initial value is
 * placed on the controls before any change handler is attached. Edits go into ViewModel, and
 * WriteViewModel copies it back into the record and stores it in CPCache; text and graph edits are
 * batched through SaveThrottling and flushed on pause. Button events from the transmitter move the
 * graph cursors to preview the sequence.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.App;
using Android.OS;
using AirWare.UI.Util;
using AirWare.UI.Controls;
using Android.Runtime;
using Android.Widget;
using AirWare.UI.BaseClass;
using Shared;
using Shared.Events;
using static AirWare.UI.Globals;
using static AirWare.UI.Util.Utils;
using static IXInterface.Constants.VSourceId;
using IXInterface;
using IXInterface.Model;
using ModelLib.Common;
using Shared.DataStructures;
using static Shared.DataStructures.TimeIds;
using static IXInterface.Constants.ChName;
using IXInterface.Constants;
using Shared.ViewModels;
using AirWare.UI.Views;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class SequencerActivity : AirWareActivity
    {
        /// <summary>
        /// Intent extra key for the sequencer index; when the extra is absent GetIntExtra yields 0,
        /// so sequencer 0 is edited.
        /// </summary>
        public static string SELECTED_SEQUENCER_INDEX = "SELECTED_SEQUENCER_INDEX";

        /// <summary>
        /// Used directly as an index into the eight-entry arrays of _idMap, so a value of 8 or more
        /// throws IndexOutOfRangeException in IsCyclic, InitializeFromCp and UpdateOutputChannel.
        /// </summary>
        private uint _passedSequencerIndex;

        /// <summary>
        /// The object fetched from CPCache; WriteViewModel overwrites its fields from ViewModel and
        /// stores this same object back at _passedSequencerIndex.
        /// </summary>
        private ISequencer _sequencerRecord;

        /// <summary>
        /// Working copy edited by every handler; nothing reaches CPCache until WriteViewModel runs.
        /// </summary>
        private SequencerViewModel ViewModel;

        private SwitchSelectorControl _switchSelector;
        private ActivePositionControl _forwardActivePositionControl;
        private ActivePositionControl _reverseActivePositionControl;
        private SingleSettingRowSeekBar _forwardDurationSeekBar;
        private SingleSettingRowSeekBar _reverseDurationSeekBar;
        private EditTextWithIcon _nameA;
        private EditTextWithIcon _shortNameA;
        private AirWareSpinner _chanASpinner;
        private Switch _channelAGraphType;
        /// <summary>
        /// Servo index whose VSource matches channel A's vector for this sequencer, or -1 when no
        /// servo carries it; set by InitializeFromCp and read by UpdateUi.
        /// </summary>
        private int _indexA;
        private EditTextWithIcon _nameB;
        private EditTextWithIcon _shortNameB;
        private AirWareSpinner _chanBSpinner;
        private Switch _channelBGraphType;
        private int _indexB;
        private FivePointGraphInput _forwardGraph;
        private FivePointGraphInput _reverseGraph;
        /// <summary>
        /// Transmitter button observable; the subscription to it is kept in _subscription so
        /// OnDestroy can dispose it.
        /// </summary>
        private IObservable<ButtonClickEvent> switchEvent;
        /// <summary>
        /// Delays writes from text and graph edits; its SaveAction is assigned in
        /// RegisterEventHandlers and OnPause runs it if a save is pending.
        /// </summary>
        private SaveThrottling _saveThrottling = new SaveThrottling();
        private IDisposable _subscription;

        /// <summary>
        /// Each flag is set just before the other spinner's handler changes this spinner
        /// programmatically, so the next ItemSelected on this spinner clears the flag and returns
        /// without acting.
        /// </summary>
        private bool IsSpinnerAItemChanging = false;
        private bool IsSpinnerBItemChanging = false;

        /// <summary>
        /// Display name to channel-name id; the entry with value 0 stands for no channel and is
        /// what UpdateUi falls back to. The channel chosen on one side is removed from the other
        /// side's dictionary so both spinners cannot show the same channel.
        /// </summary>
        private Dictionary<string, int> channelAOptions = new Dictionary<string, int>();
        private Dictionary<string, int> channelBOptions = new Dictionary<string, int>();
        private KeyValuePair<string, int> ChannelA;
        private KeyValuePair<string, int> ChannelB;

        public ModelType AircraftType;

        /// <summary>
        /// Number of entries taken from each default-record array in SetDefaultSequencerValues, one
        /// per graph point.
        /// </summary>
        public readonly int POINTS_USED = 5;
        /// <summary>
        /// ConvertToViewModelPositions maps MIN_POSITION_VALUE..MAX_POSITION_VALUE onto 0..100.
        /// </summary>
        public readonly int MAX_POSITION_VALUE = 32752;
        public readonly int OFF_POSITION_VALUE = 32752;
        public readonly int MIN_POSITION_VALUE = 0;

        /// <summary>
        /// Filled by GetSpeedDictionary. Slider position i corresponds to enum entry _maxSeekValue
        /// - i, so the slider runs in the reverse order of the Times declaration.
        /// </summary>
        private string[] _speedTextValues;
        private Times[] _speedEnumValues;
        private int _maxSeekValue;

        // These dictionaries are used for managing the adjust each channel by painfully customized values
        // they are not handled with a for loop or anything clean like an array because designers.
        private Dictionary<string, SequencerIdMap[]> _idMap = new Dictionary<string, SequencerIdMap[]>()
        {
            {"A", new SequencerIdMap[]
                {
                    new SequencerIdMap(VectorId.ThrottleA2Ch, ChThrottle, DEVID.THRA2CHN, ChThrottleA),
                    new SequencerIdMap(VectorId.AileronA2Ch, ChAileron, DEVID.PRIA2CHN, ChAileronA),
                    new SequencerIdMap(VectorId.ElevatorA2Ch, ChElevator, DEVID.ELEA2CHN, ChElevatorA),
                    new SequencerIdMap(VectorId.RudderA2Ch, ChRudder, DEVID.RUDA2CHN, ChRudderA),
                    new SequencerIdMap(VectorId.FlapA2Ch, ChFlap, DEVID.FLPA2CHN, ChFlapA),
                    new SequencerIdMap(VectorId.TailPitchA2Ch, ChTailPitchRev, DEVID.TPIA2CHN, ChTailPitchRevA),
                    new SequencerIdMap(VectorId.MixA2Ch, ChMixerS, DEVID.MIXA2CHN, ChMixerSA),
                    new SequencerIdMap(VectorId.CamberA2Ch, ChCamberA, DEVID.CAMA2CHN, ChCamberAA)
                }
            },
            {"B", new SequencerIdMap[]
                {
                    new SequencerIdMap(VectorId.ThrottleB2Ch, ChThrottleB, DEVID.THRB2CHN, ChThrottleB),
                    new SequencerIdMap(VectorId.AileronB2Ch, ChAileronB, DEVID.PRIB2CHN, ChAileronB),
                    new SequencerIdMap(VectorId.ElevatorB2Ch, ChElevatorB, DEVID.ELEB2CHN, ChElevatorB),
                    new SequencerIdMap(VectorId.RudderB2Ch, ChRudderB, DEVID.RUDB2CHN, ChRudderB),
                    new SequencerIdMap(VectorId.FlapB2Ch, ChFlapB, DEVID.FLPB2CHN, ChFlapB),
                    new SequencerIdMap(VectorId.TailPitchB2Ch, ChTailPitchRevB, DEVID.TPIB2CHN, ChTailPitchRevB),
                    new SequencerIdMap(VectorId.MixB2Ch, ChMixerSR, DEVID.MIXB2CHN, ChMixerSB),
                    new SequencerIdMap(VectorId.CamberAB2Ch, ChCamberBA, DEVID.CAMB2CHN, ChCamberBB),
                }
            }
        };

        /// <summary>
        /// Set while one active-position handler updates the other control, so that if the
        /// assignment raises the other control's ActivePositionsChanged, that handler returns at
        /// once instead of recursing.
        /// </summary>
        private bool _inActivePositionsUpdate;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns without a layout or handlers when the splash has not run; OnDestroy uses
            // null-conditional calls so it copes with the fields left null here.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.SequencerActivity);

            AircraftType = Globals.CPCache.AircraftType;

            // Cast to uint, so a negative extra wraps to a very large index.
            _passedSequencerIndex = (uint)Intent.GetIntExtra(SELECTED_SEQUENCER_INDEX, 0);

            // Each side is filled from its own call, so UpdateUi and the spinner handlers can
            // remove entries from one side's dictionary without touching the other's.
            channelAOptions = ChannelNameUtils.GetAvailableChannelsForSequencer(Resources);
            channelBOptions = ChannelNameUtils.GetAvailableChannelsForSequencer(Resources);

            // FindControls must come first: it builds the speed arrays that UpdateUi's slider
            // conversion needs, and InitializeFromCp sets the name length on controls it found.
            FindControls();
            InitializeFromCp();
            UpdateUi();
            RegisterEventHandlers();
            UpdateSwitchSelectorText();
        }


        //This is done in a separate method because the HeliSetupActivity also enters into
        //this screen and if we want to change the switchSelector text to "Pitch control"
        //we need to have direct access
        private void UpdateSwitchSelectorText()
        {
            // Only a heli or sail model with RPITCH as the condition switch relabels both position
            // controls; any other type or switch leaves the labels as they are.
            if (isHeli() && _switchSelector.SelectedSwitch == DEVID.RPITCH)
            {
                _forwardActivePositionControl.UpdateLableTextForHeli();
                _reverseActivePositionControl.UpdateLableTextForHeli();
            }

            if (IsSail() && _switchSelector.SelectedSwitch == DEVID.RPITCH)
            {
                _forwardActivePositionControl.UpdateLableTextForSail();
                _reverseActivePositionControl.UpdateLableTextForSail();
            }
        }

        private bool isHeli()
        {
            return AircraftType == ModelType.Heli;
        }
        private bool IsSail()
        {
            return AircraftType == ModelType.Sail;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // If you leave the sequencer screen, go ahead and save
            // the sequencer values that users may have changed.  
            _saveThrottling.ExecuteSaveActionIfRunning();
        }


        /// <summary>
        /// Builds slider index to description for both duration sliders and fills the speed arrays.
        /// With a three-value Times {T0, T1, T2}, _maxSeekValue is 2: slider 0 shows T2's
        /// description and slider 2 shows T0's. A null description becomes an empty string.
        /// </summary>
        private Dictionary<int, string> GetSpeedDictionary()
        {
            Dictionary<int, string> gearSpeedDictionary = new Dictionary<int, string>();


            _speedTextValues = Enum.GetNames(typeof(Times));
            _speedEnumValues = (Times[])Enum.GetValues(typeof(Times));
            // Uses the shorter length so neither the loop nor _maxSeekValue indexes past either
            // array.
            int minLength = Math.Min(_speedTextValues.Length, _speedEnumValues.Length);
            _maxSeekValue = minLength - 1;

            for (int i = 0; i < minLength; i++)
            {
                gearSpeedDictionary.Add(i, TimeIds.GetDescription((Enum)_speedEnumValues[_maxSeekValue - i]) ?? "" );
            }

            return gearSpeedDictionary;
        }

        /// <summary>
        /// Reverses the slider index, parses that enum name back into Times and returns its
        /// GetHashCode as the stored speed. If the parse fails, the default Times value is used. A
        /// slider value outside 0.._maxSeekValue throws IndexOutOfRangeException.
        /// </summary>
        private int ConvertSliderToSpeedValue(int sliderValue)
        {
            Times.TryParse(_speedTextValues[_maxSeekValue - sliderValue], out Times userChosenDuration);
            return userChosenDuration.GetHashCode();
        }

        /// <summary>
        /// Inverse of ConvertSliderToSpeedValue: scans slider positions for the one whose enum
        /// entry hashes to speedValue. A speed that matches no entry shows as slider position 0.
        /// </summary>
        private int ConvertSpeedToSliderValue(int speedValue)
        {
            for (int i = 0; i < _speedEnumValues.Length; i++)
            {
                if (speedValue == _speedEnumValues[_maxSeekValue - i].GetHashCode())
                {
                    return i;
                }
            }

            return 0;
        }



        /// <summary>
        /// Looks up every control and sets its static limits. Short names are limited to three
        /// characters; the full-name limit is applied later from CPCache in InitializeFromCp.
        /// </summary>
        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.switchSelector);

            // Must run before any slider conversion, because it fills _speedTextValues,
            // _speedEnumValues and _maxSeekValue.
            var speedDictionary = GetSpeedDictionary();
            _forwardDurationSeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.forwardSeekBar);
            _forwardDurationSeekBar.ValueDictionary = speedDictionary;
            _forwardActivePositionControl = FindViewById<ActivePositionControl>(Resource.Id.forwardActivePosition);

            _reverseDurationSeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.backwardSeekBar);
            _reverseDurationSeekBar.ValueDictionary = speedDictionary;
            _reverseActivePositionControl = FindViewById<ActivePositionControl>(Resource.Id.reverseActivePosition);

            _nameA = FindViewById<EditTextWithIcon>(Resource.Id.nameAEditText1);
            _nameA.SetMaxLines(1);
            _nameA.SetKeyboardType();

            _nameB = FindViewById<EditTextWithIcon>(Resource.Id.nameBEditText1);
            _nameB.SetMaxLines(1);
            _nameB.SetKeyboardType();

            _shortNameA = FindViewById<EditTextWithIcon>(Resource.Id.nameAEditText2);
            _shortNameA.SetMaxLength(3);
            _shortNameA.SetMaxLines(1);
            _shortNameA.SetKeyboardType();

            _shortNameB = FindViewById<EditTextWithIcon>(Resource.Id.nameBEditText2);
            _shortNameB.SetMaxLength(3);
            _shortNameB.SetMaxLines(1);
            _shortNameB.SetKeyboardType();

            _chanASpinner = FindViewById<AirWareSpinner>(Resource.Id.chanASpinner);
            _chanASpinner = FindViewById<AirWareSpinner>(Resource.Id.chanASpinner);
            _chanBSpinner = FindViewById<AirWareSpinner>(Resource.Id.chanBSpinner);
            _channelAGraphType = FindViewById<Switch>(Resource.Id.ChannelAGraphType);
            _channelBGraphType = FindViewById<Switch>(Resource.Id.ChannelBGraphType);

            _forwardGraph = FindViewById<FivePointGraphInput>(Resource.Id.ForwardGraph);
            _reverseGraph = FindViewById<FivePointGraphInput>(Resource.Id.ReverseGraph);

            _forwardGraph.IsLeft = false;
            _reverseGraph.IsLeft = true;
        }

        /// <summary>
        /// True when the selected condition switch equals the device id of this sequencer's own A
        /// or B entry in _idMap. In that case Speed and SpeedReverse may not both be above 7282, a
        /// rule enforced here and in the slider and switch handlers.
        /// </summary>
        private bool IsCyclic()
        {
            return ViewModel.ConditionId == _idMap["A"][(int)_passedSequencerIndex].DevId
                || ViewModel.ConditionId == _idMap["B"][(int)_passedSequencerIndex].DevId;
        }

        /// <summary>
        /// Loads the record into ViewModel, applies the name length, locates the servos carrying
        /// this sequencer's A and B vectors, and enforces the 7282 rule on the stored speeds.
        /// </summary>
        private void InitializeFromCp()
        {
            bool needSaveViewModel = false;
            _sequencerRecord = Globals.CPCache.GetSequencer(_passedSequencerIndex);
            ViewModel = SequencerUtils.ToViewModel(_sequencerRecord);

            // Falls back to 16 characters when reading SequencerNameLength throws.
            int maxLength = 16;
            try
            {
                maxLength = Globals.CPCache.SequencerNameLength;
            }
            catch (Exception)
            {
                maxLength = 16;
            }

            _nameA.SetMaxLength(maxLength);

            _nameB.SetMaxLength(maxLength);

            // Each side's vector is taken from _idMap for this sequencer index; -1 means no servo
            // is driven by it yet.
            _indexA = FindChannelByVector(_idMap["A"][(int)_passedSequencerIndex].Vector);
            _indexB = FindChannelByVector(_idMap["B"][(int)_passedSequencerIndex].Vector);

            // Only the reverse speed is lowered. For example, a cyclic sequencer with Speed 9000
            // and SpeedReverse 8000 gets SpeedReverse 7282, which is written back at once.
            if (IsCyclic()
                && ViewModel.Speed > 7282
                && ViewModel.SpeedReverse > 7282)
            {
                ViewModel.SpeedReverse = 7282;
                needSaveViewModel = true;
            }

            if (needSaveViewModel)
            {
                WriteViewModel();
            }
        }

        /// <summary>
        /// Scans servos from ChCh1 up to NumServos, skipping nulls, and returns the index of the
        /// first servo whose VSource equals the vector, or -1 if none does.
        /// </summary>
        private int FindChannelByVector(VectorId id)
        {
            var numServos = Globals.CPCache.NumServos;

            for (var i = (int)ChCh1; i < numServos; ++i)
            {
                var servo = Globals.CPCache.GetServo((uint)i);

                if (servo != null && (int)servo.VSource == (int)id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Every immediate save and the throttled save go through here, so ViewModel is the single
        /// source for what gets stored.
        /// </summary>
        private void WriteViewModel()
        {
            SequencerUtils.ToRecord(_sequencerRecord, ViewModel);
            Globals.CPCache.SetSequencer(_sequencerRecord, _passedSequencerIndex);
        }


        /// <summary>
        /// Pushes ViewModel into all controls, resolves which channels the A and B spinners show,
        /// loads default and current graph data, and saves once at the end if the switch had to be
        /// corrected.
        /// </summary>
        private void UpdateUi()
        {
            bool isDirty = false;

            // SetSelectedSwitch returns the switch it actually selected; when that differs from
            // the stored id, the control's choice is adopted and the record is marked for saving.
            var selectedSwitch = _switchSelector.SetSelectedSwitch(ViewModel.ConditionId);
            if (selectedSwitch != ViewModel.ConditionId)
            {
                ViewModel.ConditionId = selectedSwitch;
                isDirty = true;
            }

            // The switch is given before the positions, matching the order used by the
            // switch-change handler.
            _forwardActivePositionControl.SetSelectedSwitch(ViewModel.ConditionId);
            _forwardActivePositionControl.ActivePositions = ViewModel.ActivePositions;

            _reverseActivePositionControl.SetSelectedSwitch(ViewModel.ConditionId);
            _reverseActivePositionControl.ActivePositions = ViewModel.ActivePositionsReverse;

            // Depends on the speed arrays built in FindControls.
            _forwardDurationSeekBar.FirstValue = ConvertSpeedToSliderValue(ViewModel.Speed);
            _reverseDurationSeekBar.FirstValue = ConvertSpeedToSliderValue(ViewModel.SpeedReverse);

            // Names are resolved for the device's current language before they are shown.
            _nameA.EditText.Text = GetFlightModeLangValue(ViewModel.TextA, Java.Util.Locale.Default.Language);
            _nameB.EditText.Text = GetFlightModeLangValue(ViewModel.TextB, Java.Util.Locale.Default.Language);

            _shortNameA.EditText.Text = GetFlightModeLangValue(ViewModel.ShortNameA, Java.Util.Locale.Default.Language);
            _shortNameB.EditText.Text = GetFlightModeLangValue(ViewModel.ShortNameB, Java.Util.Locale.Default.Language);

            // Set the ChannelA options
            if (_indexA != -1)
            {
                // Looks up the default channel name of servo _indexA (passed as _indexA + 1). If
                // that name is offered, it becomes A's selection and is removed from B's options.
                var channelName = (int)Globals.CmContainer.GetDefaultChannelName(_indexA + 1);
                if (channelAOptions.ContainsValue(channelName))
                {
                    ChannelA = channelAOptions.First(x => x.Value == channelName);
                    if (channelBOptions.Any(kv => kv.Key == ChannelA.Key))
                    {
                        channelBOptions.Remove(ChannelA.Key);
                    }
                }
                else // if the channel name not in the list make it half manual, and set the channel name for it to default in cp.
                {
                    // A servo name that is not offered selects the value-0 entry and resets that
                    // servo's source to default. First throws if the options contain no value-0
                    // entry.
                    ChannelA = channelAOptions.First(x => x.Value == 0);
                    Globals.CmContainer.ResetVSourceToDefault((byte)_indexA);
                }
            }
            else
            {
                // No servo carries A's vector, so A shows the value-0 entry.
                ChannelA = channelAOptions.First(x => x.Value == 0);
            }

            //Set the ChannelB options
            if (_indexB != -1)
            {
                // Same resolution for B; a name found here is removed from A's options.
                var channelName = (int)Globals.CmContainer.GetDefaultChannelName(_indexB + 1);
                if (channelBOptions.ContainsValue(channelName))
                {
                    ChannelB = channelBOptions.First(x => x.Value == channelName);
                    if (channelAOptions.Any(kv => kv.Key == ChannelB.Key))
                    {
                        channelAOptions.Remove(ChannelB.Key);
                    }
                }
                else // if the channel name not in the list make it half manual, and set the channel name for it to default in cp.
                {
                    ChannelB = channelBOptions.First(x => x.Value == 0);
                    Globals.CmContainer.ResetVSourceToDefault((byte)_indexB);
                }

            }
            else
            {
                ChannelB = channelBOptions.First(x => x.Value == 0);
            }


            // Options are set before selection so each selected entry is present in its spinner's
            // list.
            _chanASpinner.SetOptions(channelAOptions, true);
            _chanBSpinner.SetOptions(channelBOptions, true);
            _chanASpinner.SetSelectedItem(ChannelA, true);
            _chanBSpinner.SetSelectedItem(ChannelB, true);

            _forwardGraph.ShowDefaultSelection();
            _reverseGraph.ShowDefaultSelection();

            // Set before handlers are attached, so this does not trigger CheckedChange or a write.
            _channelAGraphType.Checked = ViewModel.OutModeA;
            _channelBGraphType.Checked = ViewModel.OutModeB;

            _forwardGraph.SetGraphATitle(ViewModel.ShortNameA);
            _reverseGraph.SetGraphATitle(ViewModel.ShortNameA);
            _forwardGraph.SetGraphBTitle(ViewModel.ShortNameB);
            _reverseGraph.SetGraphBTitle(ViewModel.ShortNameB);

            // Factory defaults are loaded into both graphs before the record's own arrays are
            // applied.
            SetDefaultSequencerValues();

            _forwardGraph.SetGraphAToStepFunction(ViewModel.OutModeA);
            _forwardGraph.SetGraphBToStepFunction(ViewModel.OutModeB);
            _forwardGraph.SetValueArrays(ViewModel.TripPosition, ViewModel.TargetA, ViewModel.TargetB);

            _reverseGraph.SetGraphAToStepFunction(ViewModel.OutModeA);
            _reverseGraph.SetGraphBToStepFunction(ViewModel.OutModeB);
            _reverseGraph.SetValueArrays(ViewModel.TripPositionReverse, ViewModel.TargetReverseA, ViewModel.TargetReverseB);

            // Only a corrected condition switch causes a save here.
            if (isDirty)
            {
                WriteViewModel();
            }
        }

        /// <summary>
        /// Values above MAX_POSITION_VALUE return 0; values up to and including it are interpolated
        /// onto 0..100.
        /// </summary>
        private int ConvertToViewModelPositions(int deviceValue)
        {
            if (deviceValue > MAX_POSITION_VALUE)
            {
                return 0;
            }
            return MathUtils.Interpolate(0, 100, MIN_POSITION_VALUE, MAX_POSITION_VALUE, deviceValue);
        }

        /// <summary>
        /// Maps the device range -2047..2047 onto -100..100 percent for the graphs' target values.
        /// </summary>
        private int ConvertAnalogToPercent(int deviceValue)
        {
            return MathUtils.Interpolate(-100, 100, -2047, 2047, deviceValue);
        }

        /// <summary>
        /// Chooses the default record for the aircraft type (any other type uses the acro
        /// defaults). It converts the first POINTS_USED trip positions and A/B targets, giving the
        /// forward arrays to the forward graph and the reverse arrays to the reverse graph.
        /// </summary>
        private void SetDefaultSequencerValues()
        {
            ISequencer sequencerRecord;
            switch (AircraftType)
            {
                case ModelType.Plane:
                    sequencerRecord = Globals.DefaultAcro.GetSequencer(_passedSequencerIndex);
                    break;
                case ModelType.Heli:
                    sequencerRecord = Globals.DefaultHeli.GetSequencer(_passedSequencerIndex);
                    break;
                case ModelType.Sail:
                    sequencerRecord = Globals.DefaultSail.GetSequencer(_passedSequencerIndex);
                    break;
                case ModelType.Mcast:
                    sequencerRecord = Globals.DefaultMulti.GetSequencer(_passedSequencerIndex);
                    break;
                default:
                    sequencerRecord = Globals.DefaultAcro.GetSequencer(_passedSequencerIndex);
                    break;
            }

            var topPositionValues = sequencerRecord.TripPosition.Take(POINTS_USED).Select(ConvertToViewModelPositions).ToArray();
            var topTargetAValues = sequencerRecord.TargetA.Take(POINTS_USED).Select(ConvertAnalogToPercent).ToArray();
            var topTargetBValues = sequencerRecord.TargetB.Take(POINTS_USED).Select(ConvertAnalogToPercent).ToArray();

            _forwardGraph.SetDefaultValueArrays(topPositionValues, topTargetAValues, topTargetBValues);

            var bottomPositionValues = sequencerRecord.TripPositionRev.Take(POINTS_USED).Select(ConvertToViewModelPositions).ToArray();
            var bottomTargetAValues = sequencerRecord.TargetRevA.Take(POINTS_USED).Select(ConvertAnalogToPercent).ToArray();
            var bottomTargetBValues = sequencerRecord.TargetRevB.Take(POINTS_USED).Select(ConvertAnalogToPercent).ToArray();

            _reverseGraph.SetDefaultValueArrays(bottomPositionValues, bottomTargetAValues, bottomTargetBValues);
        }

        /// <summary>
        /// Previews a switch move. If pos is an active position, the forward cursor moves right
        /// over the forward duration and the reverse cursor jumps far right. Otherwise the forward
        /// cursor jumps far left and the reverse cursor moves left over the reverse duration.
        /// </summary>
        private void HandleSwitchPositionChange(int pos)
        {
            var forwardDuration = string.Empty;
            var reverseDuration = string.Empty;

            if (ViewModel.ActivePositions.Contains(pos))
            {
                if (_forwardDurationSeekBar.ValueDictionary.TryGetValue(_forwardDurationSeekBar.FirstValue, out forwardDuration))
                {
                    if (forwardDuration == "Normal")
                    {
                        forwardDuration = "0.0";
                    }

                    forwardDuration = forwardDuration.Replace("s", "");
                    var forwardTime = Convert.ToDouble(forwardDuration, CultureInfo.InvariantCulture);
                    _forwardGraph.MoveCursorRight(forwardTime);

                }
                // Runs even when the forward label lookup fails, in which case only the reverse
                // cursor moves.
                _reverseGraph.MoveCursorFarRight();
            }
            else
            {
                _forwardGraph.MoveCursorFarLeft();

                if (_reverseDurationSeekBar.ValueDictionary.TryGetValue(_reverseDurationSeekBar.FirstValue, out reverseDuration))
                {
                    if (reverseDuration == "Normal")
                    {
                        reverseDuration = "0.0";
                    }


                    reverseDuration = reverseDuration.Replace("s", "");
                    var reverseTime = Convert.ToDouble(reverseDuration, CultureInfo.InvariantCulture);
                    _reverseGraph.MoveCursorLeft(reverseTime);
                }
            }
        }

        /// <summary>
        /// Wires every control and the transmitter events to ViewModel. Switch, position, channel,
        /// graph-type and OK-button changes save at once; name and graph edits go through
        /// _saveThrottling.
        /// </summary>
        private void RegisterEventHandlers()
        {
            switchEvent = Globals.cpEvents.GetButonEventObservable();

            // Button events are filtered to the sequencer's current condition switch and handed to
            // the UI thread before any cursor moves.
            _subscription = switchEvent
                .Subscribe(
                    switchClickEvent =>
                    {
                        if(ViewModel.ConditionId == switchClickEvent.Button)
                        {
                            RunOnUiThread(()=> HandleSwitchPositionChange(switchClickEvent.Position) );
                        }
                    });

            // Adopts the new condition switch and applies the 7282 rule by moving the reverse
            // slider to 1 and storing 7282, then saves before refreshing the position controls.
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                ViewModel.ConditionId = _switchSelector.SelectedSwitch;

                if(IsCyclic()
                    && ViewModel.Speed > 7282
                    && ViewModel.SpeedReverse > 7282)
                {
                    _reverseDurationSeekBar.FirstValue = 1;
                    ViewModel.SpeedReverse = 7282;
                }

                WriteViewModel();
                _forwardActivePositionControl.SetSelectedSwitch(_switchSelector.SelectedSwitch);
                _reverseActivePositionControl.SetSelectedSwitch(_switchSelector.SelectedSwitch);

                // We have to run this code on the UI thread because the _switchSelector.SetSelectedSwitch approach has issues.
                // Instead of using that approach, we could force it to be a UI thread. 
                RunOnUiThread(()=> UpdateSwitchSelectorText() );
            };

            // Removes from the reverse list any position now active forward, so a position is
            // never in both lists. For example, forward {0,1} with reverse {1,2} leaves reverse
            // {2}.
            _forwardActivePositionControl.ActivePositionsChanged += (sender, args) =>
            {
                if (_inActivePositionsUpdate)
                    return;

                _inActivePositionsUpdate = true;

                ViewModel.ActivePositions = _forwardActivePositionControl.ActivePositions;

                List<int> activePositions = new List<int>();

                foreach (int pos in ViewModel.ActivePositionsReverse)
                {
                    if (!ViewModel.ActivePositions.Contains(pos))
                    {
                        activePositions.Add(pos);
                    }
                }
                ViewModel.ActivePositionsReverse = activePositions.ToArray();
                _reverseActivePositionControl.ActivePositions = activePositions.ToArray();
                WriteViewModel();

                _inActivePositionsUpdate = false;

            };

            // Mirror of the forward handler: positions now active in reverse are removed from the
            // forward list.
            _reverseActivePositionControl.ActivePositionsChanged += (sender, args) =>
            {
                if (_inActivePositionsUpdate)
                    return;

                _inActivePositionsUpdate = true;

                ViewModel.ActivePositionsReverse = _reverseActivePositionControl.ActivePositions;

                List<int> activePositions = new List<int>();

                foreach (int pos in ViewModel.ActivePositions)
                {
                    if (!ViewModel.ActivePositionsReverse.Contains(pos))
                    {
                        activePositions.Add(pos);
                    }

                }
                ViewModel.ActivePositions = activePositions.ToArray();
                _forwardActivePositionControl.ActivePositions = activePositions.ToArray();

                WriteViewModel();

                _inActivePositionsUpdate = false;
            };

            _chanASpinner.ItemSelected += (sender, args) =>
            {
                // we need this Item selected spinner for the Channel A and B spinners to avoid
                // getting into an infinite loop that freezes the screen because when you update
                // one spinner in AirWareSpinner.cs it triggers updates on both.

                if (IsSpinnerAItemChanging == true)
                {
                    IsSpinnerAItemChanging = false;
                    return;
                }

                // Update Model and clear items from locally stored
                // available channels.
                ChannelA = args;
                // B's list is rebuilt from the full set each time, so a channel A released earlier
                // becomes available to B again; only A's current pick is removed, and the value-0
                // entry is never removed.
                channelBOptions = ChannelNameUtils.GetAvailableChannelsForSequencer(Resources);

                if (channelBOptions.Any(kv => kv.Value == args.Value))
                {
                    // if the spinner holds a real channel name remove it
                    // from the available spinners
                    if (args.Value != 0)
                    {
                        channelBOptions.Remove(args.Key);
                    }
                    // set a flag for isSpinB to know we cant enter because of this update
                    IsSpinnerBItemChanging = true;
                    // update the configured spinner
                    _chanBSpinner.SetOptions(channelBOptions, true);
                    // set the flag again before restoring the selected item
                    IsSpinnerBItemChanging = true;
                    // SetOptions may have changed B's selection, so ChannelB is selected again to
                    // keep B's previous pick.
                    _chanBSpinner.SetSelectedItem(ChannelB, true);
                }


                // Rewires the servos for side A to match the new spinner selection.
                UpdateOutputChannel("A", _chanASpinner);
            };

            // Mirror of A's handler with the roles of the two spinners swapped.
            _chanBSpinner.ItemSelected += (sender, args) =>
            {
                if (IsSpinnerBItemChanging == true)
                {
                    IsSpinnerBItemChanging = false;
                    return;
                }

                ChannelB = args;
                channelAOptions = ChannelNameUtils.GetAvailableChannelsForSequencer(Resources);

                if (channelAOptions.Any(kv => kv.Value == args.Value))
                {
                    if (args.Value != 0)
                    {
                        channelAOptions.Remove(args.Key);
                    }

                    IsSpinnerAItemChanging = true;
                    _chanASpinner.SetOptions(channelAOptions, true);

                    IsSpinnerAItemChanging = true;
                    _chanASpinner.SetSelectedItem(ChannelA, true);
                }

                UpdateOutputChannel("B", _chanBSpinner);
            };

            // Under the 7282 rule, slider 0 is not allowed while SpeedReverse is above 7282, so it
            // is moved to 1 before conversion. For example, a cyclic sequencer with SpeedReverse
            // 8000 and a user choice of 0 stores the speed for slider 1.
            _forwardDurationSeekBar.OkClicked += (sender, args) =>
            {
                if(IsCyclic()
                    && _forwardDurationSeekBar.FirstValue == 0
                    && ViewModel.SpeedReverse > 7282)
                {
                    _forwardDurationSeekBar.FirstValue = 1;
                }
                ViewModel.Speed = ConvertSliderToSpeedValue(_forwardDurationSeekBar.FirstValue);
                WriteViewModel();
            };

            // Resets the slider to 0, or to 1 under the 7282 rule; this handler itself does not
            // change ViewModel or save.
            _forwardDurationSeekBar.ResetClicked += (sender, args) =>
            {
                var firstValue = 0;

                if (IsCyclic() && ViewModel.SpeedReverse > 7282)
                {
                    firstValue = 1;
                }

                _forwardDurationSeekBar.FirstValue = firstValue;
            };

            // Same rule as the forward OK handler, checked against Speed.
            _reverseDurationSeekBar.OkClicked += (sender, args) =>
            {
                if(IsCyclic()
                    && _reverseDurationSeekBar.FirstValue == 0
                    && ViewModel.Speed > 7282)
                {
                    _reverseDurationSeekBar.FirstValue = 1;
                }

                ViewModel.SpeedReverse = ConvertSliderToSpeedValue(_reverseDurationSeekBar.FirstValue);
                WriteViewModel();
            };

            // Same reset rule as the forward slider, checked against Speed.
            _reverseDurationSeekBar.ResetClicked += (sender, args) =>
            {
                var firstValue = 0;

                if (IsCyclic() && ViewModel.Speed > 7282)
                {
                    firstValue = 1;
                }

                _reverseDurationSeekBar.FirstValue = firstValue;
            };

            // The throttled save writes the whole ViewModel, so several edits made before it fires
            // are stored together.
            _saveThrottling.SaveAction = () =>
            {
                WriteViewModel();
            };

            // Typing updates ViewModel on every change but only restarts the throttle, so not
            // every keystroke is saved.
            _nameA.TextChanged += (sender, args) =>
            {
                ViewModel.TextA = _nameA.EditText.Text;
                _saveThrottling.Start();
            };

            // Graph titles follow the short name immediately, even though saving is delayed.
            _shortNameA.TextChanged += (sender, args) =>
            {
                ViewModel.ShortNameA = _shortNameA.EditText.Text;
                _saveThrottling.Start();
                _forwardGraph.SetGraphATitle(ViewModel.ShortNameA);
                _reverseGraph.SetGraphATitle(ViewModel.ShortNameA);
            };

            _nameB.TextChanged += (sender, args) =>
            {
                ViewModel.TextB = _nameB.EditText.Text;
                _saveThrottling.Start();
                _forwardGraph.SetGraphBTitle(ViewModel.ShortNameB);
                _reverseGraph.SetGraphBTitle(ViewModel.ShortNameB);
            };

            _shortNameB.TextChanged += (sender, args) =>
            {
                ViewModel.ShortNameB = _shortNameB.EditText.Text;
                _saveThrottling.Start();
                _forwardGraph.SetGraphBTitle(ViewModel.ShortNameB);
                _reverseGraph.SetGraphBTitle(ViewModel.ShortNameB);
            };

            // Saves the output mode at once and switches step-function drawing for channel A on
            // both graphs.
            _channelAGraphType.CheckedChange += (sender, args) =>
            {
                ViewModel.OutModeA = args.IsChecked;
                WriteViewModel();
                _forwardGraph.SetGraphAToStepFunction(ViewModel.OutModeA);
                _reverseGraph.SetGraphAToStepFunction(ViewModel.OutModeA);
            };

            // Same as channel A's handler, for channel B.
            _channelBGraphType.CheckedChange += (sender, args) =>
            {
                ViewModel.OutModeB = args.IsChecked;
                WriteViewModel();
                _forwardGraph.SetGraphBToStepFunction(ViewModel.OutModeB);
                _reverseGraph.SetGraphBToStepFunction(ViewModel.OutModeB);
            };

            // A reset on the forward graph resets the reverse graph too. Otherwise only changes to
            // point 0 or point 4, the first and last of the five, are copied to the reverse graph,
            // as either a time shift or a value change on the same channel.
            _forwardGraph.ValuesHaveUpdated += (sender, args) =>
            {
                RunOnUiThread(() =>
                {
                    if (args.IsReset)
                    {
                        _reverseGraph.ResetValues();
                        return;
                    }

                    //only the first and last values are passed on to the bottom graph
                    if (args.CurrentSelectedItem == 0 ||
                        args.CurrentSelectedItem == 4)
                    {

                        if (args.IsAdjustTimeValue)
                        {
                            _reverseGraph.UpdateAdjustTimeValueBy(args.Amount, args.CurrentSelectedItem);
                        }

                        else
                        {
                            _reverseGraph.UpdateAdjustSelectedValue(args.Amount,
                                    args.CurrentSelectedItem, args.CurrentlySelectedChannel);
                        }

                    }
                });
                // Started outside the UI-thread block, so the save is scheduled for resets as
                // well.
                _saveThrottling.Start();
            };

            // Mirror of the forward graph handler, copying reverse-graph edits to the forward
            // graph.
            _reverseGraph.ValuesHaveUpdated += (sender, args) =>
            {
                RunOnUiThread(() =>
                {
                    if (args.IsReset)
                    {
                        _forwardGraph.ResetValues();
                        return;
                    }

                    //only the first and last values are passed on to the top graph
                    if (args.CurrentSelectedItem == 0 ||
                        args.CurrentSelectedItem == 4)
                    {

                        if (args.IsAdjustTimeValue)
                        {
                            _forwardGraph.UpdateAdjustTimeValueBy(args.Amount, args.CurrentSelectedItem);
                        }
                        else
                        {
                            _forwardGraph.UpdateAdjustSelectedValue(args.Amount,
                                args.CurrentSelectedItem, args.CurrentlySelectedChannel);
                        }

                    }
                });
                _saveThrottling.Start();
            };

        }

        /// <summary>
        /// First looks for the servo that currently carries this side's sequencer name and resets
        /// it to its default name. Then, unless value 0 was chosen, it finds the first servo with
        /// the chosen name and gives it this side's source id, name and vector from _idMap, storing
        /// it with SetServo. Choosing value 0 leaves the side without a servo.
        /// </summary>
        private void UpdateOutputChannel(string channelLetter, AirWareSpinner spinner)
        {
            int foundIndex;
            ChName oldName = _idMap[channelLetter][(int)_passedSequencerIndex].NameId;
            IServo oldServo = CPCache.FindServo(oldName, out foundIndex);
            if (oldServo != null)
            {
                // Change orginal channel to manaual and its name property to default for cp.
                Globals.CmContainer.ResetChannelToDefault(FieldName.ChName, (byte)foundIndex);
            }
            // Value 0 is the no-channel entry, so nothing else is assigned.
            if (spinner.SelectedItem.Value != 0)
            {
                // Find new servo setting it to auto and changing its name property to sequencer name
                IServo newServo = CPCache.FindServo((ChName)spinner.SelectedItem.Value, out foundIndex);
                if (newServo != null)
                {
                    var numServos = Globals.CPCache.NumServos;
                    for (var i = (uint)ChCh1; i < numServos; ++i)
                    {
                        var servo = Globals.CPCache.GetServo(i);

                        if (servo != null && servo.Name == newServo.Name)
                        {
                            servo.SourceId = _idMap[channelLetter][(int)_passedSequencerIndex].DevId;
                            servo.Name = _idMap[channelLetter][(int)_passedSequencerIndex].NameId;
                            servo.VSource = (VSourceId)_idMap[channelLetter][(int)_passedSequencerIndex].Vector;
                            Globals.CPCache.SetServo(servo, i);

                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Null-conditional calls cover an OnCreate that returned early. Disposing the subscription
        /// stops button events from reaching HandleSwitchPositionChange after the activity is gone.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _forwardGraph?.OnDestroy();
            _reverseGraph?.OnDestroy();
            _subscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
            _forwardActivePositionControl?.UnsubscribeSwitchEvent();
            _reverseActivePositionControl?.UnsubscribeSwitchEvent();
        }
    }
}
