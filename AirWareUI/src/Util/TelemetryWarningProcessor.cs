/*
 * Checks the selected model's enabled telemetry warnings against each incoming telemetry packet,
 * then raises audio events and on-screen messages when a value is on the alarm side of its
 * threshold. ParseWarning looks only at warnings whose attribute the packet type carries. It
 * throttles each warning by its RepeatTime and compares the value with a threshold converted to
 * the value's units. The per-warning flags IsWarningDisable and PowerOnCheckDone are shared with
 * the other methods: DisableOnScreenTelemetryWarnings mutes the warnings now shown on screen, and
 * the Reset methods clear the flags and restart a ten-second holdoff for the GPS satellite and
 * fuel attributes.
 */
using ModelLib.Audio_Events;
using Shared;
using System;
using System.Threading.Tasks;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Views;
using Shared.StorageModels.Telemetry.Configuration;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.Views.Telemetry;

namespace AirWare.UI.Util
{
    static class TelemetryWarningProcessor
    {
        /// <summary>
        /// Reentrancy guard: a scan that arrives while one is running is skipped. It is not
        /// thread-safe.
        /// </summary>
        static bool scanComplete = true;
        /// <summary>
        /// Each shown message stores, in Item3, the loop index ParseWarning used over the same
        /// Enable filter. That index finds the warning here so its IsWarningDisable flag can be
        /// set. ParseWarning then stays silent for that warning until the value returns to the safe
        /// side.
        /// </summary>
        public static async Task DisableOnScreenTelemetryWarnings()
        {
            lock (obj)
            {

                List<TelemetryWarning> ListWarning = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings;
                var ListDisplayedWarning = ListWarning.FindAll(x => x.Enable == true);
                foreach (var warning in ShowWarningOnScreen.GetInstance()._WarningMsgList.Values)
                {
                    // Indexes outside the current enabled list are skipped, for example when
                    // warnings were toggled after the message was shown.
                    if (warning.Item3 >= 0 && warning.Item3 < ListDisplayedWarning.Count)
                    {
                        ListDisplayedWarning[warning.Item3].IsWarningDisable = true;
                    }
                }
                ShowWarningOnScreen.GetInstance()._WarningMsgList.Clear();
            }
        }

        /// <summary>
        /// Re-arms only the power-on-only warnings and restarts the ten-second holdoff from now, so
        /// they are checked once more after the holdoff.
        /// </summary>
        public static void ResetPowerOnCheck()
        {
			foreach (var warning in Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings)
			{
				TeleAttributes attrib = (TeleAttributes)warning.AssociatedAttribute.EventId;
				if (IsPowerOnOnly(attrib))
				{
					warning.IsWarningDisable = false;
					warning.PowerOnCheckDone = false;
				}
			}
			powerOnHoldoff = true;
			powerOnStart = DateTime.Now;
		}
        /// <summary>
        /// Restarts the holdoff as well, then clears both flags on every warning, not only on the
        /// power-on-only ones.
        /// </summary>
        public static void ResetOnScreenTelemetryWarnings()
        {
            ResetPowerOnCheck();
            foreach (var warning in Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings)
            {
                
                warning.IsWarningDisable = false;
                warning.PowerOnCheckDone = false;

            }
        }

        /// <summary>
        /// While true, power-on-only attributes are skipped until ten seconds have passed since
        /// powerOnStart; both start at class initialisation.
        /// </summary>
        static bool powerOnHoldoff = true;
        static DateTime powerOnStart = DateTime.Now;
		/// <summary>
		/// These six attributes are evaluated once per power-on cycle. After PowerOnCheckDone is
		/// set they are skipped until a Reset method clears it.
		/// </summary>
		private static bool IsPowerOnOnly(TeleAttributes attrib)
		{
			switch (attrib)
			{
				case TeleAttributes.TELEMETRY_ATTRIBUTE_GPS_SAT_COUNT:
				case TeleAttributes.TELEMETRY_ATTRIBUTE_GPS_SAT_COUNT_VALID:
				case TeleAttributes.TELEMETRY_ATTRIBUTE_FUEL_LEVEL:
				case TeleAttributes.TELEMETRY_ATTRIBUTE_FUEL_LEVEL_VALID:
				case TeleAttributes.TELEMETRY_ATTRIBUTE_FUEL_PERCENTAGE:
				case TeleAttributes.TELEMETRY_ATTRIBUTE_FUEL_PERCENTAGE_VALID:
					return true;
				default:
					return false;
			}
		}

