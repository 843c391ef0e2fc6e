/*
 * Exposes the sailplane settings as Get/Set pairs, each setter taking the type its getter returns
 * and returning an int. The flap system, RaeMix and rudder differential match IAcro, but EleFlpMix
 * here uses ISailEfMix, and FlpEleMix uses IThrottlePitchCurve.
 */
namespace IXInterface.Model
{
    /// <summary>
    /// The Sailplane specific functionality interface.
    /// </summary>
    public interface ISailplane
    {
        #region Public Interface
        bool EnableWriteThrough { get; set; }

        IXInterface.Model.IFlapSystem GetFlapSys();
        int SetFlapSys(IXInterface.Model.IFlapSystem value);

        IXInterface.Model.IRaeMix GetRaeMix();
        int SetRaeMix(IXInterface.Model.IRaeMix value);

        IXInterface.Model.IDifferential GetRudderDiff();
        int SetRudderDiff(IXInterface.Model.IDifferential value);

        /// <summary>
        /// The crow mix reuses IPMix, the record type that IChanProc.GetPMix returns.
        /// </summary>
        IXInterface.Model.IPMix GetCrowMix();
        int SetCrowMix(IXInterface.Model.IPMix value);

        IXInterface.Model.IThrottlePitchCurve GetFlpEleMix();
        int SetFlpEleMix(IXInterface.Model.IThrottlePitchCurve value);

        IXInterface.Model.ISailEfMix GetEleFlpMix();
        int SetEleFlpMix(IXInterface.Model.ISailEfMix value);

        /// <summary>
        /// The Ar and Af mixes share ISailArAf, so a record from either getter fits either setter.
        /// </summary>
        IXInterface.Model.ISailArAf GetArMix();
        int SetArMix(IXInterface.Model.ISailArAf value);

        IXInterface.Model.ISailArAf GetAfMix();
        int SetAfMix(IXInterface.Model.ISailArAf value);

        /// <summary>
        /// The Ail, Flap and Tip differentials, like the rudder differential above, all use
        /// IDifferential.
        /// </summary>
        IXInterface.Model.IDifferential GetAilDiff();

        int SetAilDiff(IXInterface.Model.IDifferential value);

        IXInterface.Model.IDifferential GetFlapDiff();

        int SetFlapDiff(IXInterface.Model.IDifferential value);

        IXInterface.Model.IDifferential GetTipDiff();

        int SetTipDiff(IXInterface.Model.IDifferential value);

        /// <summary>
        /// The camber mix and the camber preset share ISailCamberMix.
        /// </summary>
        IXInterface.Model.ISailCamberMix GetCamberMix();

        int SetCamberMix(IXInterface.Model.ISailCamberMix value);

        IXInterface.Model.ISailCamberMix GetCamberPreset();

        int SetCamberPreset(IXInterface.Model.ISailCamberMix value);
        #endregion
    }
}
