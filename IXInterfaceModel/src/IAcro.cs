using System;

namespace IXInterface.Model
{
    /// <summary>
    /// The interface for Acro aircraft models.
    /// </summary>
    public interface IAcro
    {
        #region Public Interface

        #region Settings

        /// <summary>
        /// Shared with IChanProc, IHelicopter, ISailplane and IMultirotor, which each declare the
        /// same flag.
        /// </summary>
        bool EnableWriteThrough { get; set; }

        /// <summary>
        /// Returns the flap system (flaps with elevator and aileron
        /// compensation).
        /// </summary>
        /// <returns>The flap system</returns>
        IXInterface.Model.IFlapSystem GetFlapSys();

        /// <summary>
        /// Sets the flap system (flaps with elevator and aileron
        /// compensation).
        /// </summary>
        /// <param name="value">The new flap system</param>
        int SetFlapSys(IXInterface.Model.IFlapSystem value);

        /// <summary>
        /// Returns the aileron to rudder mix (RAE).
        /// </summary>
        /// <returns>The aileron to rudder mix</returns>
        IXInterface.Model.IRaeMix GetRaeMix();

        /// <summary>
        /// Sets the aileron to rudder mix (RAE).
        /// </summary>
        /// <param name="value">The new aileron to rudder mix</param>
        int SetRaeMix(IXInterface.Model.IRaeMix value);

        /// <summary>
        /// Returns the rudder differential settings.
        /// </summary>
        /// <returns>The rudder differential settings</returns>
        IXInterface.Model.IDifferential GetRudderDiff();

        /// <summary>
        /// Sets the rudder differential settings.
        /// </summary>
        /// <param name="value">The new rudder differential settings</param>
        int SetRudderDiff(IXInterface.Model.IDifferential value);

        /// <summary>
        /// Returns the aileron to rudder percent mix settings.
        /// </summary>
        /// <returns>The aileron rudder mix settings</returns>
        IXInterface.Model.IPMix GetAilRudMix();

        /// <summary>
        /// Sets the aileron to rudder percent mix settings.
        /// </summary>
        /// <param name="value">The new aileron rudder mix settings</param>
        int SetAilRudMix(IXInterface.Model.IPMix value);

        /// <summary>
        /// Returns the elevator to flaps percent mix settings.
        /// </summary>
        /// <returns>The elevator to flap mix settings</returns>
        IXInterface.Model.IPMix GetEleFlpMix();

        /// <summary>
        /// Sets the elevator to flaps percent mix settings.
        /// </summary>
        /// <param name="value">The new elevator to flap mix settings</param>
        int SetEleFlpMix(IXInterface.Model.IPMix value);

        /// <summary>
        /// Returns the differential settings.
        /// </summary>
        /// <returns>The differential settings</returns>
        IXInterface.Model.IDifferential GetDifferential();

        /// <summary>
        /// Sets the differential settings.
        /// </summary>
        /// <param name="value">The new differential settings</param>
        int SetDifferential(IXInterface.Model.IDifferential value);

        /// <summary>
        /// Returns the number of gyro/mixers supported by this model.
        /// </summary>
        /// <returns>The number of gyro/mixers supported</returns>
        int NumGyros { get; }

        /// <summary>
        /// Returns the specified gyro/mixer settings. The number of
        /// mixers can be determined by the NumGyros property.
        /// </summary>
        /// <param name="index">The mixer index</param>
        /// <returns>The gyro/mixer settings</returns>
        IXInterface.Model.IGyroAcro GetGyro(UInt32 index);

        /// <summary>
        /// Sets the specified gyro/mixer settings. The number of
        /// mixers can be determined by the NumGyros property.
        /// </summary>
        /// <param name="value">The new gyro/mixer settings</param>
        /// <param name="index">The mixer index</param>
        int SetGyro(IXInterface.Model.IGyroAcro value, UInt32 index);

        /// <summary>
        /// Returns the throttle to pitch curve settings.
        /// </summary>
        /// <returns>The ThrottlePitch curve settings</returns>
        IXInterface.Model.IThrottlePitchCurve GetPitCurve();

        /// <summary>
        /// Sets the throttle to pitch curve settings.
        /// </summary>
        /// <param name="value">The new ThrottlePitch curve settings</param>
        int SetPitCurve(IXInterface.Model.IThrottlePitchCurve value);

        /// <summary>
        /// Returns the multiple engine settings.
        /// </summary>
        /// <returns>The multiple engine settings</returns>
        IXInterface.Model.IMultiEngine GetMultiEngine();

        /// <summary>
        /// Sets the multiple engine settings.
        /// </summary>
        /// <param name="value">The new multiple engine settings</param>
        int SetMultiEngine(IXInterface.Model.IMultiEngine value);
        #endregion
        #endregion
    }
}