		static object obj = new object();
        public static void ParseWarning(TelemetryPacket Tp)
        {
            try
            {
                if (scanComplete)
                {
                    scanComplete = false;
                    // Attributes carried by this packet type; warnings for any other attribute are
                    // skipped for this packet.
                    List<TeleAttributes> list = TelemetryAttributes.GetInstance().GetMacrosList(Tp.Type);
                    List<TelemetryWarning> _warnings = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TelemetryWarnings.FindAll(x => x.Enable == true);
                    for (int i = 0; i < _warnings.Count; i++)
                    {
                        TeleAttributes attrib = (TeleAttributes)_warnings[i].AssociatedAttribute.EventId;

                        // Warnings whose report type is NULL never produce output, so they are not
                        // evaluated.
                        if (list.Contains(attrib) && _warnings[i].Warning.type!= WarningReportTypes.NULL)
                        {
                            var value = TelemetryAttributes.GetInstance().GetValueByEnum(attrib);
                            // Values with a positive error flag, marked invalid or null are
                            // skipped without touching the timing or flags.
                            if (value.ErrFlag <= 0 && value.IsValid && value.Value != null)
                            {
								//dont parse until after power on
								if (IsPowerOnOnly(attrib))
								{
									if (powerOnHoldoff)
									{
										// Example: a packet 4 s after a reset is skipped; the
										// first one at 10 s or later clears the holdoff for all
										// power-on-only warnings.
										if ((DateTime.Now - powerOnStart).TotalSeconds >= 10)
										{
											powerOnHoldoff = false;
										}
										else
										{
											continue;
										}
									}

									// Once a power-on-only warning has been evaluated it is not
									// checked again until a reset.
									if (_warnings[i].PowerOnCheckDone)
									{
										continue;
									}
								}
								
								// If the value parses neither as a double nor as an int, both
								// TryParse calls leave 0, so it is compared as 0.
								double dataValue = -1;
                                bool b = double.TryParse(value.Value.ToString(), out dataValue);
                                if (!b)
                                {
                                    int dataValue1 = -1;
                                    b = int.TryParse(value.Value.ToString(), out dataValue1);
                                    dataValue = dataValue1;
                                }
                                // The whole time since the last check, as a time of day (it wraps at midnight).
                                int totalsecs = (int)DateTime.Now.Subtract(_warnings[i].Lastmsgreceivedat).TimeOfDay.TotalSeconds;
                                // RepeatTime is compared with elapsed seconds, and 0 disables the
                                // warning entirely. Example: with 30, a check 20 s after the last
                                // one is skipped and one at 35 s is evaluated.
                                int repetmin = _warnings[i].AssociatedAttribute.RepeatTime;
                                if (totalsecs >= repetmin && repetmin != 0)
                                {

                                    // The stored threshold is converted to the units the telemetry
                                    // value reports, so the comparison below is in the same units.
                                    float _thrashold = ConfigureFragmentHelper.GetProperValue(_warnings[i].AssociatedAttribute.Thrashold, true, value.Units);
                                    // Read once per evaluated warning; when popups are off only
                                    // the audio event is raised.
                                    bool p = ShowWarningOnScreen.GetInstance().IsPopupEnabled();
                                    // The battery voltage threshold is multiplied by the cell
                                    // count. Example: 3.5 with 3 cells becomes 10.5, and a count
                                    // of 0 leaves it unchanged.
                                    if (attrib == TeleAttributes.TELEMETRY_ATTRIBUTE_BATTERY_VOLTAGE)
                                    {
                                        int cells = TelemetryHandler.GetInstance().GetNumCells();
                                        if (cells > 0)
                                        {
                                            _thrashold *= cells;
                                        }
                                    }
                                    // Set before comparing, so a power-on-only warning counts as
                                    // checked whether or not it fires.
                                    _warnings[i].PowerOnCheckDone = true;
                                    switch (_warnings[i].AssociatedAttribute.ComparableState)
                                    {
                                        // StateLessthan raises the warning while the value is
                                        // above the threshold. A muted warning stays quiet, and a
                                        // value at or below the threshold clears the mute so the
                                        // warning can fire again.
                                        case CompareableState.StateLessthan:
                                            if (dataValue > _thrashold)
                                            {
                                                if (!_warnings[i].IsWarningDisable)
                                                {
                                                    AudioEventHandler.QueueInAudioEvent(_warnings[i].Warning);
                                                    if (p)
                                                    {
                                                        // The message title is the warning text before its
                                                        // first '$'. Index i is passed so
                                                        // DisableOnScreenTelemetryWarnings can find the
                                                        // warning again.
                                                        string[] temp = _warnings[i].Warning.data.Split('$');
                                                        ShowWarningOnScreen.GetInstance().AddNewMessage(temp[0], temp[0] + ": " + dataValue.ToString() + " " + value.Unit, i);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                _warnings[i].IsWarningDisable = false;
                                            }
                                            break;
                                        // StateMorethan is the mirror case: it raises the warning
                                        // while the value is below the threshold and clears the
                                        // mute otherwise.
                                        case CompareableState.StateMorethan:
                                            if (dataValue < _thrashold)
                                            {
                                                if (!_warnings[i].IsWarningDisable)
                                                {
                                                    AudioEventHandler.QueueInAudioEvent(_warnings[i].Warning);
                                                    if (p)
                                                    {
                                                        string[] temp = _warnings[i].Warning.data.Split('$');
                                                        ShowWarningOnScreen.GetInstance().AddNewMessage(temp[0], temp[0] + ": " + dataValue.ToString() + " " + value.Unit, i);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                _warnings[i].IsWarningDisable = false;
                                            }

                                            break;
                                        // Exact equality with a float threshold; this case ignores
                                        // IsWarningDisable and shows no on-screen message.
                                        case CompareableState.StateEqualto:
                                            if (dataValue == _thrashold)
                                            {
                                                AudioEventHandler.QueueInAudioEvent(_warnings[i].Warning);
                                            }
                                            break;
                                    }
                                    // Updated only when the repeat interval had elapsed, so the
                                    // next interval counts from this evaluation whether or not
                                    // anything fired.
                                    _warnings[i].Lastmsgreceivedat = DateTime.Now.TimeOfDay;
                                }
                            }
                        }

                    }

                    
				}
                // The guard is released here and in the catch, so a failing scan does not block
                // later packets.
                scanComplete = true;

            }
            catch (Exception ex)
            {
                SollazaLogger.WriteLine(ex.Message);
                scanComplete = true;
            }
        }
    }
}
