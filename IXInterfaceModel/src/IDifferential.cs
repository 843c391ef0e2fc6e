/*
 * Declares a differential record that can be cloned: a condition DEVID, an IOtf limit, and
 * get-only Rate and Augment arrays whose elements are changed in place.
 */
using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Differential settings interface.
    /// </summary>
    public interface IDifferential
    {
        #region Public Interface

        IDifferential Clone();

        DEVID ConditionId { get; set; }

        Int32[] Rate { get; }

        IOtf Otf { get; set; }

        IAugment[] Augment { get; }

        #endregion
    }
}
