/*
 * Holds the same switch-curve editing state as CustomSwitchCurveViewModel, but it is filled from
 * an IPMix. It resets to one fixed static default list and uses no inhibit rule, so every position
 * becomes active again after a reset.
 */
using Shared.ViewModelConversionHelpers;
using IXInterface.Constants;
using IXInterface.Model;
using System;

namespace Shared.ViewModels
{
    public class PMixSwitchCurveViewModel
    {
        public DEVID ConditionId;
        public uint ActivePositions;
        public uint[] AssignedCurve;
        /// <summary>
        /// Static and shared by all instances. The constructor clones it, so ResetCustomSetup
        /// writes into the instance's own array and not into this one.
        /// </summary>
        public static uint[] DefaultAssignedCurve = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        public PMixSwitchCurveViewModel()
        {
            ConditionId = DEVID.DEVID_A;
            AssignedCurve = (uint[])DefaultAssignedCurve.Clone();
            ActivePositions = 0xFFFF;
        }

        // model to viewmodel
        public void ApplyMix(IPMix pmix)
        {
            ConditionId = pmix.ConditionId;
            // Cloned so edits here do not change the array held by pmix.
            AssignedCurve = (uint[]) pmix.AssignedCurve.Clone();
            ActivePositions =  pmix.ActivePositions;
        }

        public void ResetCustomSetup()
        {
            // If AssignedCurve has more than ten entries, those past index 9 keep their current
            // values.
            var size = Math.Min(AssignedCurve.Length, DefaultAssignedCurve.Length);

            for (int i = 0; i < size; i++)
            {
                AssignedCurve[i] = DefaultAssignedCurve[i];
            }

            // Sets all sixteen low bits, so every position counts as active after a reset,
            // whatever curve it holds.
            ActivePositions = 0xFFFF;
        }

        public bool ActivePositionsContains(int switchPos)
        {
            return (ActivePositions & (0x01 << switchPos)) != 0;
        }

        public void SetActivePosition(int switchPos)
        {
            ActivePositions |= (uint)(1 << switchPos);
        }

        public void ClearActivePosition(int switchPos)
        {
            ActivePositions &= ~((uint)(1 << switchPos));
        }

        public int[] ActivePositionsToIntArray()
        {
            // Only the low 16 bits of the mask survive the ushort cast.
            return ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)ActivePositions);
        }

        public void ActivePositionsFromIntArray(int[] values)
        {
            ActivePositions = ActivePositionConverter.ConvertStringArrayToBitFlags(values);
        }
    }
}
