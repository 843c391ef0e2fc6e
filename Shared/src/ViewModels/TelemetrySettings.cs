/*
 * Holds telemetry display and unit choices, each stored as a text value plus an integer key, and a
 * priority-monitor flag. All values live in private fields behind plain properties.
 */
namespace Shared.ViewModels
{
    public class TelemetrySettings
    {
        /// <summary>
        /// Defaults are DisplayValue "Auto", UnitValue "US", both keys 0 and PriorityMonitorEnable
        /// false.
        /// </summary>
        private string _displayValue = "Auto";
        private string _unitValue = "US";
        private int _displayKey;
        private int _unitKey;
        private bool _priorityMonitorEnable;

        /// <summary>
        /// The object initializer can set private fields because it runs inside the class. All five
        /// fields are copied, and the strings can be shared because they are immutable.
        /// </summary>
        public TelemetrySettings Copy()
        {
            return new TelemetrySettings
            {
                _displayValue = _displayValue,
                _displayKey = _displayKey,
                _unitValue = _unitValue,
                _unitKey = _unitKey,
                _priorityMonitorEnable = _priorityMonitorEnable
            };
        }

        public string DisplayValue
        {
            get { return _displayValue; }
            set { _displayValue = value; }
        }

        public int DisplayKey
        {
            get { return _displayKey; }
            set { _displayKey = value; }
        }

        public string UnitValue
        {
            get { return _unitValue; }
            set { _unitValue = value; }
        }

        public int UnitKey
        {
            get { return _unitKey; }
            set { _unitKey = value; }
        }

        public bool PriorityMonitorEnable
        {
            get { return _priorityMonitorEnable; }
            set { _priorityMonitorEnable = value; }
        }
    }
}
