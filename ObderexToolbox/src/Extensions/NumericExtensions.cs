/*
 * Number helpers for display and state: encryption through a string extension, digit-grouped text
 * with fallbacks, sign-based initialized checks, and range tests with optional inclusive bounds.
 */
using System;
using System.Globalization;

namespace Obderex.Toolbox.Extensions
{
    public static class NumericExtensions
    {
        public static string Encrypt(this int data)
        {
            // The invariant culture keeps the text passed to the string Encrypt extension
            // independent of the current culture.
            return data.ToString(CultureInfo.InvariantCulture).Encrypt();
        }

        public static string Encrypt(this long data)
        {
            return data.ToString(CultureInfo.InvariantCulture).Encrypt();
        }

        public static string DigitGrouped(this float data)
        {
            return DigitGrouped((double) data);    
        }

        public static string DigitGrouped(this double data)
        {
        	// Exactly zero is shown as "--". The long overload has no such case, so an integer 0
        	// prints as "0".
        	if(data == 0.0)
        	{
        		return "--";
        	}

            try
            {
                // This uses the current culture, unlike the long overload. Because the pattern
                // asks for at least two integer digits, 5 gives "05.00", and 1234.5 gives
                // "1,234.50" under a culture that groups with commas.
                return string.Format("{0:0,0.00}", data);
            }
            catch (Exception)
            {
                return data.ToString(CultureInfo.InvariantCulture);
            }
        }

        public static string DigitGrouped(this int data)
        {
            // Widening int to long loses no value.
            return DigitGrouped((long)data);
        }

        public static string DigitGrouped(this long data)
        {
            try
            {
                // N0 with the invariant culture uses comma groups and no decimals, e.g. 1234567
                // gives "1,234,567".
                return data.ToString("N0", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return data.ToString(CultureInfo.InvariantCulture);
            }
        }

        public static bool IsUninitialized(this long data)
        {
        	// Zero and negatives count as uninitialized; IsInitialized is the exact complement.
        	return data <= 0L;
        }

        public static bool IsInitialized(this long data)
        {
        	return data > 0L;
        }

        public static bool IsUninitialized(this double data)
        {
        	// NaN fails both this check and IsInitialized.
        	return data <= 0.0;
        }

        public static bool IsInitialized(this double data)
        {
        	return data > 0.0;
        }

		public static bool IsBetween(this short num, short lower, short upper, bool inclusive = false)
		{
			// Widening to int loses no value.
			return IsBetween((int)num, (int)lower, (int)upper, inclusive);
		}

		public static bool IsBetween(this int num, int lower, int upper, bool inclusive = false)
		{
			// With lower 1 and upper 3, inclusive accepts 1, 2 and 3, while exclusive accepts only
			// 2. If lower is above upper, no number is between them.
			return inclusive 
				? lower <= num && !(num > upper)
				: lower < num  &&  num < upper;
		}
    }
}
