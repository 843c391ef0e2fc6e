/*
 * Holds a model's telemetry setup: twelve sensor slots, file-logging settings, and two grid panel
 * groups, one for gauges and one for the dashboard. When a slot is read from JSON, the nested
 * converter picks the concrete configuration class from the slot's stored sensor type. Each panel
 * is a column-by-row grid whose column widths and cell heights are spread evenly. Copying the
 * setup deep-clones the panel groups and builds new slot wrappers. SensorHeader gathers bytes
 * little-endian into a header of at least 32 bytes, which the user-defined four-field sensor uses
 * for its log header. Rounded unit and GPS helpers and a per-position gauge panel layout list sit
 * alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obderex.Toolbox;
using Obderex.Toolbox.StorageInterfaces;
using Shared.ViewModels;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class TelemetryConfiguration : IStorable
    {
        /// <summary>
        /// Sets the length of SensorConfigurations. The constructor fills the last two slots with
        /// fixed sensors, so this must stay at 2 or more.
        /// </summary>
        public const int NumberOfTelemetrySlots = 12;

        public string Id { get; set; }

        public bool IsDeleted { get; set; }

        public string ModelId { get; set; }

        public TelemetryFileLoggingConfiguration FileLoggingConfiguration { get; set; }

        /// <summary>
        /// Unlike the slot array, this list is not filled by the constructor and is not carried
        /// over by Copy.
        /// </summary>
        public List<SensorConfigurationModel> TelemetrySensorConfigurations = new List<SensorConfigurationModel>();
        public TelemetryPanelGroup<SensorGaugeModel> GaugePanel { get; set; }

        public TelemetryPanelGroup<SensorConfigurationModel> TelemetryDashboard { get; set; }

        /// <summary>
        /// The converter is applied to each array element, not to the array as a whole, so every
        /// slot goes through ReadJson on its own.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(TelemetrySensorConfigurationConverter))]
        public TelemetrySensorConfiguration[] SensorConfigurations { get; private set; } = new TelemetrySensorConfiguration[NumberOfTelemetrySlots];

        public class TelemetrySensorConfigurationConverter : JsonConverter
        {
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // A null element becomes an empty slot rather than a null entry, so the array
                // holds no nulls after reading.
                if (reader.TokenType == JsonToken.Null)
                    return new TelemetrySensorConfiguration(new EmptySensorConfiguration());

                var jObject = JObject.Load(reader);
                // The element must have a numeric "SensorType" property. Its value picks the class
                // that "Configuration" is deserialized into, so a slot keeps its concrete sensor
                // class across a save and load.
                var type = TelemetrySensor.GetConfigurationTypeForSensorType((TelemetrySensor.SensorType)(int)jObject["SensorType"]);
                return new TelemetrySensorConfiguration((ITelemetrySensorConfiguration)jObject["Configuration"].ToObject(type));
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(TelemetrySensorConfiguration);
            }
        }

        public TelemetryConfiguration()
        {
            // Slots 0 to 9 start empty. Slot 10 holds receiver voltage and slot 11 holds the
            // flight log, because Length is 12.
            for (var i = 0; i < SensorConfigurations.Length - 2; i++)
            {
                SensorConfigurations[i] = new TelemetrySensorConfiguration(new EmptySensorConfiguration());
            }

            SensorConfigurations[SensorConfigurations.Length - 2] = new TelemetrySensorConfiguration(new ReceiverVoltageSensorConfiguration());
            SensorConfigurations[SensorConfigurations.Length - 1] = new TelemetrySensorConfiguration(new FlightLogSensorConfiguration());
            FileLoggingConfiguration = new TelemetryFileLoggingConfiguration();
            // Both panel groups start with no panels. Only their default grid sizes are set here.
            AddGaugePanelConfig();
            AddTelemetryDashboardConfig();
        }
        /// <summary>
        /// Creates a copy
        /// </summary>
        public TelemetryConfiguration Copy()
        {
            // The constructor first builds a full default object; every field copied below then
            // overwrites those defaults.
            var configuration = new TelemetryConfiguration
            {
                Id = Id,
                IsDeleted = IsDeleted,
                ModelId = ModelId,
            };

            int slotCount = SensorConfigurations.Length;
            configuration.SensorConfigurations = new TelemetrySensorConfiguration[slotCount];

            for (var i = 0; i < slotCount; i++)
            {
                // Each slot gets a new wrapper built from the source slot's Configuration.
                configuration.SensorConfigurations[i] = new TelemetrySensorConfiguration(SensorConfigurations[i].Configuration);
            }
            configuration.FileLoggingConfiguration = FileLoggingConfiguration.Copy();
            // Clone gives new panels with copied arrays and cloned cells, so editing the copy's
            // panels leaves this object's panels unchanged.
            configuration.GaugePanel = (TelemetryPanelGroup<SensorGaugeModel>)GaugePanel.Clone();
            configuration.TelemetryDashboard = (TelemetryPanelGroup<SensorConfigurationModel>)TelemetryDashboard.Clone();
            return configuration;

        }
        /// <summary>
        /// Replaces the whole dashboard group with an empty one whose new panels are 2 rows by 3
        /// columns; any existing dashboard panels are dropped.
        /// </summary>
        public void AddTelemetryDashboardConfig()
        {
            TelemetryDashboard = new TelemetryPanelGroup<SensorConfigurationModel>(2, 3);
        }
        /// <summary>
        /// Replaces the gauge group with an empty one whose new panels are 1 row by 2 columns,
        /// dropping any existing gauge panels.
        /// </summary>
        public void AddGaugePanelConfig()
        {
            GaugePanel = new TelemetryPanelGroup<SensorGaugeModel>(1, 2);
        }
        /// <summary>
        /// Two objects are equal when Id, ModelId and every slot match in order; slots are compared
        /// with their own Equals. IsDeleted, file logging and both panel groups are not compared.
        /// </summary>
        protected bool Equals(TelemetryConfiguration other)
        {
            return string.Equals(Id, other.Id)
                    && SensorConfigurations.SequenceEqual(other.SensorConfigurations)
                    && string.Equals(ModelId, other.ModelId);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact runtime type match is needed, so an instance of a derived class never
            // equals a base instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((TelemetryConfiguration)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Id != null ? Id.GetHashCode() : 0);
                // Folds the slots in order with the same multiply-by-397-and-xor step, so the same
                // slots in a different order usually hash differently. This matches the
                // order-sensitive SequenceEqual above.
                hashCode = (hashCode * 397) ^ (SensorConfigurations != null ? SensorConfigurations.Aggregate(0, (slotsHash, slot) => (slotsHash * 397) ^ (slot != null ? slot.GetHashCode() : 0)) : 0);
                hashCode = (hashCode * 397) ^ (ModelId != null ? ModelId.GetHashCode() : 0);
                return hashCode;
            }
        }
    }

    /// <summary>
    /// Collects header bytes in write order. Each Add call appends to the queue, and ToArray
    /// returns them in that order after padding.
    /// </summary>
    internal class SensorHeader
    {
        private Queue<byte> _queue;

        public SensorHeader()
        {
            _queue = new Queue<byte>();
        }

        public void AddBool(bool datum)
        {
            // Writes one byte, 1 for true and 0 for false.
            _queue.Enqueue((byte)(datum ? 1 : 0));
        }

        /// <summary>
        /// Writes only the low 8 bits of datum times adjust, so one byte per call. For example, 300
        /// is written as 0x2C.
        /// </summary>
        public void AddWord(int datum, int adjust = 1)
        {
            datum *= adjust;
            _queue.Enqueue((byte)(datum & 0xFF));
        }

        public void AddWord(float datum, float adjust = 1.0f)
        {
            datum *= adjust;
            AddWord((int)datum);
        }

        public void AddDWord(int datum, int adjust = 1)
        {
            // Writes two bytes, low byte first, and drops the upper 16 bits. For example, 300 is
            // written as 0x2C then 0x01.
            datum *= adjust;
            _queue.Enqueue((byte)((datum) & 0xFF));
            _queue.Enqueue((byte)((datum & 0xFF00) >> 8));
        }

        public void AddDWord(float datum, float adjust = 1.0f)
        {
            // Multiplies by adjust, then the int cast truncates toward zero. For example, 2.7f
            // becomes 2 before the bytes are written.
            datum *= adjust;
            AddDWord((int)datum);
        }

        /// <summary>
        /// Writes all four bytes of the int, low byte first. For example, 10 becomes 0A 00 00 00
        /// and -1 becomes FF FF FF FF.
        /// </summary>
        public void AddQWord(int datum, int adjust = 1)
        {
            datum *= adjust;
            _queue.Enqueue((byte)((datum) & 0xFF));
            _queue.Enqueue((byte)((datum & 0xFF00) >> 8));
            _queue.Enqueue((byte)((datum & 0xFF0000) >> 16));
            _queue.Enqueue((byte)((datum & 0xFF000000) >> 24));
        }

        public void AddQWord(float datum, float adjust = 1.0f)
        {
            datum *= adjust;
            AddQWord((int)datum);
        }


        public void AddEmptyBytes(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _queue.Enqueue(0);
            }
        }

        /// <summary>
        /// For a width of 2 or more, exactly width bytes are always written: up to width-1
        /// characters, then zeros. "Alt" at width 12 gives 3 character bytes and 9 zeros. A
        /// 20-character name at width 12 gives its first 11 characters and 1 zero.
        /// </summary>
        public void AddString(string str, int width)
        {
            if (width < 1)
            {
                return;
            }
            else if (width == 1)
            {
                // With room for only one byte, a single zero is written and no characters.
                AddWord(0);
                return;
            }

            int strLiteralLength = width - 1; //Reserve space for the last byte for null terminator
            int length = 0;
            int padding = 0;

            if (str.Length > strLiteralLength)
            {
                length = strLiteralLength;
                padding = 1;
            }
            else
            {
                length = str.Length;
                padding = width - length;
            }

            char[] chars = str.ToCharArray();
            for (int i = 0; i < length; i++)
            {
                // Each char goes through the int overload, so only its low 8 bits are kept.
                AddWord(chars[i]);
            }

            AddEmptyBytes(padding);
        }

        /// <summary>
        /// Fills only up to 32 bytes. A header that is already longer is left as it is, not cut
        /// short.
        /// </summary>
        private void Pad()
        {
            while (_queue.Count < 32)
            {
                _queue.Enqueue(0);
            }
        }

        public byte[] ToArray()
        {
            Pad();

            return _queue.ToArray();
        }
    };

    public class TelemetryGaugePanelConfiguration
    {
        /// <summary>
        /// Counts entries in the five parallel lists below; index pos in each list describes the
        /// same panel.
        /// </summary>
        public int GaugePanelCount = 0;

        /// <summary>
        /// These static values are shared by all instances, so changing them changes the size of
        /// every panel added later.
        /// </summary>
        public static int _defaultNumOfRows = 1;
        public static int _defaultNumOfColumns = 2;

        public List<int> _numOfRowsList = new List<int>();
        public List<int> _numOfColumnsList = new List<int>();
        public List<List<float>> ColumnWeightList { get; set; } = new List<List<float>>();
        public List<float[,]> ColumnHeightArray { get; set; } = new List<float[,]>();
        public List<KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[,]> GaugeColMap { get; set; } = new List<KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[,]>();

        public void AddNewGaugePanel()
        {
            // The count is raised before the call below, because that method skips any pos that is
            // not below the count.
            GaugePanelCount++;
            _numOfRowsList.Add(_defaultNumOfRows);
            _numOfColumnsList.Add(_defaultNumOfColumns);
            AddNewGaugePanelProperties(GaugePanelCount - 1);
        }

        public void DeleteGaugePanel(int pos)
        {
            GaugePanelCount--;
            _numOfRowsList.RemoveAt(pos);
            _numOfColumnsList.RemoveAt(pos);
            ColumnWeightList.RemoveAt(pos);
            ColumnHeightArray.RemoveAt(pos);
            GaugeColMap.RemoveAt(pos);
        }

        /// <summary>
        /// Appends rather than inserts, so pos must be the last index, as AddNewGaugePanel passes.
        /// With the default 1 row and 2 columns, the weights are [0.5, 0.5] and each of the 2x1
        /// heights is 1.0.
        /// </summary>
        public void AddNewGaugePanelProperties(int pos)
        {
            if (pos < GaugePanelCount)
            {
                // column weight
                List<float> weight = new List<float>();
                for (int i = 0; i < _numOfColumnsList[pos]; i++)
                {
                    weight.Add((1.0f/_numOfColumnsList[pos]));
                }
                ColumnWeightList.Add(weight);

                // column height
                float[,] height = new float[_numOfColumnsList[pos], _numOfRowsList[pos]];
                for (int i = 0; i < _numOfColumnsList[pos]; i++)
                {
                    for (int j = 0; j < _numOfRowsList[pos]; j++)
                    {
                        height[i, j] = (1.0f/_numOfRowsList[pos]);
                    }
                }
                ColumnHeightArray.Add(height);

                // gauage telemetry sensors map
                KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[,] gaugeMap = new KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[_numOfColumnsList[pos], _numOfRowsList[pos]];
                GaugeColMap.Add(gaugeMap);
            }
        }

        /// <summary>
        /// Rebuilds panel pos from its current row and column counts, so set _numOfRowsList and
        /// _numOfColumnsList first. Custom weights, heights and gauge assignments at pos are reset.
        /// </summary>
        public void UpdateGaugePanelProperties(int pos)
        {
            if (pos < GaugePanelCount)
            {
                // column weight
                List<float> weight = new List<float>();
                for (int i = 0; i < _numOfColumnsList[pos]; i++)
                {
                    weight.Add((1.0f / _numOfColumnsList[pos]));
                }
                ColumnWeightList[pos] = weight;

                // column height
                float[,] height = new float[_numOfColumnsList[pos], _numOfRowsList[pos]];
                for (int i = 0; i < _numOfColumnsList[pos]; i++)
                {
                    for (int j = 0; j < _numOfRowsList[pos]; j++)
                    {
                        height[i, j] = (1.0f / _numOfRowsList[pos]);
                    }
                }
                ColumnHeightArray[pos] = height;

                // gauage telemetry sensors map
                KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[,] gaugeMap = new KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[_numOfColumnsList[pos], _numOfRowsList[pos]];
                GaugeColMap[pos] = gaugeMap;
            }
        }

        public TelemetryGaugePanelConfiguration Copy()
        {
            return new TelemetryGaugePanelConfiguration
            {
                _numOfRowsList = new List<int>(_numOfRowsList),
                _numOfColumnsList = new List<int>(_numOfColumnsList),
                GaugePanelCount = GaugePanelCount,
                ColumnWeightList = ColumnWeightList.ConvertAll(w => new List<float>(w)),
                ColumnHeightArray = ColumnHeightArray.ConvertAll(h => (float[,])h.Clone()),
                GaugeColMap = GaugeColMap.ConvertAll(m => (KeyValuePair<string, Tuple<GaugeType, TelemetrySensor.SensorType>>[,])m.Clone())
            };
        }
    }

    public partial class TelemetryPanel<DataType> : ICloneable where DataType : ICloneable
    {
        private const int _defaultRowCount = 2;
        private const int _defaultColumnCount = 3;

        public string Name;

        public int RowCount;
        public int ColumnCount;

        /// <summary>
        /// One width share per column. Each starts at 1/ColumnCount, so a 3-column panel starts
        /// with three entries of about 0.333.
        /// </summary>
        public float[] ColumnWeightList;
        /// <summary>
        /// Indexed [column, row]. Each cell starts at 1/RowCount of its column, so 2 rows give 0.5
        /// each.
        /// </summary>
        public float[,] ColumnHeightArray;
        public DataType[,] CellMap;

        public TelemetryPanel(int rows, int cols)
        {
            RowCount = rows;
            ColumnCount = cols;

            PrepareArrays();
        }

        /// <summary>
        /// Replaces all three arrays, so it clears every cell and resets any custom weights or
        /// heights.
        /// </summary>
        private void PrepareArrays()
        {
            ColumnWeightList = new float[ColumnCount];
            ColumnHeightArray = new float[ColumnCount, RowCount];
            CellMap = new DataType[ColumnCount, RowCount];

            for (int i = 0; i < ColumnCount; i++)
            {
                ColumnWeightList[i] = 1.0f / ColumnCount;

                for (int j = 0; j < RowCount; j++)
                {
                    ColumnHeightArray[i, j] = 1.0f / RowCount;
                }
            }
        }

        /// <summary>
        /// Reads the old size from CellMap rather than from the counts, so change RowCount and
        /// ColumnCount first, then call this. Cells are kept in row-by-row reading order. Going
        /// from 2x3 to 1x3 keeps the first row and drops the three cells of the second row.
        /// </summary>
        public void Resize()
        {
            int oldColumnCount = CellMap.GetLength(0);
            int oldRowCount = CellMap.GetLength(1);

            Queue<DataType> models = new Queue<DataType>();
            for (int y = 0; y < oldRowCount; y++)
            {
                for (int x = 0; x < oldColumnCount; x++)
                {
                    models.Enqueue(CellMap[x, y]);
                }
            }

            AssignModels(models);
        }

        public void SetItems(DataType[] items)
        {
            // Items fill the grid row by row, left to right. Items beyond RowCount*ColumnCount are
            // ignored, and if there are too few, the remaining cells keep their default value.
            Queue<DataType> models = new Queue<DataType>(items);
            AssignModels(models);
        }

        /// <summary>
        /// Deep copy: the arrays are new and each cell is cloned; an empty cell stays empty.
        /// </summary>
        public object Clone()
        {
            // The constructor takes rows then columns, matching RowCount then ColumnCount. The
            // default arrays it builds are replaced just below.
            var clone = new TelemetryPanel<DataType>(RowCount, ColumnCount) { Name = Name };
            clone.ColumnWeightList = (float[])ColumnWeightList.Clone();
            clone.ColumnHeightArray = (float[,])ColumnHeightArray.Clone();
            clone.CellMap = new DataType[CellMap.GetLength(0), CellMap.GetLength(1)];

            for (int x = 0; x < CellMap.GetLength(0); x++)
            {
                for (int y = 0; y < CellMap.GetLength(1); y++)
                {
                    // Empty cells are skipped because a null cell has no Clone to call.
                    if (CellMap[x, y] != null)
                    {
                        clone.CellMap[x, y] = (DataType)CellMap[x, y].Clone();
                    }
                }
            }

            return clone;
        }

        private void AssignModels(Queue<DataType> models)
        {
            PrepareArrays();

            // Rows form the outer loop, so this fills in the same order in which Resize reads
            // cells out.
            for (int y = 0; y < RowCount; y++)
            {
                for (int x = 0; x < ColumnCount; x++)
                {
                    if (models.Count > 0)
                    {
                        CellMap[x, y] = models.Dequeue();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds any number of panels that share one default grid size. That size is fixed per group
    /// and used by both Add overloads.
    /// </summary>
    public class TelemetryPanelGroup<DataType> : ICloneable where DataType : ICloneable
    {
        public List<TelemetryPanel<DataType>> Panels;
        public readonly int DefaultRowCount;
        public readonly int DefaultColumnCount;

        public TelemetryPanelGroup(int defaultRows, int defaultCols)
        {
            Panels = new List<TelemetryPanel<DataType>>();
            DefaultRowCount = defaultRows;
            DefaultColumnCount = defaultCols;
        }

        public void Add()
        {
            Panels.Add(new TelemetryPanel<DataType>(DefaultRowCount, DefaultColumnCount));
        }

        /// <summary>
        /// The new panel takes the group's default size, and the items fill it row by row.
        /// </summary>
        public void Add(DataType[] items, string name = "")
        {
            var panel = new TelemetryPanel<DataType>(DefaultRowCount, DefaultColumnCount);
            panel.SetItems(items);
            panel.Name = name;
            Panels.Add(panel);
        }

        public object Clone()
        {
            // The clone keeps the same default grid size, and each panel is cloned in turn, so
            // nothing is shared between the groups.
            var clone = new TelemetryPanelGroup<DataType>(DefaultRowCount, DefaultColumnCount);

            for (int i = 0; i < Panels.Count; i++)
            {
                clone.Panels.Add((TelemetryPanel<DataType>)Panels[i].Clone());
            }

            return clone;
        }

        public void Delete(int which)
        {
            // An index at or past the end is ignored rather than raising an error.
            if (which >= Panels.Count)
            {
                return;
            }

            Panels.RemoveAt(which);
        }
    }

    public static class UnitConversion
    {
        /// <summary>
        /// Values of the telemetry unit system setting (the unit option index plus one): 1 is US,
        /// 2 and above metric.
        /// </summary>
        public static class UnitTypes
        {
            public const byte Metric = 2;
        }

        public static double CelciusToFarhrenheit(double celcius)
        {
            // Rounds to one decimal, as every converter here does. For example, 25 °C gives 77.0.
            return Math.Round((celcius * 1.8) + 32, 1);
        }

        public static double FahrenheitToCelcius(double fahrenheit)
        {
            // For example, 100 °F gives 68*5/9 = 37.78, rounded to 37.8.
            return Math.Round(((fahrenheit - 32) * 5) / 9.0f, 1);
        }

        public static double MeterToFeets(double meter)
        {
            // For example, 100 m gives 328.084, rounded to 328.1 ft.
            return Math.Round(meter * 3.28084, 1);
        }

        public static double FeetsToMeter(double feets)
        {
            return Math.Round(feets * 0.3048, 1);
        }

        public static double KmToMiles(double KM)
        {
            return Math.Round(KM * 0.621371, 1);
        }

        public static double MilesToKM(double miles)
        {
            return Math.Round(miles * 1.60934, 1);
        }

        /// <summary>
        /// Takes latitude and longitude in degrees and returns the great-circle distance in meters,
        /// rounded to 0.1. One degree of latitude along the same meridian gives about 111,226 m.
        /// </summary>
        public static double haversine_distance_inmeters(double lat1, double lon1, double lat2, double lon2)
        {
            const int R = 6372795;  // Earth's mean radius in meters
            double latDistance = toRadians(lat2 - lat1);  // convert to radians
            double lonDistance = toRadians(lon2 - lon1);  // convert to radians

            lat1 = toRadians(lat1);   // convert to radians
            lat2 = toRadians(lat2);   // convert to radians

            // This is the haversine term: the squared sine of half the latitude gap plus the
            // squared sine of half the longitude gap scaled by both latitudes' cosines. The asin
            // below turns it into the central angle.
            double a = Math.Sin(latDistance / 2) * Math.Sin(latDistance / 2) + Math.Sin(lonDistance / 2) * Math.Sin(lonDistance / 2) * Math.Cos(lat1) * Math.Cos(lat2);
            return Math.Round((R * 2 * Math.Asin(Math.Sqrt(a))), 1);
        }

        /// <summary>
        /// Returns the initial bearing from home to the current point, in degrees clockwise from
        /// north, in the range 0 to just under 360. A point due east of home on the equator gives
        /// 90, and due west gives 270.
        /// </summary>
        public static double gps_bearing(double homeLat, double homeLong, double curLat, double curLong)
        {
            // These equal pi/180 and 180/pi, the same factors used by toRadians and toDegree.
            const double tor = 0.01745329251;
            const double fac = 57.2957795131;
            double a, b, x, y;

            a = (curLong - homeLong) * tor;
            homeLat *= tor;
            curLat *= tor;

            b = Math.Cos(curLat);
            y = Math.Sin(a) * b;
            x = Math.Cos(homeLat) * Math.Sin(curLat) - Math.Sin(homeLat) * b * Math.Cos(a);
            // Atan2 returns -180 to 180 degrees. Adding 360 and taking the remainder mod 360 maps,
            // for example, -90 to 270.
            return Math.Round(((Math.Atan2(y, x) * fac + 360) % 360), 1);
        }

        public static double toRadians(double angle)
        {
            return Math.PI * angle / 180.0;
        }

        public static double toDegree(double angle)
        {
            return angle * 180.0 / Math.PI;
        }
    }

    /// <summary>
    /// Holds alarm limits, alarm types, frequencies and sound names for four value fields of a
    /// user-defined sensor. Only the first 32-bit unsigned field's limits and alarm types go into
    /// the log header.
    /// </summary>
    public class UserDefinedFourSensorConfiguration : ITelemetrySensorConfiguration
    {
        // Basic variables

        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }
        public string SensorName { get; set; } = string.Empty;


        // Unsigned 1 Fields
        public string UField1Name { get; set; }
        public float UField1MinVal { get; set; }
        public float UField1MaxVal { get; set; }
        public KeyValuePair<string, int> UField1MinAlarmType { get; set; }
        public KeyValuePair<string, int> UField1MaxAlarmType { get; set; }
        public string UField1MinAlarmFileName { get; set; }
        public string UField1MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> UField1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> UField1MaxAlarmFrequency { get; set; }
        public DictionaryContent UField1MinDict { get; set; }
        public DictionaryContent UField1MaxDict { get; set; }

        // 32-Bit Signed Fields
        public string S32FieldName { get; set; }
        public float S32FieldMinVal { get; set; }
        public float S32FieldMaxVal { get; set; }
        public KeyValuePair<string, int> S32FieldMinAlarmType { get; set; }
        public KeyValuePair<string, int> S32FieldMaxAlarmType { get; set; }
        public string S32FieldMinAlarmFileName { get; set; }
        public string S32FieldMaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> S32FieldMinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> S32FieldMaxAlarmFrequency { get; set; }
        public DictionaryContent S32DictMinContent { get; set; }
        public DictionaryContent S32DictMaxContent { get; set; }

        // 32-Bit Unsigned 1 Fields
        public string U32Field1Name { get; set; }
        public float U32Field1MinVal { get; set; }
        public float U32Field1MaxVal { get; set; }
        public KeyValuePair<string, int> U32Field1MinAlarmType { get; set; }
        public KeyValuePair<string, int> U32Field1MaxAlarmType { get; set; }
        public string U32Field1MinAlarmFileName { get; set; }
        public string U32Field1MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> U32Field1MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> U32Field1MaxAlarmFrequency { get; set; }
        public DictionaryContent U32Field1MinDict { get; set; }
        public DictionaryContent U32Field1MaxDict { get; set; }

        // 32-Bit Unsigned 2 Fields
        public string U32Field2Name { get; set; }
        public float U32Field2MinVal { get; set; }
        public float U32Field2MaxVal { get; set; }
        public KeyValuePair<string, int> U32Field2MinAlarmType { get; set; }
        public KeyValuePair<string, int> U32Field2MaxAlarmType { get; set; }
        public string U32Field2MinAlarmFileName { get; set; }
        public string U32Field2MaxAlarmFileName { get; set; }
        public KeyValuePair<string, int> U32Field2MinAlarmFrequency { get; set; }
        public KeyValuePair<string, int> U32Field2MaxAlarmFrequency { get; set; }
        public DictionaryContent U32Field2MinDict { get; set; }
        public DictionaryContent U32Field2MaxDict { get; set; }


        public UserDefinedFourSensorConfiguration()
        {
            Display = true;
            // Type and Address come from the packet-id enum. The header writes only the low byte
            // of each.
            SetIdentity(IXInterface.Constants.PacketId.kPT_UserDefinedFoursensor, IXInterface.Constants.PacketId.kPT_UserDefinedFoursensor_Addr);

            UField1Name = "Unsigned 1";
            UField1MinVal = 0.0f;
            UField1MaxVal = 10.0f;
            UField1MinAlarmFileName = "$UD4_uField1";
            UField1MaxAlarmFileName = "$UD4_uField1";
            UField1MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            UField1MaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            UField1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            UField1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            UField1MinDict = new DictionaryContent();
            UField1MaxDict = new DictionaryContent();

            U32Field1Name = "32-bit Unsigned 1";
            U32Field1MinVal = 0.0f;
            U32Field1MaxVal = 10.0f;
            U32Field1MinAlarmFileName = "$UD4_u32Field1";
            U32Field1MaxAlarmFileName = "$UD4_u32Field1";
            U32Field1MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            U32Field1MaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            U32Field1MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            U32Field1MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            U32Field1MinDict = new DictionaryContent();
            U32Field1MaxDict = new DictionaryContent();

            U32Field2Name = "32-bit Unsigned 2";
            U32Field2MinVal = 0.0f;
            U32Field2MaxVal = 10.0f;
            U32Field2MinAlarmFileName = "$UD4_u32Field2";
            U32Field2MaxAlarmFileName = "$UD4_u32Field2";
            U32Field2MinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            U32Field2MaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            U32Field2MinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            U32Field2MaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            U32Field2MinDict = new DictionaryContent();
            U32Field2MaxDict = new DictionaryContent();

            S32FieldName = "32-bit Signed";
            S32FieldMinVal = -10.0f;
            S32FieldMaxVal = 10.0f;
            S32FieldMinAlarmFileName = "$UD4_s32Field";
            S32FieldMaxAlarmFileName = "$UD4_s32Field";
            S32FieldMinAlarmType = new KeyValuePair<string, int>("Voice", 2);
            S32FieldMaxAlarmType = new KeyValuePair<string, int>("Voice", 2);
            S32FieldMinAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            S32FieldMaxAlarmFrequency = new KeyValuePair<string, int>("5 Sec", 2);
            S32DictMinContent = new DictionaryContent();
            S32DictMaxContent = new DictionaryContent();
        }

        /// <summary>
        /// Stores both enum values as ints for use by the log header.
        /// </summary>
        public void SetIdentity(IXInterface.Constants.PacketId type, IXInterface.Constants.PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            SensorHeader header = new SensorHeader();

            // AddString reads the string's Length, so a null name is replaced with an empty one
            // first.
            if (SensorName == null)
            {
                SensorName = string.Empty;
            }

            // Fields are written in this order: type, address, 255, display flag (1 byte each),
            // min and max (4 bytes each), the two alarm type values (1 byte each), the name (12
            // bytes) and 2 zero bytes. That is 28 bytes, padded to 32 by ToArray.
            header.AddWord(Type);
            header.AddWord(Address);
            header.AddWord(255);

            header.AddBool(Display);
            // Float limits are truncated to int before writing, so a 10.0f maximum becomes 0A 00
            // 00 00 and any fraction is lost.
            header.AddQWord(U32Field1MinVal);
            header.AddQWord(U32Field1MaxVal);
            // Only the int half of each pair is written, and only its low byte.
            header.AddWord(U32Field1MinAlarmType.Value);
            header.AddWord(U32Field1MaxAlarmType.Value);
            header.AddString(SensorName, 12);
            header.AddEmptyBytes(2);

            return header.ToArray();
        }
    }
}
