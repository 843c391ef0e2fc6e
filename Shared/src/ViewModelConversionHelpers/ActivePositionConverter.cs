/*
 * Converts between a list of position numbers and a 16-bit mask in which bit n is set for position
 * n.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.ViewModelConversionHelpers
{
    public static class ActivePositionConverter
    {
        /// <summary>
        /// Null gives 0. For example, {0,3} gives 1 | 8 = 9. Positions 16 to 31 are lost in the
        /// ushort cast.
        /// </summary>
        public static ushort ConvertStringArrayToBitFlags(int[] activePositions)
        {
            return activePositions == null
                ? (ushort) 0
                : activePositions.Aggregate((ushort) 0,(acc, item) => (ushort)(acc | (1 << item)));
        }
       
        /// <summary>
        /// Scans bits 0 to 15 in order, so 9 gives {0,3}, sorted ascending with no duplicates.
        /// </summary>
        public static int[] ConvertBitFlagsToIntArray(ushort input)
        {
            var enumerable = Enumerable.Range(0, 16).Where(value => (input & (1 << value)) > 0);
            var list = new List<int>();
            foreach (var e in enumerable)
            {
                list.Add(e);
            }
            return list.ToArray();
        }
    }
}
