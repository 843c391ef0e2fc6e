/*
 * Declares the whole channel processor model: its settings as typed records, read and written
 * through Get/Set pairs keyed by DEVID or by UInt32 index, with a count for each list, plus
 * aircraft-type views through Acro, Helicopter, Sailplane and Multirotor. The model moves as a
 * String through Serialize and Deserialize, as a Byte[] through ToBytes and FromBytes, or to and
 * from the CP through PushToCP, PullFromCP and PullDefaultFromCP, which report progress through an
 * EventHandler<int>. Every Set method takes the new value first and the key second, and returns an
 * int.
 */
using System;
using IXInterface.CPComms;

namespace IXInterface.Model
{
    /// <summary>
    /// Channel Processor interface.
    /// </summary>
    public interface IChanProc
    {
        #region Public Interface

        /// <summary>
        /// Unlike the parameterless Clone methods of the settings records, this one takes an
        /// ICPComms, the same type that IChanProcBuilder.NewInstance receives.
        /// </summary>
        IChanProc Clone(ICPComms cp);

        bool EnableWriteThrough { get; set; }

        String Serialize();
        /// <summary>
        /// Deserialize takes a convert4096 flag that Serialize has no counterpart for, so every
        /// round trip through a String has to choose a value for it.
        /// </summary>
        void Deserialize(String value, bool convert4096);
        Byte[] ToBytes();
        void FromBytes(Byte[] bytes);
        int PushToCP(EventHandler<int> progressHandler, int extraSteps);
        int PullFromCP(EventHandler<int> progressHandler, int extraSteps);
        /// <summary>
        /// PullDefaultFromCP takes a ModelType where PushToCP and PullFromCP take extraSteps.
        /// </summary>
        int PullDefaultFromCP(EventHandler<int> progressHandler, Constants.ModelType aircraftType);

        UInt32 StructureSize { get; }

        UInt32 MaximumCurvePointsSupported { get; }

        UInt32 AcroFlightModes { get; }

        UInt32 SailFlightModes { get; }

        Constants.ModelType AircraftType { get; set; }

        UInt32 SubTypeA { get; set; }

        UInt32 SubTypeB { get; set; }

        UInt32 SubTypeC { get; set; }

        UInt32 SubTypeD { get; set; }

        UInt32 TrimMode { get; set; }

        UInt32 ThrTrimRev { get; set; }

        UInt32 TrimTypeMask { get; set; }

        /// <summary>
        /// Counts such as NumAnalogs are int, but GetAnalog and SetAnalog are keyed by DEVID, so a
        /// count does not by itself give the valid DEVID keys.
        /// </summary>
        int NumAnalogs { get; }

        IInputData GetAnalog(Constants.DEVID devId);

        int SetAnalog(IInputData value, Constants.DEVID devId);

        int NumSpecials { get; }

        ISpecialData GetSpecial(Constants.DEVID devId);

        int SetSpecial(ISpecialData value, Constants.DEVID devId);

        int NumTouchInputs { get; }

        ITouchInput GetTouchInput(Constants.DEVID devId);

        int SetTouchInput(ITouchInput value, Constants.DEVID devId);

        int NumSoftSwitches { get; }

        /// <summary>
        /// Soft switches map a DEVID to a DEVID: the getter returns the DEVID held under the key,
        /// and the setter stores its first argument under the second.
        /// </summary>
        Constants.DEVID GetSoftSwitch(Constants.DEVID devId);

        int SetSoftSwitch(Constants.DEVID value, Constants.DEVID devId);

        int NumDigitals { get; }

        IInputData GetDigital(Constants.DEVID devId);

        int SetDigital(IInputData value, Constants.DEVID devId);

        int NumTrims { get; }

        /// <summary>
        /// IInputTrim wraps an IInputData, the same record type that GetAnalog and GetDigital
        /// return.
        /// </summary>
        IInputTrim GetTrim(Constants.DEVID devId);

        int SetTrim(IInputTrim value, Constants.DEVID devId);

        IFlightMode GetFlightMode();

        int SetFlightMode(IFlightMode value);

        /// <summary>
        /// Trim IDs are a list separate from trims: they are indexed by UInt32, hold DEVIDs, and
        /// have NumTrimIds as their own count.
        /// </summary>
        int NumTrimIds { get; }

        Constants.DEVID GetTrimId(UInt32 index);

