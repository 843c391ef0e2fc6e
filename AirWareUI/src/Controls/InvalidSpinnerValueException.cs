using System;
using System.Collections.Generic;
using System.Linq;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// A spinner was asked to select a value that none of its options has.
    /// </summary>
    public class InvalidSpinnerValueException : Exception
    {
        public InvalidSpinnerValueException(int value, Dictionary<string, int> options)
            : base($"Spinner has no option with value {value} (options: {string.Join(", ", options?.Values ?? Enumerable.Empty<int>())})")
        {
        }
    }
}
