/*
 * Wraps a native channel-processor protocol library: it opens the library with serial and USB port
 * settings, hands it static callbacks, and turns what the library reports into Rx streams and
 * cached state. Native calls enter through OnCpEvent, OnTelemetryEvent, OnFwdPgmEvent and the
 * progress callbacks. These decode the unmanaged payloads with Marshal and push the results into
 * static subjects, which the public Get...Observable methods filter by event type. Field reads and
 * writes address the device by field id, and several helpers retry once on a transmit timeout.
 * Button, flight-mode and runtime events update static caches that GetDevicePosition reads before
 * it falls back to a field read. InitializeProtocol must run once before field access, and
 * TerminateProtocol must run before the library can be initialized again.
 */
using System;
using System.Reactive.Linq;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.FwdPgm;
using AirWare.ChannelProcessor.Protocol;
using AirWare.ChannelProcessor.Protocol.Events;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using AirWare.ChannelProcessor.Telemetry;
using IXInterface;
using IXInterface.CPComms;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using IX20Implementation;
using Shared;
using Shared.Events;
using Shared.DataStructures;
using System.Linq;
using System.Timers;
using static IX20Implementation.LibSg3v2Protocol;
using Constants = IXInterface.Constants;
using DevId = IXInterface.Constants.DEVID;

namespace IX20App
{
    /// <summary>
    /// All protocol state and every subject are static, so all instances share one native session.
    /// Only one instance may be initialized at a time; a second initialization throws until
    /// TerminateProtocol runs.
    /// </summary>
    public class IX20ChannelProcessor : ICPComms, ICPEvents, IDisposable
    {
        /// <summary>
        /// Timeout passed to the native library by the single-byte writes, the string write, the
        /// marshaled-field reads and IsRFEnabled. The read helpers name this parameter in
        /// milliseconds.
        /// </summary>
        public static readonly uint DEFAULT_TIMEOUT = 250;
        public static readonly uint LONG_TIMEOUT = 5000;
        public static readonly byte DEFAULT_RECORD_ADDRESS = 0x80;

        /// <summary>
        /// Size of the unmanaged buffer ImportLegacyModelFile asks the native import to fill. The
        /// same bytes are then handed to CpConverter.
        /// </summary>
        public const int DEFAULT_OLD_CP_DATA_SIZE = 7296;
        
        public List<IDisposable> AudioEventsSubscribers { get; set; } = new List<IDisposable>();

        /// <summary>
        /// Raised by EnableRFCommunications 250 ms after a request to enable RF, with a boxed true
        /// as the sender.
        /// </summary>
        public event EventHandler CheckWarningsHandler;
        /// <summary>
        /// Enter and Leave are raised only by setHibernateActive, and only when the value actually
        /// changes.
        /// </summary>
        public event EventHandler EnterHibernateHandler;
        public event EventHandler LeaveHibernateHandler;
        /// <summary>
        /// Raised after a successful RF call; the bool argument is the state that was requested,
        /// not a value read back from the device.
        /// </summary>
        public event EventHandler<bool> RfStateChangedHandler;
        public bool IsInTestMode { get; set; }

        /// <summary>
        /// Created lazily by StartChannelMonitorTimer and reused on every later start. It is
        /// stopped by StopChannelMonitorTimer and by Dispose.
        /// </summary>
        private System.Timers.Timer _channelMonitorTimer;

        /// <summary>
        /// Static, so the guard against a second initialization holds across all instances.
        /// TerminateProtocol clears it.
        /// </summary>
        private static bool _isInitialized = false;

        /// <summary>
        /// Set by RegisterExportCallbacks from the export delegate that _exportDelegateHandle keeps
        /// alive.
        /// </summary>
        private IntPtr _ptrToExportProgressCallback = IntPtr.Zero;

        /// <summary>
        /// These port names and baud rates are passed together to initLibSG3_Ex.
        /// </summary>
        private const string SerialPortName = "/dev/ttyS3";
        private const int SerialBaudRate = 115200;
        private const string USBPortName = "/dev/usb/tty1-1:1.0";
        private const int USBBaudRate = 115200;
        private const int NumChannels = 12;
        /// <summary>
        /// A normal GCHandle, so the garbage collector keeps the export delegate alive while native
        /// code may still hold its pointer. It is released in TerminateProtocol.
        /// </summary>
        private GCHandle _exportDelegateHandle;
        private static LibSg3v2Protocol.EventCallback _eventCallback;
        private static LibSg3v2Protocol.TelemetryCallback _telemetryCallback;
        private static LibSg3v2Protocol.FwdPgmCallback _fwdPgmCallback;
        /// <summary>
        /// Read by the monitor timer on every tick; while it is true the timer skips its write.
        /// </summary>
        private bool _hibernateActive;
        /// <summary>
        /// Only stored and returned by setTransmitLock and isTransmitLocked.
        /// </summary>
        private bool _isTransmitLocked;
        /// <summary>
        /// Latest runtime snapshot, or null until the first runtime-data event arrives. The runtime
        /// handlers replace it, the button handlers patch single switch slots in it, and
        /// GetDevicePosition reads it.
        /// </summary>
        private static AirRuntimeDataEvent _curRuntimeData;
        /// <summary>
        /// Set by the first telemetry packet. OnCpEvent clears it once four seconds pass without a
        /// packet, comparing against _Last_Telemetry_Packet_TimeStamp.
        /// </summary>
        private static bool _hasRecievedTelemetryData;
        private static DateTime _Last_Telemetry_Packet_TimeStamp = new DateTime(2001, 1, 1);
        [ThreadStatic]
        protected static bool _inEventHandler;
        /// <summary>
        /// Sixteen cached positions for device ids 96 to 111, at slot id - 96. Button events write
        /// them, and so do GetDevicePosition's own field reads.
        /// </summary>
        private static ushort[] _analogSwitchPos = new ushort[16];
        /// <summary>
        /// -1 means no flight-mode event has arrived yet, so GetDevicePosition cannot answer FLIGHT
        /// from the cache and falls through to a field read.
        /// </summary>
        private static int _curFlightMode = -1;

        /// <summary>
        /// This is a shared template. GetDevicePosition overwrites SubGroupIndex with the channel
        /// before each read, as it does with posExFieldData.
        /// </summary>
        private FieldDataX posFieldData = new FieldDataX
            {GroupId = (byte) IdDefinitions.ObjectTypes.Device, SubGroupId = (byte) IdDefinitions.DeviceAttributes.Position};

        private FieldDataX posExFieldData = new FieldDataX
            {GroupId = (byte) IdDefinitions.ObjectTypes.Device, SubGroupId = (byte) IdDefinitions.DeviceAttributes.PositionExt};

        /// <summary>
        /// GetOutputValue reuses this template, setting SubGroupIndex per call.
        /// </summary>
        private FieldDataX outputValFieldData = new FieldDataX
            {GroupId = (byte) IdDefinitions.ObjectTypes.Device, SubGroupId = (byte) IdDefinitions.DeviceAttributes.OutputValue};

        /// <summary>
        /// The monitor timer writes 1 to this field each second, and StopChannelMonitorTimer writes
        /// 0 once.
        /// </summary>
        private IFieldData _monitorFieldId = new FieldDataX
        {
            GroupId = (byte) IdDefinitions.ObjectTypes.Program, GroupIndex = 0,
            SubGroupId = (byte) IdDefinitions.ProgramAttributes.ChanMonitorEnable, SubGroupIndex = 0
        };

        /// <summary>
        /// Static subjects, so every instance and every subscriber sees every native callback.
        /// Button, trim, touch, flight-mode, power, progress and similar events go on EventSubject;
        /// runtime snapshots and custom monitor values go on RunTimeEventSubject.
        /// </summary>
        private static readonly Subject<Event> EventSubject = new Subject<Event>();
        private static readonly Subject<Event> RunTimeEventSubject = new Subject<Event>();
        /// <summary>
        /// Carries the 16-byte telemetry copy after its byte pairs are swapped;
        /// TelemetryPacketSubject carries the parsed packets.
        /// </summary>
        private static readonly Subject<byte[]> TelemetryPacketLoggableSubject = new Subject<byte[]>();
        private static readonly Subject<RawTelemetryPacket> TelemetryPacketSubject = new Subject<RawTelemetryPacket>();
        private static readonly Subject<RawFwdPgmReturn> FwdPgmReturnPacketSubject = new Subject<RawFwdPgmReturn>();

