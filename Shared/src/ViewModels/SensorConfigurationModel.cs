/*
 * Settings for one sensor entry: names, an event id and an enabled flag. Copy and Clone both
 * return a new instance holding the same five values; Clone provides it as object for ICloneable.
 */
using System;

namespace Shared.ViewModels
{
    public class SensorConfigurationModel : ICloneable
    {
        public string SensorName { get; set; }
        public string DisplayName { get; set; }
        public string MacroName { get; set; }
        public int EventId { get; set; }
        public bool IsEnabled { get; set; }

        public SensorConfigurationModel Copy()
        {
            return new SensorConfigurationModel()
            {
                SensorName = SensorName,
                DisplayName = DisplayName,
                MacroName = MacroName,
                EventId = EventId,
                IsEnabled = IsEnabled,
            };
        }

        public object Clone()
        {
            return Copy();
        }
    }
}
