using System;
using IXInterface.Constants;

namespace IXInterface.Model
{
    /// <summary>
    /// Sequencer settings interface.
    /// </summary>
    public interface ISequencer
    {
        #region Public Interface

        ISequencer Clone();

        DEVID ConditionId { get; set; }

        DEVID ConditionId1 { get; set; }

        UInt32 ActivePositions1 { get; set; }

        UInt32 ActivePositions { get; set; }

        /// <summary>
        /// The reverse fields mirror the forward ones: ActivePositionsReverse, SpeedReverse,
        /// TripPositionRev, TargetRevA and TargetRevB, and OutPosRev.
        /// </summary>
        UInt32 ActivePositionsReverse { get; set; }

        UInt32 Speed { get; set; }

        UInt32 SpeedReverse { get; set; }

        Int32[] TripPosition { get; }

        Int32[] TripPositionRev { get; }

        Int32[] TargetA { get; }

        Int32[] TargetB { get; }

        Int32[] TargetRevA { get; }

        Int32[] TargetRevB { get; }

        UInt32[] OutPos { get; }

        UInt32[] OutPosRev { get; }

        /// <summary>
        /// StepsActive gives how many steps are in use.
        /// </summary>
        UInt32 StepsActive { get; set; }

        String TextA { get; set; }

        String TextB { get; set; }

        UInt32 OutModeA { get; set; }

        UInt32 OutModeB { get; set; }

        /// <summary>
        /// TripLow and TripHigh are signed bounds.
        /// </summary>
        Int32 TripLow { get; set; }

        Int32 TripHigh { get; set; }

        /// <summary>
        /// The text displayed on the modeling cockpit when the A-pos
        /// command is triggered.
        /// </summary>
        String ShortNameA { get; set; }

        /// <summary>
        /// The text displayed on the modeling cockpit when the B-pos
        /// command is triggered.
        /// </summary>
        String ShortNameB { get; set; }

        #endregion
    }
}
