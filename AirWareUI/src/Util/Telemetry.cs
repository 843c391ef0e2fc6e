/*
 * Holds the telemetry state the UI reads: plain holders for turbine, RPM/voltage/temperature,
 * altitude/speed/current, gyro and GPS readings, running extremes in MinMax and MinMaxGForce, and
 * per-battery state built from smart-battery packets. Most readings pair a value with a Found or
 * Valid flag. The min/max accumulators in MinMax, MinMaxGForce, GPS and the verifiable fields
 * start with each minimum at the type's largest value and each maximum at its smallest, so they
 * mean nothing until their flag is set. VerifiableFieldInt and VerifiableFieldDouble bundle value,
 * validity and extremes, and the double version needs IsValid set before SetValue. Battery folds
 * four packet kinds into that state; its capacity lookup runs only once an ID packet has set a
 * nonzero CellCount, and a changed battery ID is adopted only after repeated confirmation.
 */
using System;
using System.Linq;
using AirWare.ChannelProcessor.Telemetry;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using Android.Util;
using Shared;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Latest turbine readings; each raw status byte has a separate _Str property for its text, and
    /// nothing in this class keeps the two in step.
    /// </summary>
    public class Turbine
    {
        public byte Status { get; set; }
        public string Status_Str { get; set; }
        public byte Throttle { get; set; }
        public double PackVoltage { get; set; }
        public double PumpVoltage { get; set; }
        public long RPM { get; set; }
        public double EGT { get; set; }
        public byte offCondition { get; set; }
        public string offCondition_Str { get; set; }
        public byte spare { get; set; }
        /// <summary>
        /// Signed so the -1 set by the constructor stays distinct from a genuine reading of 0.
        /// </summary>
        public int FuelFlowRateMLMin { get; set; }
        public long RestFuelVolumeInTankML { get; set; }
        public byte UnitSystem { get; set; }

        public bool Pkt1Found { get; set; }
        public bool Pkt2Found { get; set; }

        public Turbine() 
        {
            Pkt1Found = false;
            Pkt2Found = false;
            // -1 marks fuel flow and remaining fuel as not yet received.
            FuelFlowRateMLMin = -1;
            RestFuelVolumeInTankML = -1;
        }

    }

    /// <summary>
    /// Each main reading has its own Valid flag; the empty constructor leaves every flag false and
    /// every number 0, so a 0 value means nothing until its flag is set. DBm has ValidDBm, while
    /// RSSI and Range have no flag of their own.
    /// </summary>
    public class RpmVoltsTemp
    {
        public bool ValidRpm { get; set; }
        public double Rpm { get; set; }
        public bool ValidVoltage { get; set; }
        public double Voltage { get; set; }        
        public bool ValidTemperature { get; set; }
        public double Temperature { get; set; }
        public byte UnitSystem { get; set; }
        public bool ValidDBm { get; set; }
        public int DBm { get; set; }
        public int RSSI { get; set; }
        public int Range { get; set; }
        
        public RpmVoltsTemp()
        {
        }
    }
    
    /// <summary>
    /// The constructor spells out the defaults C# would give anyway: nothing found and all three
    /// readings 0.0.
    /// </summary>
    public class AltitudeSpeedCurrent
    {
        public byte UnitSystem { get; set; }
        public double Altitude { get; set; }
        public double Speed { get; set; }
        public double Current { get; set; }
        public bool AltitudeFound { get; set; }
        public bool SpeedFound { get; set; }
        public bool CurrentFound { get; set; }

        public AltitudeSpeedCurrent()
        {
            UnitSystem = 0;
            AltitudeFound = false;
            SpeedFound = false;
            CurrentFound = false;
            Altitude = 0.0;
            Speed = 0.0;
            Current = 0.0;
        }
    }

    /// <summary>
    /// Keeps per-axis G-force extremes next to the packet in pkt, which the constructor leaves
    /// null.
    /// </summary>
    public class MinMaxGForce
    {
        public GForcePacket pkt { get; set; }

        public double Max_X { get; set; }
        public double Max_Y { get; set; }
        public double Max_Z { get; set; }

        public double Min_X { get; set; }
        public double Min_Y { get; set; }
        public double Min_Z { get; set; }
        public MinMaxGForce()
        {
            // The extremes start inverted so the first real reading becomes both min and max.
            Max_X = double.MinValue;
            Max_Y = double.MinValue;
            Max_Z = double.MinValue;

            Min_X = double.MaxValue;
            Min_Y = double.MaxValue;
            Min_Z = double.MaxValue;
        }
    }

    /// <summary>
    /// Running extremes kept apart per source, the RPM_ and AMPS_ fields on one side and the ESC_
    /// fields on the other, each triple with its own Found flag. The read-only combined properties
    /// pick the ESC values whenever the ESC flag is set and fall back otherwise. Altitude, speed
    /// and receiver voltage have a single source and are plain properties, and the BEC fields have
    /// no combined form.
    /// </summary>
    public class MinMax
    {
        public byte UnitSystem { get; set; }
        
        public double RPM_RpmMin { get; set; }
        public double RPM_RpmMax { get; set; }
        public bool RPM_RpmFound { get; set; }

        public double RPM_VoltageMin { get; set; }
        public double RPM_VoltageMax { get; set; }
        public bool RPM_VoltageFound { get; set; }

        public double RPM_TemperatureMin { get; set; }
        public double RPM_TemperatureMax { get; set; }
        public bool RPM_TemperatureFound { get; set; }

        public double AMPS_CurrentMin { get; set; }
        public double AMPS_CurrentMax { get; set; }
        public bool AMPS_CurrentFound { get; set; }

        public double ESC_RpmMin { get; set; }
        public double ESC_RpmMax { get; set; }
        public bool ESC_RpmFound { get; set; }

        public double ESC_VoltageMin { get; set; }
        public double ESC_VoltageMax { get; set; }
        public bool ESC_VoltageFound { get; set; }

        public double ESC_TemperatureMin { get; set; }
        public double ESC_TemperatureMax { get; set; }
        public bool ESC_TemperatureFound { get; set; }

        public double ESC_CurrentMin { get; set; }
        public double ESC_CurrentMax { get; set; }
        public bool ESC_CurrentFound { get; set; }

        public double ESC_BECVoltageMin { get; set; }
        public double ESC_BECVoltageMax { get; set; }
        public bool ESC_BECVoltageFound { get; set; }

        public double ESC_BECTempMin { get; set; }
        public double ESC_BECTempMax { get; set; }
        public bool ESC_BECTempFound { get; set; }

        /// <summary>
        /// The model display uses these to determine which data type to use
        /// for the RPMs field.  If multiple protocols have RPM data, it wants
        /// to use the one with the ESC data.
        /// </summary>
        public double RpmMin
        {
            get
            {
                // The choice follows the ESC flag alone, not which range is wider: with ESC seen
                // from 1000 to 5000 and the other source from 800 to 6000, RpmMin and RpmMax give
                // 1000 and 5000. With neither found this returns Double.MaxValue.
                if (ESC_RpmFound) return ESC_RpmMin;
                else return RPM_RpmMin;
            }
        }
        public double RpmMax
        {
            get
            {
                if (ESC_RpmFound) return ESC_RpmMax;
                else return RPM_RpmMax;
            }
        }
        public bool RpmFound
        {
            get
            {
                // Returning ESC_RpmFound when it is true makes this the same as ESC_RpmFound ||
                // RPM_RpmFound.
                if (ESC_RpmFound) return ESC_RpmFound;
                else return RPM_RpmFound;
            }
        }

        public double VoltageMin
        {
            get
            {
                // Both VoltageMin and VoltageMax test the same flag, so a Min/Max pair always
                // comes from one source and never mixes ESC and RPM_ values.
                if (ESC_VoltageFound) return ESC_VoltageMin;
                else return RPM_VoltageMin;
            }
        }
        public double VoltageMax
        {
            get
            {
                if (ESC_VoltageFound) return ESC_VoltageMax;
                else return RPM_VoltageMax;
            }
        }
        public bool VoltageFound
        {
            get
            {
                if (ESC_VoltageFound) return ESC_VoltageFound;
                else return RPM_VoltageFound;
            }
        }

        public double TemperatureMin
        {
            get
            {
                if (ESC_TemperatureFound) return ESC_TemperatureMin;
                else return RPM_TemperatureMin;
            }
        }
        public double TemperatureMax
        {
            get
            {
                if (ESC_TemperatureFound) return ESC_TemperatureMax;
                else return RPM_TemperatureMax;
            }
        }
        public bool TemperatureFound
        {
            get
            {
                if (ESC_TemperatureFound) return ESC_TemperatureFound;
                else return RPM_TemperatureFound;
            }
        }

        public double AltitudeMin { get; set; }
        public double AltitudeMax { get; set; }
        public bool AltitudeFound { get; set; }

        public double SpeedMin { get; set; }
        public double SpeedMax { get; set; }
        public bool SpeedFound { get; set; }

        public double CurrentMin
        {
            get
            {
                // Current falls back to the AMPS_ set rather than an RPM_ one; with neither found,
                // CurrentMin is Double.MaxValue and CurrentMax Double.MinValue, so test
                // CurrentFound first.
                if (ESC_CurrentFound) return ESC_CurrentMin;
                else return AMPS_CurrentMin;
            }
        }
        public double CurrentMax
        {
            get
            {
                if (ESC_CurrentFound) return ESC_CurrentMax;
                else return AMPS_CurrentMax;
            }
        }
        public bool CurrentFound
        {
            get
            {
                if (ESC_CurrentFound) return ESC_CurrentFound;
                else return AMPS_CurrentFound;
            }
        }

        /// <summary>
        /// Receiver voltage extremes have one source and no ESC preference.
        /// </summary>
        public double RxVoltageMin { get; set; }
        public double RxVoltageMax { get; set; }
        public bool RxVoltageFound { get; set; }

        public MinMax()
        {
            UnitSystem = 0;

            // Every Min starts at MaxValue and every Max at MinValue, so until the matching Found
            // flag is set these values are meaningless and must not be shown.
            RPM_RpmMin = Double.MaxValue;
            RPM_RpmMax = Double.MinValue;
            RPM_RpmFound = false;
            RPM_VoltageMin = Double.MaxValue;
            RPM_VoltageMax = Double.MinValue;
            RPM_VoltageFound = false;
            RPM_TemperatureMin = Double.MaxValue;
            RPM_TemperatureMax = Double.MinValue;
            RPM_TemperatureFound = false;

            ESC_RpmMin = Double.MaxValue;
            ESC_RpmMax = Double.MinValue;
            ESC_RpmFound = false;
            ESC_VoltageMin = Double.MaxValue;
            ESC_VoltageMax = Double.MinValue;
            ESC_VoltageFound = false;
            ESC_TemperatureMin = Double.MaxValue;
            ESC_TemperatureMax = Double.MinValue;
            ESC_TemperatureFound = false;

            AltitudeMin = Double.MaxValue;
            AltitudeMax = Double.MinValue;
            AltitudeFound = false;

            SpeedMin = Double.MaxValue;
            SpeedMax = Double.MinValue;
            SpeedFound = false;

            AMPS_CurrentMin = Double.MaxValue;
            AMPS_CurrentMax = Double.MinValue;
            AMPS_CurrentFound = false;
            ESC_CurrentMin = Double.MaxValue;
            ESC_CurrentMax = Double.MinValue;
            ESC_CurrentFound = false;

            RxVoltageMin = Double.MaxValue;
            RxVoltageMax = Double.MinValue;
            RxVoltageFound = false;

            ESC_BECVoltageMin = Double.MaxValue;
            ESC_BECVoltageMax = Double.MinValue;
            ESC_BECVoltageFound = false;
            ESC_BECTempMin = Double.MaxValue;
            ESC_BECTempMax = Double.MinValue;
            ESC_BECTempFound = false;
        }
    }

    /// <summary>
    /// Gyro and related readings in two blocks, each with its own found flag, Alpha6Found and
    /// GyroFound. The empty constructor sets nothing, so flags start false and every reading,
    /// maxGyroX to maxGyroZ included, starts at 0.
    /// </summary>
    public class Alpha6Gyro
    {
        public double volts { get; set; }
        public byte state_FM { get; set; }
        public byte gainRoll { get; set; }
        public byte gainPitch { get; set; }
        public byte gainYaw { get; set; }
        public double attRoll { get; set; }
        public double attPitch { get; set; }
        public double attYaw { get; set; }
        public bool headingHoldRoll { get; set; }
        public bool headingHoldPitch { get; set; }
        public bool headingHoldYaw { get; set; }
        public bool Alpha6Found { get; set; }

        public bool GyroFound { get; set; }
        public int gyroX { get; set; }
        public int gyroY { get; set; }
        public int gyroZ { get; set; }
        public int maxGyroX { get; set; }
        public int maxGyroY { get; set; }
        public int maxGyroZ { get; set; }
        public Alpha6Gyro() { }
    }

    /// <summary>
    /// Current fix plus running extremes. Speed, altitude and distance are kept in both a US and a
    /// Metric form with their own extremes, while heading has one pair. IsValid and every Found
    /// flag start false, and the two DateTime properties start at default(DateTime).
    /// </summary>
    public class GPS
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double course { get; set; }
        public double HDOP { get; set; }
        public byte GPSflags { get; set; }
        public double speed { get; set; }
        public double speed_US { get; set; }
        public double speed_Metric { get; set; }
        public DateTime UTC { get; set; }
        public DateTime UTC_OFFSET { get; set; }
        public byte numSats { get; set; }
        public double altitude_Absolute_US { get; set; }
        public double altitude_Absolute_Metric { get; set; }
        public double altitude_US { get; set; }
        public double altitude_Metric { get; set; }
        public double distance_US { get; set; }
        public double distance_Metric { get; set; }
        public double bearing { get; set; }
        public bool IsValid { get; set; }

        // Speed
        public bool Found_Speed { get; set; }
        public double Min_Speed_US { get; set; }
        public double Max_Speed_US { get; set; }
        public double Min_Speed_Metric { get; set; }
        public double Max_Speed_Metric { get; set; }

        // Altitude
        public bool Found_Altitude { get; set; }
        public double Min_Altitude_US { get; set; }
        public double Max_Altitude_US { get; set; }
        public double Min_Altitude_Metric { get; set; }
        public double Max_Altitude_Metric { get; set; }

        // Heading
        public bool Found_Heading { get; set; }
        public double Min_Heading { get; set; }
        public double Max_Heading { get; set; }

        // Distance
        public bool Found_Distance { get; set; }
        public double Min_Distance_US { get; set; }
        public double Max_Distance_US { get; set; }
        public double Min_Distance_Metric { get; set; }
        public double Max_Distance_Metric { get; set; }

        public GPS()
        {
            IsValid = false;

            // Speed
            Found_Speed = false;
            Min_Speed_Metric = Double.MaxValue;
            Min_Speed_US = Double.MaxValue;
            Max_Speed_Metric = Double.MinValue;
            Max_Speed_US = Double.MinValue;

            // Altitude
            Found_Altitude = false;
            Min_Altitude_Metric = Double.MaxValue;
            Min_Altitude_US = Double.MaxValue;
            Max_Altitude_Metric = Double.MinValue;
            Max_Altitude_US = Double.MinValue;

            // Heading
            Found_Heading = false;
            Min_Heading = Double.MaxValue;
            Max_Heading = Double.MinValue;

            // Distance
            Found_Distance = false;
            Min_Distance_Metric = Double.MaxValue;
            Min_Distance_US = Double.MaxValue;
            Max_Distance_Metric = Double.MinValue;
            Max_Distance_US = Double.MinValue;
        }
    }

    /// <summary>
    /// An int reading with a validity flag and running extremes. The setters are protected, so
    /// outside this class and subclasses Value, Min and Max change only through SetValue, while
    /// IsValid is a public field anyone may flip. Before the first SetValue, Min is Int32.MaxValue
    /// and Max Int32.MinValue.
    /// </summary>
    public class VerifiableFieldInt
    {
        public int Value { get; protected set; }
        public bool IsValid;

        public VerifiableFieldInt()
        {
            IsValid = false;
            Min = Int32.MaxValue;
            Max = Int32.MinValue;
        }

        public int Min { get; protected set; }
        public int Max { get; protected set; }

        /// <summary>
        /// Unlike the double version, every value updates Min/Max whatever IsValid says.
        /// </summary>
        public void SetValue(int val)
        {
            // Example: SetValue(5) then SetValue(-2) leaves Value -2, Min -2 and Max 5, even if
            // IsValid was false throughout.
            Value = val;
            Min = Math.Min(Min, Value);
            Max = Math.Max(Max, Value);
        }
    }

    /// <summary>
    /// A double reading with a validity flag and extremes. Clearing IsValid later does not reset
    /// Min or Max, so they keep every valid value seen since construction.
    /// </summary>
    public class VerifiableFieldDouble
    {
        public double Value { get; protected set; }
        public bool IsValid;

        public VerifiableFieldDouble()
        {
            IsValid = false;
            Min = Double.MaxValue;
            Max = Double.MinValue;
        }

        public double Min { get; protected set; }
        public double Max { get; protected set; }

        /// <summary>
        /// Value is always stored, but Min/Max only track it while IsValid is true, so callers must
        /// set IsValid first.
        /// </summary>
        public void SetValue(double val)
        {
            // Example: with IsValid false, SetValue(3.9) stores 3.9 and leaves Min at
            // Double.MaxValue; after IsValid is set, SetValue(4.1) makes Min and Max both 4.1.
            Value = val;
            if (IsValid)
            {
                Min = Math.Min(Min, Value);
                Max = Math.Max(Max, Value);
            }
        }
    }

    /// <summary>
    /// After construction both currents read 0 with IsValid false, and their Min and Max are still
    /// at the starting values.
    /// </summary>
    public class RxPack
    {
        public VerifiableFieldDouble Current_A { get; private set; }
        public VerifiableFieldDouble Current_B { get; private set; }
        
        public RxPack()
        {
            Current_A = new VerifiableFieldDouble();
            // IsValid is still false here, so this sets Value to 0 without touching Min/Max.
            Current_A.SetValue(0);
            Current_B = new VerifiableFieldDouble();
            Current_B.SetValue(0);
        }
    }
    
    /// <summary>
    /// State of one smart battery, numbered by Index, built up from ID, limits, cell and realtime
    /// packets through the Process overloads. Each overload returns the packet's Is_Valid flag and
    /// leaves state alone for an invalid packet; the cell overload also returns false for an
    /// out-of-range bank. Values that depend on units are read in the US or Metric form chosen by
    /// UnitSystem at the moment of receipt.
    /// </summary>
    public class Battery
    {
        byte _unitSystem;

        public byte UnitSystem
        {
            get { return _unitSystem; }
            set
            {
                // The new unit system is always stored, so later packets are read in it; a held
                // temperature is converted only when it is valid.
                if (_unitSystem != value)
                {
                    _unitSystem = value;
                    if (!Temperature.IsValid)
                        return;
                    // A change to a value below 2 that is not US stores the new value but converts
                    // nothing.
                    if (_unitSystem == (byte)ProtocolUnitSystems.US)
                        Temperature.SetValue(UnitConversion.CelciusToFarhrenheit(Temperature.Value));
                    else if (_unitSystem >= 2)
                        Temperature.SetValue(UnitConversion.FahrenheitToCelcius(Temperature.Value));
                }
            }
        }

        /// <summary>
        /// Records the Type of the last valid packet of any kind; it starts as NONE.
        /// </summary>
        public TelemetrySensor.SensorType LatestType { get; private set; }
        public VerifiableFieldInt CapacityLevel { get; private set; }
        public VerifiableFieldInt CapacityUsage { get; private set; }
        public VerifiableFieldInt Cycles { get; private set; }
        public VerifiableFieldDouble DischargeCurrent { get; private set; }
        public VerifiableFieldDouble Temperature { get; private set; }
        public VerifiableFieldDouble Voltage { get; private set; }
        public VerifiableFieldDouble[] CellVoltages { get; private set; }
        public int Index { get; private set; }
        public int CellCount { get; private set; }
        public int FullCapacity { get; private set; }
        public double Imbalance { get; private set; }
        public double DischargeCurrentRating { get; private set; }
        public double FullyChargedVoltage { get; private set; }
        public double MinWorkingTemp { get; private set; }
        public double MaxWorkingTemp { get; private set; }
        public double OverDischargedVoltage { get; private set; }
        public double ZeroCapacityVoltage { get; private set; }
        /// <summary>
        /// Stays at this fixed initial value until a valid packet sets it to DateTime.Now, which is
        /// local time.
        /// </summary>
        public DateTime TimeStamp { get; private set; } = new DateTime(2001, 1, 1);
        public byte[] ID { get; private set; }
        public ulong UniqueId { get; private set; }
        public BatteryChemistryTypes Chemistry { get; private set; }
        public SmartBatteryManufacturers Manufacturer { get; private set; }

        /// <summary>
        /// Counts consecutive valid ID packets whose UniqueIdNum differs from UniqueId.
        /// </summary>
        private int _newUniqueIdCount;
        const int MAX_UNIQUE_ID_DELTAS = 3;

        VoltageLevelPoint[] _voltageLevelPoints;
        
        public Battery(byte unitSystem, int index)
        {
            ID = new byte[8];
            UniqueId = 0;
            // Starting the counter at the threshold means the first valid ID packet differing from
            // 0 is adopted at once and signals a new battery.
            _newUniqueIdCount = MAX_UNIQUE_ID_DELTAS;

            Index = index;
            LatestType = TelemetrySensor.SensorType.NONE;
            _unitSystem = unitSystem;
            DischargeCurrent = new VerifiableFieldDouble();
            CapacityLevel = new VerifiableFieldInt();
            CapacityUsage = new VerifiableFieldInt();
            Cycles = new VerifiableFieldInt();
            Temperature = new VerifiableFieldDouble();
            Voltage = new VerifiableFieldDouble();
            // Eighteen slots hold three banks of six cells; a slot's IsValid stays as its last
            // cell packet left it.
            CellVoltages = new VerifiableFieldDouble[18];
            Imbalance = 0;

            for (int i = 0; i < CellVoltages.Length; i++)
                CellVoltages[i] = new VerifiableFieldDouble();

            // Each row gives the lowest cell voltage for that capacity level per chemistry, in the
            // order LiHV, LiPo, LiIon, LiFe. Rows must stay in descending order for the lookup in
            // Process(SmartBatteryCellPacket).
            _voltageLevelPoints = new VoltageLevelPoint[]
            {
                new VoltageLevelPoint(100, 4.30, 4.19, 4.09, 3.6),
                new VoltageLevelPoint( 90, 4.20, 4.10, 4.00, 3.39),
                new VoltageLevelPoint( 80, 4.12, 4.02, 3.92, 3.35),
                new VoltageLevelPoint( 70, 4.05, 3.95, 3.85, 3.34),
                new VoltageLevelPoint( 60, 3.99, 3.89, 3.79, 3.33),
                new VoltageLevelPoint( 50, 3.95, 3.85, 3.75, 3.31),
                new VoltageLevelPoint( 40, 3.92, 3.82, 3.72, 3.30),
                new VoltageLevelPoint( 30, 3.89, 3.79, 3.69, 3.29),
                new VoltageLevelPoint( 20, 3.84, 3.74, 3.64, 3.26),
                new VoltageLevelPoint( 10, 3.775, 3.675, 3.575, 3.2),
                new VoltageLevelPoint( 0, 3.3, 3.2, 3.1, 3.0),
            };
        }

        /// <summary>
        /// Chemistry, Manufacturer, CellCount and cycles are taken from every valid ID packet
        /// straight away, even when its unique ID is still pending; only UniqueId waits for
        /// confirmation. Apart from logging, the new-battery decision acts only through the
        /// ResetPowerOnCheck call, as the return value just reports validity.
        /// </summary>
        public bool Process(SmartBatteryIdPacket packet)
        {
            bool signalNewBattery = false;

            if (packet.Is_Valid)
            {
                LatestType = packet.Type;
                TimeStamp = DateTime.Now;
                Chemistry = packet.Chemistry;
                Manufacturer = packet.Manufacturer;
                CellCount = packet.CellCount;
                // Copy no more than both arrays hold, so a longer packet ID is truncated to 8
                // bytes and a shorter one leaves the trailing bytes as they were.
                int n = Math.Min(packet.UniqueId.Length, ID.Length);

                // A changed unique ID must be seen MAX_UNIQUE_ID_DELTAS times in a row before it
                // is adopted, so a single stray ID packet does not swap batteries. Any packet that
                // repeats the current ID resets the count.
                if (UniqueId != packet.UniqueIdNum)
                {
                    _newUniqueIdCount++;
                    SollazaLogger.WriteLine($"Received New Unique ID Value: count={_newUniqueIdCount}: 0x{UniqueId:X8}/0x{packet.UniqueIdNum:X8}");
                }
                else
                {
                    // At startup the count is MAX_UNIQUE_ID_DELTAS, so a first packet whose
                    // UniqueIdNum is 0 also logs this and drops the count to 0, after which a real
                    // ID needs three packets in a row.
                    if (_newUniqueIdCount > 0)
                    {
                        SollazaLogger.WriteLine($"*-* Resetting after bogus packet(s)");
                    }
                    _newUniqueIdCount = 0;
                }

                // With MAX_UNIQUE_ID_DELTAS = 3, an established battery switches on the third
                // differing packet in a row, e.g. counts 1, 2, 3. The counter goes back to 0 so
                // the next change needs three more.
                if (_newUniqueIdCount >= MAX_UNIQUE_ID_DELTAS)
                {
                    _newUniqueIdCount = 0;
                    UniqueId = packet.UniqueIdNum;
                    SollazaLogger.WriteLine($"Signalling new battery");
                    signalNewBattery = true;
                }

                // ID is overwritten from every valid packet, including ones whose ID is not
                // adopted yet, so ID and UniqueId can disagree while a change is pending.
                Array.Copy(packet.UniqueId, ID, n);

                // Order does not matter here: VerifiableFieldInt folds every value into Min/Max
                // whatever IsValid says.
                Cycles.SetValue(packet.Cycles);
                Cycles.IsValid = packet.Cycles_Is_Valid;
            }

            // The power-on check is reset only when a new battery is adopted, not on every ID
            // packet.
            if (signalNewBattery)
            {
                TelemetryWarningProcessor.ResetPowerOnCheck();
            }

            return packet.Is_Valid;
        }

        /// <summary>
        /// Limits are replaced by every valid packet with no confirmation step; the voltage limits
        /// are stored as sent, with no unit choice.
        /// </summary>
        public bool Process(SmartBatteryLimitsPacket packet)
        {
            if (packet.Is_Valid)
            {
                LatestType = packet.Type;
                TimeStamp = DateTime.Now;
                FullCapacity = packet.FullCapacity;
                DischargeCurrentRating = packet.DischargeCurrentRating;
                OverDischargedVoltage = packet.OverDischarge;
                ZeroCapacityVoltage = packet.ZeroCapacity;
                FullyChargedVoltage = packet.FullyCharged;

                // The working-temperature limits are fixed in the unit system current at receipt
                // and are not converted when UnitSystem changes later.
                MinWorkingTemp = UnitSystem == (byte)ProtocolUnitSystems.US
                    ? packet.MinWorkingTemp_US
                    : packet.MinWorkingTemp_Metric;
                
                MaxWorkingTemp = UnitSystem == (byte)ProtocolUnitSystems.US
                    ? packet.MaxWorkingTemp_US
                    : packet.MaxWorkingTemp_Metric;
            }

            return packet.Is_Valid;
        }

        public bool Process(SmartBatteryCellPacket packet)
        {
            if (packet.Is_Valid)
            {
                LatestType = packet.Type;
                TimeStamp = DateTime.Now;
                // Each bank holds 6 cells starting at index 1, so bank 1 maps to cells 0-5 and
                // bank 3 to cells 12-17. Bank 0 or bank 4 and above fail this check, given 18 cell
                // slots.
                int idx = (packet.CellBank - 1) * 6;
                int endIdx = idx + 6 - 1;

                if (idx < 0 || idx >= CellVoltages.Length || endIdx >= CellVoltages.Length)
                {
                    Console.Error.WriteLine($"TelemetryHandler.Battery - Cell bank {packet.CellBank} outside {CellVoltages.Length}");
                    return false;
                }

                // IsValid is set before SetValue because VerifiableFieldDouble only folds a value
                // into Min/Max while it is valid.
                Temperature.IsValid = packet.Temperature_Is_Valid;

                Temperature.SetValue(UnitSystem == (byte)ProtocolUnitSystems.US
                    ? packet.Temperature_US
                    : packet.Temperature_Metric);

                // Only this bank's six slots are replaced; slots from other banks keep their last
                // values and validity.
                for (int i = 0; i < 6; i++)
                {
                    CellVoltages[idx + i].IsValid = packet.CellVoltages[i].Is_Valid;
                    CellVoltages[idx + i].SetValue(packet.CellVoltages[i].Voltage);
                }

                // The pack voltage is the sum of every valid cell across all banks seen so far,
                // not just this packet's bank. It is valid if at least one cell is valid.
                Voltage.IsValid = false;
                double v = 0;

                for (int i = 0; i < CellVoltages.Length; i++)
                {
                    if (CellVoltages[i].IsValid)
                    {
                        Voltage.IsValid = true;
                        v += CellVoltages[i].Value;
                    }
                }

                // Example: three valid cells at 4.10, 4.10 and 4.00 with the rest invalid give
                // 12.20; Voltage is valid, so 12.20 also enters its extremes.
                Voltage.SetValue(v);

                // A zero sum leaves CapacityLevel untouched, so it keeps any earlier level and
                // validity.
                if (Voltage.Value == 0)
                {
                    Voltage.IsValid = false;
                    return packet.Is_Valid;
                }

                // Cleared first so a failed lookup leaves it invalid; its Value keeps the previous
                // level.
                CapacityLevel.IsValid = false;

                // CellCount is 0 until a valid ID packet arrives, so no level is computed before
                // then.
                if (CellCount > 0)
                {
                    // The average cell voltage is looked up in a table ordered from 100% down, and
                    // the first row at or above it wins. For example, a LiPo at 3.90 V per cell
                    // fails 100-40 and matches 30 (3.79). Below the 0% row, or with an unknown
                    // chemistry, no row matches and CapacityLevel stays invalid.
                    var cellVoltage = Voltage.Value / CellCount;
                    // The lookup divides by CellCount from the ID packet, not by a count of valid
                    // cells: six valid cells summing 23.4 with CellCount 6 give 3.9 per cell.
                    int i = 0;

                    // A do-while suits here because the table is never empty; the loop stops at
                    // the first matching row or after the 0% row.
                    do
                    {
                        if (_voltageLevelPoints[i].AtOrAbove(Chemistry, cellVoltage))
                        {
                            CapacityLevel.SetValue(_voltageLevelPoints[i].CapacityLevel);
                            CapacityLevel.IsValid = true;
                        }
                        else
                            ++i;

                    } while (i < _voltageLevelPoints.Length && !CapacityLevel.IsValid);
                }
            }
            return packet.Is_Valid;
        }

        /// <summary>
        /// Like the cell packet, this sets Temperature, so whichever of the two arrives last
        /// decides its value. Imbalance has no validity flag and is replaced by every valid packet.
        /// </summary>
        public bool Process(SmartBatteryRealtimePacket packet)
        {
            if (packet.Is_Valid)
            {
                LatestType = packet.Type;
                TimeStamp = DateTime.Now;

                Temperature.IsValid = packet.Temperature_Is_Valid;

                Temperature.SetValue(UnitSystem == (byte)ProtocolUnitSystems.US
                    ? packet.Temperature_US
                    : packet.Temperature_Metric);

                // For the double fields an invalid flag keeps the new value out of Min/Max while
                // still storing it; CapacityUsage is a VerifiableFieldInt and folds the value in
                // regardless.
                DischargeCurrent.IsValid = packet.DischargeCurrent_Is_Valid;
                DischargeCurrent.SetValue(packet.DischargeCurrent);
                CapacityUsage.IsValid = packet.CapacityUsage_Is_Valid;
                CapacityUsage.SetValue(packet.CapacityUsage);
                // The spread between the highest and lowest cell is rounded to millivolts, for
                // example 4.152 - 4.118 = 0.034.
                Imbalance = Math.Round(packet.HighestCellVoltage - packet.LowestCellVoltage, 3);
            }

            return packet.Is_Valid;
        }

        /// <summary>
        /// One capacity row of the lookup table: the lowest cell voltage for CapacityLevel in each
        /// of four chemistries.
        /// </summary>
        private class VoltageLevelPoint
        {
            double _liHv;
            double _liPo;
            double _liIon;
            double _liFe;

            public int CapacityLevel;

            /// <summary>
            /// Arguments come in the table's column order, LiHV, LiPo, LiIon, LiFe, whatever order
            /// the fields are assigned in.
            /// </summary>
            public VoltageLevelPoint(int capLevel, double lihv, double lipo, double liion, double life)
            {
                CapacityLevel = capLevel;
                _liFe = life;
                _liHv = lihv;
                _liIon = liion;
                _liPo = lipo;
            }

            /// <summary>
            /// The comparison is inclusive, so a LiPo cell at exactly 3.79 V matches the 30 row; a
            /// chemistry outside the four cases fails every row.
            /// </summary>
            public bool AtOrAbove(BatteryChemistryTypes chemistry, double voltage)
            {
                switch (chemistry)
                {
                    case BatteryChemistryTypes.LiFe:
                        return voltage >= _liFe;
                    case BatteryChemistryTypes.LiHV:
                        return voltage >= _liHv;
                    case BatteryChemistryTypes.LiIon:
                        return voltage >= _liIon;
                    case BatteryChemistryTypes.LiPo:
                        return voltage >= _liPo;

                    default:
                        return false;
                }
            }
        }
    }
}