        /// <summary>
        /// Passing false defers the native setup, so the caller can run InitializeProtocol later.
        /// </summary>
        public IX20ChannelProcessor(bool shouldAutoInit)
        {
            if (!shouldAutoInit) return;
            InitializeProtocol();
        }

        /// <summary>
        /// Initializes at once, so constructing a second default instance while another is
        /// initialized throws MultipleProtocolPortsAttemptedException.
        /// </summary>
        public IX20ChannelProcessor() : this(true)
        {
        }

        /// <summary>
        /// Registers the static handlers with the library first, then logs the library version and
        /// starts the channel monitor timer.
        /// </summary>
        public void InitializeProtocol()
        {
            InitializeProtocol(OnCpEvent, OnTelemetryEvent, OnFwdPgmEvent);
            PostInitialize();
        }

        /// <summary>
        /// The guard runs before any native call, so a second attempt leaves the existing session
        /// untouched. Native error codes below are only written to the console; the remaining steps
        /// still run and the flag is still set.
        /// </summary>
        private void InitializeProtocol(LibSg3v2Protocol.EventCallback eventCallback,
            LibSg3v2Protocol.TelemetryCallback telemetryCallback, LibSg3v2Protocol.FwdPgmCallback fwdPgmCallback)
        {
            if (_isInitialized) throw new MultipleProtocolPortsAttemptedException();
            // The native side calls these function pointers, so the delegates stay referenced in
            // static fields for as long as the library may call them.
            _eventCallback = eventCallback;
            _telemetryCallback = telemetryCallback;
            _fwdPgmCallback = fwdPgmCallback;
            // The pointers are taken only after the delegates are stored in the static fields, so
            // the delegates behind them stay referenced.
            var eventCallbackPointer = Marshal.GetFunctionPointerForDelegate(eventCallback);
            var telemetryCallbackPointer = Marshal.GetFunctionPointerForDelegate(telemetryCallback);
            var fwdPgmCallbackPointer = Marshal.GetFunctionPointerForDelegate(fwdPgmCallback);
            var error = initLibSG3_Ex(SerialPortName, SerialBaudRate, USBPortName, USBBaudRate, eventCallbackPointer,
                telemetryCallbackPointer);
            if (error != Constants.SG3Error.kNoError)
                Console.WriteLine("Initialize failed: " + error);

            // The forward-programming callback is registered with its own call, after the main
            // initialization.
            error = setForwardProgrammingCallback(fwdPgmCallbackPointer);
            if (error != Constants.SG3Error.kNoError)
                Console.WriteLine("Initialize FwdPrg failed: " + error);

            // Pins the export delegate with a GCHandle instead of a static field.
            RegisterExportCallbacks(OnExportProgressUpdate);
            _isInitialized = true;
        }

        private void RegisterExportCallbacks(LibSg3v2Protocol.ExportProgressCallback exportCallback)
        {
            // Freed in TerminateProtocol; until then the collector cannot reclaim the delegate.
            _exportDelegateHandle = GCHandle.Alloc(exportCallback);
            _ptrToExportProgressCallback = Marshal.GetFunctionPointerForDelegate(exportCallback);
        }

        private void PostInitialize()
        {
            getSG3LibraryVersion(out var minor, out var major, out var build);
            Console.WriteLine($"SG3Version {minor}.{major:D2}.{build:D2}");

            // This method is reached only after the private InitializeProtocol has set the flag or
            // thrown, so the timer starts here.
            if (_isInitialized)
            {
                StartChannelMonitorTimer();
            }
        }

        /// <summary>
        /// Does nothing if the library is not initialized. Otherwise it closes the library, clears
        /// the flag so InitializeProtocol may run again, and releases the export delegate handle.
        /// </summary>
        public void TerminateProtocol()
        {
            if (!_isInitialized) return;
            termLibSG3();
            _isInitialized = false;
            _exportDelegateHandle.Free();
        }

        public bool IsInitialized()
        {
            return _isInitialized;
        }

        public int GetSG3LibraryVersion(out byte major, out byte minor, out byte build)
        {
            // Returns the native error code as an int.
            return (int) getSG3LibraryVersion(out major, out minor, out build);
        }

        public int GetSG3AirLibraryVersion(out byte major, out byte minor, out byte build)
        {
            return (int) getSG3LibraryVersion(out major, out minor, out build);
        }

        public bool hibernateActive()
        {
            return _hibernateActive;
        }

        /// <summary>
        /// Returns the previous value. Example: moving from false to true raises
        /// EnterHibernateHandler with null args and returns false; calling again with true raises
        /// nothing.
        /// </summary>
        public bool setHibernateActive(bool setActive)
        {
            var beforeValue = _hibernateActive;
            _hibernateActive = setActive;
            if (beforeValue != _hibernateActive)
            {
                if ((_hibernateActive))
                {
                    Console.WriteLine("==== Entering Hibernate");
                    EnterHibernateHandler?.Invoke(this, null);
                }
                else
                {
                    Console.WriteLine("==== Leaving Hibernate");
                    LeaveHibernateHandler?.Invoke(this, null);
                }
            }

            return beforeValue;
        }

        public bool isTransmitLocked()
        {
            return _isTransmitLocked;
        }

        /// <summary>
        /// Returns the previous lock state; no event is raised.
        /// </summary>
        public bool setTransmitLock(bool setLock)
        {
            var beforeValue = _isTransmitLocked;
            _isTransmitLocked = setLock;
            return beforeValue;
        }

        /// <summary>
        /// AsObservable hides the subject, so subscribers can listen but cannot push events
        /// themselves.
        /// </summary>
        public IObservable<Event> GetEventObservable()
        {
            return EventSubject.AsObservable();
        }

        public IObservable<Event> RunTimeEventObservable()
        {
            return RunTimeEventSubject.AsObservable();
        }

        public IObservable<byte[]> GetTelemetryLoggableObservable()
        {
            return TelemetryPacketLoggableSubject.AsObservable();
        }

        public IObservable<RawTelemetryPacket> GetRawTelemetryObservable()
        {
            return TelemetryPacketSubject.AsObservable();
        }

        public IObservable<TelemetryPacket> GetTelemetryObservable()
        {
            // SelectMany expands each raw packet into however many TelemetryPackets
            // ToTelemetryPackets yields, including none.
            return GetRawTelemetryObservable().SelectMany(packet => packet.ToTelemetryPackets());
        }

        public IObservable<PowerButtonEvent> GetPowerButtonObservable()
        {
            // The filter runs before the cast, so only PowerButton payloads are cast to
            // PowerButtonEvent.
            var powerButtonObservable = GetEventObservable()
                .Where(evt => evt.Type == EventType.PowerButton)
                .Select(evt => (PowerButtonEvent) evt.Payload);
            return powerButtonObservable;
        }

        public IObservable<RawFwdPgmReturn> GetFwdPgmObservable()
        {
            return FwdPgmReturnPacketSubject.AsObservable();
        }

        public void SaveModelToFlash()
        {
            saveModelToFlash();
        }

        /// <summary>
        /// Stops the timer without writing 0 to the monitor field, unlike StopChannelMonitorTimer,
        /// and then closes the library.
        /// </summary>
        public void Dispose()
        {
            _channelMonitorTimer?.Stop();
            TerminateProtocol();
        }

