using System;
using System.Collections.Generic;
using AirWare.ChannelProcessor.FwdPgm;
using AirWare.ChannelProcessor.Telemetry;
using Shared.DataStructures;
using Shared.Events;

namespace AirWare.ChannelProcessor
{
    /// <summary>
    /// What the channel processor reports: its events, the runtime data, telemetry and forward
    /// programming replies. The channel processor class of each transmitter app implements it;
    /// most observables are null until that class is initialized.
    /// </summary>
    public interface ICPEvents
    {
        List<IDisposable> AudioEventsSubscribers { get; set; }

        event EventHandler CheckWarningsHandler;
        event EventHandler EnterHibernateHandler;
        event EventHandler LeaveHibernateHandler;

        /// <summary>
        /// Raised with the new RF state. A channel processor that does not report it keeps this
        /// empty default.
        /// </summary>
        event EventHandler<bool> RfStateChangedHandler { add { } remove { } }

        IObservable<Event> GetEventObservable();
        IObservable<Event> RunTimeEventObservable();
        IObservable<byte[]> GetTelemetryLoggableObservable();
        IObservable<TelemetryPacket> GetTelemetryObservable();
        IObservable<RawFwdPgmReturn> GetFwdPgmObservable();
        IObservable<PowerButtonEvent> GetPowerButtonObservable();
        IObservable<AirRuntimeDataEvent> GetRuntimeEventObservable();
        IObservable<ServoMonitorData> GetServoMonitorObservable(int channelNumber);
        IObservable<ExportProgressEvent> GetExportProgressObservable();
        IObservable<ButtonClickEvent> GetButonEventObservable();
        IObservable<CenterReportEvent> GetCenterReportEventObservable();
        IObservable<FlightModeEvent> GetFlightModeChangedObservable();
        IObservable<TrimClickEvent> GetTrimEventObservable();
        IObservable<TouchEvent> GetTouchEventObservable();
        IObservable<OtfEvent> GetOtfEventObservable();
    }
}
