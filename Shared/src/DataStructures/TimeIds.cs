/*
 * Converts between time labels such as "1.0s" and the integer codes stored for them. One table
 * serves delays, and a larger one serves times, which the speed methods use. Each conversion falls
 * back to the table's first entry, "0.00s" with code 65534, when the text or code is not found, so
 * callers never get a missing result. The class also provides enum description lookup and a
 * position-to-label dictionary.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace Shared.DataStructures
{
    public static class TimeIds
    {
        /// <summary>
        /// Labels shared with TimesDictionary carry the same codes here; for example, "1.0s" is 720
        /// in both.
        /// </summary>
        public static Dictionary<string, int> DelaysDictionary = new Dictionary<string, int>
        {
            { "0.00s", 65534 }, { "0.25s", 3032 }, { "0.50s", 1456 }, { "0.75s", 960 }, { "1.0s", 720 },
            { "1.5s", 484 }, { "2.0s", 360 }, { "2.5s", 300 }, { "3.0s", 240 }, { "3.5s", 210 },
            { "4.0s", 180 }, { "4.5s", 162 }, { "5.0s", 144 }
        };

        public static Dictionary<string, int> TimesDictionary = new Dictionary<string, int>
        {
            { "0.00s", 65534 }, { "0.10s", 7282 }, { "0.20s", 3640 }, { "0.30s", 2426 }, { "0.40s", 1820 },
            { "0.50s", 1456 }, { "0.60s", 1196 }, { "0.70s", 1024 }, { "0.80s", 898 }, { "0.90s", 800 },
            { "1.0s", 720 }, { "1.2s", 602 }, { "1.4s", 516 }, { "1.6s", 452 }, { "1.8s", 400 },
            { "2.0s", 360 }, { "3.0s", 240 }, { "4.0s", 180 }, { "5.0s", 144 }, { "6.0s", 120 },
            { "7.0s", 102 }, { "8.0s", 90 }, { "9.0s", 80 }, { "10s", 72 }, { "11s", 66 },
            { "12s", 60 }, { "13s", 56 }, { "14s", 52 }, { "15s", 48 }, { "16s", 46 },
            { "17s", 42 }, { "18s", 40 }, { "19s", 38 }, { "20s", 36 }, { "23s", 32 },
            { "24s", 30 }, { "26s", 28 }, { "28s", 26 }, { "30s", 24 }, { "33s", 22 },
            { "36s", 20 }, { "40s", 18 }, { "45s", 16 }, { "52s", 14 }, { "60s", 12 },
            { "72s", 10 }, { "90s", 8 }, { "120s", 6 }, { "180s", 4 }, { "360s", 2 }
        };

        /// <summary>
        /// Reads the DescriptionAttribute on the enum field named by value.ToString() and falls
        /// back to that name; for example, Times.Instant gives "Normal". The value must be a
        /// defined member, otherwise GetField finds no field and the call throws.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// Discards the codes and keys each label by its position in the dictionary's enumeration,
        /// so TimesDictionary gives 0 for "0.00s", 1 for "0.10s", and so on.
        /// </summary>
        public static Dictionary<int, string> GetValueDictionary(this Dictionary<string, int> dictionary)
        {
            return dictionary.Keys
                .Select((x, index) => new { Key = index, Value = x })
                .ToDictionary(x => x.Key, x => x.Value);
        }

        public static uint ConvertDelayTextToValue(string speed)
        {
            return TextToValue(DelaysDictionary, speed);
        }

        public static string ConvertDelayValueToText(ushort speed)
        {
            return ValueToText(DelaysDictionary, speed);
        }

        public static uint ConvertSpeedTextToValue(string speed)
        {
            return TextToValue(TimesDictionary, speed);
        }

        public static string ConvertSpeedValueToText(ushort speed)
        {
            return ValueToText(TimesDictionary, speed);
        }

        /// <summary>
        /// Matches text exactly and case-sensitively; unknown text yields the first value, so
        /// ConvertSpeedTextToValue("1.0s") is 720 while "1.1s" gives 65534.
        /// </summary>
        private static uint TextToValue(Dictionary<string, int> table, string text)
        {
            if (table.Keys.Contains(text))
            {
                return (uint)table[text];
            }
            return (uint)table.Values.First();
        }

        /// <summary>
        /// Scans every pair and keeps the last whose code equals the value, falling back to the
        /// first label; ConvertDelayValueToText(720) gives "1.0s", while 602, present only in
        /// TimesDictionary, gives "0.00s".
        /// </summary>
        private static string ValueToText(Dictionary<string, int> table, ushort value)
        {
            // Checked separately because a failed scan leaves the default pair, whose key is null.
            bool found = table.Values.Contains(value);
            KeyValuePair<string, int> match = default(KeyValuePair<string, int>);
            foreach (KeyValuePair<string, int> pair in table)
            {
                if (pair.Value == value)
                {
                    match = pair;
                }
            }
            return found ? match.Key : table.Keys.First();
        }

        /// <summary>
        /// Members carry the same codes as TimesDictionary, and each description is that entry's
        /// label. Instant is the exception, described as "Normal" rather than "0.00s". The members
        /// stop at 30s, although the table continues to 360s.
        /// </summary>
        public enum Times
        {
            [Description("Normal")]
            Instant = 65534,
            [Description("0.10s")]
            OneTenth = 7282,
            [Description("0.20s")]
            TwoTenthSecond = 3640,
            [Description("0.30s")]
            ThreeTenthSecond = 2426,
            [Description("0.40s")]
            FourTenthSecond = 1820,
            [Description("0.50s")]
            FiveTenthSecond = 1456,
            [Description("0.60s")]
            SixTenthSecond = 1196,
            [Description("0.70s")]
            SevenTenthSecond = 1024,
            [Description("0.80s")]
            EightTenthSecond = 898,
            [Description("0.90s")]
            NineTenthSecond = 800,
            [Description("1.0s")]
            OneSecond = 720,
            [Description("1.2s")]
            OneSecondTwoTenth = 602,
            [Description("1.4s")]
            OneSecondFourTenth = 516,
            [Description("1.6s")]
            OneSecondSixTenth = 452,
            [Description("1.8s")]
            OneSecondEigthTenth = 400,
            [Description("2.0s")]
            TwoSecond = 360,
            [Description("3.0s")]
            ThreeSecond = 240,
            [Description("4.0s")]
            FourSecond = 180,
            [Description("5.0s")]
            FiveSecond = 144,
            [Description("6.0s")]
            SixSecond = 120,
            [Description("7.0s")]
            SevenSecond = 102,
            [Description("8.0s")]
            EightSecond = 90,
            [Description("9.0s")]
            NineSecond = 80,
            [Description("10s")]
            TenSecond = 72,
            [Description("11s")]
            ElevenSecond = 66,
            [Description("12s")]
            TwelveSecond = 60,
            [Description("13s")]
            ThirteenSeconds = 56,
            [Description("14s")]
            FourteenSeconds = 52,
            [Description("15s")]
            FiveteenSeconds = 48,
            [Description("16s")]
            SixteenSeconds = 46,
            [Description("17s")]
            SeventeenSeconds = 42,
            [Description("18s")]
            EighteenSeconds = 40,
            [Description("19s")]
            NineteenSeconds = 38,
            [Description("20s")]
            TwentySeconds = 36,
            [Description("23s")]
            TwentyThreeSeconds = 32,
            [Description("24s")]
            TwentyFourSeconds = 30,
            [Description("26s")]
            TwentySixSeconds = 28,
            [Description("28s")]
            TwentyEigthSeconds = 26,
            [Description("30s")]
            ThirtySeconds = 24
        }
    }
}
