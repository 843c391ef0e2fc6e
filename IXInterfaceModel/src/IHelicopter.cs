/*
 * Groups the helicopter-only settings as Get/Set pairs. Each setter takes the record type its
 * getter returns and returns an int. The pitch and tail curves share IThrottlePitchCurve, and the
 * gyro and governor share IGovGyro, so each of those record types fills two slots.
 */
namespace IXInterface.Model
{
    /// <summary>
    /// The heli specific functionality.
    /// </summary>
    public interface IHelicopter
    {
        #region Public Interface

        bool EnableWriteThrough { get; set; }

        /// <summary>
        /// GetPitCurve and SetPitCurve have the same signatures here as on IAcro and IMultirotor.
        /// </summary>
        IXInterface.Model.IThrottlePitchCurve GetPitCurve();
        int SetPitCurve(IXInterface.Model.IThrottlePitchCurve value);

        IXInterface.Model.IThrottlePitchCurve GetTailCurve();
        int SetTailCurve(IXInterface.Model.IThrottlePitchCurve value);

        IXInterface.Model.IGovGyro GetGyro();
        int SetGyro(IXInterface.Model.IGovGyro value);

        IXInterface.Model.IGovGyro GetGovernor();
        int SetGovernor(IXInterface.Model.IGovGyro value);

        IXInterface.Model.IMixCyclic GetCyclic();
        int SetCyclic(IXInterface.Model.IMixCyclic value);

        IXInterface.Model.IMixSwashPlate GetSwashmix();
        int SetSwashmix(IXInterface.Model.IMixSwashPlate value);

        IXInterface.Model.ISwashPlate GetSwashplate();
        int SetSwashplate(IXInterface.Model.ISwashPlate value);

        IXInterface.Model.IFlightModeDelays GetFmDelays();
        int SetFmDelays(IXInterface.Model.IFlightModeDelays value);
        #endregion
    }
}
