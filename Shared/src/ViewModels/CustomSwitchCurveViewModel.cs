/*
 * Holds one switch-curve mix while it is edited: a condition switch, a curve assigned to each
 * switch position, and a bit mask of active positions. ApplyMix copies model data in, and
 * ResetCustomSetup restores the defaults and rebuilds the mask from them. The remaining methods
 * read or edit single bits, or convert the mask to and from int arrays through
 * ActivePositionConverter.
 */
using Shared.ViewModelConversionHelpers;
using IXInterface.Constants;
using System;

namespace Shared.ViewModels
{
    public class CustomSwitchCurveViewModel
    {
        public DEVID ConditionId;
        /// <summary>
        /// Bit i set means switch position i is active. The value 0xFFFF marks the low sixteen
        /// positions as active.
        /// </summary>
        public uint ActivePositions;
        public uint[] AssignedCurve;
        public uint[] DefaultAssignedCurve;
        /// <summary>
        /// Shared by all instances, so it is cloned rather than referenced. Writes into an
        /// instance's arrays then never change this list.
        /// </summary>
        public static uint[] StockAssignedCurve = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        public CustomSwitchCurveViewModel()
        {
            DefaultAssignedCurve = (uint[])StockAssignedCurve.Clone();
            ConditionId = DEVID.DEVID_A;
            AssignedCurve = (uint[])DefaultAssignedCurve.Clone();
            ActivePositions = 0xFFFF;
        }

        // model to viewmodel
        public void ApplyMix(DEVID condID, uint[] assignedCurve, uint actPos, uint[] defAssignedCurve)
        {
            ConditionId = condID;
            // Arrays are cloned so later edits here do not reach the caller's arrays.
            // assignedCurve must not be null; a null defAssignedCurve keeps the current defaults.
            AssignedCurve = (uint[]) assignedCurve.Clone();
            ActivePositions =  actPos;

            if (defAssignedCurve != null)
            {
                DefaultAssignedCurve = (uint[])defAssignedCurve.Clone();
            }
        }

        public void ResetCustomSetup(int inhibitCurve)
        {
            // Only the first size entries are reset. Bits above size keep the 1 set on the next
            // line.
            var size = Math.Min(AssignedCurve.Length, DefaultAssignedCurve.Length);

            ActivePositions = 0xFFFF;

            for (int i = 0; i < size; i++)
            {
                uint currentBit = 0x01u << i;

                AssignedCurve[i] = DefaultAssignedCurve[i];

                // Example: with the stock defaults 0..9 and inhibitCurve 3, position 3 gets curve
                // 3 and its bit is cleared, leaving ActivePositions at 0xFFF7.
                if (AssignedCurve[i] == inhibitCurve)
                {
                    ActivePositions &= ~currentBit;
                }
                else
                {
                    ActivePositions |= (currentBit);
                }
            }
        }

        public bool ActivePositionsContains(int switchPos)
        {
            // A uint shift uses only the low five bits of the count, so switchPos 32 tests bit 0.
            return (ActivePositions & (0x01u << switchPos)) != 0;
        }

        public void SetActivePosition(int switchPos)
        {
            ActivePositions |= ((uint)1 << switchPos);
        }

        public void ClearActivePosition(int switchPos)
        {
            ActivePositions &= ~((uint)1 << switchPos);
        }

        public int[] ActivePositionsToIntArray()
        {
            // The cast to ushort keeps only the low 16 bits of the mask.
            return ActivePositionConverter.ConvertBitFlagsToIntArray((ushort) ActivePositions);
        }

        public void ActivePositionsFromIntArray(int[] values)
        {
            ActivePositions = ActivePositionConverter.ConvertStringArrayToBitFlags(values);
        }
    }
}