        int SetTrimId(Constants.DEVID value, UInt32 index);

        int NumDrExpos { get; }

        IDualRateExpo GetDrExpo(Constants.DEVID devId);

        int SetDrExpo(IDualRateExpo value, Constants.DEVID devId);

        int NumPMixes { get; }

        IPMix GetPMix(Constants.DEVID devId);

        int SetPMix(IPMix value, Constants.DEVID devId);

        /// <summary>
        /// The throttle cut and the throttle limiter below share the IThrottleCut record type.
        /// </summary>
        IThrottleCut GetThrCut();

        int SetThrCut(IThrottleCut value);

        IThrottlePitchCurve GetThrCurve();

        int SetThrCurve(IThrottlePitchCurve value);

        ICrackroll GetCrackroll();

        int SetCrackroll(ICrackroll value);

        int NumTweaks { get; }

        ITweaker GetTweak(UInt32 index);

        int SetTweak(ITweaker value, UInt32 index);

        int NumSequencers { get; }

        int SequencerNameLength { get; }

        ISequencer GetSequencer(UInt32 index);

        int SetSequencer(ISequencer value, UInt32 index);

        ITrimMap GetTrimMap();

        int SetTrimMap(ITrimMap value);

        ITrainer GetTrainer();

        int SetTrainer(ITrainer value);

        int NumServos { get; }

        /// <summary>
        /// Servos are indexed by UInt32 here, while FindServo reports the index it found through an
        /// out int.
        /// </summary>
        IServo GetServo(UInt32 index);

        int SetServo(IServo value, UInt32 index);

        UInt32 FrameRate { get; set; }

        UInt32 SerialProtocol { get; set; }

        UInt32 RfAllowMask { get; set; }

        UInt32 OutputChannelCount { get; set; }

        int NumCenterReports { get; }

        ICenterReport GetCenterReport(Constants.DEVID devId);

        int SetCenterReport(ICenterReport value, Constants.DEVID devId);

        UInt32 StickMode { get; set; }

        int NumLogicalSwitches { get; }

        ILogicalSwitch GetLogicalSwitch(Constants.DEVID devId);

        int SetLogicalSwitch(ILogicalSwitch value, Constants.DEVID devId);

        int NumComboSwitches { get; }

        IComboSwitch GetComboSwitch(Constants.DEVID devId);

        int SetComboSwitch(IComboSwitch value, Constants.DEVID devId);

        int NumVirtualSwitches { get; }

        IVirtualInput GetVirtualSwitch(UInt32 index);

        int SetVirtualSwitch(IVirtualInput value, UInt32 index);

        int NumAnalogTrims { get; }

        IAnalogTrim GetAnalogTrim(UInt32 index);

        int SetAnalogTrim(IAnalogTrim value, UInt32 index);

        IThrottleCut GetThrottleLimiter();

        int SetThrottleLimiter(IThrottleCut value);

        IThrottleKill GetThrottleKill();

        int SetThrottleKill(IThrottleKill value);

        int NumGenCurves { get; }

        IGenCurve GetGenCurve(UInt32 index);

        int SetGenCurve(IGenCurve value, UInt32 index);

        /// <summary>
        /// The four aircraft-type views are get-only, while AircraftType above can be set.
        /// </summary>
        IAcro Acro {
            get;
        }

        IHelicopter Helicopter {
            get;
        }

        ISailplane Sailplane { 
            get; 
        }

        IMultirotor Multirotor { 
            get; 
        }

        /// <summary>
        /// Finds a servo with the specified channel name.
        /// </summary>
        /// <param name="channelName">The channel name</param>
        /// <param name="servoIdx">The servo index found</param>
        /// <returns>The servo found</returns>
        IServo FindServo(Constants.ChName channelName, out int servoIdx);

        /// <summary>
        /// Indicates if the specified servo channel is configured.
        /// </summary>
        /// <param name="channelName">The channel name</param>
        /// <returns>True if the servo has been configured, or false
        /// otherwise</returns>
        bool ServoExists(Constants.ChName channelName);

        /// <summary>
        /// ComboSwitchConfigured and LogicalSwitchConfigured are keyed by DEVID, the same key that
        /// GetComboSwitch and GetLogicalSwitch use.
        /// </summary>
        bool ComboSwitchConfigured(Constants.DEVID comboId);

        bool LogicalSwitchConfigured(Constants.DEVID devId);

        #endregion
    }
}
