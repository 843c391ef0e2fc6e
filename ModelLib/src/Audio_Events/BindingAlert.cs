/*
 * Holds one binding alert: an event for its tone, a content payload for its report, and two flags
 * kept beside the inherited Enable. Both constructors create a new event and content object, so
 * neither property starts null. Copy clones those two objects through their own Copy methods and
 * carries over the three flags.
 */
namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Alert tied to binding. IsEnable and SwitchIsEnable are separate from the inherited Enable.
    /// </summary>
    public class BindingAlert : GenericReport
    {
        public IEvent AssociatedTone { get; set; }

        public IContent ReportData { get; set; }
        public bool IsEnable { get; set; }

        public bool SwitchIsEnable { get; set; }
        public BindingAlert()
        {
            AssociatedTone = new IEvent();
            ReportData = new IContent();
        }

        /// <summary>
        /// EventId is left at its default here.
        /// </summary>
        public BindingAlert(ValidEventType eventType, WarningReportTypes reportType, string textValue)
        {
            AssociatedTone = new IEvent();
            ReportData = new IContent();
            AssociatedTone.AssociatedEvent = eventType;
            ReportData.type = reportType;
            // The given text becomes the report data. A null here would make a later Copy throw
            // inside IContent.Copy.
            ReportData.data = textValue;
        }

        public BindingAlert Copy()
        {
            return new BindingAlert()
            {
                AssociatedTone = this.AssociatedTone.Copy(),
                ReportData = this.ReportData.Copy(),
                IsEnable = this.IsEnable,
                SwitchIsEnable = this.SwitchIsEnable,
                Enable = this.Enable
            };
        }
    }
}
