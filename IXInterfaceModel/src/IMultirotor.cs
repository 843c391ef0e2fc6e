/*
 * Exposes the multirotor settings as Get/Set pairs with the same signatures IAcro uses: flap
 * system, RaeMix, rudder differential, the AilRud and EleFlp mixes, differential, indexed gyros
 * and pitch curve. IAcro's multi-engine pair is replaced here by indexed channel sets. Each setter
 * takes the record its getter returns and returns an int.
 */
using System;

namespace IXInterface.Model
{
    /// <summary>
    /// The Multi-copter specific functionality.
    /// </summary>
    public interface IMultirotor
    {
        #region Public Interface

        bool EnableWriteThrough { get; set; }

        IXInterface.Model.IFlapSystem GetFlapSys();
        int SetFlapSys(IXInterface.Model.IFlapSystem value);

        IXInterface.Model.IRaeMix GetRaeMix();
        int SetRaeMix(IXInterface.Model.IRaeMix value);

        IXInterface.Model.IDifferential GetRudderDiff();
        int SetRudderDiff(IXInterface.Model.IDifferential value);

        IXInterface.Model.IPMix GetAilRudMix();
        int SetAilRudMix(IXInterface.Model.IPMix value);

        IXInterface.Model.IPMix GetEleFlpMix();
        int SetEleFlpMix(IXInterface.Model.IPMix value);

        IXInterface.Model.IDifferential GetDifferential();
        int SetDifferential(IXInterface.Model.IDifferential value);

        /// <summary>
        /// NumGyros is an int count, while GetGyro and SetGyro take a UInt32 index.
        /// </summary>
        int NumGyros { get; }

        IXInterface.Model.IGyroAcro GetGyro(UInt32 index);
        int SetGyro(IXInterface.Model.IGyroAcro value, UInt32 index);

        IXInterface.Model.IThrottlePitchCurve GetPitCurve();
        int SetPitCurve(IXInterface.Model.IThrottlePitchCurve value);

        /// <summary>
        /// Channel sets have no count property in this interface, so callers cannot learn the index
        /// range from it.
        /// </summary>
        IXInterface.Model.IMultiChan GetChannelSet(UInt32 index);
        int SetChannelSet(IXInterface.Model.IMultiChan value, UInt32 index);
        #endregion
    }
}
