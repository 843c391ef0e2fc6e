/*
 * Turns the raw packets raised by TelemetryPacketCollection into readings for the telemetry pages.
 * One shared handler subscribes to the collection and expands each raw packet into typed packets.
 * Dispatch sends each typed packet to per-sensor state, rolling sample buffers and min/max
 * tracking, then raises the matching event. Getters such as Get_RPM, Get_Vario, the altitude
 * getters and the signal-strength family compute values on demand from those buffers, returning 0
 * until a buffer holds its full sample count. Reset and a Unit_System change both unsubscribe from
 * the collection, rebuild or convert state, and then subscribe again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using Shared.StorageModels.Telemetry.Configuration;
using System.Timers;
using Shared.StorageModels.Telemetry;
using ModelLib;
using Android.OS;

namespace AirWare.UI.Util
{
    public sealed partial class TelemetryHandler
    {
        /// <summary>
        /// Created by the static initializer, so the lazy branch in GetInstance runs only if this
        /// is null. Creating it runs the private constructor, which subscribes to the packet
        /// collection.
        /// </summary>
        private static TelemetryHandler _instance = new TelemetryHandler();
        /// <summary>
        /// Guards only the creation in GetInstance; none of the packet handling takes this lock.
        /// </summary>
        private static object syncLock = new object();

        /// <summary>
        /// Holds both turbine packets merged. Dispatch fills status, throttle, voltages, RPM and
        /// EGT from the first packet type and fuel flow and remaining fuel from the second, setting
        /// Pkt1Found or Pkt2Found for whichever has arrived.
        /// </summary>
        public Turbine oTurbine { get; set; }
        /// <summary>
        /// The Alpha-6 and gyroscope readings, which the Alpha-6 and gyroscope pages share.
        /// </summary>
        public Alpha6Gyro oAlpha6Gyro { get; set; } = new Alpha6Gyro();
        /// <summary>
        /// The first GPS fix since Initialize_Handler last ran; ProcessGps measures distance and
        /// bearing from it. Initialize_Handler clears it on Reset and on every unit change, so home
        /// moves to the next fix after either.
        /// </summary>
        public GPSPacket oGPSHome { get; set; }
        public GPS Last_GPS { get; set; }
        /// <summary>
        /// ProcessGps updates this in place rather than replacing it, so its min/max fields
        /// accumulate across fixes until Initialize_Handler swaps in a new GPS.
        /// </summary>
        public GPS Current_GPS { get; set; }
        /// <summary>
        /// Holds the last g-force packet plus the per-axis bounds that TrackMinMax folds into;
        /// Reset replaces it, starting the bounds over.
        /// </summary>
        public MinMaxGForce oMinMaxGForce { get; set; }
        /// <summary>
        /// Lowest and highest readings since the last Reset, held in the unit system named by its
        /// own UnitSystem tag, which Recalculate_Units compares against Unit_System before
        /// converting.
        /// </summary>
        public MinMax oMinMax { get; set; }
        /// <summary>
        /// Latest altitude, airspeed and current from single-value packets, with altitude and speed
        /// held in the unit system of its UnitSystem tag.
        /// </summary>
        public AltitudeSpeedCurrent oAltSpeedCurrent { get; set; }
        /// <summary>
        /// Shared by RPM packets and by single-value volts and temperature packets, so whichever
        /// arrived last sets Voltage or Temperature. Its ValidDBm decides whether the
        /// signal-strength getters use the RPM sensor or the QoS fallback.
        /// </summary>
        public RpmVoltsTemp oRpmVoltsTemp { get; set; }
        /// <summary>
        /// ResetRxPack replaces this with a fresh instance; the constructor and Reset both call it.
        /// </summary>
        public RxPack oRxPack { get; set; }
        /// <summary>
        /// Always two flight packs, indexed by the smart battery packet's DeviceType;
        /// ProcessSmartBattery drops packets whose DeviceType is 2 or more.
        /// </summary>
        public Battery[] oBattery { get; set; }
        /// <summary>
        /// Set when any flight-pack smart battery packet arrives; only Reset sets it back to false.
        /// </summary>
        public bool IsSmartBatt { get; set; }
        /// <summary>
        /// Receiver packs, kept apart from the flight packs by ProcessSmartBattery and indexed the
        /// same way.
        /// </summary>
        public Battery[] oRxBattery { get; set; }
        public bool IsSmartRxBatt { get; set; }

        public bool IsAs6x { get; set; }

        /// <summary>
        /// Pole count used by Get_RPM. A value of 0 switches the formula to multiplying by 60 with
        /// no pole divisor.
        /// </summary>
        public double Pole_Kount { get; set; }
        /// <summary>
        /// Roll-out divisor used by Get_RPM; 0 is treated as 1 so the division stays defined.
        /// </summary>
        public double Roll_Out { get; set; }
        /// <summary>
        /// Pole count for Get_RPM_ESC, which halves it before dividing; 0 drops the pole divisor
        /// there too.
        /// </summary>
        public double Esc_Pole_Kount { get; set; }
        public double Esc_Roll_Out { get; set; }
        public double Scalling_Factor { get; set; }

        /// <summary>
        /// The QoS signal level last stored by QOS_Get_Signal_Strength_Value: a rounded whole
        /// number, or 0 when the newest QoS packet is stale. The QoS bar and percentage read this
        /// stored value rather than recomputing it.
        /// </summary>
        private double _QOS_SIGNAL_STRENGTH_BAR = 0.0;
        /// <summary>
        /// Copy of the dBm last returned from the RPM sensor reading.
        /// </summary>
        private double _RPM_SIGNAL_STRENGTH_DBM = 0.0;
        private double _LAST_RPM_SIGNAL_STRENGTH_DBM = -200.0;
        /// <summary>
        /// True when the latest QoS packet arrived while the RPM sensor had no valid dBm; the
        /// signal-strength getters then use the QoS-derived level.
        /// </summary>
        private bool _useQosFallback = false;

        /// <summary>
        /// The newest raw altitude. It is set from each altitude single-value packet and
        /// overwritten with the rounded buffer average whenever an altitude getter runs;
        /// CaptureBaseAltitude copies it into _baseAltitude_ft.
        /// </summary>
        private double _lastRawAltitude_ft = 0;
        /// <summary>
        /// Subtracted from every averaged altitude by ProcessAltitude. It stays 0 until
        /// CaptureBaseAltitude runs, so altitudes are absolute until then.
        /// </summary>
        private double _baseAltitude_ft = 0;

        /// <summary>
        /// Backing store for Unit_System, set to 1 in the constructor. Dispatch compares it with
        /// ProtocolUnitSystems.US, while Recalculate_Units and the getters treat 2 and above as
        /// metric.
        /// </summary>
        private byte _Unit_System;

        /// <summary>
        /// Last accepted offset text; text that fails to parse is never stored here.
        /// </summary>
        private string _UTC_Offset_String;

        /// <summary>
        /// Parses "+HH:MM" or "-HH:MM" into UTC_Offset_Minutes, and the sign covers the whole
        /// offset: "-05:30" gives 5*60+30 = 330, negated to -330. Text without a sign counts as
        /// positive, and empty or whitespace text is stored with 0 minutes.
        /// </summary>
        public string UTC_Offset_String
        {
            get
            {
                return _UTC_Offset_String;
            }
            set
            {
                // Assigning the same text again does nothing, so it never resets the minutes.
                if (_UTC_Offset_String != value)
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        _UTC_Offset_String = value;
                        UTC_Offset_Minutes = 0;
                    }
                    else
                    {
                        string[] split = value.Split(':');
                        // Text that does not split into exactly two parts on ':' zeroes the
                        // minutes but keeps the old text, so the getter still returns the previous
                        // string.
                        if (split.Length != 2)
                        {
                            UTC_Offset_Minutes = 0;
                            return;
                        }

                        try
                        {
                            // The sign is stripped before parsing the hours and applied to the
                            // total afterwards, so "-05:30" becomes -330 rather than -300 plus 30.
                            bool isNeg = false;
                            if (split[0].StartsWith("+")) //pos case
                                split[0] = split[0].Replace("+", "");
                            else if (split[0].StartsWith("-"))
                            {
                                isNeg = true;
                                split[0] = split[0].Replace("-", "");
                            }


                            // Convert.ToInt32 throws on a non-numeric part. The catch below then
                            // leaves both the old text and the old minutes in place, because
                            // neither is assigned before this point.
                            int HH = Convert.ToInt32(split[0]);
                            int MM = Convert.ToInt32(split[1]);
                            // Hours and minutes combine as HH*60+MM, so "01:90" gives 150; minutes
                            // above 59 are not rejected.
                            MM = HH * 60 + MM;

                            if (isNeg)
                                MM = -1 * MM;

                            UTC_Offset_Minutes = MM;
                            _UTC_Offset_String = value;
                        }
                        catch
                        {
                            //do nothing, the string is invalid format
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ProcessGps adds this to each fix's UTC time to fill UTC_OFFSET.
        /// </summary>
        public double UTC_Offset_Minutes { get; set; }


        /// <summary>
        /// Raised by Reset with PropertyName "REFRESH" and a null sender; Reset does not clear its
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler RefreshChanged;
        /// <summary>
        /// Raised only by CheckSignalStrength when the bar changes, with the dBm value boxed as the
        /// sender.
        /// </summary>
        public event PropertyChangedEventHandler SignalStrengthChanged;
        /// <summary>
        /// Raised whenever the sensors property is assigned, with the new array as the sender.
        /// </summary>
        public event PropertyChangedEventHandler SensorConfigurationChanged;

        /// <summary>
        /// The per-sensor events below pass a packet, or the combined reading object, as the sender
        /// and its runtime type name as PropertyName. Reset clears most of their subscribers, so
        /// pages must subscribe again after it.
        /// </summary>
        public event PropertyChangedEventHandler RpmPropertyChanged;
        public event PropertyChangedEventHandler AltitudeSpeedCurrentPropertyChanged;
        public event PropertyChangedEventHandler MinMaxPropertyChanged;
        public event PropertyChangedEventHandler Alpha6PropertyChanged;
        public event PropertyChangedEventHandler ESCPropertyChanged;
        public event PropertyChangedEventHandler FlightPackmAhPropertyChanged;
        public event PropertyChangedEventHandler GForcePropertyChanged;
        public event PropertyChangedEventHandler GyroPropertyChanged;
        public event PropertyChangedEventHandler LipoMon14PropertyChanged;
        public event PropertyChangedEventHandler LipoMonPropertyChanged;
        public event PropertyChangedEventHandler PowerBoxPropertyChanged;
        public event PropertyChangedEventHandler QosPropertyChanged;
        public event PropertyChangedEventHandler RxPackmAhPropertyChanged;
        public event PropertyChangedEventHandler TextGenPropertyChanged;
        public event PropertyChangedEventHandler TurbinePropertyChanged;
        public event PropertyChangedEventHandler UserDefined1PropertyChanged;
        public event PropertyChangedEventHandler UserDefined2PropertyChanged;
        public event PropertyChangedEventHandler UserDefined3PropertyChanged;
        public event PropertyChangedEventHandler UserDefined4PropertyChanged;
        public event PropertyChangedEventHandler VarioPropertyChanged;
        public event PropertyChangedEventHandler GpsPropertyChanged;
        public event PropertyChangedEventHandler AS3XPropertyChanged;
        public event PropertyChangedEventHandler LapTimerPropertyChanged;
        public event PropertyChangedEventHandler BatteryPropertyChanged;
        public event PropertyChangedEventHandler RxBatteryPropertyChanged;
        public event PropertyChangedEventHandler VtxPropertyChanged;
        /// <summary>
        /// Raised by CaptureBaseAltitude with a null sender; Reset keeps its subscribers.
        /// </summary>
        public event PropertyChangedEventHandler BaseAltitudeChanged;
        public event PropertyChangedEventHandler MinMaxWarningPropertyChanged;

        /// <summary>
        /// Loaded from the selected model on the first read of sensors; Reset sets it back to null
        /// so the next read loads it again.
        /// </summary>
        private TelemetrySensorConfiguration[] _sensors;

        /// <summary>
        /// Reads lazily from the model cache's selected model. Assigning raises
        /// SensorConfigurationChanged with the new array as sender, even when the same array is
        /// assigned again.
        /// </summary>
        public TelemetrySensorConfiguration[] sensors
        {
            get
            {
                if (_sensors == null)
                    _sensors = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration.SensorConfigurations;
                return _sensors;
            }

            set
            {
                _sensors = value;
                OnSensorConfigurationChanged(_sensors);
            }
        }

        /// <summary>
        /// An empty PropertyName follows the PropertyChangedEventArgs convention for "every
        /// property changed".
        /// </summary>
        public void OnSensorConfigurationChanged(object sensor)
        {
            SensorConfigurationChanged?.Invoke(sensor, new PropertyChangedEventArgs(""));
        }

        /// <summary>
        /// Setting a new value unsubscribes from the collection and clears the sample buffers and
        /// GPS home through Initialize_Handler. It then converts the kept readings with
        /// Recalculate_Units and resubscribes; the same value does nothing. Because the buffers
        /// restart, averaged getters read 0 until they refill; Get_RPM, for example, needs 15 new
        /// valid RPM samples.
        /// </summary>
        public byte Unit_System
        {
            get { return _Unit_System; }
            set
            {
                if (_Unit_System != value)
                {
                    // Unsubscribing first stops new packets from reaching Dispatch while readings
                    // are converted between unit systems.
                    Stop_Telemetry();
                    _Unit_System = value;
                    Initialize_Handler();
                    Recalculate_Units();
                    Start_Telemetry();
                }
            }
        }

        /// <summary>
        /// Buffer sizes: AddSample keeps at most this many samples, and each averaging getter
        /// returns 0 until its buffer holds exactly this many.
        /// </summary>
        private const int RPM_SAMPLE_KOUNT = 15;
        private const int ESC_RPM_SAMPLE_KOUNT = 15;
        private const int QOS_SAMPLE_KOUNT = 24;
        private const int VARIO_SAMPLE_KOUNT = 24;
        private const int ALTI_SAMPLE_KOUNT = 24;

        /// <summary>
        /// Last bar CheckSignalStrength reported; -2 after construction or Reset.
        /// </summary>
        private double _LAST_QOS_SIGNAL_STRENGTH_BAR;


        #region Data Buffers

        /// <summary>
        /// The buffers are static, so they are separate from the instance. Initialize_Handler
        /// replaces each with a new list, and AddSample locks on the list object itself.
        /// </summary>
        private static List<double> oRpmPacket;
        /// <summary>
        /// Latest raw ESC RPM, not averaged; Get_RPM_ESC scales it on demand.
        /// </summary>
        private static double oEscRpmValue;
        /// <summary>
        /// The last 24 QoS packets; QOS_Get_Signal_Strength_Value compares the newest packet's F
        /// against their average.
        /// </summary>
        private static List<QosPacket> oQosPacket;

        /// <summary>
        /// The newest buffered QoS packet (lost frames, fades, holds), or null before the first.
        /// </summary>
        public QosPacket LatestQosPacket => oQosPacket?.LastOrDefault();
        /// <summary>
        /// Altitude samples per source: altimeter single-value packets here, then vario packets and
        /// GPS fixes. Each buffer is averaged by its own Get_Altitude_ method.
        /// </summary>
        private static List<double> oAltiAltitudePacket;
        private static List<double> oVarioAltitudePacket;
        private static List<double> oGPSAltitudePacket;
        /// <summary>
        /// The last 24 vario packets, averaged field by field in Get_Vario.
        /// </summary>
        private static List<VarioPacket> oVarioPacket;

        #endregion

        /// <summary>
        /// Builds every reading object and buffer, sets the motor defaults and signal-strength
        /// start values, then subscribes to the packet collection. It runs through the static
        /// initializer of _instance.
        /// </summary>
        private TelemetryHandler()
        {
            _sensors = null;

            oMinMaxGForce = new MinMaxGForce();
            oMinMax = new MinMax();
            oMinMax.UnitSystem = Unit_System;
            oRpmVoltsTemp = new RpmVoltsTemp();
            oRpmVoltsTemp.UnitSystem = Unit_System;
            oAltSpeedCurrent = new AltitudeSpeedCurrent();
            oAltSpeedCurrent.UnitSystem = Unit_System;
            _lastRawAltitude_ft = 0;
            _baseAltitude_ft = 0;
            oTurbine = new Turbine();
            oTurbine.UnitSystem = Unit_System;
            ResetRxPack();
            oBattery = new Battery[2];
            IsSmartBatt = false;

            oRxBattery = new Battery[2];
            IsSmartRxBatt = false;


            IsAs6x = false;


            Stop_Telemetry();
            Initialize_Handler();

            // Pole count 3 and roll-out 1.6 are the defaults both RPM formulas start from; Reset
            // restores the same values.
            Pole_Kount = 3.0;
            Roll_Out = 1.6;
            Esc_Pole_Kount = 3.0;
            Esc_Roll_Out = 1.6;
            Scalling_Factor = 1.0;

            _Unit_System = 1;
            _UTC_Offset_String = "";

            _QOS_SIGNAL_STRENGTH_BAR = 0.0;
            // Starting at -2 means the first bar of 0 or more that CheckSignalStrength computes is
            // reported as a change.
            _LAST_QOS_SIGNAL_STRENGTH_BAR = -2;
            _RPM_SIGNAL_STRENGTH_DBM = 0.0;
            _LAST_RPM_SIGNAL_STRENGTH_DBM = -200.0;

            // The batteries are built after _Unit_System is set, so each pack starts with the
            // current unit system and its index, 0 or 1.
            for (int i = 0; i < oBattery.Length; i++)
                oBattery[i] = new Battery(Unit_System, i);

            for (int i = 0; i < oRxBattery.Length; i++)
                oRxBattery[i] = new Battery(Unit_System, i);

            // Subscribing last means packets reach Dispatch only after every field above has been
            // set.
            Start_Telemetry();
        }

        /// <summary>
        /// A full reset, which also drops the flight-pack and receiver-pack mAh listeners.
        /// </summary>
        public void Reset()
        {
            Reset(false);
        }

        /// <summary>
        /// With sleep true, the mAh listeners survive and the flag is passed on to
        /// TelemetryPacketCollection.Reset; otherwise those listeners are dropped as well.
        /// Unit_System is left as it was, so rebuilt objects take the current unit system.
        /// </summary>
        public void Reset(bool sleep)
        {
            // Unsubscribe before touching the shared state so that no new packets are dispatched
            // while it is rebuilt.
            Stop_Telemetry();
            TelemetryPacketCollection.GetInstance().Reset(sleep);

            //Reset all elemetry handling as well
            TelemetryAttributes.GetInstance().Reset();

            // Raised after the packet collection and attributes are reset but before this
            // handler's own state is rebuilt; RefreshChanged keeps its subscribers.
            OnRefreshPropertyChanged();

            //Reset these for the really long-term stuff?
            _sensors = null;

            oMinMaxGForce = new MinMaxGForce();
            oMinMax = new MinMax();
            oMinMax.UnitSystem = Unit_System;
            oRpmVoltsTemp = new RpmVoltsTemp();
            oRpmVoltsTemp.UnitSystem = Unit_System;
            oAltSpeedCurrent = new AltitudeSpeedCurrent();
            oAltSpeedCurrent.UnitSystem = Unit_System;
            _lastRawAltitude_ft = 0;
            _baseAltitude_ft = 0;
            oTurbine = new Turbine();
            oTurbine.UnitSystem = Unit_System;
            // Replaced here so the Alpha6 and gyro readings start over along with everything else.
            oAlpha6Gyro = new Alpha6Gyro();
            ResetRxPack();
            oBattery = new Battery[2];
            IsSmartBatt = false;
            for (int i = 0; i < oBattery.Length; i++)
                oBattery[i] = new Battery(Unit_System, i);

            oRxBattery = new Battery[2];
            IsSmartRxBatt = false;
            for (int i = 0; i < oRxBattery.Length; i++)
                oRxBattery[i] = new Battery(Unit_System, i);

            // Clears GPS home, the current fix and all sample buffers, so every averaged getter
            // reads 0 until its buffer refills.
            Initialize_Handler();

            Pole_Kount = 3.0d;
            Roll_Out = 1.6d;
            Esc_Pole_Kount = 3.0d;
            Esc_Roll_Out = 1.6d;
            Scalling_Factor = 1.0d;

            _UTC_Offset_String = "";

            _QOS_SIGNAL_STRENGTH_BAR = 0.0;
            _LAST_QOS_SIGNAL_STRENGTH_BAR = -2;
            _RPM_SIGNAL_STRENGTH_DBM = 0.0;
            _LAST_RPM_SIGNAL_STRENGTH_DBM = -200.0;

            // Dropping subscribers means each page must subscribe again after a Reset; events not
            // listed below keep their subscribers.
            SignalStrengthChanged = null;

            SensorConfigurationChanged = null;

            RpmPropertyChanged = null;
            AltitudeSpeedCurrentPropertyChanged = null;
            MinMaxPropertyChanged = null;
            Alpha6PropertyChanged = null;
            ESCPropertyChanged = null;
            GForcePropertyChanged = null;
            GyroPropertyChanged = null;
            LipoMon14PropertyChanged = null;
            LipoMonPropertyChanged = null;
            PowerBoxPropertyChanged = null;
            QosPropertyChanged = null;
            TextGenPropertyChanged = null;
            TurbinePropertyChanged = null;
            UserDefined1PropertyChanged = null;
            UserDefined2PropertyChanged = null;
            UserDefined3PropertyChanged = null;
            UserDefined4PropertyChanged = null;
            VarioPropertyChanged = null;
            GpsPropertyChanged = null;
            AS3XPropertyChanged = null;
            LapTimerPropertyChanged = null;
            BatteryPropertyChanged = null;
            VtxPropertyChanged=null;
            MinMaxWarningPropertyChanged = null;

            // Only a non-sleep reset drops the mAh listeners.
            if (!sleep)
            {
                FlightPackmAhPropertyChanged = null;
                RxPackmAhPropertyChanged = null;
            }

            // TelemetryWarningProcessor's power-on check is reset on every Reset, sleep or not,
            // before resubscribing.
            TelemetryWarningProcessor.ResetPowerOnCheck();

            // Resubscribe only after all state above has been rebuilt.
            Start_Telemetry();
        }

        /// <summary>
        /// Detaches the packet handler from the collection; each call here is paired with
        /// Start_Telemetry once the state is ready.
        /// </summary>
        private void Stop_Telemetry()
        {
            TelemetryPacketCollection.GetInstance().PropertyChanged -= TelemetryHandler_PropertyChanged;
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription, even if Start_Telemetry runs
        /// twice, so each packet is dispatched once rather than twice.
        /// </summary>
        private void Start_Telemetry()
        {
            //in case we are calling stop/start sequence without a reset().
            TelemetryPacketCollection.GetInstance().PropertyChanged -= TelemetryHandler_PropertyChanged;

            TelemetryPacketCollection.GetInstance().PropertyChanged += TelemetryHandler_PropertyChanged;
        }

        /// <summary>
        /// Takes each packet the collection receives. It keeps what the readings are computed
        /// from (RPM periods, QoS and vario samples, the RPM sensor's volts, temperature and dBm,
        /// altitude, speed and current, the smart batteries) and tells the listeners of that
        /// sensor, with the packet as sender; the RPM, altitude/speed/current, battery, turbine
        /// (both packets) and Alpha-6/gyroscope listeners get the combined readings.
        /// </summary>
        private void TelemetryHandler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any sender that is not a raw packet is ignored; one raw packet may expand into
            // several typed packets.
            if (!(sender is RawTelemetryPacket raw))
                return;

            foreach (var pkt in raw.ToTelemetryPackets())
            {
                // Null entries from the expansion are skipped.
                if (pkt == null)
                    continue;
                // Each packet has its own try, so one failing packet is logged and the remaining
                // packets are still dispatched.
                try
                {
                    Dispatch(pkt);
                }
                catch (Exception ex)
                {
                    // Logged with the packet's type name and the exception message; events already
                    // raised for that packet before the failure stay raised.
                    Shared.SollazaLogger.WriteLine("Telemetry " + pkt.GetType().Name + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Cases are tried top to bottom and the first matching type wins, so a subtype must stay
        /// above any base type it derives from. Every packet, matched or not, then goes to
        /// TrackMinMax.
        /// </summary>
        private void Dispatch(TelemetryPacket pkt)
        {
            // Read once per packet, so every value taken from one packet uses the same unit
            // system.
            bool us = Unit_System == (byte)ProtocolUnitSystems.US;
            switch (pkt)
            {
                // The fallback flag follows ValidDBm as last set by an RPM packet;
                // CheckSignalStrength then recomputes the bar.
                case QosPacket qos:
                    AddSample(oQosPacket, qos, QOS_SAMPLE_KOUNT);
                    _useQosFallback = !oRpmVoltsTemp.ValidDBm;
                    OnQosPropertyChanged(qos);
                    CheckSignalStrength();
                    break;
                case RpmPacket rpm:
                    // Only valid raw values enter the buffer. Get_RPM, called two lines down,
                    // stays 0 until 15 valid samples are there.
                    if (rpm.IsValid_RPM_RAW)
                        AddSample(oRpmPacket, (double)rpm.RPM_RAW, RPM_SAMPLE_KOUNT);
                    oRpmVoltsTemp.ValidRpm = rpm.IsValid_RPM_RAW;
                    oRpmVoltsTemp.Rpm = Get_RPM();
                    oRpmVoltsTemp.ValidVoltage = rpm.IsValid_volts;
                    oRpmVoltsTemp.Voltage = rpm.volts;
                    oRpmVoltsTemp.ValidTemperature = rpm.IsValid_temperature;
                    oRpmVoltsTemp.Temperature = us ? rpm.temperature_US : rpm.temperature_Metric;
                    // A dBm of exactly 0 counts as no reading, so the next QoS packet switches
                    // signal strength to the QoS fallback.
                    oRpmVoltsTemp.ValidDBm = rpm.dBm != 0;
                    oRpmVoltsTemp.DBm = rpm.dBm;
                    OnRpmPropertyChanged(oRpmVoltsTemp);
                    CheckSignalStrength();
                    break;
                case ESCPacket esc:
                    // Stored even when not valid; TrackMinMax checks validity before folding the
                    // scaled value.
                    oEscRpmValue = esc.RPM_RAW;
                    OnESCPropertyChanged(esc);
                    break;
                case VarioPacket vario:
                    AddSample(oVarioPacket, vario, VARIO_SAMPLE_KOUNT);
                    // The vario's metric altitude also feeds the vario altitude buffer used by
                    // Get_Altitude_Vario.
                    AddSample(oVarioAltitudePacket, vario.altitude_METRIC, ALTI_SAMPLE_KOUNT);
                    OnVarioPropertyChanged(vario);
                    break;
                case GPSPacket gps:
                    // Buffered before ProcessGps, so the GPS altitude average already includes
                    // this fix.
                    AddSample(oGPSAltitudePacket, gps.altitude_Metric, ALTI_SAMPLE_KOUNT);
                    ProcessGps(gps);
                    break;
                case SmartBatteryPacket battery:
                    ProcessSmartBattery(battery);
                    break;
                case SingleValueTelemetryPacket single:
                    ProcessSingleValue(single, us);
                    break;
                case FlightPackmAhPacket flightPack:
                    OnFlightPackmAhPropertyChanged(flightPack);
                    break;
                case RxPackmAhPacket rxPack:
                    OnRxPackmAhPropertyChanged(rxPack);
                    break;
                case LipoMon14Packet lipo14:
                    OnLipoMon14PropertyChanged(lipo14);
                    break;
                case LipoMonPacket lipo:
                    OnLipoMonPropertyChanged(lipo);
                    break;
                case PowerBoxPacket powerBox:
                    OnPowerBoxPropertyChanged(powerBox);
                    break;
                case GForcePacket gForce:
                    oMinMaxGForce.pkt = gForce;
                    OnGForcePropertyChanged(gForce);
                    break;
                case AS3XPacket as3x:
                    OnAS3XPropertyChanged(as3x);
                    break;
                case LapTimerPacket lapTimer:
                    OnLapTimerPropertyChanged(lapTimer);
                    break;
                case TextGenPacket textGen:
                    OnTextGenPropertyChanged(textGen);
                    break;
                case VtxPacket vtx:
                    OnVtxPropertyChanged(vtx);
                    break;
                case JetcatPacket jetcat:
                    // Both turbine packet types update the same Turbine object and pass that
                    // object, not the packet, to TurbinePropertyChanged. A listener therefore
                    // always sees the merged fields of both packet types.
                    oTurbine.Status = jetcat.Status;
                    oTurbine.Status_Str = jetcat.Status.ToString();
                    oTurbine.Throttle = jetcat.Throttle;
                    oTurbine.PackVoltage = jetcat.PackVoltage;
                    oTurbine.PumpVoltage = jetcat.PumpVoltage;
                    oTurbine.RPM = jetcat.RPM;
                    oTurbine.EGT = us ? jetcat.EGT_US : jetcat.EGT_Metric;
                    oTurbine.offCondition = jetcat.offCondition;
                    oTurbine.offCondition_Str = jetcat.offCondition.ToString();
                    oTurbine.Pkt1Found = true;
                    OnTurbinePropertyChanged(oTurbine);
                    break;
                // The second turbine packet adds only the fuel readings; the status fields keep
                // their last values from the first packet type.
                case Jetcat2Packet jetcat2:
                    oTurbine.FuelFlowRateMLMin = jetcat2.FuelFlowRateMLMin;
                    oTurbine.RestFuelVolumeInTankML = jetcat2.RestFuelVolumeInTankML;
                    oTurbine.Pkt2Found = true;
                    OnTurbinePropertyChanged(oTurbine);
                    break;
                case Alpha6Packet alpha6:
                    // Alpha6 and gyro packets write into the shared oAlpha6Gyro, each setting only
                    // its own Found flag, and listeners receive that shared object.
                    var a6 = oAlpha6Gyro;
                    (a6.volts, a6.state_FM, a6.gainRoll, a6.gainPitch, a6.gainYaw) = (alpha6.volts, alpha6.state_FM, alpha6.gainRoll, alpha6.gainPitch, alpha6.gainYaw);
                    (a6.attRoll, a6.attPitch, a6.attYaw) = (alpha6.attRoll, alpha6.attPitch, alpha6.attYaw);
                    (a6.headingHoldRoll, a6.headingHoldPitch, a6.headingHoldYaw) = (alpha6.headingHoldRoll, alpha6.headingHoldPitch, alpha6.headingHoldYaw);
                    a6.Alpha6Found = true;
                    OnAlpha6PropertyChanged(a6);
                    break;
                case GyroPacket gyro:
                    var g6 = oAlpha6Gyro;
                    (g6.gyroX, g6.gyroY, g6.gyroZ) = (gyro.gyroX, gyro.gyroY, gyro.gyroZ);
                    (g6.maxGyroX, g6.maxGyroY, g6.maxGyroZ) = (gyro.maxGyroX, gyro.maxGyroY, gyro.maxGyroZ);
                    g6.GyroFound = true;
                    OnGyroPropertyChanged(g6);
                    break;
                case UserDefined1Packet user1:
                    OnUserDefined1PropertyChanged(user1);
                    break;
                case UserDefined2Packet user2:
                    OnUserDefined2PropertyChanged(user2);
                    break;
                case UserDefined3Packet user3:
                    OnUserDefined3PropertyChanged(user3);
                    break;
                case UserDefined4Packet user4:
                    OnUserDefined4PropertyChanged(user4);
                    break;
            }
            // Runs after the switch so that TrackMinMax sees the RPM reading and raw ESC value
            // just stored above.
            TrackMinMax(pkt, us);
        }

        /// <summary>
        /// Widens a (min, max) pair to include a value: Fold(5, 10, 12) gives (5, 12), and Fold(5,
        /// 10, 7) leaves (5, 10). A NaN value makes both bounds NaN from then on, because Math.Min
        /// and Math.Max return NaN.
        /// </summary>
        private static (double, double) Fold(double min, double max, double value)
        {
            return (Math.Min(min, value), Math.Max(max, value));
        }

        /// <summary>
        /// Folds each reading into the lowest and highest seen since the last reset (oMinMax in
        /// the current unit system, oMinMaxGForce per axis), then tells the min/max listeners.
        /// </summary>
        private void TrackMinMax(TelemetryPacket pkt, bool us)
        {
            // Bounds are kept in the current unit system, converted where a packet carries a
            // unit-dependent value, so they match what Recalculate_Units expects.
            var m = oMinMax;
            switch (pkt)
            {
                case RpmPacket rpm:
                    // Folds the averaged, pole-scaled RPM rather than the raw value, so nothing is
                    // folded until Get_RPM has 15 samples and returns above 0.
                    if (oRpmVoltsTemp.ValidRpm && oRpmVoltsTemp.Rpm > 0)
                    {
                        (m.RPM_RpmMin, m.RPM_RpmMax) = Fold(m.RPM_RpmMin, m.RPM_RpmMax, oRpmVoltsTemp.Rpm);
                        m.RPM_RpmFound = true;
                    }
                    if (rpm.IsValid_volts)
                    {
                        (m.RPM_VoltageMin, m.RPM_VoltageMax) = Fold(m.RPM_VoltageMin, m.RPM_VoltageMax, rpm.volts);
                        m.RPM_VoltageFound = true;
                    }
                    if (rpm.IsValid_temperature)
                    {
                        (m.RPM_TemperatureMin, m.RPM_TemperatureMax) = Fold(m.RPM_TemperatureMin, m.RPM_TemperatureMax, oRpmVoltsTemp.Temperature);
                        m.RPM_TemperatureFound = true;
                    }
                    break;
                case ESCPacket esc:
                    if (esc.IsValid_RPM_RAW)
                    {
                        (m.ESC_RpmMin, m.ESC_RpmMax) = Fold(m.ESC_RpmMin, m.ESC_RpmMax, Get_RPM_ESC());
                        m.ESC_RpmFound = true;
                    }
                    if (esc.IsValid_voltsInput_RAW)
                    {
                        (m.ESC_VoltageMin, m.ESC_VoltageMax) = Fold(m.ESC_VoltageMin, m.ESC_VoltageMax, esc.voltsInput);
                        m.ESC_VoltageFound = true;
                    }
                    if (esc.IsValid_tempFET_RAW)
                    {
                        (m.ESC_TemperatureMin, m.ESC_TemperatureMax) = Fold(m.ESC_TemperatureMin, m.ESC_TemperatureMax, us ? esc.tempFET_US : esc.tempFET_Metric);
                        m.ESC_TemperatureFound = true;
                    }
                    if (esc.IsValid_currentMotor_RAW)
                    {
                        (m.ESC_CurrentMin, m.ESC_CurrentMax) = Fold(m.ESC_CurrentMin, m.ESC_CurrentMax, esc.currentMotor);
                        m.ESC_CurrentFound = true;
                    }
                    if (esc.IsValid_voltsBEC_RAW)
                    {
                        (m.ESC_BECVoltageMin, m.ESC_BECVoltageMax) = Fold(m.ESC_BECVoltageMin, m.ESC_BECVoltageMax, esc.voltsBEC);
                        m.ESC_BECVoltageFound = true;
                    }
                    if (esc.IsValid_tempBEC_RAW)
                    {
                        (m.ESC_BECTempMin, m.ESC_BECTempMax) = Fold(m.ESC_BECTempMin, m.ESC_BECTempMax, us ? esc.tempBEC_US : esc.tempBEC_Metric);
                        m.ESC_BECTempFound = true;
                    }
                    break;
                // Altitude and airspeed are converted here the same way ProcessSingleValue
                // converts them, so the bounds and the current readings share units.
                case SingleValueTelemetryPacket single when single.Type == TelemetrySensor.SensorType.Altitude:
                    (m.AltitudeMin, m.AltitudeMax) = Fold(m.AltitudeMin, m.AltitudeMax, us ? UnitConversion.MeterToFeets(single.Value) : single.Value);
                    m.AltitudeFound = true;
                    break;
                case SingleValueTelemetryPacket single when single.Type == TelemetrySensor.SensorType.Airspeed:
                    (m.SpeedMin, m.SpeedMax) = Fold(m.SpeedMin, m.SpeedMax, us ? UnitConversion.KmToMiles(single.Value) : single.Value);
                    m.SpeedFound = true;
                    break;
                case SingleValueTelemetryPacket single when single.Type == TelemetrySensor.SensorType.Amps:
                    (m.AMPS_CurrentMin, m.AMPS_CurrentMax) = Fold(m.AMPS_CurrentMin, m.AMPS_CurrentMax, single.Value);
                    m.AMPS_CurrentFound = true;
                    break;
                // A QoS packet without a valid voltage matches no case and ends at default.
                case QosPacket qos when qos.IsValidVoltage:
                    (m.RxVoltageMin, m.RxVoltageMax) = Fold(m.RxVoltageMin, m.RxVoltageMax, qos.RxVoltage);
                    m.RxVoltageFound = true;
                    break;
                // G-force bounds go to oMinMaxGForce, but MinMax listeners are still told.
                case GForcePacket g:
                    var gf = oMinMaxGForce;
                    (gf.Min_X, gf.Max_X) = Fold(gf.Min_X, gf.Max_X, g.GForceX);
                    (gf.Min_Y, gf.Max_Y) = Fold(gf.Min_Y, gf.Max_Y, g.GForceY);
                    (gf.Min_Z, gf.Max_Z) = Fold(gf.Min_Z, gf.Max_Z, g.GForceZ);
                    break;
                default:
                    // Untracked packets return here, so MinMax listeners hear only about packets
                    // that could have moved a bound.
                    return;
            }
            OnMinMaxPropertyChanged(pkt);
        }

        /// <summary>
        /// Appends the sample and drops the oldest once the buffer is over count, so with count 24
        /// the 25th sample pushes out the first. The lock is on the list instance, so a list
        /// replaced by Initialize_Handler gets a fresh lock.
        /// </summary>
        private static void AddSample<T>(List<T> buffer, T sample, int count)
        {
            lock (buffer)
            {
                buffer.Add(sample);
                // Each call adds only one item, so removing one is enough to return to count.
                if (buffer.Count > count)
                    buffer.RemoveAt(0);
            }
        }

        /// <summary>
        /// Altitude, airspeed and current go to the combined altitude/speed/current readings (the
        /// altitude and airspeed in the current unit system, as a unit change converts them);
        /// volts and temperature to the RPM sensor's readings (the temperature in the current unit
        /// system).
        /// </summary>
        private void ProcessSingleValue(SingleValueTelemetryPacket pkt, bool us)
        {
            // Sensor types other than these five are ignored.
            switch (pkt.Type)
            {
                case TelemetrySensor.SensorType.Altitude:
                    // Stored unaveraged, so CaptureBaseAltitude can take a base before any
                    // altitude getter has run.
                    _lastRawAltitude_ft = pkt.Value;
                    AddSample(oAltiAltitudePacket, pkt.Value, ALTI_SAMPLE_KOUNT);
                    // The buffer keeps the packet value as sent, while the displayed altitude is
                    // converted with MeterToFeets for US.
                    oAltSpeedCurrent.Altitude = us ? UnitConversion.MeterToFeets(pkt.Value) : pkt.Value;
                    oAltSpeedCurrent.AltitudeFound = true;
                    OnAltitudeSpeedCurrentPropertyChanged(oAltSpeedCurrent);
                    break;
                case TelemetrySensor.SensorType.Airspeed:
                    // Converted with KmToMiles for US, matching the conversion Recalculate_Units
                    // reverses.
                    oAltSpeedCurrent.Speed = us ? UnitConversion.KmToMiles(pkt.Value) : pkt.Value;
                    oAltSpeedCurrent.SpeedFound = true;
                    OnAltitudeSpeedCurrentPropertyChanged(oAltSpeedCurrent);
                    break;
                case TelemetrySensor.SensorType.Amps:
                    oAltSpeedCurrent.Current = pkt.Value;
                    oAltSpeedCurrent.CurrentFound = true;
                    OnAltitudeSpeedCurrentPropertyChanged(oAltSpeedCurrent);
                    break;
                case TelemetrySensor.SensorType.Voltage:
                    // Single-value volts and temperature share oRpmVoltsTemp with RPM packets, so
                    // whichever source arrived last wins.
                    oRpmVoltsTemp.Voltage = pkt.Value;
                    oRpmVoltsTemp.ValidVoltage = true;
                    OnRpmPropertyChanged(oRpmVoltsTemp);
                    break;
                case TelemetrySensor.SensorType.Temperature:
                    oRpmVoltsTemp.Temperature = us ? UnitConversion.CelciusToFarhrenheit(pkt.Value) : pkt.Value;
                    oRpmVoltsTemp.ValidTemperature = true;
                    OnRpmPropertyChanged(oRpmVoltsTemp);
                    break;
            }
        }

        /// <summary>
        /// A fix (location and status) becomes the current GPS reading the GPS page shows: the
        /// first fix is home, distance and bearing are measured from it, and the lowest and
        /// highest speed, altitude, heading and distance are kept in both unit systems.
        /// </summary>
        private void ProcessGps(GPSPacket pkt)
        {
            // Only the first fix after Initialize_Handler becomes home, so that fix measures its
            // distance from itself.
            oGPSHome ??= pkt;
            // UTC_OFFSET is UTC shifted by UTC_Offset_Minutes: with -330 minutes, 12:00 UTC shows
            // 06:30.
            var gps = Current_GPS;
            (gps.latitude, gps.longitude, gps.course, gps.HDOP, gps.GPSflags) = (pkt.latitude, pkt.longitude, pkt.course, pkt.HDOP, pkt.GPSflags);
            (gps.speed, gps.speed_Metric, gps.speed_US) = (pkt.speed, pkt.speed_Metric, pkt.speed_US);
            (gps.UTC, gps.UTC_OFFSET, gps.numSats) = (pkt.UTC, pkt.UTC.AddMinutes(UTC_Offset_Minutes), pkt.numSats);
            (gps.altitude_Metric, gps.altitude_US) = (pkt.altitude_Metric, pkt.altitude_US);
            (gps.altitude_Absolute_Metric, gps.altitude_Absolute_US) = (pkt.altitude_Metric, pkt.altitude_US);
            // Haversine distance in meters from home to this fix; the US field below is derived
            // from it with MeterToFeets.
            gps.distance_Metric = UnitConversion.haversine_distance_inmeters(oGPSHome.latitude, oGPSHome.longitude, pkt.latitude, pkt.longitude);
            gps.distance_US = UnitConversion.MeterToFeets(gps.distance_Metric);
            // Bearing is measured from home to this fix, not from the previous fix.
            gps.bearing = UnitConversion.gps_bearing(oGPSHome.latitude, oGPSHome.longitude, pkt.latitude, pkt.longitude);
            // The bounds below are kept in both unit systems at once, so Recalculate_Units has
            // nothing to convert for GPS.
            gps.IsValid = true;

            (gps.Min_Speed_Metric, gps.Max_Speed_Metric) = Fold(gps.Min_Speed_Metric, gps.Max_Speed_Metric, gps.speed_Metric);
            (gps.Min_Speed_US, gps.Max_Speed_US) = Fold(gps.Min_Speed_US, gps.Max_Speed_US, gps.speed_US);
            (gps.Min_Altitude_Metric, gps.Max_Altitude_Metric) = Fold(gps.Min_Altitude_Metric, gps.Max_Altitude_Metric, gps.altitude_Metric);
            (gps.Min_Altitude_US, gps.Max_Altitude_US) = Fold(gps.Min_Altitude_US, gps.Max_Altitude_US, gps.altitude_US);
            (gps.Min_Heading, gps.Max_Heading) = Fold(gps.Min_Heading, gps.Max_Heading, gps.course);
            (gps.Min_Distance_Metric, gps.Max_Distance_Metric) = Fold(gps.Min_Distance_Metric, gps.Max_Distance_Metric, gps.distance_Metric);
            (gps.Min_Distance_US, gps.Max_Distance_US) = Fold(gps.Min_Distance_US, gps.Max_Distance_US, gps.distance_US);
            // All four Found flags are set on every fix, since each fix carries speed, altitude,
            // heading and a distance.
            gps.Found_Speed = gps.Found_Altitude = gps.Found_Heading = gps.Found_Distance = true;
            OnGpsPropertyChanged(gps);
        }

        /// <summary>
        /// Byte 1 of a smart battery packet is the pack (0 or 1); flight and receiver packs are
        /// kept apart.
        /// </summary>
        private void ProcessSmartBattery(SmartBatteryPacket pkt)
        {
            // Receiver packs are told apart by their type falling between RXBattery_Cells and
            // RXBattery_Realtime, which relies on the order of the enum's members.
            bool rx = pkt.Type >= TelemetrySensor.SensorType.RXBattery_Cells && pkt.Type <= TelemetrySensor.SensorType.RXBattery_Realtime;
            Battery[] packs = rx ? oRxBattery : oBattery;
            // A DeviceType of 2 or more is dropped without a flag or an event.
            if (pkt.DeviceType >= packs.Length)
                return;

            Battery pack = packs[pkt.DeviceType];
            // Each subtype goes to the matching Battery.Process overload; any other subtype still
            // sets the flag and raises the event.
            switch (pkt)
            {
                case SmartBatteryIdPacket id: pack.Process(id); break;
                case SmartBatteryLimitsPacket limits: pack.Process(limits); break;
                case SmartBatteryCellPacket cells: pack.Process(cells); break;
                case SmartBatteryRealtimePacket realtime: pack.Process(realtime); break;
            }

            if (rx)
            {
                IsSmartRxBatt = true;
                OnRxBatteryPropertyChanged(pack);
            }
            else
            {
                IsSmartBatt = true;
                OnBatteryPropertyChanged(pack);
            }
        }

        /// <summary>
        /// The bar is recomputed as packets come; listeners hear only when it changes.
        /// </summary>
        private void CheckSignalStrength()
        {
            // For QoS, the bar reads the level stored by the previous
            // QOS_Get_Signal_Strength_Value call; the Get_Signal_Strength_DBm call below stores a
            // new one.
            double bar = Get_Signal_Strength_Bar();
            if (bar != _LAST_QOS_SIGNAL_STRENGTH_BAR)
            {
                _LAST_QOS_SIGNAL_STRENGTH_BAR = bar;
                // Listeners receive the dBm value, not the bar.
                OnSignalStrengthPropertyChanged(Get_Signal_Strength_DBm());
            }
        }

        /// <summary>
        /// Converts kept readings to the new unit system. Each object carries its own UnitSystem
        /// tag and converts only when that tag differs, so calling this twice does not convert
        /// twice. Only readings flagged found or valid are converted. For example, an altitude max
        /// of 100 held for a system of 2 or above becomes MeterToFeets(100) when switching below 2.
        /// </summary>
        private void Recalculate_Units()
        {
            //minmax
            if (oMinMax.UnitSystem != Unit_System) //only recalculate if units actually changed
            {
                if (oMinMax.AltitudeFound)
                {
                    // 2 and above is treated as metric, so values are converted from feet, miles
                    // and Fahrenheit; below 2 they go the other way.
                    if (Unit_System >= 2)
                    {
                        oMinMax.AltitudeMin = UnitConversion.FeetsToMeter(oMinMax.AltitudeMin);
                        oMinMax.AltitudeMax = UnitConversion.FeetsToMeter(oMinMax.AltitudeMax);
                    }
                    else
                    {
                        oMinMax.AltitudeMin = UnitConversion.MeterToFeets(oMinMax.AltitudeMin);
                        oMinMax.AltitudeMax = UnitConversion.MeterToFeets(oMinMax.AltitudeMax);
                    }
                }

                if (oMinMax.SpeedFound)
                {
                    if (Unit_System >= 2)
                    {
                        oMinMax.SpeedMin = UnitConversion.MilesToKM(oMinMax.SpeedMin);
                        oMinMax.SpeedMax = UnitConversion.MilesToKM(oMinMax.SpeedMax);
                    }
                    else
                    {
                        oMinMax.SpeedMin = UnitConversion.KmToMiles(oMinMax.SpeedMin);
                        oMinMax.SpeedMax = UnitConversion.KmToMiles(oMinMax.SpeedMax);
                    }
                }

                if (oMinMax.RPM_TemperatureFound)
                {
                    if (Unit_System >= 2)
                    {
                        oMinMax.RPM_TemperatureMin = UnitConversion.FahrenheitToCelcius(oMinMax.RPM_TemperatureMin);
                        oMinMax.RPM_TemperatureMax = UnitConversion.FahrenheitToCelcius(oMinMax.RPM_TemperatureMax);
                    }
                    else
                    {
                        oMinMax.RPM_TemperatureMin = UnitConversion.CelciusToFarhrenheit(oMinMax.RPM_TemperatureMin);
                        oMinMax.RPM_TemperatureMax = UnitConversion.CelciusToFarhrenheit(oMinMax.RPM_TemperatureMax);
                    }
                }

                if (oMinMax.ESC_TemperatureFound)
                {
                    if (Unit_System >= 2)
                    {
                        oMinMax.ESC_TemperatureMin = UnitConversion.FahrenheitToCelcius(oMinMax.ESC_TemperatureMin);
                        oMinMax.ESC_TemperatureMax = UnitConversion.FahrenheitToCelcius(oMinMax.ESC_TemperatureMax);
                    }
                    else
                    {
                        oMinMax.ESC_TemperatureMin = UnitConversion.CelciusToFarhrenheit(oMinMax.ESC_TemperatureMin);
                        oMinMax.ESC_TemperatureMax = UnitConversion.CelciusToFarhrenheit(oMinMax.ESC_TemperatureMax);
                    }
                }

                oMinMax.UnitSystem = Unit_System;
            }

            //rpm
            if (oRpmVoltsTemp.UnitSystem != Unit_System) //only recalculate if units actually changed
            {
                if (oRpmVoltsTemp.ValidTemperature)
                {
                    if (Unit_System >= 2)
                    {
                        oRpmVoltsTemp.Temperature = UnitConversion.FahrenheitToCelcius(oRpmVoltsTemp.Temperature);
                    }
                    else
                    {
                        oRpmVoltsTemp.Temperature = UnitConversion.CelciusToFarhrenheit(oRpmVoltsTemp.Temperature);
                    }
                }

                oRpmVoltsTemp.UnitSystem = Unit_System;
            }

            //alt_speed_current
            if (oAltSpeedCurrent.UnitSystem != Unit_System) //only recalculate if units actually changed
            {
                if (oAltSpeedCurrent.AltitudeFound)
                {
                    if (Unit_System >= 2)
                    {
                        oAltSpeedCurrent.Altitude = UnitConversion.FeetsToMeter(oAltSpeedCurrent.Altitude);
                    }
                    else
                    {
                        oAltSpeedCurrent.Altitude = UnitConversion.MeterToFeets(oAltSpeedCurrent.Altitude);
                    }
                }

                if (oAltSpeedCurrent.SpeedFound)
                {
                    if (Unit_System >= 2)
                    {
                        oAltSpeedCurrent.Speed = UnitConversion.MilesToKM(oAltSpeedCurrent.Speed);
                    }
                    else
                    {
                        oAltSpeedCurrent.Speed = UnitConversion.KmToMiles(oAltSpeedCurrent.Speed);
                    }
                }
                oAltSpeedCurrent.UnitSystem = Unit_System;
            }


            // Batteries only receive the tag; any conversion of their values happens inside
            // Battery.
            for (int i = 0; i < oBattery.Length; i++)
                oBattery[i].UnitSystem = Unit_System;

            for (int i = 0; i < oRxBattery.Length; i++)
                oRxBattery[i].UnitSystem = Unit_System;
        }

        /// <summary>
        /// Called by the constructor, Reset and Unit_System. The new lists replace the static
        /// buffers, so every averaged getter reads 0 until its buffer refills to its sample count.
        /// </summary>
        private void Initialize_Handler()
        {
            oGPSHome = null;
            Last_GPS = null;
            Current_GPS = new GPS();

            oRpmPacket = new List<double>();
            oQosPacket = new List<QosPacket>();
            oVarioPacket = new List<VarioPacket>();
            oAltiAltitudePacket = new List<double>();
            oVarioAltitudePacket = new List<double>();
            oGPSAltitudePacket = new List<double>();
        }

        /// <summary>
        /// Returns the shared handler; the locked double check matters only if _instance is ever
        /// null.
        /// </summary>
        public static TelemetryHandler GetInstance()
        {
            if (_instance == null)
            {
                lock (syncLock)
                {
                    if (_instance == null)
                    {
                        _instance = new TelemetryHandler();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// True when either flight pack's TimeStamp is less than 5 seconds before DateTime.Now;
        /// both packs must be stale for false.
        /// </summary>
        public bool SmartBatteryDataValid()
        {
            DateTime now = DateTime.Now;

            double sec1 = now.Subtract(oBattery[0].TimeStamp).TotalSeconds;
            double sec2 = now.Subtract(oBattery[1].TimeStamp).TotalSeconds;

            //wide window for now, maybe make de-selectable via setting if it gets flakey? 
            //I don't believe the data will show up false without a sensor connected because 
            //we clear and don't count any zero when consolidating the smart battery data
            return sec1 < 5 || sec2 < 5;
        }

        /// <summary>
        /// Sums the cell counts of packs that have sent a packet, counting 0 or less as 1: packs of
        /// 6 and unknown give 6, and 6 and 0 give 7. With neither pack heard, it falls back to the
        /// first ESC sensor's NumCellsVal, or returns 0 if there is none.
        /// </summary>
        public int GetNumCells()
        {
            int ret = 0;

            int A1 = 0;
            int A2 = 0;

            if (oBattery[0].LatestType != TelemetrySensor.SensorType.NotKnown)
            {
                A1 = oBattery[0].CellCount;
                if (A1 <= 0) //if sensor rev is low, cell count might still be zero
                    A1 = 1; //so do something reasonable
            }

            if (oBattery[1].LatestType != TelemetrySensor.SensorType.NotKnown)
            {
                A2 = oBattery[1].CellCount;
                if (A2 <= 0) //if sensor rev is low, cell count might still be zero
                    A2 = 1; //so do something reasonable
            }

            //add together to "get" A1.A2 cell counts for CVT totals
            ret = A1 + A2;

            //if no cell count and no current data, get numcells from config of cvt
            if (ret == 0)
            {
                // Reading sensors here may load them from the selected model; the cast expects an
                // ESC entry to hold an ElectronicSpeedControlSensorConfiguration.
                foreach (TelemetrySensorConfiguration sensor in this.sensors)
                {
                    if (sensor.SensorType == TelemetrySensor.SensorType.ESC)
                    {
                        ElectronicSpeedControlSensorConfiguration escSensor = (ElectronicSpeedControlSensorConfiguration)sensor.Configuration;
                        ret = escSensor.NumCellsVal;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Same 5-second test as SmartBatteryDataValid, over the receiver packs.
        /// </summary>
        public bool SmartRxBatteryDataValid()
        {
            DateTime now = DateTime.Now;

            double sec1 = now.Subtract(oRxBattery[0].TimeStamp).TotalSeconds;
            double sec2 = now.Subtract(oRxBattery[1].TimeStamp).TotalSeconds;

            return sec1 < 5 || sec2 < 5;
        }

        /// <summary>
        /// Same sum as GetNumCells over the receiver packs, with no configuration fallback, so it
        /// returns 0 when neither pack has reported.
        /// </summary>
        public int GetNumRxCells()
        {
            int ret = 0;

            int A1 = 0;
            int A2 = 0;

            if (oRxBattery[0].LatestType != TelemetrySensor.SensorType.NotKnown)
            {
                A1 = oRxBattery[0].CellCount;
                if (A1 <= 0) //if sensor rev is low, cell count might still be zero
                    A1 = 1; //so do something reasonable
            }

            if (oRxBattery[1].LatestType != TelemetrySensor.SensorType.NotKnown)
            {
                A2 = oRxBattery[1].CellCount;
                if (A2 <= 0) //if sensor rev is low, cell count might still be zero
                    A2 = 1; //so do something reasonable
            }

            //add together to "get" A1.A2 cell counts for CVT totals
            ret = A1 + A2;

            return ret;
        }

        #region RPM

        /// <summary>
        /// Divides 1,000,000 by the average of the 15 buffered raw values, then multiplies by
        /// 120/(roll-out × poles), or by 60/roll-out when the pole count is 0. Example: an average
        /// of 2500 gives 400; with 3 poles and roll-out 1.6, 400×120/4.8 = 10000.0. Returns 0
        /// before 15 samples, for an average of 0 or less, or on any exception.
        /// </summary>
        public double Get_RPM()
        {
            double ret = 0.0;

            try
            {
                if (oRpmPacket.Count < RPM_SAMPLE_KOUNT)
                    return ret; //data not initialized

                double rpm = oRpmPacket.Average();

                if (rpm <= 0)
                    return ret; // invalid data

                double ret_rpm = 1000000.0 / rpm;
                double poleKount = Pole_Kount;
                double rollOutVar = Roll_Out;

                // A roll-out of 0 counts as 1, so the divisions below never divide by zero.
                if (MathOperations.DoubleIsZero(rollOutVar))
                    rollOutVar = 1;

                if (MathOperations.DoubleIsZero(poleKount))
                {
                    ret = ret_rpm * 60;
                    ret /= rollOutVar;
                }
                else
                {
                    ret = ret_rpm * 120;
                    ret /= (rollOutVar * poleKount);
                }

                // Rounded to one decimal place, which is the value Dispatch stores in
                // oRpmVoltsTemp.Rpm and TrackMinMax folds.
                ret = Math.Round(ret, 1);
            }
            catch (Exception)
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Divides the latest raw ESC value by roll-out × half the pole count and rounds to a whole
        /// number. For example, 30000 with 3 poles and roll-out 1.6 gives 30000/(1.6×1.5) = 12500.
        /// Returns 0 for a value of 0 or less.
        /// </summary>
        public double Get_RPM_ESC()
        {
            double ret = 0.0;

            try
            {
                double rpm = oEscRpmValue;
                if (rpm <= 0)
                    return ret; // invalid data

                double ret_rpm = rpm;
                double poleKount = Esc_Pole_Kount;
                double rollOutVar = Esc_Roll_Out;

                if (MathOperations.DoubleIsZero(rollOutVar))
                    rollOutVar = 1;

                if (MathOperations.DoubleIsZero(poleKount))
                {
                    ret = ret_rpm;
                    ret /= rollOutVar;
                }
                else
                {
                    ret = ret_rpm;
                    // Halving the pole count here corresponds to the 120-versus-60 split in
                    // Get_RPM.
                    ret /= (rollOutVar * (poleKount / 2));
                }

                ret = Math.Round(ret, 0);
            }
            catch (Exception)
            {
                ret = 0;
            }

            return ret;
        }

        #endregion

        #region Speed

        public double Get_Speed()
        {
            return Get_Speed(Unit_System);
        }

        public double Get_Speed(int pUnit_System)
        {
            double ret = 0.0;

            return ret;
        }

        #endregion

        #region SignalStrengthBar

        /// <summary>
        /// Scans every configured sensor and keeps the RssiUnits of the last FlightLog entry, or 0
        /// when there is none. A value of 1 switches the RPM percentage from Range to RSSI.
        /// </summary>
        public int GetRssiFormat()
        {
            int ret = 0;
            foreach (TelemetrySensorConfiguration config in TelemetryHandler.GetInstance().sensors)
            {
                if (config.SensorType == TelemetrySensor.SensorType.FlightLog)
                {
                    FlightLogSensorConfiguration flSensor = (FlightLogSensorConfiguration)config.Configuration;
                    ret = flSensor.RssiUnits;
                }
            }

            return ret;
        }

        /// <summary>
        /// Valid when the RPM sensor has a non-zero dBm or the last QoS packet set the fallback.
        /// </summary>
        public bool Get_Signal_Strength_IsValid()
        {
            //rpm dbm values validity
            if (oRpmVoltsTemp.ValidDBm || _useQosFallback)
                return true;

            return false;
        }

        /// <summary>
        /// RPM dBm takes priority over the QoS fallback, and the result is 0 when neither applies;
        /// the percentage and dBm getters below choose their source in the same order.
        /// </summary>
        public int Get_Signal_Strength_Bar()
        {
            if (oRpmVoltsTemp.ValidDBm)
            {
                return RPM_Get_Signal_Strength_Bar();
            }
            else if (_useQosFallback)
            {
                return QOS_Get_Signal_Strength_Bar();
            }

            return 0;
        }

        public double Get_Signal_Strength_Percentage()
        {
            if (oRpmVoltsTemp.ValidDBm)
            {
                return RPM_Get_Signal_Strength_Percentage();
            }
            else if (_useQosFallback)
            {
                return QOS_Get_Signal_Strength_Percentage();
            }

            return 0;
        }

        public double Get_Signal_Strength_DBm()
        {
            if (oRpmVoltsTemp.ValidDBm)
            {
                return RPM_Get_Signal_Strength_Value();
            }
            else if (_useQosFallback)
            {
                return QOS_Get_Signal_Strength_Value();
            }

            return 0;
        }

        /// <summary>
        /// Maps 0 to 100 percent onto five bars. 70 gives 3.5, which Math.Round rounds half to even
        /// to 4; 50 gives 2.5, rounded to 2.
        /// </summary>
        private int RPM_Get_Signal_Strength_Bar()
        {
            double pct = RPM_Get_Signal_Strength_Percentage();
            return (int)Math.Round((pct / 20.0), 0);
        }

        private double RPM_Get_Signal_Strength_Percentage()
        {
            double ret = oRpmVoltsTemp.Range;


            // GetRssiFormat scans all sensors on every call.
            if (GetRssiFormat() == 1)
            {
                ret = oRpmVoltsTemp.RSSI;
            }

            return ret;
        }

        private double RPM_Get_Signal_Strength_Value()
        {
            _RPM_SIGNAL_STRENGTH_DBM = oRpmVoltsTemp.DBm;
            return _RPM_SIGNAL_STRENGTH_DBM;
        }

        /// <summary>
        /// Truncates the stored QoS level; the level changes only when
        /// QOS_Get_Signal_Strength_Value runs.
        /// </summary>
        private int QOS_Get_Signal_Strength_Bar()
        {
            double ss = _QOS_SIGNAL_STRENGTH_BAR;

            return (int)ss;
        }

        /// <summary>
        /// Scales the stored level to a percentage and drops the fraction: a level of 4 gives 80,
        /// and 3 gives 60.
        /// </summary>
        private double QOS_Get_Signal_Strength_Percentage()
        {
            double ret = _QOS_SIGNAL_STRENGTH_BAR;

            ret = ret * 100.0 / 5.0;
            ret = (int)ret;

            return ret;
        }

        /// <summary>
        /// Compares the newest QoS F with the average of the last 24: (newest − average)/2 is
        /// subtracted from 16, divided by 4, and then 1 is added. Newest 10 against an average of 6
        /// gives 2, then 14/4+1 = 4.5, which Math.Round rounds half to even to 4; newest equal to
        /// the average gives 5. The result is stored for the bar and percentage getters.
        /// </summary>
        private double QOS_Get_Signal_Strength_Value()
        {
            double ret = 0.0;

            try
            {
                if (oQosPacket.Count < QOS_SAMPLE_KOUNT)
                    return ret; //data not initialized

                // A newest packet 150 ms or more away from now, in either direction, drops the
                // stored level to 0.
                TimeSpan ts = oQosPacket.Last().TelemetryPacketTimeStamp.Subtract(DateTime.Now);
                if (Math.Abs(ts.TotalMilliseconds) >= 150)
                {
                    ret = 0;
                    _QOS_SIGNAL_STRENGTH_BAR = ret;

                    return ret;
                }

                // The difference is halved before being subtracted from 16, so every 8 units of F
                // above the average lowers the level by 1.
                ret = (oQosPacket.Last().F - oQosPacket.Average(x => x.F)) / 2.0;
                ret = ((16.0 - ret) / 4.0) + 1.0;
                // Only negative levels are clamped, to 1, before rounding.
                if (ret < 0) //there is a possibility of going negative during a change. 
                    ret = 1.0;
                ret = Math.Round(ret, 0);
            }
            catch (Exception)
            {
                // Any exception stores level 1 rather than 0.
                ret = 1.0;
            }

            _QOS_SIGNAL_STRENGTH_BAR = ret;

            return ret;
        }
        #endregion

        #region Vario

        public double Get_Vario(int VarioIndex)
        {
            return Get_Vario(VarioIndex, Unit_System);
            //added this so Unit can be set inside the Logging
        }

        /// <summary>
        /// Averages one delta field over the last 24 vario packets, chosen by VarioIndex: 0 or
        /// below is 250 ms, then 500, 1000, 1500 and 2000 ms, and 5 or above is 3000 ms. Unit
        /// systems 1 and below read the US fields and the rest read the metric ones. Returns 0
        /// until 24 packets have arrived or on any exception.
        /// </summary>
        public double Get_Vario(int VarioIndex, int pUnit_System)
        {
            double ret = 0.0;

            try
            {
                if (oVarioPacket.Count < VARIO_SAMPLE_KOUNT)
                    return ret; //data not initialized

                // Averages over a copy of the buffer rather than the shared list itself.
                List<VarioPacket> varioPacket = new List<VarioPacket>();
                varioPacket.AddRange(oVarioPacket);

                if (pUnit_System <= 1)
                {
                    if (VarioIndex <= 0)
                        ret = varioPacket.Average(x => x.delta_0250ms_US);
                    else if (VarioIndex == 1)
                        ret = varioPacket.Average(x => x.delta_0500ms_US);
                    else if (VarioIndex == 2)
                        ret = varioPacket.Average(x => x.delta_1000ms_US);
                    else if (VarioIndex == 3)
                        ret = varioPacket.Average(x => x.delta_1500ms_US);
                    else if (VarioIndex == 4)
                        ret = varioPacket.Average(x => x.delta_2000ms_US);
                    else if (VarioIndex >= 5)
                        ret = varioPacket.Average(x => x.delta_3000ms_US);
                }
                else
                {
                    if (VarioIndex <= 0)
                        ret = varioPacket.Average(x => x.delta_0250ms_METRIC);
                    else if (VarioIndex == 1)
                        ret = varioPacket.Average(x => x.delta_0500ms_METRIC);
                    else if (VarioIndex == 2)
                        ret = varioPacket.Average(x => x.delta_1000ms_METRIC);
                    else if (VarioIndex == 3)
                        ret = varioPacket.Average(x => x.delta_1500ms_METRIC);
                    else if (VarioIndex == 4)
                        ret = varioPacket.Average(x => x.delta_2000ms_METRIC);
                    else if (VarioIndex >= 5)
                        ret = varioPacket.Average(x => x.delta_3000ms_METRIC);
                }
            }
            catch (Exception)
            {
                ret = 0;
            }

            return ret;
        }

        #endregion

        #region Altitude

        //The altitude values in the packets will be reported in RAW Feet (absolute, never expected to be negative)
        //so we need to subtract the stored base altitude, which defaults to ZERO if never captured.
        //Note: we are responsible for logging the raw altitude, but we will always capture "Feet" in the DB
        //The display just needs to know if it is METRIC or not when logging.

        public double BaseAltitude()
        {
            // Returns the captured base converted with FeetsToMeter, whatever Unit_System is.
            return UnitConversion.FeetsToMeter(_baseAltitude_ft);
        }

        /// <summary>
        /// Takes the most recent raw altitude, from either a packet or the last altitude getter,
        /// and tells BaseAltitudeChanged listeners. Later averaged altitudes are measured relative
        /// to it.
        /// </summary>
        public void CaptureBaseAltitude()
        {
            _baseAltitude_ft = _lastRawAltitude_ft;
            OnBaseAltitudeChanged();
        }

        public void ResetRxPack()
        {
            oRxPack = new RxPack();
        }
        public void OnBaseAltitudeChanged()
        {
            BaseAltitudeChanged?.Invoke(null, new PropertyChangedEventArgs("BASEALTITUDE"));
        }

        /// <summary>
        /// Rounds the average to 0.1 and stores it as the newest raw altitude before subtracting
        /// the base. An average of 125.34 with base 100 stores 125.3 and returns about 25.3.
        /// </summary>
        private double ProcessAltitude(double alt_ft)
        {
            _lastRawAltitude_ft = Math.Round(alt_ft, 1);
            return _lastRawAltitude_ft - _baseAltitude_ft;
        }

        /// <summary>
        /// Averages the 24 altimeter samples and subtracts the base through ProcessAltitude. It
        /// then converts with FeetsToMeter for systems 2 and above and rounds to 0.1. Returns 0
        /// until the buffer is full or on any exception; calling it also moves _lastRawAltitude_ft.
        /// </summary>
        public double Get_Altitude_Altimeter(int pUnit_System)
        {
            double ret = 0.0;

            try
            {
                if (oAltiAltitudePacket.Count < ALTI_SAMPLE_KOUNT)
                    return ret; //data not initialized

                ret = ProcessAltitude(oAltiAltitudePacket.Average());

                if (pUnit_System >= 2)
                {
                    ret = UnitConversion.FeetsToMeter(ret);
                }

                ret = Math.Round(ret, 1);
            }
            catch (Exception)
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Same steps over the vario altitude buffer. Each altitude getter overwrites the same raw
        /// altitude, so CaptureBaseAltitude takes whichever source ran last.
        /// </summary>
        public double Get_Altitude_Vario(int pUnit_System)
        {
            double ret = 0.0;

            try
            {
                if (oVarioAltitudePacket.Count < ALTI_SAMPLE_KOUNT)
                    return ret; //data not initialized

                ret = ProcessAltitude(oVarioAltitudePacket.Average());

                if (pUnit_System >= 2)
                {
                    ret = UnitConversion.FeetsToMeter(ret);
                }

                ret = Math.Round(ret, 1);
            }
            catch (Exception)
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Same steps over the GPS altitude buffer, which Dispatch fills from each fix's metric
        /// altitude.
        /// </summary>
        public double Get_Altitude_GPS(int pUnit_System)
        {
            double ret = 0.0;

            try
            {
                if (oGPSAltitudePacket.Count < ALTI_SAMPLE_KOUNT)
                    return ret; //data not initialized

                ret = ProcessAltitude(oGPSAltitudePacket.Average());

                if (pUnit_System >= 2)
                {
                    ret = UnitConversion.FeetsToMeter(ret);
                }

                ret = Math.Round(ret, 1);
            }
            catch (Exception)
            {
                ret = 0;
            }

            return ret;
        }

        #endregion

        #region Raise Property Changed

        /// <summary>
        /// Null sender; Reset raises this before clearing the other listeners.
        /// </summary>
        public void OnRefreshPropertyChanged()
        {
            RefreshChanged?.Invoke(null, new PropertyChangedEventArgs("REFRESH"));
        }

        /// <summary>
        /// Null sender with the fixed PropertyName "MinMaxWarning".
        /// </summary>
        public void OnMinMaxWarningPropertyChanged()
        {
            MinMaxWarningPropertyChanged?.Invoke(null, new PropertyChangedEventArgs("MinMaxWarning"));
        }

        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnRpmPropertyChanged(Object pkt)
        {
            // The sender is whatever object is passed, a packet or oRpmVoltsTemp, and PropertyName
            // is its runtime type name. A null pkt throws in GetType only when there are
            // subscribers, since ?. skips evaluating the arguments otherwise.
            RpmPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnAltitudeSpeedCurrentPropertyChanged(Object pkt)
        {
            AltitudeSpeedCurrentPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnMinMaxPropertyChanged(Object pkt)
        {
            // The sender is the packet that was folded, not oMinMax; listeners read the bounds
            // from the handler.
            MinMaxPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnAlpha6PropertyChanged(Object pkt)
        {
            // Dispatch passes the shared oAlpha6Gyro here, so listeners see its latest gain,
            // attitude and heading-hold fields.
            Alpha6PropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnESCPropertyChanged(Object pkt)
        {
            ESCPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnFlightPackmAhPropertyChanged(Object pkt)
        {
            FlightPackmAhPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnGForcePropertyChanged(Object pkt)
        {
            GForcePropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnGyroPropertyChanged(Object pkt)
        {
            // Dispatch passes the same shared object as the Alpha6 event, so gyro listeners also
            // see the Alpha6 fields.
            GyroPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnLipoMon14PropertyChanged(Object pkt)
        {
            LipoMon14PropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnLipoMonPropertyChanged(Object pkt)
        {
            LipoMonPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnPowerBoxPropertyChanged(Object pkt)
        {
            PowerBoxPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnQosPropertyChanged(Object pkt)
        {
            QosPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnRxPackmAhPropertyChanged(Object pkt)
        {
            RxPackmAhPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnTextGenPropertyChanged(Object pkt)
        {
            TextGenPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnTurbinePropertyChanged(Object pkt)
        {
            // Dispatch passes oTurbine for both turbine packet types, so PropertyName is always
            // the Turbine type name.
            TurbinePropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnUserDefined1PropertyChanged(Object pkt)
        {
            UserDefined1PropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnUserDefined2PropertyChanged(Object pkt)
        {
            UserDefined2PropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnUserDefined3PropertyChanged(Object pkt)
        {
            UserDefined3PropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnUserDefined4PropertyChanged(Object pkt)
        {
            UserDefined4PropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnVarioPropertyChanged(Object pkt)
        {
            VarioPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        // pkt as object. Has to pass the data from TelemetryPacketCollection to here
        public void OnGpsPropertyChanged(Object pkt)
        {
            GpsPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        public void OnAS3XPropertyChanged(Object pkt)
        {
            AS3XPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        public void OnLapTimerPropertyChanged(Object pkt)
        {
            LapTimerPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        public void OnBatteryPropertyChanged(Object pkt)
        {
            // The sender is the Battery pack that ProcessSmartBattery just updated.
            BatteryPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        public void OnRxBatteryPropertyChanged(Object pkt)
        {
            RxBatteryPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }

        public void OnSignalStrengthPropertyChanged(double SignalStrengthValue)
        {
            // The dBm value is boxed as the sender; PropertyName is always "Signal Strength".
            SignalStrengthChanged?.Invoke(SignalStrengthValue, new PropertyChangedEventArgs("Signal Strength"));
        }

        public void OnVtxPropertyChanged(Object pkt)
        {
            VtxPropertyChanged?.Invoke(pkt, new PropertyChangedEventArgs(pkt.GetType().Name));
        }
        #endregion

    }
}
