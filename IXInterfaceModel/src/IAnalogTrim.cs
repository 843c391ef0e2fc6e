/*
 * Declares an analog trim record that can be cloned and that pairs an ADC port number with a DEVID
 * output device.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Analog Trim interface.
    /// </summary>
    public interface IAnalogTrim
    {
        #region Public Interface

        IAnalogTrim Clone();

        UInt32 AdcPort { get; set; }

        DEVID OutputDevice { get; set; }

        #endregion
    }
}
