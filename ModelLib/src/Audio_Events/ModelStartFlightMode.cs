/*
 * Holds a start-up check for one flight mode: the event it matches, its report payload, and the
 * mode's number and display name. The default constructor sets the event id to 0, and Copy clones
 * the event and payload through their own Copy methods.
 */
namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Start-up check tied to a flight mode.
    /// </summary>
    public class ModelStartFlightMode : GenericReport
    {
        public IEvent AssociatedFlightMode { get; set; }

        public IContent FlightModeReports { get; set; }

        public int FlightModeNumber { get; set; }

        public string FlightModeDisplayName { get; set; }
        public ModelStartFlightMode()
        {
            AssociatedFlightMode = new IEvent();
            AssociatedFlightMode.EventId = 0;
            FlightModeReports = new IContent();
        }

        /// <summary>
        /// The display name is assigned directly, since strings are immutable and the copy cannot
        /// change the original's name through it.
        /// </summary>
        public ModelStartFlightMode Copy()
        {
            return new ModelStartFlightMode()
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
