/*
 * Declares a channel set that can be cloned: a get-only DEVID source array and a TrimActive value.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{

    public interface IMultiChan
    {
        IMultiChan Clone();

        DEVID[] SourceId { get; }

        UInt32 TrimActive { get; set; }
    }
}
