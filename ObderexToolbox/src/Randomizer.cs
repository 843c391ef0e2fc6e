/*
 * Random values for ids and test data. Each call builds a new Random seeded from a fresh Guid
 * mixed with the clock, and the string helpers take prefixes of Guid text.
 */
using System;
using System.Linq;

namespace Obderex.Toolbox
{
	public static class Randomizer
	{
		public static int GetASeed()
		{
			var guidBytes = Guid.NewGuid().ToByteArray();
			var seed = -1 + guidBytes.Sum(character =>  {return Convert.ToInt32(character);});
			// The cast applies to Ticks before the division, so the tick count is first cut to 32
			// bits and may be negative; the product wraps on overflow unless overflow checking is
			// on.
			seed *= (int)DateTime.Now.Ticks / 10000;
			return seed;
		}

		public static string NewHtmlId(short length = 10)
		{
			// A length of zero or less skips the loop and returns an empty string.
			Random randomizer = new Random (GetASeed());
			string id = string.Empty;
			for (int i = 0; i < length; i++) 
			{
				id = string.Format ("{0}{1}", id, GetRandomCharacterFrom (randomizer));				
			}
			return id.ToLower ();
		}

		private static string GetRandomCharacterFrom(Random randomizer)
		{
			// 26 * NextDouble lies in [0, 26), so adding 65 gives 'A' through 'Z', e.g. 0.5 gives
			// 13 + 65 = 'N'; NewHtmlId then lowercases the result.
			return string.Format ("{0}", (char)((int)(26 * randomizer.NextDouble ()) + 65));
		}

		public static int NewInt()
		{
			var r = new Random(Environment.TickCount*(Guid.NewGuid().GetHashCode()));
			// The result ranges from 0 to int.MaxValue - 1.
			return r.Next(int.MaxValue);
		}

		public static int NewIntWithMinMax(int min, int max)
		{
			var r = new Random(Environment.TickCount*(Guid.NewGuid().GetHashCode()));
			// Adding 1 makes max inclusive: min 1 and max 3 yield 1, 2 or 3.
			return r.Next(min, max + 1);
		}

		public static string NewString()
		{
			return NewGuid();
		}

		public static string NewGuid()
		{
			return Guid.NewGuid().ToString();
		}

		public static string NewStringWithMaxOf(int maxChars)
		{
			var count = NewIntWithMinMax(1, maxChars);
			// Default Guid text is 36 characters of hex digits and hyphens, so a drawn count above
			// 36 makes Substring throw.
			return Guid.NewGuid().ToString().Substring(0, count);
		}

		public static string NewStringWithMinMax(int min, int maxChars)
		{
			var count = NewIntWithMinMax(min, maxChars);
			return Guid.NewGuid().ToString().Substring(0, count);
		}
	}
}
