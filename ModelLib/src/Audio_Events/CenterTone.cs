/*
 * Holds a center-tone report: an IEvent naming the stream and device that raise it, and an
 * IContent saying what is reported. The four-argument constructor fills both from its arguments,
 * and Copy builds a separate instance with deep copies of both parts.
 */
namespace ModelLib.Audio_Events
{
    public class CenterTone : GenericReport
    {
        public IEvent AssociatedTone { get; set; }

        public IContent ReportData { get; set; }

        public CenterTone()
        {
            AssociatedTone = new IEvent();
            ReportData = new IContent();
        }

        public CenterTone(ValidEventType eventType, IXInterface.Constants.DEVID deviceId, WarningReportTypes reportType, string textValue)
        {
            AssociatedTone = new IEvent();
            ReportData = new IContent();

            AssociatedTone.AssociatedEvent = eventType;
            // The device enum is stored as its integer value in EventId.
            AssociatedTone.EventId = ((int)deviceId);
            ReportData.type = reportType;
            ReportData.data = textValue;

        }

        public CenterTone Copy()
        {
            return new CenterTone()
            {
                AssociatedTone = this.AssociatedTone.Copy(),
                ReportData = this.ReportData.Copy(),
                Enable = this.Enable,
                IsSubscribed = this.IsSubscribed
            };
        }
    }
}
