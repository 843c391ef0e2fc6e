/*
 * Expands $-macros in a voice warning's text into spoken values, then passes the text to
 * TextToSpeechEngine. Each space-separated word starting with '$' is resolved in up to three
 * stages, and a later stage runs only if the earlier ones did not claim the word. The stages are a
 * fixed set of named macros (bind message, battery, trims, flight mode, timers), then the position
 * table that maps words to input device ids, then the telemetry attribute table. Each replacement
 * is a plain string Replace over the whole text. ProcessTimer turns timer displays into rounded
 * minute and second phrases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.Views;
using IXInterface.Constants;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Util
{
    static class VoiceEventProcessor
    {
        /// <summary>
        /// Keys are upper case, and lookups upper-case the word, so position macros match in any
        /// letter case.
        /// </summary>
        static Dictionary<string, DEVID> _macroMapping;

        static VoiceEventProcessor()
        {
            _macroMapping = new Dictionary<string, DEVID>
            {
                {"$POS_A", DEVID.ID_1},
                {"$POS_B", DEVID.ID_2},
                {"$POS_C", DEVID.ID_3},
                {"$POS_D", DEVID.ID_4},
                {"$POS_D2", DEVID.ID_4_2},
                {"$POS_E2", DEVID.ID_5_2},
                {"$POS_E", DEVID.ID_5},
                {"$POS_F", DEVID.ID_6},
                {"$POS_G", DEVID.ID_7},
                {"$POS_H", DEVID.ID_8},
                {"$POS_I", DEVID.ID_9},
                {"$POS_THR", DEVID.THROTTLE},
                {"$POS_AIL", DEVID.AILERON},
                {"$POS_ELE", DEVID.ELEVATOR},
                {"$POS_RUD", DEVID.RUDDER},
                {"$POS_KNOB", DEVID.KNOB0},
                {"$POS_SLIDERL", DEVID.SLIDER_LEFT},
                {"$POS_SLIDERR", DEVID.SLIDER_RIGHT},
            };
        }

        public static void ProcessVoiceEvent(string Data,double updatedVolume)
        {
            // Null or empty text is not spoken at all.
            if (!string.IsNullOrEmpty(Data))
            {
                TextToSpeechEngine.Speak(MacroProcessor(Data), updatedVolume);
            }
        }

        private static string MacroProcessor(string Data)
        {
            int Value = 0;
            string Name = "";
            if (string.IsNullOrEmpty(Data))
            {
                return string.Empty;
            }
            string result = Data;
            // Words are split on single spaces only, so a macro with trailing punctuation, such as
            // "$FMODE.", matches no named case and falls through to the telemetry lookup.
            string[] Words = Data.Split(' ');
            if (Words == null)
            {
                return result;
            }
            List<string> MacroList = new List<string>();
            foreach (string item in Words)
            {
                if (item.StartsWith("$"))
                {
                    MacroList.Add(item);
                }
            }
            foreach (string item in MacroList)
            {
                bool found = true;
                Name = "";
                // Matching uses the upper-cased word, but Replace uses the word as written, so
                // exactly that spelling is replaced.
                switch (item.ToUpper())
                {
                    case "$BIND":
                        // The rewrites are stored back into Globals.BindMsg, so they persist for
                        // later uses of the message.
                        Globals.BindMsg = Globals.BindMsg.Replace("DSMX", "D S M eX ");
                        Globals.BindMsg = Globals.BindMsg.Replace("DSM2", "D S M 2 ");
                        Globals.BindMsg = Globals.BindMsg.Replace("Success", "");
                        result = result.Replace(item, Globals.BindMsg);
                        break;
					case "$BATTERYPERCENTAGE":
                    case "$BATTERY":
                        int percent, percent_simple;
                        BatteryUtils.CalcPercent(out percent, out percent_simple);
                        // Example: a reading of 7400 becomes 7.4 and is spoken as "7.4 Volts";
                        // $BATTERYPERCENTAGE speaks percent_simple instead.
                        float calc = (float)percent * (float)0.001;
						if (item.ToUpper().Equals("$BATTERYPERCENTAGE"))
						{
							result = result.Replace(item, percent_simple.ToString(""));
						}
						else
						{
							result = result.Replace(item, calc.ToString("0.0 Volts"));
						}
                        break;
                    case "$THROTTLETRIM":
                        Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.THROTTLE_TRIM, -1); 

                        // The sign becomes a direction word with no space before it. Example: -12
                        // gives "12Down", and 0 gives "0" with no word.
                        if (Value < 0)
                        {
                            Name = "Down";
                        }
                        else if (Value > 0)
                        {
                            Name = "Up";
                        }
                        Value = Math.Abs(Value);
                        result = result.Replace(item, Value.ToString() + Name);
                        break;
                    case "$AILERONTRIM":
                        // Aileron and rudder values are negated before the sign test. Example: a
                        // raw 5 becomes -5 and is spoken as "5Left".
                        Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.AILERON_TRIM, -1) * -1;  //invrevert
                        if (Value < 0)
                        {
                            Name = "Left";
                        }
                        else if (Value > 0)
                        {
                            Name = "Right";
                        }
                        Value = Math.Abs(Value);
                        result = result.Replace(item, Value.ToString() + Name);
                        break;
                    case "$ELEVATORTRIM":
                        Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.ELEVATOR_TRIM, -1);
                        // For elevator the mapping is the reverse of throttle: negative reads "Up"
                        // and positive reads "Down".
                        if (Value<0)
                        {
                            Name = "Up";
                        }
                        else if(Value>0)
                        {
                            Name = "Down";
                        }      
                        Value = Math.Abs(Value);
						result = result.Replace(item, Value.ToString() + Name);
                        break;
                    case "$RUDDERTRIM":
                        Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.RUDDER_TRIM, -1) * -1;  //revert
                        if (Value < 0)
                        {
                            Name = "Left";
                        }
                        else if (Value > 0)
                        {
                            Name = "Right";
                        }
                        Value = Math.Abs(Value);
                        result = result.Replace(item, Value.ToString() + Name);
                        break;
                    case "$LEFTTRIM":
                        // The mix and top trims are spoken as signed numbers with no direction
                        // word.
                        Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.MIX1_TRIM, -1);
                        result = result.Replace(item, Value.ToString());
                        break;
                    case "$RIGHTTRIM":
                        Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.MIX2_TRIM, -1);
                        result = result.Replace(item, Value.ToString());
                        break;
                    case "$LEFTTOPTRIM":
                         Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.V1_TRIM, -1);
                        result = result.Replace(item, Value.ToString());
                        break;
                    case "$RIGHTTOPTRIM":
                         Value = Globals.GetGenericModel().GetTrimPercentage(DEVID.V2_TRIM, -1);
                        result = result.Replace(item, Value.ToString());
                        break;
                    case "$FMODE":
                        result = result.Replace(item, Globals.CurrentFlightMode);
                        break;
                    // $TIMER_MIN and $TIMER1_MIN both read timer1.
                    case "$TIMER_MIN":
                        var timer = Globals.timer1;
						result = result.Replace(item, ProcessTimer(timer.TimeDisplay));
						break;
					case "$TIMER1_MIN":
						var timer1 = Globals.timer1;
						result = result.Replace(item, ProcessTimer(timer1.TimeDisplay));
						break;
					case "$TIMER2_MIN":
                        var timer2 = Globals.timer2;
						result = result.Replace(item, ProcessTimer(timer2.TimeDisplay));
						break;
					case "$LAPTIMER_MIN":
						result = result.Replace(item, ProcessTimer(LapTimerUtils.laptime));
						break;
					case "$LAPTIMER_SWITCHLASTLAPTIME":
                        // The last lap time is inserted as stored, without ProcessTimer rounding.
                        result = result.Replace(item, (LapTimerUtils.laptimerswitchLap));
						break;
					default:
                        found = false;
                        break;
                }

                if (!found)
                {
                     // A position macro counts as found even when the input is not available. The
                     // word then stays unreplaced, and the telemetry lookup is skipped.
                     if (_macroMapping.ContainsKey(item.ToUpper()))
                    {
                        found = true;
                        DEVID id = _macroMapping[item.ToUpper()];
                        if(Globals.Features.AvailableInputs.Contains(id))
                        {
                          result =  ProcessPosition(id, ref result, item);
                        }

                    }

                }

                if (!found)
                {
                    // An error flag of 0 is spoken by data type, 1 speaks the raw value, and any
                    // other value speaks the error message.
                    var temAttrib = TelemetryAttributes.GetInstance().GetValue(item);
                    if (temAttrib.ErrFlag == 0)
                    {
                        if (temAttrib.DataType == TeleAttributesDataType.Numeric)
                        {
                            double buff = 0;
                            // A numeric value that does not parse leaves the macro in the text.
                            // Numeric values also need live telemetry, which text values do not.
                            bool b = double.TryParse(temAttrib.Value.ToString(), out buff);
                            if (b)
                            {
                                if (temAttrib.IsValid && Globals.ixCp.IsRecievingTelemetryData())
                                {
                                    result = result.Replace(item, buff.ToString() + " " + temAttrib.Unit);
                                }
                                else {
                                    result = result.Replace(item, " NO DATA ");

                                }
                            }
                        }
                        else if (temAttrib.DataType == TeleAttributesDataType.Text)
                        {
                            string buff = temAttrib.Value.ToString();
                            if (temAttrib.IsValid)
                            {
                                result = result.Replace(item, buff + " " + temAttrib.Unit);
                            }
                            else {
                                result = result.Replace(item,  " NO DATA ");
                            }
                        }
                        else if (temAttrib.DataType == TeleAttributesDataType.LongDate)
                        {
                            // The value is converted only when it is valid, so invalid date
                            // data is spoken as NO DATA.
                            if (temAttrib.IsValid)
                            {
                                string buff = Convert.ToDateTime(temAttrib.Value).ToLongTimeString();
                                result = result.Replace(item, buff + " " + temAttrib.Unit);
                            }
                            else {
                                result = result.Replace(item, " NO DATA ");
                            }
                        }
                        else if (temAttrib.DataType == TeleAttributesDataType.ShortDate)
                        {
                            if (temAttrib.IsValid)
                            {
                                string buff = Convert.ToDateTime(temAttrib.Value).ToShortDateString();
                                result = result.Replace(item, buff + " " + temAttrib.Unit);
                            }
                            else {
                                result = result.Replace(item, " NO DATA ");
                            }
                        }

                    }
                    else if (temAttrib.ErrFlag == 1)
                    {
                        result = result.Replace(item, " " + temAttrib.Value.ToString() + " ");
                    }
                    else
                    {
                        result = result.Replace(item, " " + temAttrib.ErrMsg + " ");
                    }
                }
            }
            return result;
        }

        private static string ProcessPosition(DEVID id, ref string processedString, string macro)
        {
            // The position is spoken as the raw device reading.
            ushort position = Globals.ixCp.GetDevicePosition(id);
            return processedString.Replace(macro, position.ToString());
        }

       

        /// <summary>
        /// Expects "minutes:seconds". Blank text or text without a colon gives an empty string, and
        /// an unparsable part counts as 0.
        /// </summary>
        private static string ProcessTimer(string time)
        {
            if (string.IsNullOrWhiteSpace(time))
            {
                return "";
            }
            string[] parts = time.Split(':');
            if (parts.Length < 2)
            {
                return "";
            }

            string valString = string.Empty;
            bool minParse = int.TryParse(parts[0], out int minutes);
            bool secParse = int.TryParse(parts[1], out int seconds);

            if (!minParse)
            {
                minutes = 0;
            }
            if (!secParse)
            {
                seconds = 0;
            }

            // Rounds seconds to the nearest 5. Example: 43 / 5 = 8.6 rounds to 9, giving 45; 58
            // gives 60.
            int roundedseconds = (int)(Math.Round((double)seconds / 5, 0) * 5);

            //check for negative timer
            bool isNegativeTimer = false;
            // The sign is read from the text because "-0" parses to 0 and would lose it.
            if (parts[0].StartsWith("-"))
            {
                isNegativeTimer = true;
            }
            // Under a minute the unrounded seconds are spoken, with "Seconds" added only above 10.
            // Examples: "0:08" gives "8", "0:42" gives "42 Seconds", "0:58" gives "One Minute" and
            // "-0:20" gives "Minus 20".
            if (minutes == 0)
            {
                if (isNegativeTimer)
                {
                    valString = "Minus" + " " + seconds.ToString();
                    if (roundedseconds >= 60)
                    {
                        valString = "Minus One Minute";
                    }
                }
                else
                {
                    valString = seconds.ToString();
                    if (seconds > 10)
                    {
                        valString = valString + " Seconds";
                    }
                    if (roundedseconds >= 60)
                    {
                        valString = "One Minute";
                    }
                }
            }
            else
            {
                // Examples: "3:02" gives "3 Minutes", "3:58" rounds up to "4 Minutes", "-3:58"
                // gives "-4 Minutes" and "1:30" gives "1 Minute30 Seconds"; -1 also takes the
                // singular.
                if (roundedseconds < 5)
                {
                    valString = (minutes == 1 || minutes == -1) ? minutes.ToString() + " Minute" : minutes.ToString() + " Minutes";
                }
                else if (roundedseconds > 55)
                {
                    if (!isNegativeTimer)
                    {
                        minutes += 1;
                    }
                    else
                    {
                        minutes -= 1;
                    }

                    valString = (minutes == 1 || minutes == -1) ? minutes.ToString() + " Minute" : minutes.ToString() + " Minutes";
                }
                else
                {
                    valString = (minutes == 1 || minutes == -1) ? minutes.ToString() + " Minute" : minutes.ToString() + " Minutes";
                    if (seconds > 0)
                    {
                        valString = valString + seconds.ToString() + " Seconds";
                    }
                }
            }

            return valString;
        }
    }
}
