/*
 * Declares trim settings that can be cloned, layered on a get-only IInputData. They hold a signed
 * click limit, unsigned step, delta and repeat values, a trim mode and a condition DEVID.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Input data with trim settings interface.
    /// </summary>
    public interface IInputTrim
    {
        #region Public Interface

        IInputTrim Clone();

        IInputData InputData { get; }

        Int32 TrimMaxClicks { get; set; }

        UInt32 TrimStepSize { get; set; }

        UInt32 TrimNextDelta { get; set; }

        UInt32 TrimMinRepeat { get; set; }
        
        UInt32 TrimMode { get; set; }

        DEVID ConditionId { get; set; }

        #endregion
    }
}
