/*
 * Has the same members as ISailCamberMix but holds ISubSailEfm entries. ISailplane exposes it
 * through GetEleFlpMix and SetEleFlpMix, where IAcro uses IPMix instead.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface ISailEfMix
    {
        ISailEfMix Clone();

        ISubSailEfm[] Efmsub { get; }

        DEVID ConditionId { get; set; }

        UInt32 ActivePositions { get; set; }

        String MixName { get; set; }

        IAugment Augment { get; }

        IOtf OtfFlap { get; set; }

        IOtf OtfFlaperon { get; set; }

        IOtf OtfTiperon { get; set; }

        IOtf OtfElevator { get; set; }
    }
}
