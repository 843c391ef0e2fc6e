/*
 * Declares one gyro/mixer record, indexed by GetGyro on IAcro and IMultirotor. It holds DEVIDs, a
 * GyroType code, names, and an AssignedCurve array beside an array of Authority curves.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface IGyroAcro
    {

        IGyroAcro Clone();

        DEVID AnalogId { get; set; }

        DEVID ConditionId { get; set; }

        DEVID TrimId { get; set; }

        UInt32 GyroType { get; set; }

        DEVID GainId { get; set; }

        String ChanName { get; set; }
        String MixName { get; set; }

        UInt32[] AssignedCurve { get; }
        ICurve[] Authority { get; }

        IOtf Otf { get; set; }

        UInt32 ActivePositions { get; set; }
    }
}
