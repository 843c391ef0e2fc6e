/*
 * Supports the telemetry screens in several ways: it translates English sensor titles and tags
 * into the current locale, builds the list of selectable telemetry values for the selected model,
 * and builds padded gauge ranges plus unit-and-label mappings for gauge inputs. Translation reads
 * a static dictionary. The static constructor fills it from Android resources, and
 * InitializeSensorDictionary fills it again. The list builder and the range builder both walk the
 * model's sensor configurations in order and switch on each sensor type. They append through the
 * small AddSensorModel and AddSensorRange helpers. Ranges keep the first value stored for each
 * gauge type, so configuration order decides which limits win.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Collections.Generic;
using ModelLib.GenericModel;
using AirWare;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

using static Shared.ViewModels.SensorConfigurationModel;

using Configuration = Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Static helpers for the telemetry screens. Sensor titles are translated through a dictionary
    /// filled once from Android string resources, and gauge ranges are built from the model's
    /// sensor configurations.
    /// </summary>
    public class TelemetryUtils
    {
        //App logic wants this to be accessible
        public static String TransmitterBattPercentMacro = "Transmitter Battery Percentage";
        /// <summary>
        /// PrepareSensorList and GetDefaultTelemetryDashboardItems use each of these strings as the
        /// sensor, display and macro name all at once. They are static fields, not constants, so a
        /// value assigned at run time shows up in every list built after that. No key in the title
        /// dictionary equals either string, so GetSensorLangValue returns them unchanged.
        /// </summary>
        public static String TransmitterBattVoltsMacro = "Transmitter Battery Voltage";

        /// <summary>
        /// Display info class
        /// </summary>
        public class DisplayInfo
        {
            /// <summary>
            /// This is the unit a gauge shows beside its value. GetGaugeDisplayInfoMapping sets it
            /// together with Name for every gauge input type it maps, and nothing in this class
            /// changes it after that.
            /// </summary>
            public Configuration.UnitType Unit;
            /// <summary>
            /// This holds an Android string resource id, not the text itself. Resolve it through
            /// the resources before showing it.
            /// </summary>
            public int Name;
            /// <summary>
            /// Both fields are public and writable, so a caller can change an instance it got from
            /// GetGaugeDisplayInfoMapping. That method creates fresh instances on each call, so
            /// such a change does not carry over to the next mapping.
            /// </summary>
            public DisplayInfo(Configuration.UnitType unit, int id) {
                Unit = unit;
                Name = id;
            }
        }

        /// <summary>
        /// Range class
        /// </summary>
        public class Range
        {
            /// <summary>
            /// Both bounds are public fields. After construction they already include the ten
            /// percent padding on each side, so a gauge that reads Min and Max spans more than the
            /// configured limits. A caller that wants the unpadded limits has to undo the padding
            /// itself.
            /// </summary>
            public float Min; public float Max;
            public Range(float min, float max)
            {
                // The padding runs once, here. Assigning Min or Max afterwards does not pad again.
                Min = min; Max = max; Pad();
            }
            private void Pad() {
                // For example, 0 to 100 gives a pad of 10 and becomes -10 to 110. A span of zero
                // gets no padding. If min is greater than max, the span is negative and the range
                // shrinks instead of growing, so callers pass min before max.
                float padAmount = (Max - Min) * 0.1f;
                // The span is measured once, before either bound moves, so both sides move by the
                // same amount and the padded span is 1.2 times the original. For example, a span
                // of 120 between Min and Max was originally 100 wide.
                Min -= padAmount; Max += padAmount;
            }
        }

        /// <summary>
        /// Call this function to force the sensor dictionary to be rebuilt
        /// </summary>
        public static void InitializeSensorDictionary() {
            // This replaces the whole dictionary with strings read again from the current
            // application context's resources, so later lookups see the current language.
            FillSensorLangTitlesvalues();
        }

        /// <summary>
        /// GetSensorLangValue compares keys ignoring case and surrounding whitespace. Each refill
        /// replaces the instance rather than clearing it, and the new empty dictionary is stored
        /// here before any entry is added. A lookup that runs during a refill therefore sees only
        /// the entries added so far, and it gets the raw title back for the rest.
        /// </summary>
        private static Dictionary<string,string> SensorLangTitleList = null;

        /// <summary>
        /// The static constructor fills the dictionary before any member is first used. This needs
        /// Android.App.Application.Context to be available at that point; if resource lookup throws
        /// here, the type fails to initialise.
        /// </summary>
        static TelemetryUtils()
        {
            // Static field initialisers run before this body, so the field is still null the first
            // time through. The dictionary is then built once, before any member of the class is
            // first used.
            if (SensorLangTitleList == null)
            {
                // If GetString throws during this call, the runtime wraps the error in a
                // TypeInitializationException. Every later access to any TelemetryUtils member
                // then throws that same exception for the rest of the process, including access to
                // the range and list builders that never use the dictionary.
                FillSensorLangTitlesvalues();
            }
        }

        /// <summary>
        /// Returns the translated title for an English key, or the argument itself when nothing
        /// matches. For example, "rpm " trims and lowercases to "rpm", matches the key "RPM" and
        /// returns that resource string. "Timer 1" matches no key, so First throws and the catch
        /// returns "Timer 1" as given.
        /// </summary>
        public static string GetSensorLangValue(String title) {
            // The try covers every failure in the lookup. No match makes First throw
            // InvalidOperationException, a null title throws on ToLower, and a dictionary that was
            // never filled throws on Where. An exception from TelemetryHandler also lands in the
            // catch, so in that case the untranslated title comes back even though a match was
            // found.
            try
            {
                // The match ignores case and surrounding whitespace, and it scans the whole
                // dictionary rather than using a keyed lookup. If two keys differ only by case or
                // spacing, the one enumerated first wins.
                string value = SensorLangTitleList.Where(p => p.Key.ToLower().Trim() == title.ToLower().Trim()).First().Value;
                // This tests the translated string, so it only fires where the resource for "ESC"
                // reads exactly "ESC". The replacement is the literal English key, not the
                // SmartESCTitle resource.
                if (value == "ESC" && TelemetryHandler.GetInstance().IsSmartBatt)
                {
                    value = "Smart ESC";
                }
                // A matched entry is returned as stored, which is the resource text as it read
                // when the dictionary was last filled, not as it reads now.
                return value;
            }
            catch 
            {
                // The catch has no filter, so it handles every error path, not just a missing key.
                // A caller cannot tell an untranslated title from a failed lookup. A null title
                // comes back as null.
                return title;
            }
        }

        /// <summary>
        /// This returns four enabled items in a fixed order: transmitter battery percentage first,
        /// then flight mode, receiver dBm and transmitter voltage. The result is a new array on
        /// every call.
        /// </summary>
        public static SensorConfigurationModel[] GetDefaultTelemetryDashboardItems()
        {
          List<SensorConfigurationModel> list = new List<SensorConfigurationModel>();
          // The array length of three must match its initialiser. Adding a default attribute means
          // changing both the length and the enum list, and the dashboard then grows by one item
          // in the position the new enum takes here.
          TeleAttributes[] teleAttributes = new TeleAttributes[3] { TeleAttributes.FltMode, TeleAttributes.RxDbm, TeleAttributes.TxVoltage };
          // The transmitter percentage entry is built from the macro string, not from the
          // attribute table. Its sensor, display and macro names are therefore identical, and it
          // goes first because it is added before the loop runs.
          list.Add(new SensorConfigurationModel()
          {
            IsEnabled = true,
            SensorName = TelemetryUtils.TransmitterBattPercentMacro,
            DisplayName = TelemetryUtils.TransmitterBattPercentMacro,
            MacroName = TelemetryUtils.TransmitterBattPercentMacro
          });
          // The loop follows array order, so the dashboard order after the first item is exactly
          // the order of the enums listed above.
          foreach (TeleAttributes enumType in teleAttributes)
          {
            // A lookup that fails for an enum throws or returns null here, and this method does
            // not catch it.
            TelemetryAttributeKeyValue valueByEnum = TelemetryAttributes.GetInstance().GetValueByEnum(enumType);
            // Each new model takes its three names straight from the table entry. A change to the
            // table therefore changes these defaults and the entries PrepareSensorList produces
            // for the same attributes together.
            list.Add(new SensorConfigurationModel()
            {
              IsEnabled = true,
              SensorName = valueByEnum.SensorName,
              DisplayName = valueByEnum.DisplayName,
              MacroName = valueByEnum.MacroName
            });
          }
          return list.ToArray();
        }

        /// <summary>
        /// A null list is ignored without error. Every entry added here is enabled.
        /// </summary>
        private static void AddSensorModel(List<SensorConfigurationModel> list, String sensorName, String displayName, String macroName) {
            // Returning early on a null list spares callers a null check. The attribute overload
            // still runs its table lookup before it gets here, so a failing lookup still throws
            // even when the list is null.
            if (list != null) {
                // Only these four properties are set. Every other property of
                // SensorConfigurationModel keeps whatever its parameterless constructor gives it.
                list.Add(new SensorConfigurationModel()
                {
                    IsEnabled = true,
                    SensorName = sensorName,
                    DisplayName = displayName,
                    MacroName = macroName
                });
            }
        }

        /// <summary>
        /// The sensor, display and macro names all come from the shared attribute table, so entries
        /// match the ones built by GetDefaultTelemetryDashboardItems.
        /// </summary>
        private static void AddSensorModel(List<SensorConfigurationModel> list, TeleAttributes attrib) {

            // If GetValueByEnum returns null for this attribute, reading SensorName on the next
            // line throws NullReferenceException, and the list build that called this method stops
            // with it.
            TelemetryAttributeKeyValue teleElement = TelemetryAttributes.GetInstance().GetValueByEnum(attrib);

            // Routing the table names through the string overload keeps the enabled flag and the
            // null-list handling in one place for both overloads.
            AddSensorModel(list, teleElement.SensorName, teleElement.DisplayName, teleElement.MacroName);
        }

        /// <summary>
        /// This builds the list of selectable telemetry values for the selected model. The order
        /// is: the two transmitter battery entries, optionally the two timers, then entries for
        /// each configured sensor in configuration order. No duplicate check is made, so a sensor
        /// type configured twice contributes its entries twice.
        /// </summary>
        public static List<SensorConfigurationModel> PrepareSensorList(bool includeTimers)
        {
            // If no model is selected, or the model has no telemetry configuration, the
            // dereferences below throw.
            Model model = Globals.GlobalModelCache.getSelectedModel();
            // Both flags start false and are only ever set to true inside the loop. After the loop
            // they record whether any ESC or any RPM configuration appeared anywhere in the array,
            // whatever the order.
            bool includeEsc = false; bool includeRpm = false;
            // Entries are appended in call order, and nothing below sorts or removes them, so the
            // returned order is exactly the order of the AddSensorModel calls.
            List<SensorConfigurationModel> sensorList = new List<SensorConfigurationModel>();
            // An empty configuration array leaves the loop with nothing to do. The result then
            // holds only the two transmitter entries, plus the two timers when they are requested.
            // A null array throws at the loop's Length check, after those entries have already
            // been built.
            var sensorConfigArr = model.telemetryConfiguration.SensorConfigurations;

            //Add Transmitter Battery Percentage and Voltage
            AddSensorModel(sensorList, TransmitterBattPercentMacro, TransmitterBattPercentMacro, TransmitterBattPercentMacro);
            // The voltage entry, like the percentage entry above it, uses one string for all three
            // names. Together they always occupy the first two positions of the returned list.
            AddSensorModel(sensorList, TransmitterBattVoltsMacro, TransmitterBattVoltsMacro, TransmitterBattVoltsMacro);

            // With includeTimers true, the two timer entries come directly after the transmitter
            // pair. With false they are left out, and the configured sensors follow the
            // transmitter entries at once.
            if (includeTimers) {
                // Timer entries use fixed macro names rather than the attribute table, and their
                // titles are not translated here.
                AddSensorModel(sensorList, "Timer 1", "Timer 1", "$TIMER1_MIN");
                // Both timer macros are string literals. Unlike the sensor entries, they do not
                // follow changes made to the attribute table.
                AddSensorModel(sensorList, "Timer 2", "Timer 2", "$TIMER2_MIN");
            }


            // Configuration order decides list order. Unknown sensor types fall to the default
            // case and add nothing.
            for (int i = 0; i < sensorConfigArr.Length; i++) {
                
                // Elements are read by index and not checked. A null element throws when its
                // SensorType is read on the next line, and no list is returned.
                TelemetrySensorConfiguration _sensorConfig = sensorConfigArr[i];
                // For example, with includeTimers false and configurations [Rpm, ESC], the list is
                // the two transmitter entries, RPM, then the three ESC entries. No trailing RPM is
                // added because includeRpm is set. With [ESC] alone, the ESC entries come before a
                // single RPM at the very end.
                switch (_sensorConfig.SensorType) {
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Airspeed:
                       
                            // Single-attribute cases add one entry each. The attribute enum name
                            // need not match the sensor type name, as with Airspeed mapping to
                            // TeleAttributes.AIRSPEED here.
                            AddSensorModel(sensorList, TeleAttributes.AIRSPEED);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Altitude:

                            AddSensorModel(sensorList, TeleAttributes.Altitude);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Amperage:

                            AddSensorModel(sensorList, TeleAttributes.Curr);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Battery_Cells:
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Battery_Id:
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Battery_Limits:
                        // All four smart battery variants add the same twelve entries, for both
                        // battery 1 and battery 2, whatever the number of packs actually fitted.
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Battery_Realtime:

                            //Current (A), Cell Imb. (V), Temp(C), Voltage (V), Percent (%),Lowest Cell (V)
                            AddSensorModel(sensorList, TeleAttributes.Batt1Amps);
                            // The six battery 1 values are added first, then the six battery 2
                            // counterparts in the same order. Positions within the list are
                            // therefore stable for this sensor.
                            AddSensorModel(sensorList, TeleAttributes.Batt1Imb);
                            AddSensorModel(sensorList, TeleAttributes.Batt1Temp);
                            AddSensorModel(sensorList, TeleAttributes.Batt1Volt);
                            AddSensorModel(sensorList, TeleAttributes.Batt1Percent);
                            AddSensorModel(sensorList, TeleAttributes.Batt1LowestCell);
                            AddSensorModel(sensorList, TeleAttributes.Batt2Amps);
                            AddSensorModel(sensorList, TeleAttributes.Batt2Imb);
                            AddSensorModel(sensorList, TeleAttributes.Batt2Temp);
                            AddSensorModel(sensorList, TeleAttributes.Batt2Volt);
                            AddSensorModel(sensorList, TeleAttributes.Batt2Percent);
                            AddSensorModel(sensorList, TeleAttributes.Batt2LowestCell);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.RXBattery_Cells:
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.RXBattery_Id:
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.RXBattery_Limits:
                        // All four smart receiver battery variants add ten entries. There is no
                        // lowest-cell entry, unlike the flight smart battery.
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.RXBattery_Realtime:

                            //Current (A), Cell Imb. (V), Temp(C), Voltage (V), Percent (%)
                            AddSensorModel(sensorList, TeleAttributes.RxBatt1Amps);
                            // Receiver battery 1 entries come first, then battery 2 in the same
                            // order: current, imbalance, temperature, voltage and percent.
                            AddSensorModel(sensorList, TeleAttributes.RxBatt1Imb);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt1Temp);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt1Volt);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt1Percent);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt2Amps);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt2Imb);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt2Temp);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt2Volt);
                            AddSensorModel(sensorList, TeleAttributes.RxBatt2Percent);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.ESC:

                            // This flag makes an RPM entry be added after the loop when the model
                            // has no separate RPM sensor.
                            includeEsc = true;
                            // ESC adds current, voltage and FET temperature here. The RPM value
                            // that goes with an ESC is handled through the flag rather than in
                            // this case, so it lands at the end of the list instead of beside
                            // these entries.
                            AddSensorModel(sensorList, TeleAttributes.EscCurrent);
                            AddSensorModel(sensorList, TeleAttributes.EscVolt);
                            AddSensorModel(sensorList, TeleAttributes.ESC_tempFET);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Fp_mah:

                            // Flight pack entries are grouped by channel: current, capacity used
                            // and temperature for the first channel, then the same three for the
                            // second.
                            AddSensorModel(sensorList, TeleAttributes.Curr1);
                            AddSensorModel(sensorList, TeleAttributes.CapUsed1);
                            AddSensorModel(sensorList, TeleAttributes.FlightPack_temp_A);
                            AddSensorModel(sensorList, TeleAttributes.Curr2);
                            AddSensorModel(sensorList, TeleAttributes.CapUsed2);
                            AddSensorModel(sensorList, TeleAttributes.FlightPack_temp_B);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.GForce:

                            AddSensorModel(sensorList, TeleAttributes.GForceX);
                            AddSensorModel(sensorList, TeleAttributes.GForceY);
                            AddSensorModel(sensorList, TeleAttributes.GForceZ);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Turbine:

                            // The turbine case adds seven entries in a fixed order, from status
                            // through the off condition. A second turbine configuration repeats
                            // all seven.
                            AddSensorModel(sensorList, TeleAttributes.TurbineStatus);
                            AddSensorModel(sensorList, TeleAttributes.TurbineThrottle);
                            AddSensorModel(sensorList, TeleAttributes.TurbinePackVolt);
                            AddSensorModel(sensorList, TeleAttributes.TurbinePumpVolt);
                            AddSensorModel(sensorList, TeleAttributes.TurbineRpm43);
                            AddSensorModel(sensorList, TeleAttributes.TurbineEGT);
                            AddSensorModel(sensorList, TeleAttributes.TurbineOffCond);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Lipomon:

                            // This sensor type adds voltage, temperature and imbalance through the
                            // Lipo7 attributes. The 14-cell case below adds voltage and imbalance
                            // only.
                            AddSensorModel(sensorList, TeleAttributes.Lipo7Volt);
                            AddSensorModel(sensorList, TeleAttributes.Lipo7Temp);
                            AddSensorModel(sensorList, TeleAttributes.Lipo7Imb);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.LiPoMon14Cell:

                            AddSensorModel(sensorList, TeleAttributes.Lipo14Volt);
                            AddSensorModel(sensorList, TeleAttributes.Lipo14Imb);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.PowerBox:

                            // Both voltages are added before both capacities, so the list groups
                            // this sensor by measurement rather than by channel.
                            AddSensorModel(sensorList, TeleAttributes.PowerBoxVolt1);
                            AddSensorModel(sensorList, TeleAttributes.PowerBoxVolt2);
                            AddSensorModel(sensorList, TeleAttributes.PowerBoxCapacity1);
                            AddSensorModel(sensorList, TeleAttributes.PowerBoxCapacity2);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Rpm:
                            // This flag suppresses the extra RPM entry that an ESC would otherwise
                            // add at the end, so RPM appears only once.
                            includeRpm = true;
                            // The entry is added at the RPM sensor's own position. A second RPM
                            // configuration adds it again, because the flag only controls the ESC
                            // fallback after the loop.
                            AddSensorModel(sensorList, TeleAttributes.RPM);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Rx:

                            // A receiver sensor contributes the flight mode value only.
                            AddSensorModel(sensorList, TeleAttributes.FltMode);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Rx_mah:

                            // Receiver pack entries are grouped by channel: current, capacity used
                            // and voltage for the first, then the same three for the second.
                            AddSensorModel(sensorList, TeleAttributes.RxPackCurr1);
                            AddSensorModel(sensorList, TeleAttributes.RxPackCapUsed1);
                            AddSensorModel(sensorList, TeleAttributes.RxPackVolt1);
                            AddSensorModel(sensorList, TeleAttributes.RxPackCurr2);
                            AddSensorModel(sensorList, TeleAttributes.RxPackCapUsed2);
                            AddSensorModel(sensorList, TeleAttributes.RxPackVolt2);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Temperature:

                            AddSensorModel(sensorList, TeleAttributes.Temp);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Volt:

                            AddSensorModel(sensorList, TeleAttributes.Volt);
                            break;
                        // A GPS configuration adds a single course entry.
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.GPS:
                            AddSensorModel(sensorList, TeleAttributes.GpsCourse);
                            break;
                        case Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.RecXLrsQOS:

                            // The link-quality sensor adds seven entries. RxDbm and TxVoltage are
                            // two of the attributes GetDefaultTelemetryDashboardItems uses, so for
                            // a model with this sensor the list includes entries matching those
                            // default dashboard items.
                            AddSensorModel(sensorList, TeleAttributes.RXA);
                            AddSensorModel(sensorList, TeleAttributes.RXB);
                            AddSensorModel(sensorList, TeleAttributes.RxDbm);
                            AddSensorModel(sensorList, TeleAttributes.TxVoltage);
                            AddSensorModel(sensorList, TeleAttributes.RXL);
                            AddSensorModel(sensorList, TeleAttributes.RXR);
                            AddSensorModel(sensorList, TeleAttributes.Qos);
                            break;
                        default:
                            break;
                }
            }
                
            //If an ESC config was found but there was no RPM config - manually add RPM
            if (includeEsc && !includeRpm) {
                // When this runs, RPM becomes the last entry, after every configured sensor. It is
                // added once however many ESC configurations appeared.
                AddSensorModel(sensorList, TeleAttributes.RPM);
            }

            // A new list is built on every call and not cached, so it reflects the model selected
            // at the moment of the call.
            return sensorList;
        }

        /// <summary>
        /// Keys are the English titles and tags that telemetry code passes in. Values are the
        /// strings for the current locale. Dictionary.Add throws on a duplicate key, so a repeated
        /// key would stop the fill and leave the lookup incomplete.
        /// </summary>
        private static void FillSensorLangTitlesvalues() {
            // A new instance is stored first, so a refill never adds to the previous dictionary
            // and cannot collide with keys from an earlier fill. Only a key repeated within this
            // method can make Add throw.
            SensorLangTitleList = new Dictionary<string, string>();
            // Every value is read eagerly through the application context's resources. The strings
            // stay in the language that was active at fill time until InitializeSensorDictionary
            // runs again.
            SensorLangTitleList.Add("Empty", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_13734_8772));
            SensorLangTitleList.Add("RPM", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30335_75765));
            SensorLangTitleList.Add("Volts", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_13731_8766));
            SensorLangTitleList.Add("Temperature", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_14437_9589));
            SensorLangTitleList.Add("Amps", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_31262_89263));
            SensorLangTitleList.Add("PowerBox", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_16720_13143));
            SensorLangTitleList.Add("Airspeed", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_14477_9625));
            SensorLangTitleList.Add("Altitude", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_14456_9605));
            SensorLangTitleList.Add("Vario", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_24219_43416));
            SensorLangTitleList.Add("GForce", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_19409_22924));
            SensorLangTitleList.Add("Turbine", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_19486_23165));
            SensorLangTitleList.Add("GPS", Android.App.Application.Context.Resources.GetString(Resource.String.GPS));
            SensorLangTitleList.Add("ESC", Android.App.Application.Context.Resources.GetString(Resource.String.ESC));
            SensorLangTitleList.Add("Smart ESC", Android.App.Application.Context.Resources.GetString(Resource.String.SmartESCTitle));
            SensorLangTitleList.Add("Rx Pack mAh", Android.App.Application.Context.Resources.GetString(Resource.String.RX_Pack_mAh));
            SensorLangTitleList.Add("AS3X", Android.App.Application.Context.Resources.GetString(Resource.String.AS3X_Legacy));
            SensorLangTitleList.Add("Flight Pack mAh", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_24362_59165));
            // Some names appear under more than one key, such as "Alpha-6™" and "Alpha6", or
            // "Flight Log" and "Flightlog". The lookup forgives only case and outer whitespace, so
            // each spelling that callers pass needs its own key, and the trade mark sign must
            // match exactly.
            SensorLangTitleList.Add("Alpha-6™", Android.App.Application.Context.Resources.GetString(Resource.String.Aplha6));
            SensorLangTitleList.Add("Gyroscope", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30282_74970));
            // Both the short "userDefN" keys and the "User Defined N" keys map to the same
            // resources, so either form translates the same way.
            SensorLangTitleList.Add("userDef1", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedOne));
            SensorLangTitleList.Add("userDef2", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedTwo));
            SensorLangTitleList.Add("userDef3", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedThree));
            SensorLangTitleList.Add("userDef4", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedFour));
            SensorLangTitleList.Add("6S LiPoMon", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_24370_45116));
            SensorLangTitleList.Add("14S LiPoMon", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_24371_45131));
            SensorLangTitleList.Add("Text Gen", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_24373_45161));
            // The resource read for "Rx V" is the same one GetGaugeDisplayInfoMapping uses as the
            // RXVolts gauge label, so the translated title and the gauge label show the same text.
            SensorLangTitleList.Add("Rx V", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_24360_44966));
            SensorLangTitleList.Add("Flight Log", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_14230_9337));
            SensorLangTitleList.Add("Smart Battery", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBattery));
            // The smart battery keys resolve the same SmartBatt resources that
            // GetGaugeDisplayInfoMapping gives the Batt1 and Batt2 gauges, so these titles match
            // those gauge labels in every language.
            SensorLangTitleList.Add("Batt 1 Current", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt1Amps));
            SensorLangTitleList.Add("Batt 1 Imb", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt1Imb));
            SensorLangTitleList.Add("Batt 1 Temp", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt1Temp));
            SensorLangTitleList.Add("Batt 1 Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt1Volt));
            SensorLangTitleList.Add("Batt 1 Percent", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt1Percent));
            SensorLangTitleList.Add("Batt 1 Lowest Cell", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt1LowestCell));
            SensorLangTitleList.Add("Batt 2 Current", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt2Amps));
            SensorLangTitleList.Add("Batt 2 Imb", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt2Imb));
            SensorLangTitleList.Add("Batt 2 Temp", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt2Temp));
            SensorLangTitleList.Add("Batt 2 Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt2Volt));
            SensorLangTitleList.Add("Batt 2 Percent", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt2Percent));
            SensorLangTitleList.Add("Batt 2 Lowest Cell", Android.App.Application.Context.Resources.GetString(Resource.String.SmartBatt2LowestCell));
            SensorLangTitleList.Add("Smart RX Battery", Android.App.Application.Context.Resources.GetString(Resource.String.SmartRXBattery));
            SensorLangTitleList.Add("RX Batt 1 Current", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt1Amps));
            SensorLangTitleList.Add("RX Batt 1 Imb", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt1Imb));
            SensorLangTitleList.Add("RX Batt 1 Temp", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt1Temp));
            SensorLangTitleList.Add("RX Batt 1 Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt1Volt));
            SensorLangTitleList.Add("RX Batt 2 Current", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt2Amps));
            SensorLangTitleList.Add("RX Batt 2 Imb", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt2Imb));
            SensorLangTitleList.Add("RX Batt 2 Temp", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt2Temp));
            SensorLangTitleList.Add("RX Batt 2 Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.RXSmartBatt2Volt));
            SensorLangTitleList.Add("Not Bound", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82331));
            SensorLangTitleList.Add("No Data", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82332));
            SensorLangTitleList.Add("Flight Pack Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30338_75810));
            SensorLangTitleList.Add("RX Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82335));
            SensorLangTitleList.Add("Flightlog", Android.App.Application.Context.Resources.GetString(Resource.String.FlightLog));
            SensorLangTitleList.Add("Alpha6", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_32397_100189));
            SensorLangTitleList.Add("User Defined 1", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedOne));
            SensorLangTitleList.Add("User Defined 2", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedTwo));
            SensorLangTitleList.Add("User Defined 3", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedThree));
            SensorLangTitleList.Add("User Defined 4", Android.App.Application.Context.Resources.GetString(Resource.String.UserDefinedFour));
            // These two keys are short forms. The full TransmitterBattPercentMacro and
            // TransmitterBattVoltsMacro strings have no key of their own and come back from the
            // lookup unchanged.
            SensorLangTitleList.Add("Trans.Batt. % age", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82333));
            SensorLangTitleList.Add("UserTrans.Batt.Volt.", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82334));
            SensorLangTitleList.Add("Frame Loss", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82336));
            SensorLangTitleList.Add("Holds", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30776_82337));
            SensorLangTitleList.Add("Receiver", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_14244_9357));
            SensorLangTitleList.Add("Max Temperature", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103601));
            SensorLangTitleList.Add("Min RPM", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103602));
            SensorLangTitleList.Add("Max RPM", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103603));
            SensorLangTitleList.Add("Flight Pack", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103604));
            SensorLangTitleList.Add("Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103605));
            SensorLangTitleList.Add("Min Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103606));
            SensorLangTitleList.Add("Max Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103607));
            SensorLangTitleList.Add("PowerBox Volt1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103609));
            SensorLangTitleList.Add("PowerBox Volt2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103610));
            SensorLangTitleList.Add("PowerBox Capacity1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103611));
            SensorLangTitleList.Add("PowerBox Capacity2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103612));
            SensorLangTitleList.Add("POWERBOX_alarms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103613));
            SensorLangTitleList.Add("Altitude-Vario", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103614));
            SensorLangTitleList.Add("Min Altitude", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103616));
            SensorLangTitleList.Add("Max Altitude", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103617));
            // The vario keys differ only in their numeric suffix. A caller's tag must carry the
            // exact digits, including the leading zero, to match.
            SensorLangTitleList.Add("VARIO_delta_0250ms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103618));
            SensorLangTitleList.Add("VARIO_delta_0500ms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103619));
            SensorLangTitleList.Add("VARIO_delta_1000ms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103620));
            SensorLangTitleList.Add("VARIO_delta_1500ms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103621));
            SensorLangTitleList.Add("VARIO_delta_2000ms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103622));
            SensorLangTitleList.Add("VARIO_delta_3000ms", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103623));
            SensorLangTitleList.Add("Min Speed", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103624));
            SensorLangTitleList.Add("Max Speed", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103625));
            SensorLangTitleList.Add("Current", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103626));
            SensorLangTitleList.Add("GFORCE X", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103627));
            SensorLangTitleList.Add("GFORCE Y", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103628));
            SensorLangTitleList.Add("GFORCE Z", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103629));
            SensorLangTitleList.Add("GFORCE X Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103630));
            SensorLangTitleList.Add("GFORCE Y Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103631));
            SensorLangTitleList.Add("GFORCE Z Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103632));
            SensorLangTitleList.Add("GFORCE X Min", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103633));
            SensorLangTitleList.Add("GFORCE Y Min", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103634));
            SensorLangTitleList.Add("GFORCE Z Min", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103635));
            SensorLangTitleList.Add("Receiver Charge Consumption", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103636));
            // Tag-style keys with underscores sit beside readable titles such as "Receiver Charge
            // Consumption". Callers may pass either form, and both resolve through the same scan.
            SensorLangTitleList.Add("RxPACK_current_A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103637));
            SensorLangTitleList.Add("RxPACK_chargeUsed_A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103638));
            SensorLangTitleList.Add("RxPACK_volts_A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103639));
            SensorLangTitleList.Add("RxPACK_current_B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103640));
            SensorLangTitleList.Add("RxPACK_chargeUsed_B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103641));
            SensorLangTitleList.Add("RxPACK_volts_B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103642));
            SensorLangTitleList.Add("Flight Pack Charge Consumption", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103643));
            SensorLangTitleList.Add("FlightPACK_current_A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103644));
            SensorLangTitleList.Add("FlightPACK_chargeUsed_A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103645));
            SensorLangTitleList.Add("FlightPACK_temp_A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103646));
            SensorLangTitleList.Add("FlightPACK_current_B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103647));
            SensorLangTitleList.Add("FlightPACK_chargeUsed_B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103648));
            SensorLangTitleList.Add("FlightPACK_temp_B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103649));
            SensorLangTitleList.Add("GYRO", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103650));
            SensorLangTitleList.Add("GYRO X", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103651));
            SensorLangTitleList.Add("GYRO Y", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103652));
            SensorLangTitleList.Add("GYRO Z", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103653));
            SensorLangTitleList.Add("GYRO X Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103654));
            SensorLangTitleList.Add("GYRO Y Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103655));
            SensorLangTitleList.Add("GYRO Z Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103656));
            SensorLangTitleList.Add("LIPOMON14", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103657));
            SensorLangTitleList.Add("Lipo14 Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103658));
            SensorLangTitleList.Add("Lipo14 Imbal", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103659));
            SensorLangTitleList.Add("Airspeed Max", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103662));
            SensorLangTitleList.Add("TURBINE_status", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103663));
            SensorLangTitleList.Add("TURBINE_throttle", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103664));
            SensorLangTitleList.Add("TURBINE_packVoltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103665));
            SensorLangTitleList.Add("TURBINE_pumpVoltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103666));
            SensorLangTitleList.Add("TURBINE RPM", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103667));
            SensorLangTitleList.Add("TURBINE EGT", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103668));
            SensorLangTitleList.Add("TURBINE_OFF_COND", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_1036680));
            SensorLangTitleList.Add("ESC RPM", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103669));
            SensorLangTitleList.Add("ESC_voltsInput", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103670));
            SensorLangTitleList.Add("ESC_tempFET", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103671));
            SensorLangTitleList.Add("ESC_currentMotor", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103672));
            SensorLangTitleList.Add("ESC_tempBEC", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103673));
            SensorLangTitleList.Add("ESC_currentBEC", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103674));
            SensorLangTitleList.Add("ESC_voltsBEC", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103675));
            SensorLangTitleList.Add("ESC_throttle", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103676));
            SensorLangTitleList.Add("ESC_powerOut", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103677));
            SensorLangTitleList.Add("ALPHA6_volts", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103679));
            SensorLangTitleList.Add("ALPHA6_state_FM", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103680));
            SensorLangTitleList.Add("Gain Roll", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103681));
            SensorLangTitleList.Add("Gain Pitch", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103682));
            SensorLangTitleList.Add("Gain Yaw", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103683));
            SensorLangTitleList.Add("Att Roll", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103684));
            SensorLangTitleList.Add("Att Pitch", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103685));
            SensorLangTitleList.Add("Att Yaw", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103686));
            SensorLangTitleList.Add("LipoMon6", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103687));
            SensorLangTitleList.Add("Lipo6 Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103688));
            SensorLangTitleList.Add("Lipo6 Temp", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103689));
            SensorLangTitleList.Add("Lipo6 Imbal", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103690));
            SensorLangTitleList.Add("TextGen", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103691));
            SensorLangTitleList.Add("TEXTGEN_lineNumber", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103692));
            SensorLangTitleList.Add("UserDefined1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103693));
            SensorLangTitleList.Add("UD1_sField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103694));
            SensorLangTitleList.Add("UD1_sField2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103695));
            SensorLangTitleList.Add("UD1_sField3", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103696));
            SensorLangTitleList.Add("UD1_uField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103697));
            SensorLangTitleList.Add("UD1_uField2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103698));
            SensorLangTitleList.Add("UD1_uField3", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103699));
            SensorLangTitleList.Add("UD1_uField4", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103700));
            SensorLangTitleList.Add("UserDefined2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103701));
            SensorLangTitleList.Add("UD2_sField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103702));
            // This key has a lower-case f, unlike its neighbours. Because the lookup lowercases
            // both sides, a caller passing "UD2_sField2" still matches it. A second key that
            // differed only by that letter would not make Add throw, but the lookup would return
            // whichever entry enumerates first.
            SensorLangTitleList.Add("UD2_sfield2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103703));
            SensorLangTitleList.Add("UD2_uField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103704));
            SensorLangTitleList.Add("UD2_uField2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103705));
            SensorLangTitleList.Add("UD2_uField3", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103706));
            SensorLangTitleList.Add("UD2_u32Field", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103707));
            SensorLangTitleList.Add("UserDefined3", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103708));
            SensorLangTitleList.Add("UD3_sField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103709));
            SensorLangTitleList.Add("UD3_sField2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103710));
            SensorLangTitleList.Add("UD3_uField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103711));
            SensorLangTitleList.Add("UD3_uField2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103712));
            SensorLangTitleList.Add("UD3_uField3", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103713));
            SensorLangTitleList.Add("UD3_s32Field", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103714));
            SensorLangTitleList.Add("UserDefined4", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103715));
            SensorLangTitleList.Add("UD4_uField1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103716));
            SensorLangTitleList.Add("UD4_s32Field", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103717));
            SensorLangTitleList.Add("UD4_u32Field1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103718));
            SensorLangTitleList.Add("UD4_u32Field2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103719));
            SensorLangTitleList.Add("GPS Altitude", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103720));
            SensorLangTitleList.Add("Latitude", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103721));
            SensorLangTitleList.Add("Longitude", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103722));
            SensorLangTitleList.Add("GPSLOC_course", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103723));
            SensorLangTitleList.Add("HDOP", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103724));
            // This key keeps its leading dollar sign, so the caller's tag must include it. Trim
            // removes only whitespace.
            SensorLangTitleList.Add("$utc", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103726));
            SensorLangTitleList.Add("GPS No of Satellites", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103727));
            SensorLangTitleList.Add("GPS Distance", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103728));
            SensorLangTitleList.Add("QOS", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103729));
            SensorLangTitleList.Add("Remote Receiver A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103730));
            SensorLangTitleList.Add("Remote Receiver B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103731));
            SensorLangTitleList.Add("Remote Receiver L", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103732));
            SensorLangTitleList.Add("Min Rx Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103736));
            SensorLangTitleList.Add("Max Rx Voltage", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103737));
            SensorLangTitleList.Add("Bind", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103738));
            SensorLangTitleList.Add("Bind Type", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103739));
            SensorLangTitleList.Add("Transmitter", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103740));
            SensorLangTitleList.Add("Tx Battery", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103741));
            SensorLangTitleList.Add("Tx Battery%", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103742));
            SensorLangTitleList.Add("Flight Mode", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103743));
            SensorLangTitleList.Add("Trims", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103744));
            SensorLangTitleList.Add("Throttle Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103745));
            SensorLangTitleList.Add("Aileron Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103746));
            SensorLangTitleList.Add("Elevator Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103747));
            SensorLangTitleList.Add("Rudder Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103748));
            SensorLangTitleList.Add("Left Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103749));
            SensorLangTitleList.Add("Right Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103750));
            SensorLangTitleList.Add("Left Top Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_LeftTopClicks));
            SensorLangTitleList.Add("Right Top Trim Clicks", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_RightTopClicks));
            SensorLangTitleList.Add("AS3X Gain Roll", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103752));
            SensorLangTitleList.Add("AS3X Gain Pitch", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103753));
            SensorLangTitleList.Add("AS3X Gain Yaw", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103754));
            SensorLangTitleList.Add("AS3X Head Roll", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103755));
            SensorLangTitleList.Add("AS3X Head Pitch", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103756));
            SensorLangTitleList.Add("AS3X Head Yaw", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103757));
            SensorLangTitleList.Add("AS3X Active Roll", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103758));
            SensorLangTitleList.Add("AS3X Active Pitch", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103759));
            SensorLangTitleList.Add("AS3X Active Yaw", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103760));
            SensorLangTitleList.Add("LAPTIMER", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103761));
            SensorLangTitleList.Add("Lap Number", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103762));
            SensorLangTitleList.Add("Gate Number", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103763));
            SensorLangTitleList.Add("Last Lap Time", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103764));
            SensorLangTitleList.Add("Gate Time", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103765));
            // The checklist keys are upper case, but both sides are lowercased before comparing,
            // so a title in any case still finds them.
            SensorLangTitleList.Add("Pre-Flight Setup", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_6937_12274));
            SensorLangTitleList.Add("CANOPY ATTACHED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103767));
            SensorLangTitleList.Add("RX BATTERY TEST", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103768));
            SensorLangTitleList.Add("FUEL TANK FULL", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103769));
            SensorLangTitleList.Add("HATCH ATTACHED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103770));
            SensorLangTitleList.Add("TEST CONTROLS", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103771));
            SensorLangTitleList.Add("WING BOLTS SECURED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103772));
            SensorLangTitleList.Add("AIR IN RETRACTS", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103773));
            SensorLangTitleList.Add("PROP SECURED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103774));
            SensorLangTitleList.Add("RESET TIMER", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103775));
            SensorLangTitleList.Add("FLAP POSITION", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103776));
            SensorLangTitleList.Add("IGNITION BATTERY CHARGED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103777));
            SensorLangTitleList.Add("FUEL PLUG IN PLACE", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103778));
            SensorLangTitleList.Add("FLIGHT BATTERY CHARGED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103779));
            SensorLangTitleList.Add("THROTTLE TRIM POSITION", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103780));
            SensorLangTitleList.Add("GYRO INITIALIZED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103781));
            SensorLangTitleList.Add("GYRO GAIN POSITION", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103782));
            SensorLangTitleList.Add("GOVERNOR GAIN POSITION", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103783));
            SensorLangTitleList.Add("GLOW DRIVER ACTIVATED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103784));
            SensorLangTitleList.Add("BLADE BOLTS TIGHTENED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103785));
            SensorLangTitleList.Add("TRAY RADIOS", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103786));
            SensorLangTitleList.Add("GPS ACQUIRED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103787));
            SensorLangTitleList.Add("BATTERY CHARGED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103788));
            SensorLangTitleList.Add("FLIGHT MODE SELECTED", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103789));
            SensorLangTitleList.Add("RETRACTS DOWN", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103790));
            SensorLangTitleList.Add("TIMER", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103791));
            SensorLangTitleList.Add("Remaining Time 1", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103792));
            SensorLangTitleList.Add("Remaining Time 2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103793));
            SensorLangTitleList.Add("Remote Receiver R", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103809));
            SensorLangTitleList.Add("Signal Strength", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103810));
            SensorLangTitleList.Add("UNITS", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103811));
            SensorLangTitleList.Add("Length", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_82797_103812));
            SensorLangTitleList.Add("Digital Switch Position", Android.App.Application.Context.Resources.GetString(Resource.String.Digital_Sw_Pos));
            SensorLangTitleList.Add("Analog Switch Position", Android.App.Application.Context.Resources.GetString(Resource.String.Analog_Sw_Pos));
            SensorLangTitleList.Add("Switch A", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21221_27113));
            SensorLangTitleList.Add("Switch B", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21222_27118));
            SensorLangTitleList.Add("Switch C", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21223_27123));
            SensorLangTitleList.Add("Switch D", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21224_27128));
            SensorLangTitleList.Add("Switch D2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21229_27154));
            SensorLangTitleList.Add("Switch E", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21225_27133));
            SensorLangTitleList.Add("Switch E2", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21225_27134));
            SensorLangTitleList.Add("Switch F", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21226_27138));
            SensorLangTitleList.Add("Switch G", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21227_27143));
            SensorLangTitleList.Add("Switch H", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21228_27148));
            SensorLangTitleList.Add("Switch I", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_21229_27153));
            SensorLangTitleList.Add("Throttle Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27446_61787));
            SensorLangTitleList.Add("Aileron Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27447_61802));
            SensorLangTitleList.Add("Elevator Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27448_61817));
            SensorLangTitleList.Add("Rudder Stick", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_27449_61832));
            SensorLangTitleList.Add("Right Knob", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_15471_11124));
            SensorLangTitleList.Add("Left Slider", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30389_76575));
            // If any GetString in the sequence throws, the entries before it stay and those after
            // it are never added. GetSensorLangValue then returns untranslated titles for the
            // missing keys.
            SensorLangTitleList.Add("Right Slider", Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_30390_76590));

        }


        /// <summary>
        /// If the value exists, don't replace it.  
        /// </summary>
        public static void AddSensorRange(Dictionary<Configuration.GaugeInputType, Range> ranges, Configuration.GaugeInputType type, float minVal, float maxVal) {
            //Don't update if key added already
            if (ranges != null  && !ranges.ContainsKey(type)) {
                // The arguments may come in either order. For example, (10, 0) is stored as 0 to
                // 10 and padded to -1 to 11. Without the swap, a reversed pair would make Range
                // shrink instead of pad.
                float low = Math.Min(minVal, maxVal);
                // With equal arguments, low and high hold the same value and the stored range has
                // zero width.
                float high = Math.Max(minVal, maxVal);
                // Add runs only after the ContainsKey check, so a duplicate key never reaches it,
                // and the first range stored for a gauge type is never replaced. For example, if
                // an ESC configuration stores the default RPM range before an RPM sensor is
                // reached, the RPM sensor's own limits are ignored.
                ranges.Add(type, new Range(low, high));
            }
        }

        /// <summary>
        /// Determines the units of measure and name ID for the user to see in a control.
        /// </summary>
        public static Dictionary<Configuration.GaugeInputType, DisplayInfo> GetGaugeDisplayInfoMapping()
        {
            // A new dictionary is built on every call, so callers may change it freely. Gauge
            // types missing here, such as TxPercent, have no unit or label mapping, and indexing
            // this dictionary with them throws KeyNotFoundException.
            return new Dictionary<Configuration.GaugeInputType, DisplayInfo>() {
                { Configuration.GaugeInputType.Airspeed,        new DisplayInfo(Configuration.UnitType.MilesPerHour,            Resource.String.Airspeed) },//user
                { Configuration.GaugeInputType.Altitude,        new DisplayInfo(Configuration.UnitType.Feet,                    Resource.String.Altitude) },//user
                { Configuration.GaugeInputType.Amperage,        new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.Amps) },//user
                { Configuration.GaugeInputType.Batt1Amps,       new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.SmartBatt1Amps) },//user
                { Configuration.GaugeInputType.Batt1Imb,        new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.SmartBatt1Imb) },//user
                { Configuration.GaugeInputType.Batt1Temp,       new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.SmartBatt1Temp) },//user
                { Configuration.GaugeInputType.Batt1Volt,       new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.SmartBatt1Volt) },//user
                { Configuration.GaugeInputType.Batt1Percent,    new DisplayInfo(Configuration.UnitType.Percent,                 Resource.String.SmartBatt1Percent) },//user
                { Configuration.GaugeInputType.Batt1LowestCell, new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.SmartBatt1LowestCell) },//user
                { Configuration.GaugeInputType.Batt2Amps,       new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.SmartBatt2Amps) },//user
                { Configuration.GaugeInputType.Batt2Imb,        new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.SmartBatt2Imb) },//user
                { Configuration.GaugeInputType.Batt2Temp,       new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.SmartBatt2Temp) },//user
                { Configuration.GaugeInputType.Batt2Volt,       new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.SmartBatt2Volt) },//user
                { Configuration.GaugeInputType.Batt2Percent,    new DisplayInfo(Configuration.UnitType.Percent,                 Resource.String.SmartBatt2Percent) },//user
                { Configuration.GaugeInputType.Batt2LowestCell, new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.SmartBatt2LowestCell) },//user
                { Configuration.GaugeInputType.EscTemp,         new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.EscFetTemp) },//user
                { Configuration.GaugeInputType.EscCurrent,      new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.EscAmps) },//user
                { Configuration.GaugeInputType.EscVolts,        new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.EscVolts) },//user
                { Configuration.GaugeInputType.FPMahCurrent1,   new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.FpMahAmpsA) },//user
                { Configuration.GaugeInputType.FPMahCurrent2,   new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.FpMahAmpsB) },//user
                { Configuration.GaugeInputType.FPMahTemp1,      new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.FpMahTempA) },//user
                { Configuration.GaugeInputType.FPMahTemp2,      new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.FpMahTempB) },//user
                { Configuration.GaugeInputType.FPMahCap1,       new DisplayInfo(Configuration.UnitType.Milliampere_per_Hour,    Resource.String.FpMahCapA) },//user
                { Configuration.GaugeInputType.FPMahCap2,       new DisplayInfo(Configuration.UnitType.Milliampere_per_Hour,    Resource.String.FpMahCapB) },//user
                { Configuration.GaugeInputType.GForceX,         new DisplayInfo(Configuration.UnitType.Scalar,                  Resource.String.GForceX) },//user
                { Configuration.GaugeInputType.GForceY,         new DisplayInfo(Configuration.UnitType.Scalar,                  Resource.String.GForceY) },//user
                { Configuration.GaugeInputType.GForceZ,         new DisplayInfo(Configuration.UnitType.Scalar,                  Resource.String.GForceZ) },//user
                { Configuration.GaugeInputType.TurbVolts,       new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.TurbineVolts) },//user
                { Configuration.GaugeInputType.TurbPumpVolts,   new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.TurbinePumpVolts) },//user
                { Configuration.GaugeInputType.TurbRPM,         new DisplayInfo(Configuration.UnitType.RotationsPerMinute,      Resource.String.TurbineRpm) },//user
                { Configuration.GaugeInputType.TurbFlowRate,    new DisplayInfo(Configuration.UnitType.KilogramsPerSecond,      Resource.String.TurbineFlowRate) },//user
                { Configuration.GaugeInputType.TurbFuel,        new DisplayInfo(Configuration.UnitType.milliliter,              Resource.String.TurbineFuel) },//user
                { Configuration.GaugeInputType.TurbEGT,         new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.TurbineEGT) },//user
                { Configuration.GaugeInputType.LiPoMonVolts,    new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.Lipo14SVolts) },//user
                { Configuration.GaugeInputType.LiPoMonImb,      new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.Lipo14SImbalance) },//user
                { Configuration.GaugeInputType.LiPoMonVolts6,   new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.Lipo6SVolts) },//user
                { Configuration.GaugeInputType.LiPoMonImb6,     new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.Lipo6SImbalance) },//user
                { Configuration.GaugeInputType.LiPoMonTemp6,    new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.Lipo6STemp) },//user
                { Configuration.GaugeInputType.RXMahCurrent1,   new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.RxMahAmpsA) },//user
                { Configuration.GaugeInputType.RXMahCurrent2,   new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.RxMahAmpsB) },//user
                { Configuration.GaugeInputType.RXMahCap1,       new DisplayInfo(Configuration.UnitType.Milliampere_per_Hour,    Resource.String.RxMahCapA) },//user
                { Configuration.GaugeInputType.RXMahCap2,       new DisplayInfo(Configuration.UnitType.Milliampere_per_Hour,    Resource.String.RxMahCapB) },//user
                { Configuration.GaugeInputType.RXMahVolts1,     new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.RxMahVoltsA) },//user
                { Configuration.GaugeInputType.RXMahVolts2,     new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.RxMahVoltsB) },//user
                { Configuration.GaugeInputType.RPM,             new DisplayInfo(Configuration.UnitType.RotationsPerMinute,      Resource.String.RPM) },//user
                { Configuration.GaugeInputType.RXVolts,         new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.AirWare_24360_44966) },//user
                { Configuration.GaugeInputType.Temperature,     new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.Temperature) },//user
                { Configuration.GaugeInputType.PowerBoxCap1,    new DisplayInfo(Configuration.UnitType.Milliampere_per_Hour,    Resource.String.PowerBoxCap1) },//user
                { Configuration.GaugeInputType.PowerBoxCap2,    new DisplayInfo(Configuration.UnitType.Milliampere_per_Hour,    Resource.String.PowerBoxCap2) },//user
                { Configuration.GaugeInputType.PowerBoxVolt1,   new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.PowerBoxVolt1) },//user
                { Configuration.GaugeInputType.PowerBoxVolt2,   new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.PowerBoxVolt2) },//user
                { Configuration.GaugeInputType.PackVolts,       new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.Volts) },//user
                { Configuration.GaugeInputType.RXSmartBatt1Amps,new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.RXSmartBatt1Amps) },//user
                { Configuration.GaugeInputType.RXSmartBatt1Imb, new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.RXSmartBatt1Imb) },//user
                { Configuration.GaugeInputType.RXSmartBatt1Temp,new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.RXSmartBatt1Temp) },//user
                { Configuration.GaugeInputType.RXSmartBatt1Volt,new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.RXSmartBatt1Volt) },//user
                { Configuration.GaugeInputType.RXSmartBatt1Perc,new DisplayInfo(Configuration.UnitType.Percent,                 Resource.String.RXSmartBatt1Percent) },//user
                { Configuration.GaugeInputType.RXSmartBatt2Amps,new DisplayInfo(Configuration.UnitType.Amps,                    Resource.String.RXSmartBatt2Amps) },//user
                { Configuration.GaugeInputType.RXSmartBatt2Imb, new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.RXSmartBatt2Imb) },//user
                { Configuration.GaugeInputType.RXSmartBatt2Temp,new DisplayInfo(Configuration.UnitType.TemperatureInCel,        Resource.String.RXSmartBatt2Temp) },//user
                { Configuration.GaugeInputType.RXSmartBatt2Volt,new DisplayInfo(Configuration.UnitType.Volts,                   Resource.String.RXSmartBatt2Volt) },//user
                { Configuration.GaugeInputType.RXSmartBatt2Perc,new DisplayInfo(Configuration.UnitType.Percent,                 Resource.String.RXSmartBatt2Percent) }//user
            };
        }

        /// <summary>
        /// Called to build the configuration UI ranges.  
        /// </summary>
        public static Dictionary<Configuration.GaugeInputType, Range> BuildRangesDictionary(TelemetrySensorConfiguration[] configs) {

            // A fresh dictionary is built on every call. Battery cell counts are read from the
            // handler during the call, so building again after telemetry arrives can give
            // different voltage ranges.
            Dictionary<Configuration.GaugeInputType, Range> ranges = new Dictionary<Configuration.GaugeInputType, Range>();

            //Transmitter battery percentage
            AddSensorRange(ranges, Configuration.GaugeInputType.TxPercent, 0, 100);

            //Rest of the sensors
            for (int i = 0; i < configs.Length; i++) {
                // configs must not be null, because the loop condition reads its Length. A null
                // element throws when SensorType is read on the next line, and the ranges gathered
                // so far are lost.
                TelemetrySensorConfiguration config = configs[i];
                TelemetrySensor.SensorType type = config.SensorType;

                // Sensors are handled in array order. Since AddSensorRange keeps the first range
                // per key, two configurations of the same type leave only the first one's limits
                // in effect.
                switch (type) {
                    case TelemetrySensor.SensorType.Airspeed: {
                            // Each case casts Configuration to the type matching SensorType. A
                            // configuration of another type throws InvalidCastException, which
                            // aborts the whole build.
                            Configuration.AirspeedSensorConfiguration airSpeedConfig = (Configuration.AirspeedSensorConfiguration)config.Configuration;
                            // For example, MinVal 0 and MaxVal 200 store -20 to 220.
                            AddSensorRange(ranges, Configuration.GaugeInputType.Airspeed, airSpeedConfig.MinVal, airSpeedConfig.MaxVal);
                        }
                        break;
                    case TelemetrySensor.SensorType.Altitude: {
                            Configuration.AltitudeSensorConfiguration altitudeConfig = (Configuration.AltitudeSensorConfiguration)config.Configuration;
                            AddSensorRange(ranges, Configuration.GaugeInputType.Altitude, altitudeConfig.MinVal, altitudeConfig.MaxVal);
                        }
                        break;
                    case TelemetrySensor.SensorType.Amperage: {
                            Configuration.AmperageSensorConfiguration amptagesConfig = (Configuration.AmperageSensorConfiguration)config.Configuration;
                            AddSensorRange(ranges, Configuration.GaugeInputType.Amperage, amptagesConfig.MinVal, amptagesConfig.MaxVal);
                        }
                        break;
                    // Four SmartBattery sensor type values share this block. Whichever appears
                    // first in configs sets every Batt1 and Batt2 range, and later smart battery
                    // entries add nothing new.
                    case TelemetrySensor.SensorType.SmartBattery_8006:
                    case TelemetrySensor.SensorType.SmartBattery_0508:
                    case TelemetrySensor.SensorType.SmartBattery_8007:
                    case TelemetrySensor.SensorType.SmartBattery_0509: {
                            Configuration.SmartBatterySensorConfiguration config84 = (Configuration.SmartBatterySensorConfiguration)config.Configuration;
                            // The per-cell limits of 3.5 V and 4.1 V are multiplied by the cell
                            // count. With the default of three cells this gives 10.5 to 12.3 V,
                            // padded by 0.18 to 10.32 to 12.48 V.
                            float min = 3.5f, max = 4.1f; int numcells = 3;
                            //Look in the list and find battery 1 type and number of cells
                            Battery _t = TelemetryHandler.GetInstance().oBattery[0];
                            // The reported cell count is used only once the first battery has a
                            // non-zero type and a positive count. Until telemetry arrives, the
                            // three-cell default stands.
                            if (_t.LatestType != TelemetrySensor.SensorType.NONE && _t.CellCount > 0) {
                                // For example, a reported count of six cells gives 21 to 24.6 V,
                                // which is padded by 0.36 to 20.64 to 24.96 V.
                                numcells = _t.CellCount;
                            }
                            // min and max stay per cell because the lowest-cell gauges below use
                            // them unscaled.
                            float minVolt = min * numcells; float maxVolt = max * numcells;

                            // Both ends of the current gauge come from the configuration.
                            // AddSensorRange orders them, so swapped alert values still give a
                            // valid range.
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt1Amps,
                            config84.CurrentMin[0].Value, config84.CurrentMax[0].Value);
                            // The imbalance and temperature gauges always start at zero. Only
                            // their maximum comes from the alert settings.
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt1Imb, 0, config84.ImbalanceMax[0].Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt1Temp, 0, config84.TemperatureMax[0].Value);
                            // Pack voltage uses the scaled values computed above, so the cell
                            // count read from the handler drives the voltage gauge while the
                            // lowest-cell gauge stays per cell.
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt1Volt, minVolt, maxVolt);
                            //Batt1Percent range is hardcoded 0 to 100
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt1Percent, 0, 100);
                            //Batt1LowestCell range is hardcoded
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt1LowestCell, min, max);
                            //Battery 2
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt2Amps,
                            config84.CurrentMin[0].Value, config84.CurrentMax[0].Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt2Imb, 0, config84.ImbalanceMax[0].Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt2Temp, 0, config84.TemperatureMax[0].Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt2Volt, minVolt, maxVolt);
                            //Batt2Percent range is hardcoded 0 to 100
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt2Percent, 0, 100);
                            //Batt2LowestCell range is hardcoded
                            AddSensorRange(ranges, Configuration.GaugeInputType.Batt2LowestCell, min, max);
                        }
                        break;
                    case TelemetrySensor.SensorType.SmartRxBattery_8010:
                    case TelemetrySensor.SensorType.SmartRxBattery_0511:
                    case TelemetrySensor.SensorType.SmartRxBattery_8011:
                    case TelemetrySensor.SensorType.SmartRxBattery_0512: {
                            // Unlike in the flight battery block, these configuration properties
                            // are read directly through Value, with no index.
                            Configuration.SmartRxBatterySensorConfiguration config85 = (Configuration.SmartRxBatterySensorConfiguration)config.Configuration;
                            // Unlike the flight battery case, min and max are overwritten with the
                            // pack totals below. Only pack voltage ranges use them here.
                            float min = 3.5f, max = 4.1f; int numcells = 3;
                            //Look in the list and find battery 1 type and number of cells
                            Battery _t = TelemetryHandler.GetInstance().oRxBattery[0];
                            // The rule is the same as for the flight battery. A type other than
                            // NONE with a positive count replaces the default of three, and a
                            // count of zero or a NONE type keeps it.
                            if (_t.LatestType != TelemetrySensor.SensorType.NONE && _t.CellCount > 0) {
                                numcells = _t.CellCount;
                            }
                            // With the default three cells this gives 10.5 to 12.3 V before
                            // padding.
                            min = min * numcells; max = max * numcells;
                            //RXBATT1
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt1Amps, config85.CurrentMin.Value, config85.CurrentMax.Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt1Imb, 0, config85.ImbalanceMax.Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt1Temp, 0, config85.TemperatureMax.Value);
                            // For example, a reported count of two cells gives 7 to 8.2 V, which
                            // is padded by 0.12 to 6.88 to 8.32 V.
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt1Volt, min, max);
                            // Percent is fixed at 0 to 100 and stored as -10 to 110, the same as
                            // TxPercent.
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt1Perc, 0, 100);
                            //RXBATT2
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt2Amps, config85.CurrentMin.Value, config85.CurrentMax.Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt2Imb, 0, config85.ImbalanceMax.Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt2Temp, 0, config85.TemperatureMax.Value);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt2Volt, min, max);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXSmartBatt2Perc, 0, 100);
                        }
                        break;
                    case TelemetrySensor.SensorType.ESC: {
                            Configuration.ElectronicSpeedControlSensorConfiguration escConfig = (Configuration.ElectronicSpeedControlSensorConfiguration)config.Configuration;
                            // The ESC minimum voltage is the per-cell alert value times the cell
                            // count the handler reports. The maximum is fixed at 57 V. For
                            // example, 3.0 V per cell on six cells gives 18 to 57 V before
                            // padding.
                            float escTempMin = 0f; float escVoltMax = 57f; float escAmpsMin = 0f; float escVoltMin = escConfig.VoltsPerCellMinVal * TelemetryHandler.GetInstance().GetNumCells();
                            // Current runs from zero up to the configured maximum. For example,
                            // AmpsMaxVal 80 stores -8 to 88.
                            AddSensorRange(ranges, Configuration.GaugeInputType.EscCurrent, escAmpsMin, escConfig.AmpsMaxVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.EscTemp, escTempMin, escConfig.FETTempMaxVal);
                            // If the handler reports zero cells, escVoltMin is 0 and the range is
                            // 0 to 57, stored as -5.7 to 62.7.
                            AddSensorRange(ranges, Configuration.GaugeInputType.EscVolts, escVoltMin, escVoltMax);
                            //Default RPM range when no RPM sensor has set one
                            if (!ranges.ContainsKey(Configuration.GaugeInputType.RPM))
                                AddSensorRange(ranges, Configuration.GaugeInputType.RPM, Configuration.RpmSensorConfiguration.DefaultMinValue, Configuration.RpmSensorConfiguration.DefaultMaxValue);
                        }
                        break;
                    case TelemetrySensor.SensorType.FlightBatteryCharge: {
                            Configuration.FlightBatteryChargeSensorConfiguration fblipochargeConfig = (Configuration.FlightBatteryChargeSensorConfiguration)config.Configuration;
                            // Temperature ranges run from the configured minimum up to a fixed
                            // 150. AddSensorRange orders the two values, so a configured minimum
                            // above 150 still gives a valid range.
                            float FblipochargeAmpsMin = 0f; float FblipochargeCapMin = 0f; float FblipochargeTempMin = 150f;
                            // Both channels read AmpsMaxVal and CapacityMaxVal, so the first and
                            // second channel gauges always get identical current and capacity
                            // ranges.
                            AddSensorRange(ranges, Configuration.GaugeInputType.FPMahCurrent1, FblipochargeAmpsMin, fblipochargeConfig.AmpsMaxVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.FPMahCurrent2, FblipochargeAmpsMin, fblipochargeConfig.AmpsMaxVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.FPMahCap1, FblipochargeCapMin, fblipochargeConfig.CapacityMaxVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.FPMahCap2, FblipochargeCapMin, fblipochargeConfig.CapacityMaxVal);
                            // For example, TempMinVal 0 gives 0 to 150, which is stored as -15 to
                            // 165.
                            AddSensorRange(ranges, Configuration.GaugeInputType.FPMahTemp1, fblipochargeConfig.TempMinVal, FblipochargeTempMin);
                            AddSensorRange(ranges, Configuration.GaugeInputType.FPMahTemp2, fblipochargeConfig.TempMinVal, FblipochargeTempMin);
                        }
                        break;
                    case TelemetrySensor.SensorType.GForce: {
                            Configuration.GForceSensorConfiguration gforceConfig = (Configuration.GForceSensorConfiguration)config.Configuration;
                            // Each axis has its own configured minimum and maximum. For example,
                            // -4 to 4 on X stores -4.8 to 4.8.
                            AddSensorRange(ranges, Configuration.GaugeInputType.GForceX, gforceConfig.MinXVal, gforceConfig.MaxXVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.GForceY, gforceConfig.MinYVal, gforceConfig.MaxYVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.GForceZ, gforceConfig.MinZVal, gforceConfig.MaxZVal);
                        }
                        break;
                    case TelemetrySensor.SensorType.Turbine: {
                            Configuration.TurbineSensorConfiguration turbineConfig = (Configuration.TurbineSensorConfiguration)config.Configuration;
                            // Turbine gauges mix configured minimums with fixed upper limits: fuel
                            // up to 20000, pack voltage up to 57, RPM up to 10000. Flow rate is
                            // fixed at 0 to 50 and EGT at 100 to 800.
                            float turbFuelMax = 20000f; float turbVoltMax = 57f; float turbRPMMax = 10000f;
                            float turbFlowMin = 0f; float turbFlowMax = 50f;
                            float turbPumpTempMin = 0f; float turbPumpTempMax = 57f; float egtMin = 100f; float egtMax = 800f;
                            // A configured minimum pack voltage above 57 is swapped by
                            // AddSensorRange, so the gauge still spans the two values.
                            AddSensorRange(ranges, Configuration.GaugeInputType.TurbVolts, turbineConfig.MinPackVoltageVal, turbVoltMax);
                            // The pump voltage range is fixed at 0 to 57 and does not read the
                            // turbine configuration.
                            AddSensorRange(ranges, Configuration.GaugeInputType.TurbPumpVolts, turbPumpTempMin, turbPumpTempMax);
                            // For example, MinRPMVal 1000 gives 1000 to 10000, which is padded by
                            // 900 to 100 to 10900.
                            AddSensorRange(ranges, Configuration.GaugeInputType.TurbRPM, turbineConfig.MinRPMVal, turbRPMMax);
                            AddSensorRange(ranges, Configuration.GaugeInputType.TurbFlowRate, turbFlowMin, turbFlowMax);
                            AddSensorRange(ranges, Configuration.GaugeInputType.TurbFuel, turbineConfig.MinFuelVal, turbFuelMax);
                            // EGT ignores the configuration entirely: 100 to 800 is stored as 30
                            // to 870.
                            AddSensorRange(ranges, Configuration.GaugeInputType.TurbEGT, egtMin, egtMax);
                        }
                        break;
                    case TelemetrySensor.SensorType.LiPoMon7Cell: {
                            // The 7-cell sensor type uses the 6-cell configuration class and the
                            // 6-cell gauge types. Changing one without the others breaks the cast.
                            Configuration.LiPoMonitor6CellSensorConfiguration lipomon6Config = (Configuration.LiPoMonitor6CellSensorConfiguration)config.Configuration;
                            float voltsMin = 0f; float imbalanceMin = 0f;
                            // Imbalance starts at zero. For example, ImbalanceMaxVal 0.5 stores
                            // -0.05 to 0.55.
                            AddSensorRange(ranges, Configuration.GaugeInputType.LiPoMonImb6, imbalanceMin, lipomon6Config.ImbalanceMaxVal);
                            // Voltage takes both ends from the configuration, so unlike imbalance
                            // it can start above zero.
                            AddSensorRange(ranges, Configuration.GaugeInputType.LiPoMonVolts6, lipomon6Config.VoltsMinVal, lipomon6Config.VoltsMaxVal);
                            // The temperature gauge starts at zero and tops out at the configured
                            // maximum.
                            AddSensorRange(ranges, Configuration.GaugeInputType.LiPoMonTemp6, voltsMin, lipomon6Config.TempMaxVal);
                        }
                        break;

                    case TelemetrySensor.SensorType.LiPoMon14Cell: {
                            // The 14-cell monitor sets only the imbalance and voltage ranges. It
                            // has no temperature gauge range.
                            Configuration.LiPoMonitor14CellSensorConfiguration lipomon14Config = (Configuration.LiPoMonitor14CellSensorConfiguration)config.Configuration;
                            float imbalanceMin = 0f;
                            AddSensorRange(ranges, Configuration.GaugeInputType.LiPoMonImb, imbalanceMin, lipomon14Config.ImbalanceMaxVal);
                            AddSensorRange(ranges, Configuration.GaugeInputType.LiPoMonVolts, lipomon14Config.VoltsMinVal, lipomon14Config.VoltsMaxVal);
                        }
                        break;
                    case TelemetrySensor.SensorType.PowerBox: {
                            Configuration.PowerBoxSensorConfiguration powerBoxConfig = (Configuration.PowerBoxSensorConfiguration)config.Configuration;
                            // Voltage gauges run from the configured alert voltage up to a fixed
                            // 57. Capacity gauges run from zero up to the configured capacity.
                            float pbVolts = 57f; float pbCap2Min = 0f; float pbCap1Min = 0f;
                            // For example, Voltage1Val 6 gives 6 to 57, which is padded by 5.1 to
                            // 0.9 to 62.1.
                            AddSensorRange(ranges, Configuration.GaugeInputType.PowerBoxVolt1, powerBoxConfig.Voltage1Val, pbVolts);
                            AddSensorRange(ranges, Configuration.GaugeInputType.PowerBoxVolt2, powerBoxConfig.Voltage2Val, pbVolts);
                            // For example, Capacity1Val 2000 stores -200 to 2200.
                            AddSensorRange(ranges, Configuration.GaugeInputType.PowerBoxCap1, pbCap1Min, powerBoxConfig.Capacity1Val);
                            AddSensorRange(ranges, Configuration.GaugeInputType.PowerBoxCap2, pbCap2Min, powerBoxConfig.Capacity2Val);
                        }
                        break;
                    case TelemetrySensor.SensorType.Rpm: {
                            // The cast happens only when no RPM range exists yet, so a
                            // configuration of the wrong type goes unnoticed once an ESC has set
                            // the default range first.
                            if (!ranges.ContainsKey(Configuration.GaugeInputType.RPM)) {
                                Configuration.RpmSensorConfiguration rpmConfig = (Configuration.RpmSensorConfiguration)config.Configuration;
                                // For example, MinVal 0 and MaxVal 20000 are stored as -2000 to
                                // 22000.
                                AddSensorRange(ranges, Configuration.GaugeInputType.RPM, rpmConfig.MinVal, rpmConfig.MaxVal);
                            }

                        }
                        break;
                    case TelemetrySensor.SensorType.Rx: {

                            // The receiver case puts its voltage limits on RXVolts, the gauge
                            // whose label GetGaugeDisplayInfoMapping takes from the "Rx V"
                            // resource.
                            Configuration.ReceiverVoltageSensorConfiguration rxVoltConfig = (Configuration.ReceiverVoltageSensorConfiguration)config.Configuration;
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXVolts, rxVoltConfig.RXVoltMinVal, rxVoltConfig.RXVoltMaxVal);

                        }
                        break;
                    case TelemetrySensor.SensorType.Rx2SatRxPwr: {
                            Configuration.ReceiverBatteryChargeSensorConfiguration rx2rBattConfig = (Configuration.ReceiverBatteryChargeSensorConfiguration)config.Configuration;
                            // Receiver pack voltage runs from the configured minimum per channel
                            // up to a fixed 57. Current and capacity start at zero.
                            float rxamahCurrentMin = 0f; float rxmahCapMin = 0f; float rxmahVoltsMax = 57f;
                            // Channels A and B have separate configured maxima here, unlike the
                            // flight pack case, where one maximum serves both channels.
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXMahCurrent1, rxamahCurrentMin, rx2rBattConfig.AmpsMaxVal_A);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXMahCurrent2, rxamahCurrentMin, rx2rBattConfig.AmpsMaxVal_B);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXMahCap1, rxmahCapMin, rx2rBattConfig.CapacityMaxVal_A);
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXMahCap2, rxmahCapMin, rx2rBattConfig.CapacityMaxVal_B);
                            // For example, VoltsMinVal_A 4.8 gives 4.8 to 57, which is padded by
                            // 5.22 to -0.42 to 62.22.
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXMahVolts1, rx2rBattConfig.VoltsMinVal_A, rxmahVoltsMax);//RXMahVolts1
                            AddSensorRange(ranges, Configuration.GaugeInputType.RXMahVolts2, rx2rBattConfig.VoltsMinVal_B, rxmahVoltsMax);//RXMahVolts2
                        }
                        break;
                    case TelemetrySensor.SensorType.Temperature: {
                            Configuration.TemperatureSensorConfiguration tempConfig = (Configuration.TemperatureSensorConfiguration)config.Configuration;
                            AddSensorRange(ranges, Configuration.GaugeInputType.Temperature, tempConfig.MinVal, tempConfig.MaxVal);
                        }
                        break;
                    case TelemetrySensor.SensorType.Volt: {
                            Configuration.VoltSensorConfiguration vltConfig = (Configuration.VoltSensorConfiguration)config.Configuration;
                            // A Volt sensor sets the PackVolts gauge, whose label
                            // GetGaugeDisplayInfoMapping takes from the Volts resource.
                            AddSensorRange(ranges, Configuration.GaugeInputType.PackVolts, vltConfig.MinVal, vltConfig.MaxVal);
                        }
                        break;
                    // Both checks below test for existing keys, so an airspeed or altitude sensor
                    // that comes earlier in configs keeps its own range and the GPS defaults are
                    // skipped.
                    case TelemetrySensor.SensorType.GpsLocation_800A: {
                            // The GPS configuration is cast but not read, so a configuration of
                            // the wrong type still throws here.
                            Configuration.GpsSensorConfiguration gpsConfig = (Configuration.GpsSensorConfiguration)config.Configuration;
                            /* A location sensor has no speed or altitude ranges of its own, so default ranges are used when none were set */
                            if (!ranges.ContainsKey(Configuration.GaugeInputType.Airspeed)) {
                              // 0 to 500 is padded to -50 to 550. An airspeed sensor later in the
                              // list cannot replace this range.
                              AddSensorRange(ranges, Configuration.GaugeInputType.Airspeed, 0f, 500f);
                            }
                            if (!ranges.ContainsKey(Configuration.GaugeInputType.Altitude)) {
                                // 0 to 3000 is padded to -300 to 3300. An altitude sensor later in
                                // the list cannot replace this range.
                                AddSensorRange(ranges, Configuration.GaugeInputType.Altitude, 0f, 3000f);
                            }
                        }
                        break;
                    default:
                        break;
                }



            }

            // Gauge types that no configuration touched are absent, except TxPercent, which is
            // added before the loop. Callers reading a gauge type should use ContainsKey or
            // TryGetValue, because indexing a missing key throws KeyNotFoundException.
            return ranges;
        }

    }
}
