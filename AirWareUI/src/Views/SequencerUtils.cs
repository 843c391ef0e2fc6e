/*
 * Converts a sequencer record to a SequencerViewModel and back. ToViewModel builds a new view
 * model, cuts the trip and target arrays to five points and scales them to percentages. ToRecord
 * copies a view model into the arrays the record already owns and scales the values the other way.
 * Trip positions use 0..32752 in the record and 0..100 in the view model, and analog targets use
 * -2047..2047 and -100..100. Both directions use MathUtils.Interpolate for scaling and
 * ActivePositionConverter for the active-position bit flags.
 */
using System;
using System.Linq;
using Shared.DataStructures;
using Shared.ViewModelConversionHelpers;
using IXInterface.Model;
using Shared;
using Shared.ViewModels;


namespace AirWare.UI.Views
{
    internal class SequencerUtils
    {
        /// <summary>
        /// Fixed limits for the conversion; OFF_POSITION_VALUE equals MAX_POSITION_VALUE, so the
        /// top of the position range also serves as the off marker.
        /// </summary>
        private static class SupplementalData
        {
            public static readonly int POINTS_USED = 5;
            public static readonly int MIN_POSITION_VALUE = 0;
            public static readonly int MAX_POSITION_VALUE = 32752;
            public static readonly int OFF_POSITION_VALUE = 32752;
        }

        public static SequencerViewModel ToViewModel(ISequencer seq)
        {
            bool speedInList = TimeIds.TimesDictionary.Values.Contains((int)seq.Speed);
            var speedItem = TimeIds.TimesDictionary.FirstOrDefault(p => p.Value == seq.Speed);

            bool speedReverseInList = TimeIds.TimesDictionary.Values.Contains((int)seq.SpeedReverse);
            var speedReverseItem = TimeIds.TimesDictionary.FirstOrDefault(p => p.Value == seq.SpeedReverse);

            SequencerViewModel vm = new SequencerViewModel();
            {
                vm.ConditionId = seq.ConditionId;
                vm.TextA = seq.TextA;
                vm.TextB = seq.TextB;
                vm.ShortNameA = seq.ShortNameA;
                vm.ShortNameB = seq.ShortNameB;
                // Active positions are stored as bit flags; the UInt16 cast keeps only the low 16
                // flags.
                vm.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((UInt16)seq.ActivePositions);
                // Take caps each array at five points, so the view model leaves out any later
                // entries in the record array.
                vm.TripPosition = seq.TripPosition.Take(SupplementalData.POINTS_USED).Select(ConvertToViewModelPositions).ToArray();            
                vm.TargetA = seq.TargetA.Take(SupplementalData.POINTS_USED).Select(ConvertAnalogToPercentWith100Max).ToArray();
                vm.TargetB = seq.TargetB.Take(SupplementalData.POINTS_USED).Select(ConvertAnalogToPercentWith100Max).ToArray();
                // Output positions are copied without scaling, but the byte cast keeps only the
                // low 8 bits.
                vm.OutPosition = seq.OutPos.Select(p => (byte)p).ToArray();
                vm.Speed = (int)seq.Speed;
                vm.ActivePositionsReverse = ActivePositionConverter.ConvertBitFlagsToIntArray((UInt16)seq.ActivePositionsReverse);
                vm.TripPositionReverse = seq.TripPositionRev.Take(SupplementalData.POINTS_USED).Select(ConvertToViewModelPositions).ToArray();
                vm.TargetReverseA = seq.TargetRevA.Take(SupplementalData.POINTS_USED).Select(ConvertAnalogToPercentWith100Max).ToArray();
                vm.TargetReverseB = seq.TargetRevB.Take(SupplementalData.POINTS_USED).Select(ConvertAnalogToPercentWith100Max).ToArray();
                vm.OutPositionReverse = seq.OutPosRev.Select(p => (byte)p).ToArray();
                vm.SpeedReverse = (int)seq.SpeedReverse;
                vm.StepsActive = (byte)seq.StepsActive;
                // Any nonzero stored mode reads as true.
                vm.OutModeA = seq.OutModeA != 0;
                vm.OutModeB = seq.OutModeB != 0;
                vm.TripLow = (short)seq.TripLow;
                vm.TripHigh = (short)seq.TripHigh;
            }
            return vm;
        }

        private static int ConvertToViewModelPositions(int arg)
        {
            // Stored positions up to MAX_POSITION_VALUE, the off value included, are scaled from
            // the 0..32752 range into 0..100; any larger stored value becomes 0.
            return arg <= SupplementalData.MAX_POSITION_VALUE
                ? MathUtils.Interpolate(0, 100, SupplementalData.MIN_POSITION_VALUE, SupplementalData.MAX_POSITION_VALUE, arg)
                : 0;
        }

