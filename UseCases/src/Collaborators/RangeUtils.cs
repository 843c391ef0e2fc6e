using System;

namespace UseCases.Collaborators
{
    class RangeUtils
    {
        /// <summary>
        /// Returns the value as short if within the specified range, else return as either the min or max bounds.
        /// </summary>
        internal static short BoundInRange(uint input, uint min, short max)
        {
            // The clamp is done in uint before the cast; for example input 5000, min 10, max 1000
            // gives 1000.
            return (short)Math.Max(Math.Min(input, max), min);
        }

        /// <summary>
        /// Returns the value as short if within the specified range, else return as either the min or max bounds.
        /// </summary>
        internal static short BoundInRange(short input, short min, short max)
        {
            // Clamps input to the range min to max; for example -5 with range 0 to 100 gives 0.
            return Math.Max(Math.Min(input, max), min);
        }
    }
}
