/*
 * Holds one telemetry warning: the sensor name, a threshold trigger, the warning content and state
 * flags.
 */
using Newtonsoft.Json;
using System;

namespace ModelLib.Audio_Events
{
    public class TelemetryWarning : GenericReport
    {

        public string SensorName { get; set; }
        public IValue AssociatedAttribute { get; set; }

        public IContent Warning { get; set; }

        public TimeSpan Lastmsgreceivedat { get; set; }

        public bool IsWarningDisable { get; set; }

        /// <summary>
        /// Kept out of JSON, so a loaded warning starts false, while Copy carries the flag across.
        /// </summary>
        [JsonIgnore]
        public bool PowerOnCheckDone { get; set; }

        public TelemetryWarning()
        {
            // Set to the time of day at construction; Copy does not carry it over, so a clone gets
            // its own creation time.
            Lastmsgreceivedat = DateTime.Now.TimeOfDay;
            AssociatedAttribute = new IValue();
            Warning = new IContent();
            IsWarningDisable = false;
            PowerOnCheckDone = false;
        }

        public TelemetryWarning Copy()
        {
            return new TelemetryWarning() { AssociatedAttribute = this.AssociatedAttribute.Copy(), SensorName = this.SensorName, Warning = this.Warning.Copy(), Enable = this.Enable, IsWarningDisable = this.IsWarningDisable, PowerOnCheckDone = this.PowerOnCheckDone };
        }
    }
}
