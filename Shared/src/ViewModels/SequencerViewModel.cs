/*
 * Plain field container for a sequencer. It holds a condition switch, names and per-step arrays
 * for the forward direction, a matching Reverse set, output modes and trip limits. Arrays stay
 * null until assigned, and StepsActive starts at 5.
 */
using IXInterface.Constants;

namespace Shared.ViewModels
{
    public class SequencerViewModel
    {
        public DEVID ConditionId;

        public string TextA, TextB;

        public string ShortNameA, ShortNameB;

        public int[] ActivePositions;
        public int[] TripPosition;
        public int[] TargetA;
        public int[] TargetB;
        public byte[] OutPosition;
        public int Speed;

        public int[] ActivePositionsReverse;
        public int[] TripPositionReverse;
        public int[] TargetReverseA;
        public int[] TargetReverseB;
        public byte[] OutPositionReverse;
        public int SpeedReverse;

        public bool OutModeA, OutModeB;
        public short TripLow, TripHigh;
        public byte StepsActive = 5;
    }
}