        private static int ConvertAnalogToPercentWith100Max(int arg)
        {
            // Maps analog targets from the -2047..2047 range onto -100..100 percent.
            return MathUtils.Interpolate(-100, 100, -2047, 2047, arg);
        }

        /// <summary>
        /// The record's arrays must be at least as long as the matching view-model arrays, or the
        /// copy loops throw IndexOutOfRangeException; entries past the view-model length keep their
        /// old values.
        /// </summary>
        public static void ToRecord(ISequencer seq, SequencerViewModel vm)
        {
            seq.ConditionId = vm.ConditionId;
            seq.TextA = vm.TextA;
            seq.TextB = vm.TextB;
            seq.ShortNameA = vm.ShortNameA;
            seq.ShortNameB = vm.ShortNameB;
            seq.ActivePositions = (UInt32)ActivePositionConverter.ConvertStringArrayToBitFlags(vm.ActivePositions);
            // Each array is converted first and then copied element by element into the existing
            // record array, so the record keeps its own array instances.
            var tmp1 = vm.TripPosition.Select(ConvertFromModelPositions).ToArray();
            for (int i = 0; i < tmp1.Length; i++)
            {
                seq.TripPosition[i] = tmp1[i];
            }
            var tmp2= vm.TargetA.Select(ConvertPercentToAnalogWith100Max).ToArray();
            for (int i = 0; i < tmp2.Length; i++)
            {
                seq.TargetA[i] = tmp2[i];
            }
            var tmp3 = vm.TargetB.Select(ConvertPercentToAnalogWith100Max).ToArray();
            for (int i = 0; i < tmp3.Length; i++)
            {
                seq.TargetB[i] = tmp3[i];
            }
            var tmp4 = vm.OutPosition;
            for (int i = 0; i < tmp4.Length; i++)
            {
                seq.OutPos[i] = tmp4[i];
            }
            // The double cast keeps the low 16 bits of the speed, so a view-model speed of -1 is
            // stored as 65535.
            seq.Speed = (UInt32)(UInt16)vm.Speed;
            seq.ActivePositionsReverse = (UInt32)ActivePositionConverter.ConvertStringArrayToBitFlags(vm.ActivePositionsReverse);
            var tmp5 = vm.TripPositionReverse.Select(ConvertFromModelPositions).ToArray();
            for (int i = 0; i < tmp5.Length; i++)
            {
                seq.TripPositionRev[i] = tmp5[i];
            }
            var tmp6 = vm.TargetReverseA.Select(ConvertPercentToAnalogWith100Max).ToArray();
            for (int i = 0; i < tmp6.Length; i++)
            {
                seq.TargetRevA[i] = tmp6[i];
            }
            var tmp7 = vm.TargetReverseB.Select(ConvertPercentToAnalogWith100Max).ToArray();
            for (int i = 0; i < tmp7.Length; i++)
            {
                seq.TargetRevB[i] = tmp7[i];
            }
            var tmp8 = vm.OutPositionReverse;
            for (int i = 0; i < tmp8.Length; i++)
            {
                seq.OutPosRev[i] = tmp8[i];
            }
            seq.SpeedReverse = (UInt32)(UInt16)vm.SpeedReverse;
            seq.StepsActive = (UInt32)vm.StepsActive;
            // Booleans are stored as 1 or 0, matching the nonzero test in ToViewModel.
            seq.OutModeA = (UInt32)(vm.OutModeA ? 1 : 0);
            seq.OutModeB = (UInt32)(vm.OutModeB ? 1 : 0);
            seq.TripLow = (Int32)vm.TripLow;
            seq.TripHigh = (Int32)vm.TripHigh;

        }

        private static Int16 ConvertPercentToAnalogWith100Max(int arg)
        {
            // Inverse scaling of ConvertAnalogToPercentWith100Max; the Int16 cast truncates
            // results outside the short range.
            return (Int16)MathUtils.Interpolate(-2047, 2047, -100, 100, arg);
        }

        private static Int16 ConvertFromModelPositions(int arg)
        {
            // A view-model value equal to OFF_POSITION_VALUE (32752) is written as is, with no
            // scaling; every other value is scaled from the 0..100 range into 0..32752.
            return arg == SupplementalData.OFF_POSITION_VALUE
                ?(Int16)arg
                :(Int16)MathUtils.Interpolate(SupplementalData.MIN_POSITION_VALUE, SupplementalData.MAX_POSITION_VALUE, 0, 100, arg);
        }
    }
}
