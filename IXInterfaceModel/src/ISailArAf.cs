/*
 * ISailplane uses this record, which can be cloned, for both its Ar and Af mixes: a sub-mix array,
 * a condition DEVID, a name, augments and three IOtf limits.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface ISailArAf
    {
        ISailArAf Clone();

        ISubSailArAf[] Mix { get; }

        DEVID ConditionId { get; set; }

        String MixName { get; set; }

        IAugment[] Augment { get; }

        IOtf OtfLR { get; set; }

        IOtf OtfLR1 { get; set; }

        IOtf OtfLR2 { get; set; }
    }
}
