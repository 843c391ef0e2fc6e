/*
 * Serves the configuration screens with one object over the current model and the transmitter.
 * Model edits read a record from CurModel's IChanProc, change it, and write it back with the
 * matching Set call. Resets compare against a second IChanProc that holds the aircraft type's
 * defaults; it is pulled lazily and pulled again when the type changes or Reset is called. A
 * channel's availability comes from comparing its name with its default name. Identity, region, RF
 * module, glue data and calibration go straight to CP fields, and binding is started on the CP,
 * then watched on a worker task that reports once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AirWare.ChannelProcessor;
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;
using ModelLib.Bind;
using ModelLib.Common;
using Shared.DataStructures;
using Shared.Records;
using Shared.ViewModels;

namespace ModelLib.GenericModel
{
    /// <summary>
    /// The current model on the channel processor, and the transmitter's identity, binding and
    /// calibration, for both transmitters: the model's records go through its IChanProc, the rest
    /// through the CP fields of the identification, status, calibration and trainer groups.
    /// Channel numbers are 0-based servo indexes.
    /// </summary>
    public class CurModelContainer : ICurModelContainer
    {
        /// <summary>
        /// The bind watch polls every 250 ms for at most 60 s: 240 sleeps after the first read, 241
        /// reads in all.
        /// </summary>
        private const int BindPollMs = 250;
        private const int BindTimeoutMs = 60000;
        /// <summary>
        /// GlueDataWords and SerialNumberLength size the read buffers; FirstTrimDevice is the DEVID
        /// of the first trim, used by TrimOf.
        /// </summary>
        private const int GlueDataWords = 7;
        private const int SerialNumberLength = 16;
        private const int FirstTrimDevice = 150;

        /// <summary>
        /// Servo indexes in the order a sail winch takes them: CH16, CH8, CH15, CH7 ... CH9, CH1.
        /// </summary>
        private static readonly uint[] SailMotorOrder = { 15, 7, 14, 6, 13, 5, 12, 4, 11, 3, 10, 2, 9, 1, 8, 0 };

        private readonly ICPComms _cp;
        private readonly CurModel _curModel;
        private IChanProc _defaults;

        /// <summary>
        /// cp may be null; event handlers are only registered when the link exists and reports
        /// IsInitialized, so a container built before then never hooks CP events into this
        /// CurModel.
        /// </summary>
        public CurModelContainer(ICPComms cp, ICPEvents cpEvents)
        {
            _cp = cp;
            _curModel = new CurModel(cp);
            if (cp != null && cp.IsInitialized() && cpEvents != null)
            {
                _curModel.RegisterEventHandlers(cpEvents);
            }
        }

        public CurModel GetCurModel()
        {
            return _curModel;
        }

        /// <summary>
        /// Read on every use, so edits always target whatever config CurModel holds at that moment.
        /// </summary>
        private IChanProc Model => _curModel._CPConfig;

        /// <summary>
        /// The default model of the current aircraft type, pulled from the CP once.
        /// </summary>
        private IChanProc Defaults
        {
            get
            {
                // Pulls again when nothing is cached or the current model's aircraft type differs
                // from the cached one; otherwise every reset and availability check reuses the
                // same defaults.
                if (_defaults == null || _defaults.AircraftType != Model.AircraftType)
                {
                    _defaults = ChanProcFactory.NewChanProc(_cp);
                    _defaults.PullDefaultFromCP(null, Model.AircraftType);
                }
                return _defaults;
            }
        }

        /// <summary>
        /// Forgets what was read for the model before, after another model became current.
        /// </summary>
        public void Reset()
        {
            // The next Defaults access then pulls again, even if the aircraft type is unchanged.
            _defaults = null;
        }

        public void ResetChannelToDefault(FieldName fieldName, byte channelNumber)
        {
            var servo = Model.GetServo(channelNumber);
            var original = Defaults.GetServo(channelNumber);
            // Nothing is reset when either servo is missing, and this check runs before the
            // switch, so trim fields also need a valid channel number.
            if (servo == null || original == null)
            {
                return;
            }

            switch (fieldName)
            {
                case FieldName.All:
                    // The whole default servo replaces the current one and is written back after
                    // the switch.
                    servo = original.Clone();
                    break;
                case FieldName.ChannelVSource:
                    servo.VSource = original.VSource;
                    break;
                case FieldName.ChannelSourceId:
                    servo.SourceId = original.SourceId;
                    break;
                case FieldName.MonitorSwitch:
                    servo.ConditionId = original.ConditionId;
                    break;
                case FieldName.ServoName:
                    servo.Name = original.Name;
                    servo.UseManualName = original.UseManualName;
                    servo.NameShort = original.NameShort;
                    servo.NameLong = original.NameLong;
                    break;
                case FieldName.ChannelName:
                case FieldName.ChName:
                    servo.Name = original.Name;
                    break;
                // Every other field name is taken as a trim field: the default trim record is
                // written back for that trim device, and the servo is not rewritten.
                default:
                    var trim = TrimOf(fieldName);
                    Model.SetTrim(Defaults.GetTrim(trim), trim);
                    return;
            }
            Model.SetServo(servo, channelNumber);
        }

        public void ResetVSourceToDefault(byte channelNumber)
        {
            ResetChannelToDefault(FieldName.ChannelVSource, channelNumber);
        }

        public void UpdateChannelProperty(FieldName fieldName, ChName oldChannelName, ChName desiredChannelName)
        {
            // Renames every servo currently named oldChannelName, writing each one back
            // separately, so duplicates are all renamed.
            for (uint i = 0; i < Model.NumServos; i++)
            {
                var servo = Model.GetServo(i);
                if (servo != null && servo.Name == oldChannelName)
                {
                    servo.Name = desiredChannelName;
                    Model.SetServo(servo, i);
                }
            }
        }

        public void SetChannelProperty(FieldName fieldName, byte channelNumber, long desiredValue)
        {
            // Reads the servo, changes one member chosen by fieldName, and writes the whole servo
            // back; desiredValue is cast to that member's type.
            var servo = Model.GetServo(channelNumber);
            switch (fieldName)
            {
                case FieldName.ChannelVSource:
                    servo.VSource = (VSourceId)desiredValue;
                    break;
                case FieldName.ChannelSourceId:
                    servo.SourceId = (DEVID)desiredValue;
                    break;
                case FieldName.MonitorSwitch:
                    servo.ConditionId = (DEVID)desiredValue;
                    break;
                case FieldName.ChannelName:
                case FieldName.ServoName:
                case FieldName.ChName:
                    servo.Name = (ChName)desiredValue;
                    break;
                case FieldName.All:
                    return;
                // Trim fields: names ending in MaxClicks set the maximum click count, all others
                // set the step size, and only the trim record is written.
                default:
                    var trimId = TrimOf(fieldName);
                    var trim = Model.GetTrim(trimId);
                    if (fieldName.ToString().EndsWith("MaxClicks"))
                        trim.TrimMaxClicks = (int)desiredValue;
                    else
                        trim.TrimStepSize = (uint)desiredValue;
                    Model.SetTrim(trim, trimId);
                    return;
            }
            Model.SetServo(servo, channelNumber);
        }

        /// <summary>
        /// The trim device of a trim field: throttle, aileron, elevator, rudder, left, right.
        /// </summary>
        private static DEVID TrimOf(FieldName fieldName)
        {
            // Each trim takes two consecutive FieldName values starting at ThrottleTrimSize, and
            // integer division by 2 pairs them: ThrottleTrimSize and the value after it give 150 +
            // 0 = 150, and the next two give 151.
            return (DEVID)(FirstTrimDevice + ((int)fieldName - (int)FieldName.ThrottleTrimSize) / 2);
        }

        public ChName GetDefaultChannelName(int channelNumber)
        {
            // Takes a 1-based channel number, unlike the rest of the class, so channel 1 reads
            // default servo 0; a missing default servo gives ChName.NONE.
            return Defaults.GetServo((uint)(channelNumber - 1))?.Name ?? ChName.NONE;
        }

        /// <summary>
        /// A channel is free while it still has its default auxiliary channel name.
        /// </summary>
        private bool IsAvailable(uint index, IServo servo)
        {
            var name = Defaults.GetServo(index)?.Name;
            // Three conditions must hold: the servo exists, its name still equals the default name
            // for that index, and that default name lies in the CHNAME_AX1 to CHNAME_XP8 range.
            return servo != null && servo.Name == name && name >= ChName.CHNAME_AX1 && name <= ChName.CHNAME_XP8;
        }

        public IServo GetNextAvailableChannelForSailMotor()
        {
            // Drops indexes the model lacks, then takes the first free one in winch order, so with
            // 8 servos the order becomes 7, 6, 5 ... 0. When none is free, FirstOrDefault yields a
            // default tuple and the result is null.
            return SailMotorOrder.Where(i => i < Model.NumServos)
                .Select(i => (index: i, servo: Model.GetServo(i)))
                .FirstOrDefault(s => IsAvailable(s.index, s.servo)).servo;
        }

        /// <summary>
        /// The free channels, and those a sequencer drives (named SWITCHA to SWITCHP), each under
        /// its default name, so the sequencer screen shows again the one it took.
        /// </summary>
        public List<ChName> GetAvailableChannelsForSequencer()
        {
            var names = new List<ChName>();
            for (uint i = 0; i < Model.NumServos; i++)
            {
                var servo = Model.GetServo(i);
                var original = Defaults.GetServo(i);
                // && binds tighter than ||: a channel counts if it is free, or if its name is in
                // SWITCHA..SWITCHP and its default servo passes IsAvailable. A null servo makes
                // the lifted comparison false, and IsAvailable is false for a null original, so
                // original is not null below.
                if (IsAvailable(i, servo) || servo?.Name >= ChName.SWITCHA && servo.Name <= ChName.SWITCHP && IsAvailable(i, original))
                {
                    // Adds the default name, not the current one, so a channel now named SWITCHC
                    // is listed under its default auxiliary name.
                    names.Add(original.Name);
                }
            }
            return names;
        }

        public List<ChName> GetAvailableChannelsInclusive(ChName inclusiveChannelNameId = default(ChName))
        {
            var names = GetAvailableChannelsForSequencer();
            // NONE adds nothing, and a name already in the list is not added twice.
            if (inclusiveChannelNameId != ChName.NONE && !names.Contains(inclusiveChannelNameId))
            {
                names.Add(inclusiveChannelNameId);
            }
            return names;
        }

        public FlightModeViewModel GetFlightModes()
        {
            var flightMode = Model.GetFlightMode();
            var viewModel = new FlightModeViewModel
            {
                SwitchA = flightMode.SwitchA,
                SwitchB = flightMode.SwitchB,
                SwitchC = flightMode.SwitchC,
                SwitchD = flightMode.SwitchD,
                ActivePositions = (ushort)flightMode.ActivePositions
            };
            // The priority loop runs over the view model's array length.
            for (int i = 0; i < viewModel.PriorityMode.Length; i++)
            {
                viewModel.PriorityMode[i] = (byte)flightMode.PriorityMode[i];
            }
            // OutputTable is flat and is read row-major into the 2D view: with 4 columns, entry 5
            // lands in row 1, column 1. OutputTable's length sets how many entries are copied, and
            // the view's second dimension sets the row width.
            int columns = viewModel.OutputFlightModes.GetLength(1);
            for (int i = 0; i < flightMode.OutputTable.Length; i++)
            {
                viewModel.OutputFlightModes[i / columns, i % columns] = (byte)flightMode.OutputTable[i];
            }
            return viewModel;
        }

        public void SetFlightModes(FlightModeViewModel viewModel)
        {
            var flightMode = Model.GetFlightMode();
            flightMode.SwitchA = viewModel.SwitchA;
            flightMode.SwitchB = viewModel.SwitchB;
            flightMode.SwitchC = viewModel.SwitchC;
            flightMode.SwitchD = viewModel.SwitchD;
            flightMode.ActivePositions = viewModel.ActivePositions;
            for (int i = 0; i < viewModel.PriorityMode.Length; i++)
            {
                flightMode.PriorityMode[i] = viewModel.PriorityMode[i];
            }
            // The same row-major mapping runs in reverse, then the whole flight-mode record is
            // written back in one SetFlightMode call.
            int columns = viewModel.OutputFlightModes.GetLength(1);
            for (int i = 0; i < flightMode.OutputTable.Length; i++)
            {
                flightMode.OutputTable[i] = viewModel.OutputFlightModes[i / columns, i % columns];
            }
            Model.SetFlightMode(flightMode);
        }

        /// <summary>
        /// The output table is square: one row per position of switch A, one column per position
        /// of switch B.
        /// </summary>
        public LogicalSwitchViewModel GetLogicalSwitch(DEVID switchId)
        {
            var logicalSwitch = Model.GetLogicalSwitch(switchId);
            var viewModel = new LogicalSwitchViewModel { SwitchA = logicalSwitch.SwitchA, SwitchB = logicalSwitch.SwitchB };
            // Copies only as many positions as both arrays hold.
            Array.Copy(logicalSwitch.Position, viewModel.Position, Math.Min(logicalSwitch.Position.Length, viewModel.Position.Length));
            // Size is the integer square root of the flat table's length: 9 entries give size 3,
            // and entry 5 maps to row 1, column 2. With 10 entries the size is still 3 and only
            // the first 9 are copied.
            int size = (int)Math.Sqrt(logicalSwitch.OutputTable.Length);
            for (int i = 0; i < size * size; i++)
            {
                viewModel.OutputTable[i / size, i % size] = (byte)logicalSwitch.OutputTable[i];
            }
            return viewModel;
        }

        public void SetLogicalSwitch(LogicalSwitchViewModel viewModel, DEVID switchId)
        {
            var logicalSwitch = Model.GetLogicalSwitch(switchId);
            logicalSwitch.SwitchA = viewModel.SwitchA;
            logicalSwitch.SwitchB = viewModel.SwitchB;
            Array.Copy(viewModel.Position, logicalSwitch.Position, Math.Min(logicalSwitch.Position.Length, viewModel.Position.Length));
            // The same square mapping goes back into the flat table, and entries beyond size *
            // size keep their current values.
            int size = (int)Math.Sqrt(logicalSwitch.OutputTable.Length);
            for (int i = 0; i < size * size; i++)
            {
                logicalSwitch.OutputTable[i] = viewModel.OutputTable[i / size, i % size];
            }
            Model.SetLogicalSwitch(logicalSwitch, switchId);
        }

        public BindType GetBindType()
        {
            // A new Binder turns the raw byte from CurModel into a BindType on each call.
            return new Binder(_curModel).GetBindType((RawBindType)_curModel.GetBindType());
        }

        public BindType GetTrainerBindType()
        {
            return new Binder(_curModel).GetBindType((RawBindType)_curModel.GetTrainerBindType());
        }

        /// <summary>
        /// Starts the bind through the channel processor and reports its outcome once: bound, or the state it is left in after a minute.
        /// </summary>
        public void StartBinding(Action<BindState> callback)
        {
            // Returns as soon as the bind is started; the outcome arrives through callback on a
            // worker task.
            _cp.StartBind();
            WatchBind(_curModel.GetBindStatus, callback);
        }

        public void StartTrainerBinding(Action<BindState> callback)
        {
            // Trainer binding is switched on and off by writing 1 or 0 to the trainer bind
            // subgroup, and its state is then polled the same way as the main bind.
            _cp.SetField(TrainerField(SubGroupId.SG3_SUBID_TR_RECEIVER_BIND), (byte)1);
            WatchBind(_curModel.GetTrainerBindStatus, callback);
        }

        public void StopTrainerBinding()
        {
            _cp.SetField(TrainerField(SubGroupId.SG3_SUBID_TR_RECEIVER_BIND), (byte)0);
        }

        private static FieldDataX TrainerField(SubGroupId subGroup)
        {
            return new FieldDataX { GroupId = (byte)GroupId.SG3_ID_TRAINER, SubGroupId = (byte)subGroup };
        }

        private static void WatchBind(Func<byte> readState, Action<BindState> callback)
        {
            Task.Run(() =>
            {
                // Stops early on Bound; otherwise, after the timeout, the last state read is
                // passed on as it is. The raw byte is cast straight to BindState, and the callback
                // runs on the worker thread; a null callback leaves the poll running without a
                // report.
                int state = readState();
                for (int waited = 0; state != (int)RawBindState.Bound && waited < BindTimeoutMs; waited += BindPollMs)
                {
                    Thread.Sleep(BindPollMs);
                    state = readState();
                }
                callback?.Invoke((BindState)state);
            });
        }

        private static FieldDataX IdentField(SubGroupId subGroup)
        {
            return new FieldDataX { GroupId = (byte)GroupId.SG3_ID_IDENTIFICATION, SubGroupId = (byte)subGroup };
        }

        /// <summary>
        /// The serial number, up to 16 ASCII characters.
        /// </summary>
        public string GetSerialNumber()
        {
            // The buffer starts zeroed, so bytes the CP leaves at 0 are trimmed off the end: a
            // 10-character serial gives a 10-character string.
            var bytes = new byte[SerialNumberLength];
            _cp.ReadBytesWithRetry(IdentField(SubGroupId.SG3_SUBID_IDENT_SERIAL_NUMBER), bytes);
            return Encoding.ASCII.GetString(bytes).TrimEnd('\0');
        }

        public FirmwareVersionInfo GetFirmwareVersion()
        {
            // Three separate byte reads, for major, minor and build, made in that order.
            return new FirmwareVersionInfo(
                _cp.GetCPField<byte>(IdentField(SubGroupId.SG3_SUBID_IDENT_FW_MAJOR_VERSION)),
                _cp.GetCPField<byte>(IdentField(SubGroupId.SG3_SUBID_IDENT_FW_MINOR_VERSION)),
                _cp.GetCPField<byte>(IdentField(SubGroupId.SG3_SUBID_IDENT_FW_BUILD_VERSION)));
        }

        public uint GetRfPID()
        {
            return _cp.GetCPField<uint>(IdentField(SubGroupId.SG3_SUBID_IDENT_RF_PID));
        }

        public int GetRfCodeVersion()
        {
            // The CP field is a byte, widened to int.
            return _cp.GetCPField<byte>(IdentField(SubGroupId.SG3_SUBID_IDENT_RF_CODE_VERSION));
        }

        public uint GetSecuritySerial()
        {
            return _cp.GetCPField<uint>(IdentField(SubGroupId.SG3_SUBID_IDENT_SECURITY_SERIAL));
        }

        public byte GetRegion()
        {
            return _cp.GetCPField<byte>(IdentField(SubGroupId.SG3_SUBID_IDENT_SYSTEM_REGION));
        }

        public void SetRegion(byte region)
        {
            _cp.SetField(IdentField(SubGroupId.SG3_SUBID_IDENT_SYSTEM_REGION), region);
        }

        private static FieldDataX RfModuleTypeField()
        {
            // The RF module type lives in the transmitter-system identification group, not in the
            // identification group the other getters use.
            return new FieldDataX { GroupId = (byte)GroupId.SG3_ID_TXSYS_IDENT, SubGroupId = (byte)SubGroupId.SG3_SUBID_TXSYS_RF_MODULE_TYPE };
        }

        public RfModType GetRfModType()
        {
            // The byte is cast straight to RfModType, so a value with no enum name gives an
            // unnamed value, and GetRfModTypeStr then returns its number as text.
            return (RfModType)_cp.GetCPField<byte>(RfModuleTypeField());
        }

        public string GetRfModTypeStr()
        {
            return GetRfModType().ToString();
        }

        public void SetRfModType(RfModType moduleType)
        {
            _cp.SetField(RfModuleTypeField(), (byte)moduleType);
        }

        /// <summary>
        /// The raw values of the calibrated analog inputs.
        /// </summary>
        public short[] GetGlueData()
        {
            // Seven words are read in one call from the status group.
            var words = new short[GlueDataWords];
            _cp.ReadWordsWithRetry(new FieldDataX { GroupId = (byte)GroupId.SG3_ID_STATUS_INFO, SubGroupId = (byte)SubGroupId.SG3_SUBID_STAT_GLUE_DATA }, words);
            return words;
        }

        public void SetCalibration(IEnumerable<CalibrationSettings> calibrationSettings)
        {
            foreach (var settings in calibrationSettings)
            {
                // One field object per analog input, with GroupIndex set to that input; only
                // SubGroupId changes between the three writes, which go out in the order max, min,
                // neutral. An empty sequence writes nothing.
                var field = new FieldDataX { GroupId = (byte)GroupId.SG3_ID_CALIBRATION_INFO, GroupIndex = settings.AnalogIndex };
                field.SubGroupId = (byte)SubGroupId.SG3_SUBID_CALIB_MAX;
                _cp.SetField(field, settings.Max);
                field.SubGroupId = (byte)SubGroupId.SG3_SUBID_CALIB_MIN;
                _cp.SetField(field, settings.Min);
                field.SubGroupId = (byte)SubGroupId.SG3_SUBID_CALIB_NEUTRAL;
                _cp.SetField(field, settings.Neutral);
            }
        }
    }
}