        /// <summary>
        /// Tries the caches first and reads the device only when none applies. Ids 120 to 149 use
        /// the runtime snapshot, FLIGHT uses the cached flight mode, ids 96 to 111 use the analog
        /// cache during event dispatch, and NONE gives 0. Anything else falls through to a field
        /// read, or to 0 while inside an event handler.
        /// </summary>
        public ushort GetDevicePosition(DevId globalDeviceId)
        {
            // The snapshot answers only when one has arrived; a null snapshot falls through to the
            // field read.
            if ((int) globalDeviceId >= 120 && (int) globalDeviceId <= 120 + 29 && !(_curRuntimeData is null))
            {
                // Example: id 125 gives localId 5 and returns SwitchPositions[5]. Id 145 gives
                // localId 25, fails the < 25 test, and falls through to the field read.
                var localId = (int) globalDeviceId - 120;

                if (localId >= 0 && localId < 25)
                {
                    return _curRuntimeData.SwitchPositions[localId];
                }
            } else if (globalDeviceId == DevId.FLIGHT)
            {
                // -1 means no flight-mode event yet; the method then falls through to a field
                // read.
                if (_curFlightMode >= 0)
                {
                    return (ushort) _curFlightMode;
                }
            } else if ((int) globalDeviceId >= 96 && (int) globalDeviceId <= 111 && _inEventHandler) {
                var localId = (int) globalDeviceId - 96;

                if (localId >= 0 && localId < 16)
                {
                    return _analogSwitchPos[localId];
                }
            }
            else if (globalDeviceId == DevId.NONE)
            {
                return 0;
            }

            // This is reached when no cache answered. Outside event dispatch it issues a blocking
            // field read; inside dispatch it returns 0 without touching the device.
            if (!_inEventHandler) {
                byte channelPos = 0;
                var channelId = DevIdMap.DevId2Int(globalDeviceId);
            
                // Channel ids from 256 up use the extended position attribute with the index offset
                // by 256. For example, channel 300 reads PositionExt index 44.
                if (channelId < 256) {
                    posFieldData.SubGroupIndex = (byte) channelId;
                    channelPos = this.GetCPField<byte>(posFieldData);
                } else {
                    posExFieldData.SubGroupIndex = (byte) (channelId - 256);
                    channelPos = this.GetCPField<byte>(posExFieldData);
                }
            
                // A value read for ids 96 to 111 is stored in the analog cache, so later event
                // handlers can answer without a device read. The stored value is the byte read, 0
                // to 255.
                if ((int) globalDeviceId >= 96 && (int) globalDeviceId <= 111) {
                    var localId = (int) globalDeviceId - 96;
                
                    if (localId >= 0 && localId < 16)
                    {
                        _analogSwitchPos[localId] = channelPos;
                    }
                }
                
                return channelPos;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// Positions are already on the 4096 scale here, so none is converted as on the IX12.
        /// </summary>
        public int PositionToPercent(short analog)
        {
            return MathUtils.PositionToPercent(analog);
        }

        /// <summary>
        /// Reads a short output value through the shared template with timeout 0. The device id is
        /// mapped to a channel index first.
        /// </summary>
        public short GetOutputValue(DevId globalDeviceId)
        {
            outputValFieldData.SubGroupIndex = (byte) DevIdMap.DevId2Int(globalDeviceId);
            return GetCPField<short>(outputValFieldData);
        }
        
        /// <summary>
        /// Writes one Defaults field, then reads 75 blocks of 128 bytes each, 50 ms apart. The
        /// result is always 75 × 128 = 9600 bytes, because the whole buffer is appended for every
        /// block whatever count the read returned.
        /// </summary>
        public byte[] ReadDefaultAcroModel()
        {
            try
            {
                var devId = new byte[128];
                var allDevId = new List<byte>();
                const byte groupIndex = 0;

                WriteField(makeFieldId((byte) IdDefinitions.ObjectTypes.Defaults, groupIndex, 0x03, 0), 0xff00, 0);
                for (byte i = 0; i < 75; i++)
                {
                    var result = readField(makeFieldId((byte) IdDefinitions.ObjectTypes.Defaults, groupIndex, 0x01, i), devId,
                        (uint) devId.Length, 1000);
                    // A negative result is a native error. It is thrown, then logged by the catch
                    // below, which pauses 250 ms and rethrows to the caller.
                    if (result < 0)
                        throw new InvalidOperationException($"ReadDefaultAcroModel failed ({result})");
                    Thread.Sleep(50);
                    // The same buffer is reused for every block; a failed read throws above, so
                    // no stale block is appended.
                    allDevId.AddRange(devId);
                }

                return allDevId.ToArray();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Thread.Sleep(250);
                throw e;
            }
        }

        /// <summary>
        /// True only when the native mode query returns 1; any other value, errors included, gives
        /// false.
        /// </summary>
        public bool IsBootloaderMode()
        {
            var response = getFWMode();
            return response == 1;
        }

        public bool IsBootloaderRunning()
        {
            // Here 0 from the native check counts as running; any other value gives false.
            var response = checkForBootloader();
            return response == 0;
        }

        public int ExecuteBootloader()
        {
            return (int) executeBootloader();
        }

        /// <summary>
        /// Routes update progress to OnCpProgressUpdate, which publishes CpUpdateProgress events on
        /// the event stream.
        /// </summary>
        public int UpdateUsingSaxFile(byte[] fileContents, uint fileSize)
        {
            return UpdateUsingSaxFile(fileContents, fileSize, OnCpProgressUpdate);
        }

        private int UpdateUsingSaxFile(byte[] fileContents, uint fileSize, LibSg3v2Protocol.UpdateProgressCallback progressCallback)
        {
            // The native call uses this pointer until it returns, which is why the delegate is
            // kept alive below.
            var pCallback = Marshal.GetFunctionPointerForDelegate(progressCallback);
            var retVal = LibSg3v2Protocol.updateUsingSaxFile(fileContents, fileSize, pCallback);
            // The library reports progress through the pointer until it returns.
            GC.KeepAlive(progressCallback);
            return retVal;
        }

        /// <summary>
        /// Does nothing when the library is not initialized. A type that implements ICPStruct is
        /// serialized with ToBytes and written as bytes; any other value goes to WriteField with
        /// the given timeout.
        /// </summary>
        public void SetField<T>(IFieldData fieldData, T value, uint timeout = 0)
        {
            //set field
            if (IsInitialized())
            {
                var t = typeof(T);

                // The test uses the static type T. A struct passed as T = object therefore takes
                // the WriteField path, not the ToBytes path.
                if (t.GetInterfaces().Contains(typeof(ICPStruct)))
                {
                    var cpStruct = (ICPStruct) (object) value;
                    var values = cpStruct.ToBytes();
                    SetFieldBytes(fieldData, values);
                }
                else
                {
                    WriteField(fieldData.FieldId, value, timeout);
                }
            }
        }

        /// <summary>
        /// Behaves like SetField except that plain values are written without waiting for a
        /// response from the device.
        /// </summary>
        public void SetFieldNoResponse<T>(IFieldData fieldData, T value)
        {
            //set field (no response)
            if (IsInitialized())
            {
                var t = typeof(T);

                if (t.GetInterfaces().Contains(typeof(ICPStruct)))
                {
                    var cpStruct = (ICPStruct)(object)value;
                    var values = cpStruct.ToBytes();
                    SetFieldBytes(fieldData, values);
                }
                else
                {
                    WriteFieldNoResponse(fieldData.FieldId, value);
                }
            }
        }

        /// <summary>
        /// Unlike SetField, this writes without checking IsInitialized.
        /// </summary>
        public void SetFieldBytes(IFieldData fieldData, byte[] value, uint timeout = 0)
        {
            WriteFieldBytes(fieldData.FieldId, value, timeout);
        }

        public void SetFieldBytesNoResponse(IFieldData fieldData, byte[] value, uint timeout = 0)
        {
            WriteFieldBytesNoResponse(fieldData.FieldId, value);
        }


        public T GetCPField<T>(IFieldData fieldData)
        {
            // Uses timeout 0; GetCPFieldWithTimeout lets the caller choose the timeout for struct
            // reads.
            return (T) GetCPField(fieldData, typeof(T), 0);
        }

        public T GetCPFieldWithTimeout<T>(IFieldData fieldData, uint timeoutMs)
        {
            return (T) GetCPField(fieldData, typeof(T), timeoutMs);
        }

        /// <summary>
        /// The timeoutMs argument applies only to ICPStruct reads; other types go through
        /// GetMarshaledField, which uses DEFAULT_TIMEOUT. When the library is not initialized it
        /// returns a default-constructed value, such as 0 for a byte.
        /// </summary>
        public object GetCPField(IFieldData fieldData, Type type, uint timeoutMs)
        {
            if (IsInitialized())
            {
                if (type.GetInterfaces().Contains(typeof(ICPStruct)))
                {
                    // The struct type needs a public parameterless constructor for Activator to
                    // create it.
                    var cpStruct = (ICPStruct) Activator.CreateInstance(type);
                    var buff = new byte[cpStruct.NumBytes()];
                    var bytesRead = ReadBytesWithRetry(fieldData, buff, timeoutMs);
                    // The struct is filled only on an exact byte count. A short or failed read
                    // returns the freshly constructed struct unchanged.
                    if (bytesRead == cpStruct.NumBytes())
                    {
                        cpStruct.FromBytes(buff, 0);
                    }

                    return cpStruct;
                }

                return GetMarshaledField(fieldData, type);
            }

            return Activator.CreateInstance(type);
        }

        public IObservable<AirRuntimeDataEvent> GetRuntimeEventObservable()
        {
            // Returns null rather than an empty stream when the library is not initialized, so
            // callers must check. All the observable getters below follow this rule.
            if (IsInitialized())
            {
                var observable = RunTimeEventObservable()
                    .Where(evt => evt.Type == EventType.CpRunTimeData)
                    .Select(evt => evt.Payload as AirRuntimeDataEvent);
                return observable;
            }

            return null;
        }

        public IObservable<ServoMonitorData> GetServoMonitorObservable(int channelNumber)
        {
            if (IsInitialized())
            {
                // channelNumber is captured once. Each runtime event then yields
                // ServoData[channelNumber]; for example, channel 3 wraps element 3 of every
                // snapshot.
                var observable = RunTimeEventObservable()
                    .Where(evt => evt.Type == EventType.CpRunTimeData)
                    .Select(evt => evt.Payload as AirRuntimeDataEvent)
                    .Select(cmEvent => new ServoMonitorData(channelNumber, cmEvent.ServoData[channelNumber]));
                return observable;
            }

            return null;
        }

        //FILE RETRIEVAL AND TRANSFER STUFF
        public IObservable<ExportProgressEvent> GetExportProgressObservable()
        {
            if (IsInitialized())
            {
                // Export progress arrives from OnExportProgressUpdate on the shared event stream.
                var observable = GetEventObservable()
                    .Where(evt => evt.Type == EventType.CpExportProgress)
                    .Select(evt => evt.Payload as ExportProgressEvent);
                return observable;
            }

            return null;
        }

        public IObservable<ButtonClickEvent> GetButonEventObservable()
        {
            if (IsInitialized())
            {
                var observable = GetEventObservable()
                    .Where(evt => evt.Type == EventType.CpButtonClick)
                    .Select(evt => (ButtonClickEvent) evt.Payload);
                return observable;
            }

            return null;
        }

        public IObservable<CenterReportEvent> GetCenterReportEventObservable()
        {
            if (IsInitialized())
            {
                var observable = GetEventObservable()
                    .Where(evt => evt.Type == EventType.CpCenterReport)
                    .Select(evt => (CenterReportEvent) evt.Payload);
                return observable;
            }

            return null;
        }

        public IObservable<FlightModeEvent> GetFlightModeChangedObservable()
        {
            if (IsInitialized())
            {
                var observable = GetEventObservable()
                    .Where(evt => evt.Type == EventType.CpFlightModeChanged)
                    .Select(evt => (FlightModeEvent) evt.Payload);
                return observable;
            }

            return null;
        }

        public byte[] GetCurrentSwitchPositions()
        {
            // Reads the current-switch field into a 29-byte buffer with one retry on timeout. The
            // buffer is returned whatever the read result.
            var buff = new byte[29];
            var fd = new FieldDataX
            {
                GroupId = (byte) IdDefinitions.ObjectTypes.Program,
                GroupIndex = 0,
                SubGroupId = (byte) IdDefinitions.ProgramAttributes.CurSwitches,
                SubGroupIndex = 0
            };
            var bytesRead = ReadBytesWithRetry(fd, buff, 0);
            return buff;
        }

        public IObservable<TrimClickEvent> GetTrimEventObservable()
        {
            if (IsInitialized())
            {
                var observable = GetEventObservable()
                    .Where(x => x.Type == EventType.CpTrimClickInfo)
                    .Select(evt => (TrimClickEvent) evt.Payload);
                return observable;
            }

            return null;
        }

        /// <summary>
        /// Writes without checking IsInitialized, like SetFieldBytes.
        /// </summary>
        public void SetFieldWords(IFieldData fieldData, short[] value)
        {
            //set field with words (16 bit int16)
            WriteFieldWords(fieldData.FieldId, value);
        }

        public IObservable<TouchEvent> GetTouchEventObservable()
        {
            if (IsInitialized())
            {
                var observable = GetEventObservable()
                    .Where(evt => evt.Type == EventType.TouchPosition)
                    .Select(evt => (TouchEvent) evt.Payload);
                return observable;
            }

            return null;
        }

        public IObservable<OtfEvent> GetOtfEventObservable()
        {
            if (IsInitialized())
            {
                var observable = GetEventObservable()
                    .Where(evt => evt.Type == EventType.OtfValueAdjust)
                    .Select(evt => (OtfEvent) evt.Payload);
                return observable;
            }

            return null;
        }


        /// <summary>
        /// The timer and its handler are created only once, so repeated starts neither stack
        /// handlers nor create new timers. Elapsed runs on a thread-pool thread, so _inEventHandler
        /// is false there.
        /// </summary>
        public void StartChannelMonitorTimer()
        {
            if (_channelMonitorTimer == null)
            {
                _channelMonitorTimer = new System.Timers.Timer(1000);
                _channelMonitorTimer.Elapsed += (sender, args) =>
                {
                    if (!hibernateActive())
                    {
                        // Rewritten every second while not hibernating; the write does not wait
                        // for a response.
                        SetFieldNoResponse<byte>(_monitorFieldId, 1);
                    }
                };
            }

            _channelMonitorTimer.Start();
        }

        /// <summary>
        /// The timer is stopped before 0 is written, so it does not keep rewriting 1 after the
        /// disable.
        /// </summary>
        public void StopChannelMonitorTimer()
        {
            _channelMonitorTimer?.Stop();
            SetFieldNoResponse<byte>(_monitorFieldId, 0);
        }


        /// <summary>
        /// Returns -2 when the library is not initialized, otherwise the native code. A transmit
        /// timeout is retried once.
        /// </summary>
        public int EnableRFCommunications(bool enabled)
        {
            int retVal = -2;
            if (IsInitialized())
            {
                retVal = (int) LibSg3v2Protocol.enableRFCommunications(enabled);
                if (retVal == (int) Constants.SG3Error.kXmitTimeout)
                    retVal = (int) LibSg3v2Protocol.enableRFCommunications(enabled);
                // On success the listeners hear of the new RF state (the dashboard's automatic log).
                if (retVal == (int) Constants.SG3Error.kNoError)
                    RfStateChangedHandler?.Invoke(true, enabled);
                // The warning check runs on any request to enable RF, whether or not the native
                // call succeeded, after a 250 ms pause.
                if (enabled)
                {
                    Thread.Sleep(250);
                    CheckWarningsHandler?.Invoke(true, null);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns -1 when the library is not initialized. Otherwise it passes the state to the
        /// library as a byte and returns the native result.
        /// </summary>
        public int SetProcessingState(Constants.ProcessingState newState)
        {
            var retVal = -1;
            if (IsInitialized())
                retVal = LibSg3v2Protocol.setProcessingState((byte) newState);
            return retVal;
        }

        /// <summary>
        /// RF mode of the status group, the field IX20Service reads before hibernating: 1 is on. A
        /// failed read counts as off.
        /// </summary>
        public bool IsRFEnabled()
        {
            var rfMode = new byte[1];
            // Any non-negative return counts as a successful read; the single byte must then equal
            // 1.
            return ReadBytesWithRetry(_rfModeFieldId, rfMode, DEFAULT_TIMEOUT) >= 0 && rfMode[0] == 1;
        }

        /// <summary>
        /// Raw field id, read through the uint overload of ReadBytesWithRetry.
        /// </summary>
        private const uint _rfModeFieldId = 0x1200D1;

        public int ExportLegacyModelFile(byte[] cpStruct, byte[] trimClicks, string pModelName)
        {
            //not supported until we have storage
            return -10;
        }

        /// <summary>
        /// Returns -2 when the library is not initialized. Otherwise the file is copied into
        /// unmanaged memory and the native import fills three unmanaged buffers, which are copied
        /// back only on kNoError. Every unmanaged block is freed afterwards. Conversion and type
        /// extraction run in both cases, and the returned code tells the caller which one happened.
        /// </summary>
        public int ImportLegacyModelFile(byte[] fileContents, byte[] cpStruct, byte[] trimClicks,
            out Constants.ModelType aircraftType, out byte enableXPlusEnabled)
        {
            var retVal = -2;
            aircraftType = Constants.ModelType.Unknown;
            enableXPlusEnabled = 0;
            if (IsInitialized())
            {
                var cpStructLocal = new byte[DEFAULT_OLD_CP_DATA_SIZE];
                var XPlusOn = new byte[2];

                var fileContentsPointer = GCHandle.Alloc(fileContents);
                var cpStructPointer = GCHandle.Alloc(cpStructLocal);
                var trimClicksPointer = GCHandle.Alloc(trimClicks);
                var XPlusOnPointer = GCHandle.Alloc(XPlusOn);

                var cpStructLocalLength = cpStructLocal.Length;
                // Every AllocHGlobal block below is released by the FreeHGlobal calls that follow
                // the native call.
                var cpStructHandle = Marshal.AllocHGlobal(cpStructLocalLength);

                var XPlusOnLength = XPlusOn.Length;
                var pXPLUSOn = Marshal.AllocHGlobal(XPlusOnLength);

                var trimClicksLength = trimClicks.Length;
                var trimClicksHandle = Marshal.AllocHGlobal(trimClicksLength);

                var fileContentsLength = fileContents.Length;
                var fileContentsPtr = Marshal.AllocHGlobal(fileContentsLength);
                // Only the file contents are copied in; the other three blocks are outputs of the
                // native import.
                Marshal.Copy(fileContents, 0, fileContentsPtr, fileContentsLength);

                var storageDirectory = "//storage//emulated//0//Download";

                retVal = LibSg3v2Protocol.importLegacyModelFile(fileContentsPtr, fileContentsLength, storageDirectory,
                    cpStructHandle,
                    cpStructLocalLength,
                    trimClicksHandle, trimClicksLength,
                    pXPLUSOn);
                if (retVal == (int) Constants.SG3Error.kNoError)
                {
                    Marshal.Copy(cpStructHandle, cpStructLocal, 0, cpStructLocal.Length);
                    Marshal.Copy(trimClicksHandle, trimClicks, 0, trimClicks.Length);
                    Marshal.Copy(pXPLUSOn, XPlusOn, 0, XPlusOn.Length);
                    // Only the first byte of the two-byte XPlus buffer is returned.
                    enableXPlusEnabled = XPlusOn[0];
                }


                Marshal.FreeHGlobal(fileContentsPtr);
                Marshal.FreeHGlobal(cpStructHandle);
                Marshal.FreeHGlobal(trimClicksHandle);
                Marshal.FreeHGlobal(pXPLUSOn);

                fileContentsPointer.Free();
                cpStructPointer.Free();
                trimClicksPointer.Free();
                XPlusOnPointer.Free();

                var cpStructNew = CpConverter.ConvertOldCPtoG3CP(cpStructLocal);
                // Copies only as much as both arrays hold. Example: an 8000-byte conversion into a
                // 7000-byte caller array copies 7000 bytes.
                var copyLen = Math.Min(cpStructNew.Length, cpStruct.Length);
                Array.Copy(cpStructNew, cpStruct, copyLen);

                // The model type comes from the first two bytes of the converted data, read in the
                // machine's byte order.
                aircraftType = (Constants.ModelType) BitConverter.ToUInt16(cpStructNew, 0);
            }

            return retVal;
        }

        /// <summary>
        /// Fits the string to exactly maxLength characters. Example: "ABC" with 5 becomes "ABC"
        /// followed by two NULs, and "ABCDEFG" with 5 becomes "ABCDE". The result is copied to
        /// unmanaged memory as ANSI before the write.
        /// </summary>
        public void SetFieldString(IFieldData fieldData, string newName, int maxLength)
        {
            var paddedStr = newName.PadRight(maxLength, '\0');
            if (paddedStr.Length > maxLength) paddedStr = paddedStr.Substring(0, maxLength);

            writeFieldMulti(fieldData.FieldId, Marshal.StringToHGlobalAnsi(paddedStr), (uint) maxLength, DEFAULT_TIMEOUT);
        }

        public void SetByteNoResponse(uint fieldId, byte value)
        {
            // Both single-byte writers use DEFAULT_TIMEOUT; only SetByteWithResponse returns the
            // native code.
            writeFieldByteNoResponse(fieldId, value, DEFAULT_TIMEOUT);
        }

        public int SetByteWithResponse(uint fieldId, byte value)
        {
            return (int) writeFieldByte(fieldId, value, DEFAULT_TIMEOUT);
        }

        public T GetMarshaledField<T>(IFieldData fieldData)
        {
            return (T) GetMarshaledField(fieldData, typeof(T));
        }

        public object GetMarshaledField(IFieldData fieldData, Type type)
        {
            // Reads with DEFAULT_TIMEOUT when initialized, otherwise returns a default-constructed
            // value of the type.
            if (_isInitialized)
            {
                return ReadField(fieldData.FieldId, type, DEFAULT_TIMEOUT);
            }

            return Activator.CreateInstance(type);
        }

        public int ReadBytes(IFieldData fieldData, byte[] bytes, uint timeoutMs)
        {
            // The byte count is taken from the array length, and the native return code comes back
            // unchanged.
            return readField(fieldData.FieldId, bytes, (uint) bytes.Length, timeoutMs);
        }

        public int ReadBytes(uint fieldId, byte[] bytes, uint timeoutMs)
        {
            return readField(fieldId, bytes, (uint) bytes.Length, timeoutMs);
        }

        public int ReadWords(IFieldData fieldData, short[] bytes, uint timeoutMs)
        {
            // Reads the words' size in bytes. Example: 10 shorts request 20 bytes.
            return readField(fieldData.FieldId, bytes, (uint) (bytes.Length * 2), timeoutMs);
        }
        
        /// <summary>
        /// Retries once, and only on kXmitTimeout; any other error or a second timeout is returned
        /// as is. The uint and word overloads below follow the same rule.
        /// </summary>
        public int ReadBytesWithRetry(IFieldData fieldData, byte[] bytes, uint timeoutMs)
        {
            var retVal = (int) Constants.SG3Error.kXmitTimeout;
            retVal = readField(fieldData.FieldId, bytes, (uint) bytes.Length, timeoutMs);
            if (retVal == (int) Constants.SG3Error.kXmitTimeout)
            {
                retVal = readField(fieldData.FieldId, bytes, (uint) bytes.Length, timeoutMs);
            }
            return retVal;
        }

        public int ReadBytesWithRetry(uint fieldId, byte[] bytes, uint timeoutMs)
        {
            var retVal = (int)Constants.SG3Error.kXmitTimeout;
            retVal = readField(fieldId, bytes, (uint)bytes.Length, timeoutMs);
            if (retVal == (int)Constants.SG3Error.kXmitTimeout)
            {
                retVal = readField(fieldId, bytes, (uint)bytes.Length, timeoutMs);
            }
            return retVal;
        }
        
        public int ReadWordsWithRetry(IFieldData fieldData, short[] bytes, uint timeoutMs)
        {
            var retVal = (int) Constants.SG3Error.kXmitTimeout;
            retVal = readField(fieldData.FieldId, bytes, (uint) (bytes.Length * 2), timeoutMs);
            if (retVal == (int) Constants.SG3Error.kXmitTimeout)
            {
                retVal = readField(fieldData.FieldId, bytes, (uint) (bytes.Length * 2), timeoutMs);
            }
            return retVal;
        }



        public void SetFactoryReset(byte state)
        {
            // Sent with SetField, which waits for a response; SetRangeTest below does not wait.
            var resetFieldData = new FieldDataX
            {
                GroupId = (byte) IdDefinitions.ObjectTypes.Utility,
                GroupIndex = 0,
                SubGroupId = (byte) IdDefinitions.UtilityAttributes.Reset,
                SubGroupIndex = 0
            };
            SetField(resetFieldData, state);
        }

        public void SetRangeTest(byte enable)
        {
            var resetFieldData = new FieldDataX
            {
                GroupId = (byte) IdDefinitions.ObjectTypes.Program,
                GroupIndex = 0,
                SubGroupId = (byte) IdDefinitions.ProgramAttributes.RangeTest,
                SubGroupIndex = 0
            };
            SetFieldNoResponse(resetFieldData, enable);
        } 

        public int StartBind()
        {
            // Returns -2 when the library is not initialized, otherwise the native code.
            var retVal = -2;
            if (_isInitialized)
                retVal = (int) LibSg3v2Protocol.startBind();

            return retVal;
        }

        /// <summary>
        /// Native event callback and entry point for every control-processor event. Each call first
        /// checks the telemetry timeout, so telemetry loss is noticed only when some event arrives.
        /// It then decodes the payload by event id. Exceptions are caught so they never return into
        /// the library.
        /// </summary>
        private static void OnCpEvent(byte id, IntPtr payload)
        {
            try
            {
                // Check for telemetry timeout
                if (_hasRecievedTelemetryData)
                {
                    // Example: a last packet at t and an event at t + 4.2 s clears the flag and
                    // marks the collection NoPacket. The next telemetry packet then sets
                    // FirstPacket again.
                    if (DateTime.Now.Subtract(_Last_Telemetry_Packet_TimeStamp).TotalSeconds >= 4)
                    {
                        _hasRecievedTelemetryData = false;
                        TelemetryPacketCollection.GetInstance().NoPacket = true;
                    }
                }

                // Look for specific events
                switch ((EventId) id)
                {
                    case EventId.TrimClickChange:
                        OnCpTrimInfo(payload);
                        break;
                    case EventId.DebugMessage:
                        OnCpDebugMessage(payload);
                        break;
                    case EventId.ThrottleCut:
                        OnCpThrottleCut(payload);
                        break;
                    case EventId.ButtonClick:
                        OnCpButtonClick(payload);
                        break;
                    case EventId.CenterReport:
                        OnCpCenterReport(payload);
                        break;
                    case EventId.AirRuntimeData:
                        OnCpAirRuntimeData(payload);
                        break;
                    case EventId.FlightModeChanged:
                        OnCpFlightModeChanged(payload);
                        break;
                    case EventId.PowerDoubleClick:
                        OnPowerDoubleClick(payload);
                        break;
                    case EventId.AirG3RuntimeData:
                        OnCpAirG3RuntimeData(payload);
                        break;
                    case EventId.ButtonClickEx:
                        OnCpButtonExClick(payload);
                        break;
                    case EventId.TouchEvent:
                        OnCpTouchEvent(payload);
                        break;
                    case EventId.OtfEvent:
                        OnCpOtfEvent(payload);
                        break;
                    case EventId.PowerButtonEvent:
                        OnPowerButton(payload);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Logs and pauses 250 ms, and does not rethrow into the native callback.
                Thread.Sleep(250);
            }
        }

        ///sends messages to all active observers
        private static void FireNextEventMessage(EventType type, object payload)
        {
            // While this flag is set, GetDevicePosition answers from its cached positions or
            // returns 0 and never issues a field read. That holds for any subscriber that calls it
            // during dispatch. The flag is per thread, so other threads still read the device, and
            // it is cleared even if a subscriber throws.
            _inEventHandler = true;
            try
            {
                EventSubject.OnNext(new Event
                {
                    Type = type,
                    Payload = payload
                });
            }
            finally
            {
                _inEventHandler = false;
            }
        }

        ///sends messages to all active observers
        private static void FireNextRunTimeEventMessage(EventType type, object payload)
        {
            // Sets the same flag as FireNextEventMessage, so runtime subscribers also get only
            // cached positions from GetDevicePosition during dispatch.
            _inEventHandler = true;
            try
            {
                RunTimeEventSubject.OnNext(new Event
                {
                    Type = type,
                    Payload = payload
                });
            }
            finally
            {
                _inEventHandler = false;
            }
        }

        /// <summary>
        /// Native telemetry callback. It copies 16 bytes, stamps the arrival time, and swaps byte
        /// pairs in the copy. It publishes the copy to the logger and the loggable stream, then
        /// parses the native payload itself and publishes the parsed packet.
        /// </summary>
        private static void OnTelemetryEvent(byte id, IntPtr payload)
        {
            try
            {
                var payloadBytes = TelemetryPayloadToByteArray(payload);
                // A packet id of 0 gives null, so such a call returns without refreshing the
                // telemetry timestamp.
                if (payloadBytes == null)
                {
                    return;
                }

                // Telemetry received
                if (!_hasRecievedTelemetryData)
                {
                    // Runs for the first packet after start and for the first after a four-second
                    // timeout.
                    _hasRecievedTelemetryData = true;
                    TelemetryPacketCollection.GetInstance().FirstPacket = true;
                }

                // OnCpEvent measures its four-second telemetry timeout from this timestamp.
                _Last_Telemetry_Packet_TimeStamp = DateTime.Now;

                //swap all the telemetry bytes
                UnSwapPacket(payloadBytes);
                //get the data logger
                var logger = TelemetryLogger.GetInstance();
                //populate the incomming information
                logger.CurrentPacket = payloadBytes;

                //send data to stream
                TelemetryPacketLoggableSubject.OnNext(payloadBytes);

                //parse the packet and send it up
                var parsedPacket = TelemetryParser.ParsePacket((Constants.PacketId) id, payload);
                // The parser reads the native payload pointer, not the swapped copy, so it sees
                // the bytes in their original order.
                if (parsedPacket != null)
                {
                    TelemetryPacketSubject.OnNext(parsedPacket);

                    //wait for the getting of the position update before updating.
                    if (id == (byte)Constants.PacketId.GpsStat) {
                        // A status packet is published, combined with the stored location, only
                        // once a location packet has been stored. A status packet arriving before
                        // any location returns without updating the current packet.
                        var stat = (RawGPSSTATPacket) parsedPacket;
                        if(_Last_GPS_Loc_Packet == null)
                            return;
                        _Last_GPS_Stat_Packet = stat;
                        TelemetryPacketCollection.GetInstance().CurrentPacket = new RawGPSPacket(_Last_GPS_Loc_Packet, _Last_GPS_Stat_Packet);
                    }
                    else if (id == (byte)Constants.PacketId.GpsLoc)
                    {
                        // A location packet is only stored here; the collection sees it when the
                        // next status packet arrives.
                        _Last_GPS_Loc_Packet = (RawGPSLOCPacket) parsedPacket;
                    } else {
                        // Every other parsed packet replaces the collection's current packet
                        // directly.
                        TelemetryPacketCollection.GetInstance().CurrentPacket = parsedPacket;
                    }
                    
                }
                else if (id != (byte)Constants.PacketId.RcStatus)
                {
                    // Catch unknown packets from forward programming
                    Console.Write($"Unknown Telem({id:X2}): ");
                    // Prints each byte of the swapped copy as two hex digits followed by a space.
                    for (var i = 0; i < payloadBytes.Length; i++)
                    {
                        Console.Write($"{payloadBytes[i]:X2} ");
                    }

                    Console.Write(" !!!!!\r\n");
                }
            }
            catch (Exception e)
            {
                // The exception is only logged and does not return into the native caller.
                Console.WriteLine($"Telem Exception({id:X2}): {e.Data}");
            }
        }

        static private byte[] buff_null = new byte[16];

        /// <summary>
        /// Swaps adjacent byte pairs starting at index 2, so the two-byte packet id stays as it is.
        /// For 16 bytes, pairs (2,3) through (14,15) are swapped; for 15 bytes, byte 14 stays in
        /// place.
        /// </summary>
        private static void UnSwapPacket(byte[] inBuf)
        {
            for (var i = 2; i < inBuf.Length - 1; i += 2)
            {
                var tmp = inBuf[i];
                inBuf[i] = inBuf[i + 1];
                inBuf[i + 1] = tmp;
            }
        }

        /// <summary>
        /// Reads the two-byte packet id in the machine's byte order; an id of 0 yields null.
        /// Otherwise a fixed 16 bytes, id included, are copied out whatever the packet type.
        /// </summary>
        private static byte[] TelemetryPayloadToByteArray(IntPtr payload)
        {
            //get the id, see who we are for the length of the rest of the packet.
            var packetIdArr = new byte[2];
            Marshal.Copy(payload, packetIdArr, 0, 2);
            var packetIdTemp = BitConverter.ToUInt16(packetIdArr, 0);

            //trim the padding off of the end of the buffer.
            if (packetIdTemp <= 0)
                return null;

            var packetId = (Constants.PacketId) packetIdTemp; //( index size of 2)

            //copy out the telemetry stream.
            var copyLength = 16;

            if (copyLength <= 0)
                return null;

            var telemetryBytes = new byte[copyLength];
            Marshal.Copy(payload, telemetryBytes, 0, copyLength);
            return telemetryBytes;
        }

        /// <summary>
        /// Reads the first two bytes of the payload as the packet id.
        /// </summary>
        private static Constants.PacketId GetTelemetryPacketIdFromPayload(IntPtr payload)
        {
            const int byteLength = 2;
            var packetBytes = new byte[byteLength];
            Marshal.Copy(payload, packetBytes, 0, byteLength);
            return (Constants.PacketId) BitConverter.ToUInt16(packetBytes);
        }

        /// <summary>
        /// The last location and status packets are kept between callbacks, so status packets can
        /// be paired with the latest location.
        /// </summary>
        private static AirWare.ChannelProcessor.Protocol.RawTelemetry.RawGPSLOCPacket _Last_GPS_Loc_Packet = null;
        private static AirWare.ChannelProcessor.Protocol.RawTelemetry.RawGPSSTATPacket _Last_GPS_Stat_Packet = null;

        /// <summary>
        /// Debug-message events are accepted and discarded.
        /// </summary>
        internal static void OnCpDebugMessage(IntPtr payload)
        {
            
        }
        
        /// <summary>
        /// Button changes, flight-mode changes and both click variants are all published through
        /// this wrapper on the event stream.
        /// </summary>
        private static void FireButtonEvent(DevId switchId, int position)
        {
            FireNextEventMessage(EventType.CpButtonClick, new ButtonClickEvent
            {
                Button = switchId,
                Position = position
            });
        }

        /// <summary>
        /// Updates the caches before publishing. A subscriber that calls GetDevicePosition during
        /// dispatch then sees the new position, not the old one. Ids 120 to 144 update the snapshot
        /// when one exists, and ids 96 to 111 update the analog cache.
        /// </summary>
        internal static void OnCpButtonClick(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                var buttonEvent = (ButtonClickArgs) Marshal.PtrToStructure(payload, typeof(ButtonClickArgs));
                
                var switchId = DevIdMap.Int2DevId((uint)buttonEvent.SwitchId);
                if ((int)switchId >= 120 && (int)switchId <= (120 + 29)) {
                    
                    int localId = (int)switchId - 120;
                    
                    if (localId >= 0 && localId < 25 && _curRuntimeData != null)
                    {
                        _curRuntimeData.SwitchPositions[localId] = buttonEvent.Position;
                    }
                } else if ((int) switchId >= 96 && (int) switchId <= 111) {
                    var localId = (int) switchId - 96;
                
                    if (localId >= 0 && localId < 16)
                    {
                        _analogSwitchPos[localId] = buttonEvent.Position;
                    }
                }
                FireButtonEvent(switchId, buttonEvent.Position);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        
        /// <summary>
        /// Same flow as OnCpButtonClick for the extended layout. The caches keep only the low byte
        /// of Position (for example, 300 is stored as 44), while the event carries the full value.
        /// </summary>
        internal static void OnCpButtonExClick(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                var buttonEvent = (ButtonClickArgsEx) Marshal.PtrToStructure(payload, typeof(ButtonClickArgsEx));
                
                var switchId = DevIdMap.Int2DevId((uint) buttonEvent.SwitchId);
                
                if ((int)switchId >= 120 && (int)switchId <= (120 + 29)) {
                    
                    var localId = (int)switchId - 120;
                    
                    if (localId >= 0 && localId < 25 && _curRuntimeData != null)
                    {
                        _curRuntimeData.SwitchPositions[localId] = (byte) buttonEvent.Position;
                    }
                } else if ((int) switchId >= 96 && (int) switchId <= 111) {
                    var localId = (int) switchId - 96;
                
                    if (localId >= 0 && localId < 16)
                    {
                        _analogSwitchPos[localId] = (byte) buttonEvent.Position;
                    }
                }
                FireButtonEvent(switchId, buttonEvent.Position);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal static void OnCpTouchEvent(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                // A zero payload was ignored above; a marshaling failure here is swallowed, and no
                // event is published.
                var touchEvent = (TouchEventArgs) Marshal.PtrToStructure(payload, typeof(TouchEventArgs));
                var switchId = DevIdMap.Int2DevId((uint) touchEvent.SwitchId);
                FireNextEventMessage(EventType.TouchPosition, new TouchEvent
                {
                    TouchId = switchId, Position = touchEvent.TouchPosition,
                    SwitchPosition = touchEvent.SwitchPosition
                });
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal static void OnCpOtfEvent(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                // The OTF function type is cast to the Constants enum and the remaining fields
                // pass through unchanged.
                var otfEvent = (OtfEventArgs) Marshal.PtrToStructure(payload, typeof(OtfEventArgs));
                var otfId = DevIdMap.Int2DevId((uint) otfEvent.OtfId);
                FireNextEventMessage(EventType.OtfValueAdjust, new OtfEvent
                {
                    OtfId = otfId, FuncType = (Constants.OtfFunction) otfEvent.FuncType,
                    SubFuncType = otfEvent.SubFuncType, NewValue = otfEvent.NewValue, Dir = otfEvent.Dir,
                    ItemIndex = otfEvent.ItemIndex, PosIndex = otfEvent.PosIndex
                });
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Reads a single byte and caches it before publishing, so handlers can read FLIGHT from
        /// GetDevicePosition. The change is published twice: as a flight-mode event and as a button
        /// event for DevId.FLIGHT.
        /// </summary>
        internal static void OnCpFlightModeChanged(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                var newFlightMode = Marshal.ReadByte(payload);
                _curFlightMode = newFlightMode;
                FireNextEventMessage(EventType.CpFlightModeChanged, new FlightModeEvent {FlightMode = (int) newFlightMode });
                FireButtonEvent(DevId.FLIGHT, (int)newFlightMode);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal static void OnPowerDoubleClick(IntPtr payload)
        {
            // The payload is not read; every call publishes a double-click.
            FireNextEventMessage(EventType.PowerButton, new PowerButtonEvent {ClickType = PwrClickType.DoubleClick});
        }

        internal static void OnPowerButton(IntPtr payload)
        {
            try
            {
                var pwrButtonType = Marshal.ReadByte(payload);
                // A byte of 0 is a click; any other value is a hold.
                var type = pwrButtonType == 0
                    ? PwrClickType.PwrButtonClick
                    : PwrClickType.PwrButtonHold;
                FireNextEventMessage(EventType.PowerButton, new PowerButtonEvent {ClickType = type});
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal static void OnCpCenterReport(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                var centerEvent = (CenterReportArgs) Marshal.PtrToStructure(payload, typeof(CenterReportArgs));
                var stickId = DevIdMap.Int2DevId((uint) centerEvent.AnalogStickId);
                // Each center report is logged to the console before it is published.
                Console.WriteLine($"CenterTone: {stickId}");
                FireNextEventMessage(EventType.CpCenterReport, new CenterReportEvent {Stick = stickId});
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal static void OnCpThrottleCut(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                // Published on the event stream as CpThrottleCut, with the condition id mapped to
                // a device id.
                var throttleEvent = (ThrottleCutArgs) Marshal.PtrToStructure(payload, typeof(ThrottleCutArgs));
                FireNextEventMessage(EventType.CpThrottleCut, new ThrottleCutEvent
                {
                    ConditionId = DevIdMap.Int2DevId((uint) throttleEvent.ConditionId),
                    Position = throttleEvent.Position
                });
            }
            catch (Exception)
            {
                // ignored
            }
        }

        internal static void OnCpTrimInfo(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;

            try
            {
                var trimArg = (TrimEventArgs) Marshal.PtrToStructure(payload, typeof(TrimEventArgs));
                var trimName = GetTrimFromDeviceId(DevIdMap.Int2DevId((uint) trimArg.TrimId));

                // Only DEV_OUT1 to DEV_OUT12 map to a trim; other ids are dropped without an
                // event.
                if (trimName == Trim.TrimInvalid) return;

                var cta = trimArg.ClicksAwayFromZero;
                var paz = trimArg.PercentAwayFromZero;

                FireNextEventMessage(EventType.CpTrimClickInfo,
                    new TrimClickEvent
                    {
                        TrimId = (byte) trimName, Position = trimArg.Position,
                        ClicksAwayFromZero = cta,
                        PercentAwayFromZero = paz
                    });
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Maps DEV_OUT1 through DEV_OUT12 one to one onto Trim1 through Trim12; any other id gives
        /// TrimInvalid.
        /// </summary>
        private static Trim GetTrimFromDeviceId(DevId trimId)
        {
            switch (trimId)
            {
                case DevId.DEV_OUT1:
                    return Trim.Trim1;
                case DevId.DEV_OUT2:
                    return Trim.Trim2;
                case DevId.DEV_OUT3:
                    return Trim.Trim3;
                case DevId.DEV_OUT4:
                    return Trim.Trim4;
                case DevId.DEV_OUT5:
                    return Trim.Trim5;
                case DevId.DEV_OUT6:
                    return Trim.Trim6;
                case DevId.DEV_OUT7:
                    return Trim.Trim7;
                case DevId.DEV_OUT8:
                    return Trim.Trim8;
                case DevId.DEV_OUT9:
                    return Trim.Trim9;
                case DevId.DEV_OUT10:
                    return Trim.Trim10;
                case DevId.DEV_OUT11:
                    return Trim.Trim11;
                case DevId.DEV_OUT12:
                    return Trim.Trim12;
                default:
                    return Trim.TrimInvalid;
            }
        }


        /// <summary>
        /// Builds an event from the native snapshot and stores the value from Copy() as the cache,
        /// which GetDevicePosition reads. Then it publishes two runtime events in order: the
        /// snapshot, and the custom output value on its own.
        /// </summary>
        internal static void OnCpAirRuntimeData(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                var runTimeEvent = (AirRuntimeDataArgs) Marshal.PtrToStructure(payload, typeof(AirRuntimeDataArgs));
                var runtimeEventArgs = new AirRuntimeDataEvent
                {
                    CustomOutputValue = runTimeEvent.CustomOutputValue
                };
                // Array.Copy uses the source lengths, so each target array must be at least as
                // long. Otherwise it throws, the catch swallows it, and the packet is neither
                // cached nor published.
                Array.Copy(runTimeEvent.ChannelData, runtimeEventArgs.ServoData, runTimeEvent.ChannelData.Length);
                Array.Copy(runTimeEvent.OutputValues, runtimeEventArgs.OutputValues, runTimeEvent.OutputValues.Length);
                Array.Copy(runTimeEvent.SwitchPositions, runtimeEventArgs.SwitchPositions,
                    runTimeEvent.SwitchPositions.Length);
                Array.Copy(runTimeEvent.TrimPositions, runtimeEventArgs.TrimPositions,
                    runTimeEvent.TrimPositions.Length);
                // The cache is replaced before dispatch, so subscribers calling GetDevicePosition
                // see this packet's switch positions.
                _curRuntimeData = runtimeEventArgs.Copy();
                FireNextRunTimeEventMessage(EventType.CpRunTimeData, runtimeEventArgs);

                //push a message that is easier to use for the custom monitor
                FireNextRunTimeEventMessage(EventType.CpCustomMonitorData,
                    new CustomMonitorEvent {OutputValue = runTimeEvent.CustomOutputValue});
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Same handling as OnCpAirRuntimeData, but for the other native layout; both produce the
        /// same event types.
        /// </summary>
        internal static void OnCpAirG3RuntimeData(IntPtr payload)
        {
            if (payload == IntPtr.Zero)
                return;
            try
            {
                var runTimeEvent = (AirG3RuntimeDataArgs) Marshal.PtrToStructure(payload, typeof(AirG3RuntimeDataArgs));
                var runtimeEventArgs = new AirRuntimeDataEvent()
                {
                    CustomOutputValue = runTimeEvent.CustomOutputValue
                };
                Array.Copy(runTimeEvent.ChannelData, runtimeEventArgs.ServoData, runTimeEvent.ChannelData.Length);
                Array.Copy(runTimeEvent.OutputValues, runtimeEventArgs.OutputValues, runTimeEvent.OutputValues.Length);
                Array.Copy(runTimeEvent.SwitchPositions, runtimeEventArgs.SwitchPositions,
                    runTimeEvent.SwitchPositions.Length);
                Array.Copy(runTimeEvent.TrimPositions, runtimeEventArgs.TrimPositions,
                    runTimeEvent.TrimPositions.Length);
                _curRuntimeData = runtimeEventArgs.Copy();
                FireNextRunTimeEventMessage(EventType.CpRunTimeData, runtimeEventArgs);

                //push a message that is easier to use for the custom monitor
                FireNextRunTimeEventMessage(EventType.CpCustomMonitorData,
                    new CustomMonitorEvent {OutputValue = runTimeEvent.CustomOutputValue});
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #region "Forwrd Programming"

        /// <summary>
        /// True from the first telemetry packet until OnCpEvent next runs after four or more
        /// seconds without one.
        /// </summary>
        public bool IsRecievingTelemetryData()
        {
            return _hasRecievedTelemetryData;
        }

        /// <summary>
        /// Parses the native payload and publishes it. Parse errors are logged and swallowed so
        /// they never return into the library.
        /// </summary>
        private static void OnFwdPgmEvent(IntPtr payload)
        {
            //the payload is in the same format as the
            //rest of the telemetry packets
            try
            {
                var parsedPacket = RawFwdPgmReturn.ParsePacket(payload);
                FwdPgmReturnPacketSubject.OnNext(parsedPacket);
            }
            catch (Exception e)
            {
                Console.WriteLine($"ERROR parsing FwdPgm packet: {e}");
            }
        }

        #endregion

        private static void OnCpProgressUpdate(float progress)
        {
            // Progress is forwarded as is; it is published on the shared event stream.
            FireNextEventMessage(EventType.CpUpdateProgress, new UpdateProgressEvent {Progress = progress});
        }

        /// <summary>
        /// File data is copied out only on the final callback. Example: progress 0.5 gives a
        /// one-byte zero array, while progress 1.0 with dataLength 2048 copies 2048 bytes from
        /// pDataStr.
        /// </summary>
        private static void OnExportProgressUpdate(float progress, int errStatus, IntPtr pDataStr, int dataLength)
        {
            var exportProgressEvent = new ExportProgressEvent
                {Progress = progress, ErrStatus = errStatus};
            // This is an exact comparison, so the data is copied only when the library reports
            // precisely 1.0.
            if (progress == 1.0 && dataLength > 0)
            {
                exportProgressEvent.FileData = new byte[dataLength];
                Marshal.Copy(pDataStr, exportProgressEvent.FileData, 0, dataLength);
            }
            else
            {
                exportProgressEvent.FileData = new byte[1];
            }

            FireNextEventMessage(EventType.CpExportProgress, exportProgressEvent);
        }
    }
}
