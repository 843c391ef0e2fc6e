/*
 * Serves as both the gyro record and the governor record of IHelicopter: source, condition, trim
 * and output DEVIDs, an Fpct array and an IOtf.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface IGovGyro
    {
        IGovGyro Clone();

        DEVID SourceId { get; set; }

        DEVID ConditionId { get; set; }

        DEVID TrimId { get; set; }

        Int32[] Fpct { get; }

        UInt32 NormalTailhold { get; set; }

        DEVID OutChan { get; set; }

        IOtf Otf { get; set; }
    }
}
