/*
 * Describes what triggers a report: the event stream, an id within it, a combined two-condition
 * switch and, from IFrequency, a repeat time. GetAssociatedEvent turns the stream choice into an
 * observable taken from an ICPEvents source. Copy clones the trigger along with its own ComboSW.
 */
using AirWare.ChannelProcessor;
using Shared.Events;
using System;

namespace ModelLib.Audio_Events
{
    [Serializable]
    public class IEvent : IFrequency
    {
        public ValidEventType AssociatedEvent { get; set; }

        public int EventId { get; set; }

        public ComboSW ComboSwitch { get; set; }

        public IEvent()
        {
            // Every trigger starts with a combo switch whose two condition ids are the default
            // DEVID, so Copy has a ComboSwitch to clone.
            ComboSwitch = new ComboSW();
            ComboSwitch.ConditionId1 = default(IXInterface.Constants.DEVID);
            ComboSwitch.ConditionId2 = default(IXInterface.Constants.DEVID);
        }

        public IObservable<GenericCPEvent> GetAssociatedEvent(ICPEvents Cp)
        {
            switch (this.AssociatedEvent)
            {
                case ValidEventType.BUTTONCLICKEVENT: return Cp.GetButonEventObservable();

                case ValidEventType.TELEMETRYEVENT: return Cp.GetTelemetryObservable();

                case ValidEventType.TRIMCLICKEVENT: return Cp.GetTrimEventObservable();

                case ValidEventType.CENTERTONEEVENT: return Cp.GetCenterReportEventObservable();

                case ValidEventType.FLIGHTMODEEVENT: return Cp.GetFlightModeChangedObservable();

                case ValidEventType.TOUCHEVENT: return Cp.GetTouchEventObservable();

                // Types with no case above, such as AIRRUNTIMEDATAEVENT (Analog_Input) or
                // SERVOOUTPUTEVENT, get the button stream.
                default: return Cp.GetButonEventObservable();
            }
        }

        public IEvent Copy()
        {
            return new IEvent()
            {
                AssociatedEvent = this.AssociatedEvent,
                EventId = this.EventId,
                RepeatTime = this.RepeatTime,
                ComboSwitch = this.ComboSwitch.Copy()
            };
        }
    }
}
