using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Dual rate and expo settings interface.
    /// </summary>
    public interface IDualRateExpo
    {
        #region Public Interface

        IDualRateExpo Clone();

        DEVID AnalogId { get; set; }

        DEVID ConditionId { get; set; }

        DEVID ConditionId1 { get; set; }

        DEVID ConditionId2 { get; set; }

        UInt32 ActivePositions { get; set; }

        Int32[] DualRateHigh { get; }

        Int32[] DualRateLow { get; }

        /// <summary>
        /// The 1 and 2 sets are chosen per point through AssignedCurve, as the AssignedCurve
        /// comment shows.
        /// </summary>
        Int32[] DualRateHigh1 { get; }

        Int32[] DualRateLow1 { get; }

        Int32[] DualRateHigh2 { get; }

        Int32[] DualRateLow2 { get; }

        Int32[] ExpoHigh { get; }

        Int32[] ExpoLow { get; }

        /// <summary>
        /// This is only relevant for interfaces with the smooth rates
        /// feature enabled (MAXUI). Each dual rate switch has two positions
        /// in the UI. The assigned curve controls which curve points are
        /// visible in the UI representing the dual rate settings.
        /// 
        /// To determine whether a curve point is visible in the UI:
        /// 
        /// uint[] assignedCurveValues = {0,1,1,1};
        ///
        /// Where ever array index 0 == 0, use points from DualRatesHigh and
        /// DualRatesLow.  Where ever array index 1 == 1 use DualRateHigh1
        /// and DualRateLow1.  Where ever array index 2 == 1, use DualRateHigh2
        /// and DualRateLow2.
        ///
        /// You must also consider whether curve points are ever linear
        /// or which are curved.  Base the value of ShouldCenter() on
        /// which switch is controlling the dual rate.
        ///
        /// for (index = 0; index < 5; index++)
        /// {
        ///     if (assignedCurveValue[index] == 0)
        ///     {
        ///         high[index] = DualRateHigh[index];
        ///         low[index] = DualRateLow[index];
        ///         shouldCenter = true;
        ///     }
        ///     else if (assignedCurveValue[index] == 1)
        ///     {
        ///         high[index] = DualRateHigh1[index];
        ///         low[index] = DualRateLow1[index];
        ///         shouldCenter = false;
        ///     }
        ///     else if (assignedCurveValue[index] == 2)
        ///     {
        ///         high[index] = DualRateHigh2[index];
        ///         low[index] = DualRateLow2[index];
        ///         shouldCenter = false;
        ///     }                
        /// }
        /// </summary>
        UInt32[] AssignedCurve { get; }

        IOtf OtfRatesHigh { get; set; }

        IOtf OtfRatesLow { get; set; }

        IOtf OtfExpoHigh { get; set; }

        IOtf OtfExpoLow { get; set; }

        IAugment[] Augment { get; }

        #endregion
    }
}
