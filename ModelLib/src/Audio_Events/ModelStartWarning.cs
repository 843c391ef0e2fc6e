/*
 * Collects the model-start checks in four lists: analog inputs, servo outputs, flight modes and
 * switches. The constructor gives each list an empty instance. Copy relies on that and appends a
 * clone of each source item to the new object's lists, keeping their order.
 */
using System.Collections.Generic;

namespace ModelLib.Audio_Events
{
    public class ModelStartWarning
    {
        public List<ModelStartAnalogInput> AnalogInputList { get; set; }
        public List<ModelStartServoOutput> ServoOutputList { get; set; }
        public List<ModelStartFlightMode> FlightModesList { get; set; }

        public List<ModelStartSwitch> SwitchList { get; set; }

        public ModelStartWarning()
        {
            // The properties have no initializers, so each list is null here and each check
            // creates it.
            if (this.AnalogInputList == null)
                this.AnalogInputList = new List<ModelStartAnalogInput>();

            if (this.ServoOutputList == null)
                this.ServoOutputList = new List<ModelStartServoOutput>();

            if (this.FlightModesList == null)
                this.FlightModesList = new List<ModelStartFlightMode>();

            if (this.SwitchList == null)
                this.SwitchList = new List<ModelStartSwitch>();
        }

        /// <summary>
        /// Rebuilds the copy from empty lists, cloning each analog, servo, flight mode and switch item in order.
        /// </summary>
        public ModelStartWarning Copy()
        {
            // Starting from a fresh object means the clone shares no list with the source. A null
            // list in the source throws in its foreach.
            var returnValue = new ModelStartWarning();

            foreach (var report in this.AnalogInputList)
                returnValue.AnalogInputList.Add(report.Copy());

            foreach (var report in this.ServoOutputList)
                returnValue.ServoOutputList.Add(report.Copy());

            foreach (var report in this.FlightModesList)
                returnValue.FlightModesList.Add(report.Copy());

            foreach (var report in this.SwitchList)
                returnValue.SwitchList.Add(report.Copy());
            return returnValue;
        }
    }
}
