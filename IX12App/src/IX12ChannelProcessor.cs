/*
 * Bridges a native serial protocol library to managed callers for a 12-channel processor. It
 * initializes the library once per process, hands it static callback delegates, and republishes
 * native events, telemetry packets and forward-programming replies as Rx observables built on
 * static subjects. Callers read and write processor fields through generic helpers that either
 * marshal a basic value or serialize an ICPStruct to bytes. Small caches (RF mode, processing
 * state, last runtime snapshot, analog and flight-mode positions) are filled both by these reads
 * and by the callbacks. The initialized flag, subjects and caches are static, so every instance
 * shares them, and InitializeProtocol must run before GetCPField returns real data instead of
 * default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Protocol;
using AirWare.ChannelProcessor.Protocol.Events;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.ChannelProcessor.FwdPgm;
using IX12Implementation;
using IX12Implementation.Model;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using ModelLib.GenericModel;
using Shared;
using Shared.DataStructures;
using Shared.Events;

namespace IX12App
{
    /// <summary>
    /// Many of the observable getters return null until the protocol is initialized, so callers
    /// must either check IsInitialized first or handle a null observable.
    /// </summary>
    public class IX12ChannelProcessor : ICPComms, IDisposable, ICPEvents
    {
        /// <summary>
        /// Used as the timeout for string and single-byte writes and for every read that goes
        /// through GetMarshaledField, whatever timeout the caller of GetCPFieldWithTimeout
        /// supplied.
        /// </summary>
        public static readonly uint DEFAULT_TIMEOUT = 500;
        public static readonly uint LONG_TIMEOUT = 5000;
        public static readonly byte DEFAULT_RECORD_ADDRESS = 128;

        /// <summary>
        /// Raised by EnableRFCommunications after RF is successfully switched on, with a boxed true
        /// as sender and null arguments.
        /// </summary>
        public event EventHandler CheckWarningsHandler;
        /// <summary>
        /// Raised only on a false-to-true transition in setHibernateActive, with this instance as
        /// sender and null arguments.
        /// </summary>
        public event EventHandler EnterHibernateHandler;
        public event EventHandler LeaveHibernateHandler;
        /// <summary>
        /// Raised after each successful EnableRFCommunications call, with a boxed true as sender
        /// and the requested enabled state as the argument.
        /// </summary>
        public event EventHandler<bool> RfStateChangedHandler;

        /// <summary>
        /// Created lazily by StartChannelMonitorTimer and reused on later starts, so its Elapsed
        /// handler is attached only once.
        /// </summary>
        private System.Timers.Timer _channelMonitorTimer;
        /// <summary>
        /// Static, so the guard in InitializeProtocol applies across all instances; it is set back
        /// to false only by TerminateProtocol.
        /// </summary>
        private static bool _isInitialized = false;

        /// <summary>
        /// Serial device path and baud rate passed unchanged to initLibSG3.
        /// </summary>
        private const string SerialPortName = "/dev/ttyS0";
        private const int BaudRate = 115200;
        private const int NumChannels = 12;

        /// <summary>
        /// Holds the last known position of the first eight analog controls; button-click events
        /// and out-of-handler reads in GetDevicePosition write it, and only in-handler reads answer
        /// from it.
        /// </summary>
        private static ushort[] _analogSwitchPos = new ushort[8];
        /// <summary>
        /// -1 means no flight-mode event has arrived yet, and GetDevicePosition then falls back to
        /// a field read for DEVID.FLIGHT.
        /// </summary>
        private static int _curFlightMode = -1;

        /// <summary>
        /// Zero until RegisterExportCallbacks runs; exportLegacyModelFile receives this pointer so
        /// the library can report export progress.
        /// </summary>
        private nint _ptrToExportProgressCallback = IntPtr.Zero;
        /// <summary>
        /// Keeps the export delegate reachable for the library; it is allocated on initialization
        /// and freed in TerminateProtocol.
        /// </summary>
        private GCHandle _exportDelegateHandle;
        private static LibSg3Protocol.EventCallback _eventCallback;
        private static LibSg3Protocol.TelemetryCallback _telemetryCallback;
        private static LibSg3Protocol.FwdPgmCallback _fwdPgmCallback;
        /// <summary>
        /// Both flags are changed only through their setters, which return the previous value.
        /// </summary>
        private bool _hibernateActive;
        private bool _isTransmitLocked;

        public bool IsInTestMode { get; set; }
        /// <summary>
        /// Copy of the latest runtime packet; it stays null until the first runtime event, and
        /// GetDevicePosition serves switch positions from it only when it is non-null.
        /// </summary>
        private static AirRuntimeDataEvent _curRuntimeData = null;

        /// <summary>
        /// Starts as a pass-all filter and is replaced in InitializeProtocol.
        /// GetServoMonitorObservable reads this field when it builds its pipeline, so observables
        /// created earlier keep the filter that was current at that time.
        /// </summary>
        protected Func<AirRuntimeDataEvent, bool> _ServoMonitorFilterCondition = evt =>
        {
            return true;
        };

        //Telemetry
        private static bool _hasRecievedTelemetryData = false;
        public List<IDisposable> AudioEventsSubscribers { get; set; } = new List<IDisposable>();

        /// <summary>
        /// Static subjects shared by every instance, because the native callbacks that feed them
        /// are static; runtime data goes to its own subject so high-rate runtime packets are kept
        /// off the general event stream.
        /// </summary>
        private static readonly Subject<Event> EventSubject = new Subject<Event>();
        private static readonly Subject<Event> RunTimeEventSubject = new Subject<Event>();
        private static readonly Subject<byte[]> TelemetryPacketLoggableSubject = new Subject<byte[]>();
        private static readonly Subject<RawTelemetryPacket> TelemetryPacketSubject = new Subject<RawTelemetryPacket>();
        private static readonly Subject<RawFwdPgmReturn> FwdPgmReturnPacketSubject = new Subject<RawFwdPgmReturn>();

        private static byte[] buff_null = new byte[16];
        /// <summary>
        /// Set on every telemetry packet and compared in OnCpEvent to decide when telemetry has
        /// gone quiet for four seconds.
        /// </summary>
        private static DateTime _Last_Telemetry_Packet_TimeStamp;


        //Control Surface Preview Data
        FieldDataX posFieldData = new FieldDataX { GroupId = 0xD1, SubGroupId = 0x08 };
        /// <summary>
        /// This template and posFieldData are shared per instance; GetDevicePosition and
        /// GetOutputValue overwrite their SubGroupIndex with the device number before each read.
        /// </summary>
        FieldDataX outputValFieldData = new FieldDataX { GroupId = 0xD1, SubGroupId = 0x07 };

        /// <summary>
        /// Field the monitor timer writes every second: CUSTOM while the timer runs and not
        /// hibernating, NONE when StopChannelMonitorTimer runs.
        /// </summary>
        IFieldData _monitorFieldId = new FieldDataX
        {
            GroupId = 0xD1,
            GroupIndex = 0x00,
            SubGroupId = 0x0B,
            SubGroupIndex = 0x00
        };

        /// <summary>
        /// With shouldAutoInit false nothing is initialized, and InitializeProtocol must be called
        /// later before the instance can talk to the library.
        /// </summary>
        public IX12ChannelProcessor(bool shouldAutoInit)
        {
            if (shouldAutoInit == false)
            {
                //derived class wants to init with a delay
                return;
            }
            // Throws MultipleProtocolPortsAttemptedException when another instance in the process
            // already holds the initialized state.
            InitializeProtocol();
        }

        /// <summary>
        /// Default construction initializes immediately, so creating a second default instance
        /// while one is active throws.
        /// </summary>
        public IX12ChannelProcessor() : this(true)
        {
        }

        /// <summary>
        /// Order matters: the native library gets its callbacks first, then PostInitialize starts
        /// the monitor timer. Only after that is the servo filter switched to one that may query
        /// the processor.
        /// </summary>
        public void InitializeProtocol()
        {
            // Passes the static handler methods; they are stored in static fields in the private
            // overload so the native side keeps valid pointers.
            InitializeProtocol(OnCpEvent, OnTelemetryEvent, OnFwdPgmEvent);
            PostInitialize();
            // From here on, servo monitor streams built later only pass runtime events while the
            // cached processing state is Imported; the first evaluation may do a field read if the
            // cache is still Unknown.
            _ServoMonitorFilterCondition = evt =>
            {
                ProcessingState curState = GetProcessingStateCached();
                return (curState == ProcessingState.Imported);
            };
        }

        /// <summary>
        /// Latest GPS location packet; each later GPS status packet is paired with it to build one
        /// combined GPS packet.
        /// </summary>
        private static AirWare.ChannelProcessor.Protocol.RawTelemetry.RawGPSLOCPacket _Last_GPS_Loc_Packet = null;
        private static AirWare.ChannelProcessor.Protocol.RawTelemetry.RawGPSSTATPacket _Last_GPS_Stat_Packet = null;

        /// <summary>
        /// Either throws or leaves _isInitialized true; errors from the native init calls are only
        /// written to the console and do not stop initialization.
        /// </summary>
        private void InitializeProtocol(LibSg3Protocol.EventCallback eventCallback,
            LibSg3Protocol.TelemetryCallback telemetryCallback,
            LibSg3Protocol.FwdPgmCallback fwdPgmCallback)
        {
            // Static guard; it holds across instances until TerminateProtocol resets it.
            if (_isInitialized == true)
            {
                throw new MultipleProtocolPortsAttemptedException();
            }

            // The native side keeps these function pointers, so the delegates stay referenced in
            // static fields for as long as the library may call them.
            _eventCallback = eventCallback;
            _telemetryCallback = telemetryCallback;
            _fwdPgmCallback = fwdPgmCallback;
            // Pointers are taken after the delegates are stored in static fields, so the delegates
            // they refer to stay alive while the library holds them.
            nint funcPtrCallback = Marshal.GetFunctionPointerForDelegate(eventCallback);
            nint telemCallback = Marshal.GetFunctionPointerForDelegate(telemetryCallback);
            nint fwdPgmCb = Marshal.GetFunctionPointerForDelegate(fwdPgmCallback);

            // Opens the serial port and registers the event and telemetry callbacks in one call;
            // forward programming is registered separately below.
            SG3Error initSuccess = LibSg3Protocol.initLibSG3(
                SerialPortName,
                BaudRate,
                funcPtrCallback,
                telemCallback);

            // A failed init is only logged, and the code still goes on to register callbacks and
            // set the initialized flag.
            if (initSuccess != SG3Error.NO_ERROR_0)
            {
                Console.WriteLine("Initialize failed: " + initSuccess);
            }

            // Forward programming replies use their own registration call and arrive through
            // OnFwdPgmEvent.
            initSuccess = LibSg3Protocol.setForwardProgrammingCallback(fwdPgmCb);
            if (initSuccess != SG3Error.NO_ERROR_0)
            {
                Console.WriteLine("Initialize FwdPrg failed: " + initSuccess);
            }

            // The export callback is registered here on the managed side only; its pointer is
            // handed to the library later, on each export call.
            RegisterExportCallbacks(OnExportProgressUpdate);

            _isInitialized = true;
        }

        /// <summary>
        /// GCHandle.Alloc with the default handle type keeps the delegate from being collected, so
        /// the stored function pointer stays valid until the handle is freed.
        /// </summary>
        private void RegisterExportCallbacks(LibSg3Protocol.ExportProgressCallback exportCallback)
        {
            //Store Function for export
            _exportDelegateHandle = GCHandle.Alloc(exportCallback);
            _ptrToExportProgressCallback = Marshal.GetFunctionPointerForDelegate(exportCallback);
        }

        /// <summary>
        /// The version is read and printed even if initialization was skipped; the timer is started
        /// only when the flag is set, which on the InitializeProtocol path it always is.
        /// </summary>
        private void PostInitialize()
        {
            LibSg3Protocol.getSG3AirLibraryVersion(out var major, out var minor, out var build);
            // Minor and build are zero-padded to two digits, so major 1, minor 2 and build 5 print
            // as SG3Version 1.02.05.
            Console.WriteLine($"SG3Version {major}.{minor:D2}.{build:D2}");

            if (_isInitialized == false)
            {
                return;
            }

            StartChannelMonitorTimer();
        }

        /// <summary>
        /// Does nothing when not initialized; the monitor timer is not stopped here, which Dispose
        /// does before calling this.
        /// </summary>
        public void TerminateProtocol()
        {
            if (!_isInitialized)
                return;

            LibSg3Protocol.termLibSG3();
            // Clearing the flag allows InitializeProtocol to run again, which allocates a new
            // export handle.
            _isInitialized = false;
            // Freed only after termLibSG3 returns, so the export delegate is still alive while the
            // library shuts down.
            _exportDelegateHandle.Free();
        }

        public bool IsInitialized()
        {
            return _isInitialized;
        }

        public int GetSG3LibraryVersion(out byte major, out byte minor, out byte build)
        {
            // Returns the SG3Error code as an int; the version bytes come back through the out
            // parameters.
            return (int)LibSg3Protocol.getSG3LibraryVersion(out major, out minor, out build);
        }

        public int GetSG3AirLibraryVersion(out byte major, out byte minor, out byte build)
        {
            return (int)LibSg3Protocol.getSG3AirLibraryVersion(out major, out minor, out build);
        }

        public bool hibernateActive()
        {
            return _hibernateActive;
        }

        /// <summary>
        /// Returns the previous state. Events fire only on a change, so false to true raises
        /// EnterHibernateHandler once, and true to true raises nothing.
        /// </summary>
        public bool setHibernateActive(bool setActive)
        {
            bool tempActive = _hibernateActive;
            _hibernateActive = setActive;

            if (tempActive != _hibernateActive)
            {
                if (_hibernateActive == true)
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

            return tempActive;
        }

        public bool isTransmitLocked()
        {
            return _isTransmitLocked;
        }

        /// <summary>
        /// Returns the previous lock state; unlike hibernate, changing it raises no events.
        /// </summary>
        public bool setTransmitLock(bool setLock)
        {
            bool tempActive = _isTransmitLocked;
            _isTransmitLocked = setLock;

            return tempActive;
        }

        #region IChannelProcessorEvents callbacks
        /// <summary>
        /// AsObservable hides the subject so subscribers cannot push events into it.
        /// </summary>
        public IObservable<Event> GetEventObservable()
        {
            return EventSubject.AsObservable();
        }

        /// <summary>
        /// Carries only events from the runtime data handlers, which publish RunTimeData and
        /// CustomMonitor messages.
        /// </summary>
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
#endregion

        /// <summary>
        /// Each raw packet may expand into several parsed packets, or none, through
        /// ToTelemetryPackets.
        /// </summary>
        public IObservable<TelemetryPacket> GetTelemetryObservable()
        {
            return GetRawTelemetryObservable()
                .SelectMany(packet => packet.ToTelemetryPackets());
        }

        /// <summary>
        /// Both the double-click and the power-button handlers publish PowerTap, so subscribers
        /// tell them apart by ClickType. This getter does not return null before initialization.
        /// </summary>
        public IObservable<PowerButtonEvent> GetPowerButtonObservable()
        {
            IObservable<PowerButtonEvent> rVal = GetEventObservable()
                .Where(evt => evt.Type == EventType.PowerTap)
                .Select(evt => (PowerButtonEvent)evt.Payload);

            return rVal;
        }

        public IObservable<RawFwdPgmReturn> GetFwdPgmObservable()
        {
            return FwdPgmReturnPacketSubject.AsObservable();
        }

        public void SaveModelToFlash()
        {
            LibSg3Protocol.saveModelToFlash();
        }

        /// <summary>
        /// The timer is stopped first so its Elapsed handler does not write the monitor field while
        /// the library is shutting down.
        /// </summary>
        public void Dispose()
        {
            _channelMonitorTimer?.Stop();
            TerminateProtocol();
        }
        #region ICPComms functions

        /// <summary>
        /// Answers from cached data where possible and otherwise reads a single byte from the
        /// processor. Inside an event handler (_inEventHandler true on this thread) it never reads,
        /// and returns 0 when no cached value applies. For example, with a runtime snapshot
        /// present, SWITCH1 plus 3 returns SwitchPositions[3].
        /// </summary>
        public ushort GetDevicePosition(DEVID globalDeviceId)
        {
            byte value = 0;

            // Only SWITCH1 to SWITCH1+24 are served from the snapshot; higher switch ids, or any
            // switch before the first runtime packet, fall through to the field read below.
            if ((globalDeviceId >= DEVID.SWITCH1 && globalDeviceId <= DEVID.SWITCH30) && _curRuntimeData != null)
            {
                int indx = (int)globalDeviceId - (int)DEVID.SWITCH1;
                if ((indx >= 0) && (indx < 25))
                {
                    return _curRuntimeData.SwitchPositions[indx];
                }
            }
            else if (globalDeviceId == DEVID.FLIGHT)
            {
                if (_curFlightMode >= 0)
                {
                    return (ushort)_curFlightMode;
                }
            }
            else if (globalDeviceId >= DEVID.ANCTL1 && globalDeviceId <= DEVID.ANCTL16 && _inEventHandler == true)
            {
                int indx = (int)globalDeviceId - (int)DEVID.ANCTL1;
                if ((indx >= 0) && (indx < 8))
                {
                    return _analogSwitchPos[indx];
                }
            }
            else if (globalDeviceId == DEVID.NONE)
            {
                return 0;
            }

            // Outside event handlers every device not answered above is read from the processor,
            // blocking on the library call.
            if (!_inEventHandler)
            {
                // The device's numeric id selects the sub-group index, and the value is read as
                // one byte, so positions above 255 cannot come through this path.
                posFieldData.SubGroupIndex = (byte)DevIdMap.DevId2Int(globalDeviceId);
                byte tmpValue = GetCPField<byte>(posFieldData);
                // A fresh read of ANCTL1 to ANCTL8 also refreshes the analog cache used by later
                // in-handler calls.
                if ((globalDeviceId >= DEVID.ANCTL1 && globalDeviceId <= DEVID.ANCTL16))
                {
                    int indx = (int)globalDeviceId - (int)DEVID.ANCTL1;
                    if ((indx >= 0) && (indx < 8))
                    {
                        _analogSwitchPos[indx] = tmpValue;
                    }
                }
                return tmpValue;
            }
            // Reached only inside an event handler with no cached answer, so handlers get 0
            // instead of waiting on a serial read.
            return value;
        }

        public short GetOutputValue(DEVID globalDeviceId)
        {
            // The device's numeric id selects the output value, read as a signed 16-bit number.
            outputValFieldData.SubGroupIndex = (byte)DevIdMap.DevId2Int(globalDeviceId);
            return GetCPField<short>(outputValFieldData);
        }

        /// <summary>
        /// The raw servo value is first rescaled to the 4096 range, and that scaled value is then
        /// turned into a percentage.
        /// </summary>
        public int PositionToPercent(short analog)
        {
            // convert to 4096 scale
            short val4096 = ServoRangeMap.To4096(analog);
            return MathUtils.PositionToPercent(val4096);
        }

        public bool IsBootloaderMode()
        {
            int mode = LibSg3Protocol.getFWMode();

            // True only when the library reports the bootloader firmware mode.
            return mode == (int)FWMode.BOOTLOADER;
        }

        public bool IsBootloaderRunning()
        {
            int result = LibSg3Protocol.checkForBootloader();

            // A result of 0 from checkForBootloader is taken as the bootloader running; any other
            // value, including errors, gives false.
            return result == 0;
        }

        public int ExecuteBootloader()
        {
            return (int)LibSg3Protocol.executeBootloader();
        }

        /// <summary>
        /// Updates firmware using contiguous bytes from file
        /// </summary>
        /// <param name="fileContents">byte[] containing the file contents</param>
        /// <param name="fileSize">size of file on disk</param>
        public int UpdateUsingSaxFile(byte[] fileContents, uint fileSize)
        {
            // The static progress callback publishes each progress value as an UpdateFirmware
            // event on the general event stream.
            return UpdateUsingSaxFile(fileContents, fileSize, OnCpProgressUpdate);
        }

        private int UpdateUsingSaxFile(byte[] fileContents, uint fileSize, LibSg3Protocol.UpdateProgressCallback progressCallback)
        {
            // A new function pointer is made for each call, and the delegate is kept alive only
            // for the duration of the call.
            nint progressCallbackPtr = Marshal.GetFunctionPointerForDelegate(progressCallback);

            int result = LibSg3Protocol.updateUsingSaxFile(fileContents, fileSize, progressCallbackPtr);
            // The library reports progress through the pointer until it returns.
            GC.KeepAlive(progressCallback);
            return result;
        }

        /// <summary>
        /// Does nothing before initialization. ICPStruct values are serialized with ToBytes and
        /// written through SetFieldBytes with its default timeout, so the timeout argument applies
        /// only to basic types.
        /// </summary>
        public void SetField<T>(IFieldData fieldData, T value, uint timeout = 0)
        {
            if (IsInitialized())
            {
                Type t = typeof(T);
                // The check uses the static type T, so a value passed through a variable typed as
                // object is sent down the basic-type path.
                if (t.GetInterfaces().Contains(typeof(ICPStruct)))
                {
                    ICPStruct icpStructVal = (ICPStruct)(object)value;
                    byte[] structBytes = icpStructVal.ToBytes();
                    SetFieldBytes(fieldData, structBytes);
                    return;
                }

                //handle basic data types here
                LibSg3Protocol.WriteField(fieldData.FieldId, value, timeout);
            }
        }

        /// <summary>
        /// Struct values take the same SetFieldBytes path as SetField, not SetFieldBytesNoResponse;
        /// only basic types use the no-response write.
        /// </summary>
        public void SetFieldNoResponse<T>(IFieldData fieldData, T value)
        {
            if (IsInitialized())
            {
                Type t = typeof(T);
                if (t.GetInterfaces().Contains(typeof(ICPStruct)))
                {
                    ICPStruct icpStructVal = (ICPStruct)(object)value;
                    byte[] structBytes = icpStructVal.ToBytes();
                    SetFieldBytes(fieldData, structBytes);
                    return;
                }

                //handle basic data types here
                LibSg3Protocol.WriteFieldNoResponse(fieldData.FieldId, value);
            }
        }

        /// <summary>
        /// Unlike SetField, this does not check initialization before calling the library.
        /// </summary>
        public void SetFieldBytes(IFieldData fieldData, byte[] value, uint timeout = 0)
        {
            LibSg3Protocol.WriteFieldBytes(fieldData.FieldId, value, timeout);
        }

        public void SetFieldBytesNoResponse(IFieldData fieldData, byte[] value, uint timeout = 0)
        {
            LibSg3Protocol.WriteFieldBytesNoResponse(fieldData.FieldId, value);
        }

        public T GetCPField<T>(IFieldData fieldData)
        {
            // Uses timeout 0, which only matters for ICPStruct reads; basic types always use
            // DEFAULT_TIMEOUT inside GetMarshaledField.
            return (T)GetCPField(fieldData, typeof(T), 0);
        }

        public T GetCPFieldWithTimeout<T>(IFieldData fieldData, uint timeoutMs)
        {
            return (T)GetCPField(fieldData, typeof(T), timeoutMs);
        }

        /// <summary>
        /// Returns a default instance from Activator.CreateInstance when not initialized, so
        /// numeric types come back as 0 and struct types as a newly constructed value. ICPStruct
        /// types need a public parameterless constructor for the same reason.
        /// </summary>
        public object GetCPField(IFieldData fieldData, Type type, uint timeoutMs)
        {
            if (IsInitialized())
            {
                if (type.GetInterfaces().Contains(typeof(ICPStruct)))
                {
                    ICPStruct result = (ICPStruct)Activator.CreateInstance(type);
                    var arr = new byte[result.NumBytes()];
                    // Reads exactly NumBytes bytes, with one retry when the library returns -6.
                    var parsed = ReadBytesWithRetry(fieldData, arr, timeoutMs);
                    // The struct is filled only when the read returned the full length. For
                    // NumBytes 10, a return of 6 or any negative error leaves the defaults in
                    // place with no error reported.
                    if (result.NumBytes() == parsed)
                    {
                        result.FromBytes(arr, 0);
                    }

                    return result;
                }

                return GetMarshaledField(fieldData, type);
            }

            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// The as-cast yields a null payload if a RunTimeData event ever carries another type, so
        /// subscribers should allow for null.
        /// </summary>
        public IObservable<AirRuntimeDataEvent> GetRuntimeEventObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            var x = RunTimeEventObservable()
                .Where(evt => evt.Type == EventType.RunTimeData)
                .Select(evt => evt.Payload as AirRuntimeDataEvent);
            return x;
        }

        /// <summary>
        /// channelNumber indexes ServoData directly. An out-of-range channel makes the selector
        /// throw, and Rx then ends that subscription with OnError.
        /// </summary>
        public IObservable<ServoMonitorData> GetServoMonitorObservable(int channelNumber)
        {
            if (!this.IsInitialized())
            {
                return null;
            }

            var x = GetRuntimeEventObservable()
                .Where(_ServoMonitorFilterCondition)
                .Select(cmEvent =>
                {
                    return new ServoMonitorData(channelNumber, (int)cmEvent.ServoData[channelNumber]);
                });

            return x;
        }

        public IObservable<ExportProgressEvent> GetExportProgressObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            // Export progress events come from OnExportProgressUpdate; the final one carries the
            // exported file bytes.
            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.ExportModel)
                .Select(evt => evt.Payload as ExportProgressEvent);
            return x;
        }

        public IObservable<ButtonClickEvent> GetButonEventObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.ButtonClick)
                .Select(evt => (ButtonClickEvent)evt.Payload);
            return x;
        }

        public IObservable<CenterReportEvent> GetCenterReportEventObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            // Each of these getters filters the shared event stream by EventType and casts the
            // payload; a payload of the wrong type throws InvalidCastException into the
            // subscriber's OnError.
            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.CenterTone)
                .Select(evt => (CenterReportEvent)evt.Payload);
            return x;
        }

        public IObservable<FlightModeEvent> GetFlightModeChangedObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.FlightModeChanged)
                .Select(evt => (FlightModeEvent)evt.Payload);
            // Flight-mode subscribers receive the mode byte; the same change also appears as a
            // ButtonClick event for DEVID.FLIGHT.
            return x;
        }

        public byte[] GetCurrentSwitchPositions()
        {
            // 25 bytes matches the 25 switch slots that GetDevicePosition serves from the runtime
            // snapshot.
            byte[] buff = new byte[25];

            FieldDataX currentSwitchPosFieldStruct = new FieldDataX { GroupId = 0xD1, GroupIndex = 0x00, SubGroupId = 0x10, SubGroupIndex = 0x00 };

            // The read result is ignored, so after a failed read the caller gets whatever the
            // library left in the buffer, or zeros if it wrote nothing.
            this.ReadBytesWithRetry(currentSwitchPosFieldStruct, buff, 0);

            return buff;
        }

        public IObservable<TrimClickEvent> GetTrimEventObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.TrimClick)
                .Select(evt => (TrimClickEvent)evt.Payload);
            return x;
        }

        public void SetFieldWords(IFieldData fieldData, short[] value)
        {
            // Writes with timeout 0 and does not check initialization.
            LibSg3Protocol.WriteFieldWords(fieldData.FieldId, value, 0);
        }

        public IObservable<TouchEvent> GetTouchEventObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.TouchEvent)
                .Select(evt => (TouchEvent)evt.Payload);
            return x;
        }

        public IObservable<OtfEvent> GetOtfEventObservable()
        {
            if (!IsInitialized())
            {
                return null;
            }

            var x = GetEventObservable()
                .Where(evt => evt.Type == EventType.OtfDialEvent)
                .Select(evt => (OtfEvent)evt.Payload);
            return x;
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread every 1000 ms. Each tick re-sends CUSTOM monitor
        /// mode unless hibernating, and SetFieldNoResponse itself skips the write when not
        /// initialized.
        /// </summary>
        public void StartChannelMonitorTimer()
        {
            if (_channelMonitorTimer == null)
            {
                _channelMonitorTimer = new System.Timers.Timer(1000);
                _channelMonitorTimer.Elapsed += (sender, args) =>
                {
                    if (hibernateActive() == false)
                    {
                        this.SetFieldNoResponse(_monitorFieldId, (byte)SensorMonitorModeType.CUSTOM);
                    }
                };
            }
            _channelMonitorTimer.Start();
        }

        /// <summary>
        /// Precondition: StartChannelMonitorTimer must have run, since that is where the timer is
        /// created. Stopping also switches the monitor mode to NONE.
        /// </summary>
        public void StopChannelMonitorTimer()
        {
            _channelMonitorTimer.Stop();
            this.SetFieldNoResponse(_monitorFieldId, (byte)SensorMonitorModeType.NONE);
        }

        #endregion

        protected static IFieldData _rfModeFieldData = new FieldDataX { GroupId = 0xD1, SubGroupId = 0x12 };
        /// <summary>
        /// 0xFF means not read yet, 1 means RF on, and any other value means off.
        /// </summary>
        protected byte _rfModeCache = 0xFF;

        /// <summary>
        /// Reads the RF mode field, and a failed read counts as 0 (off). The change is logged only
        /// when the value differs from the cache. A reading of 1 also forces the processing-state
        /// cache to Imported, so the servo monitor filter passes. For example, read 1 gives cache
        /// 1, logs ON and returns true; read 3 logs OFF and returns false.
        /// </summary>
        public bool IsRFEnabled()
        {
            bool res = false;
            byte rfModeVal = 0xFF;

            try
            {
                rfModeVal = GetCPField<byte>(_rfModeFieldData);
            }
            catch (Exception)
            {
                rfModeVal = 0;
            }

            if (_rfModeCache != rfModeVal)
            {
                _rfModeCache = rfModeVal;
                string strVal = (_rfModeCache == 1) ? "ON" : "OFF";
                SollazaLogger.WriteLine("RF Mode Cache = " + strVal);
            }

            if (1 == _rfModeCache)
            {
                res = true;
                if (_processingStateCache != ProcessingState.Imported)
                {
                    _processingStateCache = ProcessingState.Imported;
                }
            }
            else
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Reads the processor only while the cache is still 0xFF; after that it answers from the
        /// cache.
        /// </summary>
        public bool IsRFEnabledCached()
        {
            if (_rfModeCache == 0xFF)
            {
                return IsRFEnabled();
            }
            return (_rfModeCache == 1);
        }

        /// <summary>
        /// Returns the SG3Error as an int, with CONNECTION_ERROR_NEGATIVE_2 when not initialized.
        /// On success it updates the RF cache and raises the RF event, and when enabling it also
        /// marks the processing state Imported and raises the warnings check.
        /// </summary>
        public int EnableRFCommunications(bool enabled)
        {
            SG3Error retVal = SG3Error.CONNECTION_ERROR_NEGATIVE_2;
            if (IsInitialized() == true)
            {
                retVal = LibSg3Protocol.enableRFCommunications(enabled);
                // The library reports this result as the negated FwUpdateResponseResult value, so
                // the comparison negates it. The call is retried once and only for that result.
                if ((int)retVal == -(int)FwUpdateResponseResult.INVALID_REQUEST_FOR_CURRENT_STATE)
                {
                    //try one more time
                    retVal = LibSg3Protocol.enableRFCommunications(enabled);
                }
                if (retVal == SG3Error.NO_ERROR_0)
                {
                    // Blocks the calling thread for 250 ms before the handlers and caches are
                    // updated.
                    Thread.Sleep(250);
                    // The sender is a boxed true, not this instance; the event argument is the
                    // requested state.
                    RfStateChangedHandler?.Invoke(true, enabled);

                    byte tmpRfMode = (enabled == true) ? (byte)1 : (byte)0;
                    if (_rfModeCache != tmpRfMode)
                    {
                        _rfModeCache = tmpRfMode;
                        string strVal = (_rfModeCache == 1) ? "ON" : "OFF";
                        SollazaLogger.WriteLine("RF Mode Cache = " + strVal);
                    }

                    if (enabled == true)
                    {
                        if (_processingStateCache != ProcessingState.Imported)
                        {
                            _processingStateCache = ProcessingState.Imported;
                        }
                        CheckWarningsHandler?.Invoke(true, null);
                    }
                }
            }
            return (int)retVal;
        }

        /// <summary>
        /// Unknown means not read yet. GetProcessingState, SetProcessingState, IsRFEnabled and
        /// EnableRFCommunications all write it, and GetProcessingStateCached reads it.
        /// </summary>
        protected ProcessingState _processingStateCache = ProcessingState.Unknown;
        protected static IFieldData _procStateFieldData = new FieldDataX { GroupId = 0xD1, SubGroupId = 0x13 };

        /// <summary>
        /// Any byte is cast to ProcessingState, even values without a named member. A failed read
        /// gives None, and the cache is overwritten with whatever is returned.
        /// </summary>
        public ProcessingState GetProcessingState()
        {
            ProcessingState procState = ProcessingState.Unknown;

            try
            {
                byte procVal = GetCPField<byte>(_procStateFieldData);
                procState = (ProcessingState)procVal;
            }
            catch (Exception)
            {
                procState = ProcessingState.None;
            }

            if (_processingStateCache != procState)
            {
                _processingStateCache = procState;
            }

            return procState;
        }

        /// <summary>
        /// ThreadStatic gives each thread its own flag. Only the thread running the Fire methods
        /// sees true while subscribers run, so GetDevicePosition called from another thread still
        /// does a field read.
        /// </summary>
        [ThreadStatic]
        protected static bool _inEventHandler;

        /// <summary>
        /// Reads the processor only while the cache is Unknown. If the processor itself reports a
        /// value that casts to Unknown, the cache stays Unknown and the next call reads again.
        /// </summary>
        public ProcessingState GetProcessingStateCached()
        {
            if (_processingStateCache == ProcessingState.Unknown)
            {
                ProcessingState procState = ProcessingState.Unknown;

                try
                {
                    procState = GetProcessingState();
                }
                catch (Exception)
                {
                    procState = ProcessingState.None;
                }

                return procState;
            }

            return _processingStateCache;
        }

        /// <summary>
        /// Returns -1 without calling the library when not initialized or when asked for Unknown.
        /// The cache changes only when the library returns 0 or more.
        /// </summary>
        public int SetProcessingState(ProcessingState newState)
        {
            int retVal = -1;
            if ((IsInitialized() == true) && (newState != ProcessingState.Unknown))
            {
                retVal = LibSg3Protocol.setProcessingState((byte)newState);
            }
            if (retVal >= 0)
            {
                _processingStateCache = newState;
            }
            return retVal;
        }

        /// <summary>
        /// Copies both input arrays into unmanaged buffers for the call and frees them after it
        /// returns. Progress and the exported file bytes arrive separately as ExportModel events
        /// through the registered export callback.
        /// </summary>
        public int ExportLegacyModelFile(byte[] cpStruct, byte[] trimClicks, string pModelName)
        {
            int retVal = (int)ErrorStatus.ERROR_GATHERING_MODEL_DATA_NEGATIVE_2;

            if (IsInitialized())
            {
                int cpStructLen = cpStruct.Length;
                nint cpStructPtr = Marshal.AllocHGlobal(cpStructLen);
                Marshal.Copy(cpStruct, 0, cpStructPtr, cpStructLen);

                int trimClLen = trimClicks.Length;
                nint trimClPtr = Marshal.AllocHGlobal(trimClLen);
                Marshal.Copy(trimClicks, 0, trimClPtr, trimClLen);

                // Fixed output directory string handed to the library with every export.
                string pFileDir = "//storage//emulated//0/Download";

                retVal = LibSg3Protocol.exportLegacyModelFile(cpStructPtr, trimClPtr, pModelName, pFileDir, _ptrToExportProgressCallback);

                Marshal.FreeHGlobal(cpStructPtr);
                Marshal.FreeHGlobal(trimClPtr);
            }

            return retVal;
        }

        /// <summary>
        /// The file, CP struct and trim buffers are copied to unmanaged memory, and the library
        /// fills the struct and trim buffers. On success both are copied back and the struct is
        /// post-processed. enableXPlusEnabled is left at 0.
        /// </summary>
        public int ImportLegacyModelFile(byte[] fileContents,
            byte[] cpStruct, byte[] trimClicks,
            out ModelType aircraftType, out byte enableXPlusEnabled)
        {
            int retVal = (int)ErrorStatus.ERROR_GATHERING_MODEL_DATA_NEGATIVE_2;
            aircraftType = ModelType.NONE;
            enableXPlusEnabled = 0;

            if (IsInitialized())
            {
                GCHandle gcFileContents = GCHandle.Alloc(fileContents);
                GCHandle gcCpStruct = GCHandle.Alloc(cpStruct);
                GCHandle gcTrimClicks = GCHandle.Alloc(trimClicks);

                int cpStructLen = cpStruct.Length;
                nint cpStructPtr = Marshal.AllocHGlobal(cpStructLen);
                Marshal.Copy(cpStruct, 0, cpStructPtr, cpStructLen);

                int trimClLen = trimClicks.Length;
                nint trimClPtr = Marshal.AllocHGlobal(trimClLen);
                Marshal.Copy(trimClicks, 0, trimClPtr, trimClLen);

                int fileContentsLen = fileContents.Length;
                nint fileContentsPtr = Marshal.AllocHGlobal(fileContentsLen);
                Marshal.Copy(fileContents, 0, fileContentsPtr, fileContentsLen);

                string pFileDir = "//storage//emulated//0/Download";

                // The library writes into the cpStruct and trim buffers, bounded by the lengths
                // passed with them.
                retVal = LibSg3Protocol.importLegacyModelFile(fileContentsPtr, fileContentsLen, pFileDir,
                    cpStructPtr, cpStructLen, trimClPtr, trimClLen);
                // Only a successful import copies the library's output back over the caller's
                // arrays.
                if (retVal == (int)AirWare.ChannelProcessor.Protocol.ErrorStatus.SUCCESS)
                {
                    Marshal.Copy(cpStructPtr, cpStruct, 0, cpStruct.Length);
                    Marshal.Copy(trimClPtr, trimClicks, 0, trimClicks.Length);
                }

                Marshal.FreeHGlobal(fileContentsPtr);
                Marshal.FreeHGlobal(cpStructPtr);
                Marshal.FreeHGlobal(trimClPtr);

                gcFileContents.Free();
                gcCpStruct.Free();
                gcTrimClicks.Free();

                // On success the struct is parsed into a model, its cache is patched, and it is
                // serialized back into the caller's array.
                if (retVal == (int)AirWare.ChannelProcessor.Protocol.ErrorStatus.SUCCESS)
                {
                    IX12ChanProc procIX12 = new IX12ChanProc(null);
                    procIX12.FromBytes(cpStruct);
                    ModelUtils.PatchCpCache(procIX12, "IX12", -1);

                    // Only sequencers 0 and 1 are converted; a null sequencer is skipped. Their
                    // trip points are rescaled to the 4096 range before the sequencer is written
                    // back.
                    for (uint seqNum = 0; seqNum < 2; seqNum++)
                    {
                        ISequencer seq = procIX12.GetSequencer(seqNum);
                        if (seq != null)
                        {
                            seq.TripLow = ServoRangeMap.To4096((short)seq.TripLow);
                            seq.TripHigh = ServoRangeMap.To4096((short)seq.TripHigh);

                            procIX12.SetSequencer(seq, seqNum);
                        }
                    }

                    byte[] x = procIX12.ToBytes();
                    // Copies exactly cpStruct.Length bytes, so ToBytes must produce at least that
                    // many or Array.Copy throws.
                    Array.Copy(x, cpStruct, cpStruct.Length);
                }

                // Byte 0 of the struct is read as the model type even after a failed import, when
                // the array still holds the caller's input.
                aircraftType = (ModelType)cpStruct[0];
            }

            return retVal;
        }

        /// <summary>
        /// Pads with NUL characters to maxLength and cuts longer names. For example, "Cub" with
        /// maxLength 8 becomes Cub followed by five NULs, and a 10-character name is cut to its
        /// first 8. The length is sent as a byte, so maxLength above 255 wraps.
        /// </summary>
        public void SetFieldString(IFieldData fieldData, string newName, int maxLength)
        {
            string paddedName = newName.PadRight(maxLength, '\0');
            if (paddedName.Length > maxLength)
            {
                paddedName = paddedName.Substring(0, maxLength);
            }
            LibSg3Protocol.writeFieldMulti(fieldData.FieldId, Marshal.StringToHGlobalAnsi(paddedName), (byte)maxLength, DEFAULT_TIMEOUT);
        }

        public void SetByteNoResponse(uint fieldId, byte value)
        {
            // Single-byte write that does not wait for a response, using DEFAULT_TIMEOUT.
            LibSg3Protocol.writeFieldByteNoResponse(fieldId, value, DEFAULT_TIMEOUT);
        }

        public int SetByteWithResponse(uint fieldId, byte value)
        {
            // Waits for the processor's reply and returns the SG3Error as an int.
            return (int)LibSg3Protocol.writeFieldByte(fieldId, value, DEFAULT_TIMEOUT);
        }

        public T GetMarshaledField<T>(IFieldData fieldData)
        {
            return (T)GetMarshaledField(fieldData, typeof(T));
        }

        /// <summary>
        /// Returns a default instance when not initialized; otherwise the library converts the
        /// field to the requested type using DEFAULT_TIMEOUT.
        /// </summary>
        public object GetMarshaledField(IFieldData fieldData, Type type)
        {
            if (_isInitialized)
            {
                return LibSg3Protocol.ReadField(fieldData.FieldId, type, DEFAULT_TIMEOUT);
            }
            return Activator.CreateInstance(type);
        }

        public int ReadBytes(IFieldData fieldData, byte[] bytes, uint timeoutMs)
        {
            // The buffer length is sent as one byte, so the buffer must be at most 255 bytes; a
            // 300-byte array would request only 44.
            return LibSg3Protocol.readField(fieldData.FieldId, bytes, (byte)bytes.Length, timeoutMs);
        }

        public int ReadBytes(uint fieldId, byte[] bytes, uint timeoutMs)
        {
            int retVal = LibSg3Protocol.readField(fieldId, bytes, (byte)bytes.Length, timeoutMs);

            return retVal;
        }

        public int ReadWords(IFieldData fieldData, short[] bytes, uint timeoutMs)
        {
            // The byte count is twice the word count, so 10 shorts request 20 bytes, and arrays
            // above 127 shorts overflow the byte length.
            return LibSg3Protocol.readField(fieldData.FieldId, bytes, (byte)(bytes.Length * 2), timeoutMs);
        }

        /// <summary>
        /// Retries exactly once, and only when the first read returns -6. Any other error, or a
        /// second -6, is returned to the caller.
        /// </summary>
        public int ReadBytesWithRetry(IFieldData fieldData, byte[] bytes, uint timeoutMs)
        {
            var result = -6;
            result = LibSg3Protocol.readField(fieldData.FieldId, bytes, (byte)bytes.Length, timeoutMs);

            if (result == -6)
            {
                result = LibSg3Protocol.readField(fieldData.FieldId, bytes, (byte)bytes.Length, timeoutMs);
            }

            return result;
        }

        public int ReadBytesWithRetry(uint fieldId, byte[] bytes, uint timeoutMs)
        {
            var result = -6;
            result = LibSg3Protocol.readField(fieldId, bytes, (byte)bytes.Length, timeoutMs);

            if (result == -6)
            {
                result = LibSg3Protocol.readField(fieldId, bytes, (byte)bytes.Length, timeoutMs);
            }

            return result;
        }

        /// <summary>
        /// Word-array form of the single retry, with the same doubled byte count as ReadWords.
        /// </summary>
        public int ReadWordsWithRetry(IFieldData fieldData, short[] bytes, uint timeoutMs)
        {
            var result = -6;
            result = LibSg3Protocol.readField(fieldData.FieldId, bytes, (byte)(bytes.Length * 2), timeoutMs);

            if (result == -6)
            {
                result = LibSg3Protocol.readField(fieldData.FieldId, bytes, (byte)(bytes.Length * 2), timeoutMs);
            }

            return result;
        }

        public void SetFactoryReset(byte state)
        {
            IFieldData fieldData = new FieldDataX { GroupId = 0xAB, GroupIndex = 0x00, SubGroupId = 0x02, SubGroupIndex = 0x00 };
            // Goes through SetField, so the byte is written with a response and timeout 0, and
            // nothing is written before initialization.
            this.SetField(fieldData, state);
        }

        public void SetRangeTest(byte enable)
        {
            IFieldData fieldData = new FieldDataX { GroupId = 0xD1, GroupIndex = 0x00, SubGroupId = 0x0C, SubGroupIndex = 0x00 };
            // Range test control is written without waiting for a response.
            this.SetFieldNoResponse(fieldData, enable);
        }

        public int StartBind()
        {
            // -2 is returned when not initialized; otherwise the library's result is returned as
            // an int.
            var result = -2;
            if (_isInitialized == true)
            {
                result = (int)LibSg3Protocol.startBind();
            }
            return result;
        }
        #region LibSp3 event Callbacks to C#

        /// <summary>
        /// Entry point for every native event, running on the library's calling thread. Telemetry
        /// loss is detected here, so it is noticed only when some event arrives. Ids not in the
        /// switch are ignored.
        /// </summary>
        private static void OnCpEvent(byte id, nint payload)
        {
            try
            {
                if (_hasRecievedTelemetryData == true)
                {
                    var timeSinceLastPacket = _Last_Telemetry_Packet_TimeStamp;
                    var now = DateTime.Now;
                    var compare = now.Subtract(timeSinceLastPacket).TotalSeconds;

                    // Four seconds without telemetry clears the flag and marks the collection as
                    // having no packet. For example, a last packet at 10.0 s and an event at 14.2
                    // s gives 4.2, so the flag is cleared.
                    if (compare >= 4)
                    {
                        _hasRecievedTelemetryData = false;
                        TelemetryPacketCollection.GetInstance().NoPacket = true;
                    }
                }

                switch ((EventId)id)
                {
                    case EventId.TRIM_EVENT:
                        OnCpTrimInfo(payload);
                        break;
                    case EventId.DEBUG_EVENT:
                        OnCpDebugMessage(payload);
                        break;
                    case EventId.THROTTLE_CUT_EVENT:
                        OnCpThrottleCut(payload);
                        break;
                    case EventId.BUTTON_CLICK_EVENT:
                        OnCpButtonClick(payload);
                        break;
                    case EventId.CENTER_REPORT_EVENT:
                        OnCpCenterReport(payload);
                        break;
                    case EventId.RUNTIME_DATA:
                        OnCpAirRuntimeData(payload);
                        break;
                    case EventId.FLIGHT_MODE_CHANGED:
                        OnCpFlightModeChanged(payload);
                        break;
                    case EventId.POWER_DOUBLECLICK:
                        OnPowerDoubleClick(payload);
                        break;
                    case EventId.AIR_G3_5_RUNTIME_DATA:
                        OnCpAirG3RuntimeData(payload);
                        break;
                    case EventId.POWER_BUTTON:
                        OnPowerButton(payload);
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so it never propagates back into the
                // native callback caller.
                Console.WriteLine(e);
                // After an exception the native callback thread is blocked for 250 ms before
                // control returns to the library.
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// While a subscriber runs inside OnNext, _inEventHandler is true on the dispatching
        /// thread. This lets GetDevicePosition answer from cached values instead of doing a serial
        /// read from inside the callback. The flag is reset even if a subscriber throws.
        /// </summary>
        static void FireNextEventMessage(EventType type, object payload)
        {
            _inEventHandler = true;
            try
            {
                EventSubject.OnNext(new Event() { Type = type, Payload = payload });
            }
            finally
            {
                _inEventHandler = false;
            }
        }

        /// <summary>
        /// Same flag handling as FireNextEventMessage, but publishes to the runtime subject.
        /// </summary>
        static void FireNextRunTimeEventMessage(EventType type, object payload)
        {
            _inEventHandler = true;
            try
            {
                RunTimeEventSubject.OnNext(new Event() { Type = type, Payload = payload });
            }
            finally
            {
                _inEventHandler = false;
            }
        }

        /// <summary>
        /// The order is: copy 16 raw bytes, skip packets whose first word is 0, record arrival,
        /// byte-swap the managed copy, then publish it to the logger and the loggable stream.
        /// Parsing then works on the native payload, not on the swapped copy.
        /// </summary>
        private static void OnTelemetryEvent(byte id, nint payload)
        {
            try
            {
                byte[] packet = TelemetryPayloadToByteArray(payload);

                if (packet == null)
                {
                    return;
                }

                // The first packet after a gap sets FirstPacket, which pairs with NoPacket set in
                // OnCpEvent when telemetry stops.
                if (_hasRecievedTelemetryData == false)
                {
                    _hasRecievedTelemetryData = true;
                    TelemetryPacketCollection.GetInstance().FirstPacket = true;
                }

                _Last_Telemetry_Packet_TimeStamp = DateTime.Now;
                UnSwapPacket(packet);
                TelemetryLogger.GetInstance().CurrentPacket = packet;

                TelemetryPacketLoggableSubject.OnNext(packet);
                // The packet id comes from the callback argument, and the parser reads the
                // original native memory.
                var telemPacket = TelemetryParser.ParsePacket((PacketId)(int)id, payload);

                if (telemPacket != null)
                {
                    TelemetryPacketSubject.OnNext(telemPacket);

                    if (id == (int)PacketId.TELEM_GPSSTAT)
                    {
                        RawGPSSTATPacket tempStatPacket = (RawGPSSTATPacket)telemPacket;

                        if (_Last_GPS_Loc_Packet == null)
                            return; //haven't rec'd a LOC since last STAT so skip them

                        _Last_GPS_Stat_Packet = tempStatPacket;
                        // A status packet replaces the collection's current packet only as a
                        // combined packet with the latest location.
                        TelemetryPacketCollection.GetInstance().CurrentPacket = new RawGPSPacket(_Last_GPS_Loc_Packet, _Last_GPS_Stat_Packet);
                    }
                    else if (id == (int)PacketId.TELEM_GPSLOC)
                    {
                        // Location packets are only stored and are published to the collection
                        // later, when a status packet arrives.
                        _Last_GPS_Loc_Packet = (RawGPSLOCPacket)telemPacket;
                    }
                    else
                    {
                        TelemetryPacketCollection.GetInstance().CurrentPacket = telemPacket;
                    }
                }
                else if (id != (int)PacketId.TELEM_PCMPRM && id != (int)PacketId.TELEM_STATUS && id != (int)PacketId.TELEM_I2CPRM)
                {
                    Console.Write(string.Format("Unknown Telem({0:X2}): ", id));
                    for (int i = 0; i < packet.Length; i++)
                    {
                        Console.Write(string.Format("{0:X2} ", packet[i]));
                    }

                    Console.Write(" !!!!!\r\n");
                }
            }
            catch (Exception e)
            {
                // Logs the packet id as two hex digits; the exception is not rethrown into the
                // native caller.
                Console.WriteLine(string.Format("Telem Exception({0:X2}): ", id) + e.Data);
            }
        }

        /// <summary>
        /// Swaps each byte pair from index 2 onward and leaves the first two bytes (the packet type
        /// word) untouched. For 16 bytes, pairs (2,3) up to (14,15) are swapped, so A B C D at
        /// indices 2 to 5 becomes B A D C. An odd trailing byte is left alone.
        /// </summary>
        static void UnSwapPacket(byte[] inBuf)
        {
            for (int i = 2; (i < (inBuf.Length - 1)); i += 2)
            {
                byte tmp = inBuf[i];
                inBuf[i] = inBuf[i + 1];
                inBuf[i + 1] = tmp;
            }
        }

        /// <summary>
        /// The first two bytes are read in host byte order as the packet type; 0 means no packet
        /// and gives null. Otherwise 16 bytes are copied, so the payload must point to at least 16
        /// readable bytes.
        /// </summary>
        static byte[] TelemetryPayloadToByteArray(nint payload)
        {
            // first get word that is packet type
            byte[] temp = new byte[2];
            Marshal.Copy(payload, temp, 0, 2);
            ushort val = BitConverter.ToUInt16(temp, 0);

            if (val <= 0)
                return null;

            int len = 16;

            // now copy entire packet data into managed byte[]
            var packet = new byte[len];
            Marshal.Copy(payload, packet, 0, packet.Length);

            return packet;
        }

        private static PacketId GetTelemetryPacketIdFromPayload(nint payload)
        {
            // first get word that is packet type
            int temp = 2;
            byte[] buf = new byte[temp];
            Marshal.Copy(payload, buf, 0, temp);

            UInt16 val = BitConverter.ToUInt16(buf, 0);

            return (PacketId)val;
        }

        internal static void OnCpDebugMessage(nint payload)
        {
        }

        /// <summary>
        /// Published on the general event stream, with _inEventHandler set while subscribers run.
        /// </summary>
        private static void FireButtonEvent(DEVID switchId, int position)
        {
            ButtonClickEvent arg = new ButtonClickEvent()
            {
                Button = switchId,
                Position = position,
            };

            FireNextEventMessage(Shared.Events.EventType.ButtonClick, arg);
        }

        /// <summary>
        /// Caches are updated before the event fires, so subscribers that call GetDevicePosition on
        /// this thread see the new position. Any exception, including from subscribers, is
        /// discarded.
        /// </summary>
        internal static void OnCpButtonClick(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            try
            {
                var temp = Marshal.PtrToStructure(payload, typeof(ButtonClickArgs));
                var eventArgs = (ButtonClickArgs)temp;

                var switchId = DevIdMap.Int2DevId((uint)eventArgs.SwitchId);
                // Switch slots are updated only when a runtime snapshot already exists, and only
                // for the first 25 switches.
                if (switchId >= DEVID.SWITCH1 && switchId <= DEVID.SWITCH30 && _curRuntimeData != null)
                {
                    int indx = (int)switchId - (int)DEVID.SWITCH1;
                    if ((indx >= 0) && (indx < 25))
                    {
                        _curRuntimeData.SwitchPositions[indx] = eventArgs.Position;
                    }
                }
                if (switchId >= DEVID.ANCTL1 && switchId <= DEVID.ANCTL16)
                {
                    int indx = (int)switchId - (int)DEVID.ANCTL1;
                    if ((indx >= 0) && (indx < 8))
                    {
                        _analogSwitchPos[indx] = eventArgs.Position;
                    }
                }

                FireButtonEvent(switchId, eventArgs.Position);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Caches the mode and then publishes it twice: as FlightModeChanged and as a ButtonClick
        /// on DEVID.FLIGHT.
        /// </summary>
        internal static void OnCpFlightModeChanged(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            byte flightMode = Marshal.ReadByte(payload);
            _curFlightMode = flightMode;

            FlightModeEvent arg = new FlightModeEvent()
            {
                FlightMode = flightMode,
            };
            FireNextEventMessage(Shared.Events.EventType.FlightModeChanged, arg);
            FireButtonEvent(DEVID.FLIGHT, flightMode);
        }

        internal static void OnPowerDoubleClick(nint payload)
        {
            // A double click is reported as a plain Tap, the same click type OnPowerButton uses
            // for a short press.
            PowerButtonEvent arg = new PowerButtonEvent()
            {
                ClickType = PwrClickType.Tap,
            };

            FireNextEventMessage(Shared.Events.EventType.PowerTap, arg);
        }

        internal static void OnPowerButton(nint payload)
        {
            byte pwrButtonClickType = Marshal.ReadByte(payload);
            // A first payload byte of 0 means Tap; any other value means LongHold.
            PwrClickType cType = (pwrButtonClickType == 0) ? PwrClickType.Tap : PwrClickType.LongHold;

            PowerButtonEvent arg = new PowerButtonEvent()
            {
                ClickType = cType,
            };

            FireNextEventMessage(Shared.Events.EventType.PowerTap, arg);
        }

        internal static void OnCpCenterReport(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            var temp = Marshal.PtrToStructure(payload, typeof(CenterReportArgs));
            var eventArgs = (CenterReportArgs)temp;

            // The stick id is mapped once for the log line and mapped again for the event.
            var switchId = DevIdMap.Int2DevId((uint)eventArgs.AnalogStickId);

            Console.WriteLine(string.Format("CenterTone: {0}", switchId));
            CenterReportEvent arg = new CenterReportEvent()
            {
                Stick = DevIdMap.Int2DevId((uint)eventArgs.AnalogStickId),
            };

            FireNextEventMessage(Shared.Events.EventType.CenterTone, arg);
        }

        internal static void OnCpThrottleCut(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            var temp = Marshal.PtrToStructure(payload, typeof(ThrottleCutArgs));
            var eventArgs = (ThrottleCutArgs)temp;

            // The condition id is mapped through the same device-id table as switches.
            ThrottleCutEvent arg = new ThrottleCutEvent()
            {
                ConditionId = DevIdMap.Int2DevId((uint)eventArgs.ConditionId),
                Position = (int)eventArgs.Position,
            };

            FireNextEventMessage(Shared.Events.EventType.ThrottleCut, arg);
        }

        internal static void OnCpTrimInfo(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            var temp = Marshal.PtrToStructure(payload, typeof(TrimEventArgs));
            var eventArgs = (TrimEventArgs)temp;

            // Only DIAL1 to DIAL10 map to trims; any other device id returns before an event is
            // raised.
            Shared.DataStructures.Trim trimId = GetTrimFromDeviceId(DevIdMap.Int2DevId((uint)eventArgs.TrimId));
            if (trimId == Shared.DataStructures.Trim.None) return;

            TrimClickEvent arg = new TrimClickEvent()
            {
                TrimId = (byte)trimId,
                Position = (int)eventArgs.Position,
                ClicksAwayFromZero = (int)eventArgs.ClicksAwayFromZero,
                PercentAwayFromZero = (int)eventArgs.PercentAwayFromZero,
            };

            FireNextEventMessage(Shared.Events.EventType.TrimClick, arg);
        }

        /// <summary>
        /// Maps dial devices 1 to 10 one-to-one onto Trim1 to Trim10; all other ids give Trim.None.
        /// </summary>
        private static Shared.DataStructures.Trim GetTrimFromDeviceId(DEVID trimId)
        {
            switch (trimId)
            {
                case DEVID.DIAL1:
                    return Shared.DataStructures.Trim.Trim1;
                case DEVID.DIAL2:
                    return Shared.DataStructures.Trim.Trim2;
                case DEVID.DIAL3:
                    return Shared.DataStructures.Trim.Trim3;
                case DEVID.DIAL4:
                    return Shared.DataStructures.Trim.Trim4;
                case DEVID.DIAL5:
                    return Shared.DataStructures.Trim.Trim5;
                case DEVID.DIAL6:
                    return Shared.DataStructures.Trim.Trim6;
                case DEVID.DIAL7:
                    return Shared.DataStructures.Trim.Trim7;
                case DEVID.DIAL8:
                    return Shared.DataStructures.Trim.Trim8;
                case DEVID.DIAL9:
                    return Shared.DataStructures.Trim.Trim9;
                case DEVID.DIAL10:
                    return Shared.DataStructures.Trim.Trim10;
            }

            return Shared.DataStructures.Trim.None;
        }

        /// <summary>
        /// Arrays are copied with their source lengths, so each destination array must be at least
        /// as long or Array.Copy throws, which OnCpEvent catches and logs. Values are copied
        /// without rescaling.
        /// </summary>
        internal static void OnCpAirRuntimeData(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            var temp = Marshal.PtrToStructure(payload, typeof(AirRuntimeDataArgs));
            var eventArgs = (AirRuntimeDataArgs)temp;

            AirRuntimeDataEvent arg = new AirRuntimeDataEvent() { CustomOutputValue = eventArgs.CustomOutputValue };

            Array.Copy(eventArgs.ChannelData, arg.ServoData, eventArgs.ChannelData.Length);
            Array.Copy(eventArgs.OutputValues, arg.OutputValues, eventArgs.OutputValues.Length);
            Array.Copy(eventArgs.SwitchPositions, arg.SwitchPositions, eventArgs.SwitchPositions.Length);
            Array.Copy(eventArgs.TrimPositions, arg.TrimPositions, eventArgs.TrimPositions.Length);
            // The stored copy is what GetDevicePosition and OnCpButtonClick use later; subscribers
            // get the original.
            _curRuntimeData = arg.Copy();

            // The runtime data and a custom-monitor event carrying only the custom output value
            // are published back to back on the runtime stream.
            FireNextRunTimeEventMessage(Shared.Events.EventType.RunTimeData, arg);
            FireNextRunTimeEventMessage(Shared.Events.EventType.CustomMonitor, new CustomMonitorEvent() { OutputValue = (int)eventArgs.CustomOutputValue });
        }

        /// <summary>
        /// Same output as OnCpAirRuntimeData, but channel data is converted from pulse values and
        /// output values from the servo range into the 4096 scale. Switch and trim positions are
        /// copied unchanged.
        /// </summary>
        internal static void OnCpAirG3RuntimeData(nint payload)
        {
            if (payload == IntPtr.Zero)
                return;

            var temp = Marshal.PtrToStructure(payload, typeof(AirG3RuntimeDataArgs));
            var eventArgs = (AirG3RuntimeDataArgs)temp;

            AirRuntimeDataEvent arg = new AirRuntimeDataEvent() { CustomOutputValue = ServoRangeMap.To4096(eventArgs.CustomOutputValue) };

            int indx = 0;
            // Copying only up to the shorter array keeps a length mismatch between the native and
            // managed arrays from throwing.
            int cnt = Math.Min(eventArgs.ChannelData.Length, arg.ServoData.Length);
            for (indx = 0; indx < cnt; indx++)
            {
                arg.ServoData[indx] = ServoRangeMap.PulseTo4096(eventArgs.ChannelData[indx]);
            }

            cnt = Math.Min(eventArgs.OutputValues.Length, arg.OutputValues.Length);
            for (indx = 0; indx < cnt; indx++)
            {
                arg.OutputValues[indx] = ServoRangeMap.To4096(eventArgs.OutputValues[indx]);
            }

            Array.Copy(eventArgs.SwitchPositions, arg.SwitchPositions, eventArgs.SwitchPositions.Length);
            Array.Copy(eventArgs.TrimPositions, arg.TrimPositions, eventArgs.TrimPositions.Length);

            // A copy is stored, so subscribers that change the published event do not change the
            // snapshot used by GetDevicePosition.
            _curRuntimeData = arg.Copy();

            FireNextRunTimeEventMessage(Shared.Events.EventType.RunTimeData, arg);
            FireNextRunTimeEventMessage(Shared.Events.EventType.CustomMonitor, new CustomMonitorEvent() { OutputValue = ServoRangeMap.To4096(eventArgs.CustomOutputValue) });
        }

        /// <summary>
        /// Reports the flag that telemetry packets set and that OnCpEvent clears after four seconds
        /// of silence.
        /// </summary>
        public bool IsRecievingTelemetryData()
        {
            return _hasRecievedTelemetryData;
        }

        /// <summary>
        /// A packet that fails to parse is logged and not published, so subscribers never see it.
        /// </summary>
        private static void OnFwdPgmEvent(nint payload)
        {
            try
            {
                RawFwdPgmReturn tlp = RawFwdPgmReturn.ParsePacket(payload);
                FwdPgmReturnPacketSubject.OnNext(tlp);
            }
            catch (Exception e)
            {
                Console.WriteLine(String.Format("ERROR parsing FwdPgm packet: {0}", e));
            }
        }

        /// <summary>
        /// Runs on the library's thread while updateUsingSaxFile is in progress.
        /// </summary>
        private static void OnCpProgressUpdate(float progress)
        {
            UpdateProgressEvent arg = new UpdateProgressEvent()
            {
                Progress = progress,
            };

            FireNextEventMessage(Shared.Events.EventType.UpdateFirmware, arg);
        }
        #endregion

        /// <summary>
        /// Every progress report becomes an ExportModel event. File bytes are copied only on the
        /// report whose progress is exactly 1.0 with a positive length; for example, 0.5 gives a
        /// one-byte placeholder, and 1.0 with 2048 bytes gives a 2048-byte array.
        /// </summary>
        private static void OnExportProgressUpdate(float progress, int errStatus, nint pDataStr, int dataLength)
        {
            ExportProgressEvent arg = new ExportProgressEvent()
            {
                Progress = progress,
                ErrStatus = errStatus,
            };

            if ((progress == 1.0) && (dataLength > 0))
            {
                arg.FileData = new byte[dataLength];
                // The bytes are copied while the callback is running, so the event does not depend
                // on the native buffer after the callback returns.
                Marshal.Copy(pDataStr, arg.FileData, 0, dataLength);
            }
            else
            {
                arg.FileData = new byte[1];
            }

            FireNextEventMessage(Shared.Events.EventType.ExportModel, arg);
        }
    }
}
