/*
 * Holds the spoken report for one flight mode: the trigger, the content to speak, the mode's
 * number and its display name. Copy clones the trigger and the content, and copies the number, the
 * name and the enable flag.
 */
namespace ModelLib.Audio_Events
{
    public class SpokenFlightMode : GenericReport
    {
        public IEvent AssociatedFlightMode { get; set; }

        public IContent FlightModeReports { get; set; }

        public int FlightModeNumber { get; set; }

        public string FlightModeDisplayName { get; set; }
        public SpokenFlightMode()
        {
            AssociatedFlightMode = new IEvent();
            AssociatedFlightMode.EventId = 0;
            FlightModeReports = new IContent();

        }
        /// <summary>
        /// The clone shares no trigger or content object with this instance.
        /// </summary>
        public SpokenFlightMode Copy()
        {
            return new SpokenFlightMode()
            {
                AssociatedFlightMode = this.AssociatedFlightMode.Copy(),
                FlightModeReports = this.FlightModeReports.Copy(),
                FlightModeNumber = this.FlightModeNumber,
                FlightModeDisplayName = this.FlightModeDisplayName,
                Enable = this.Enable
            };
        }
    }
}
