/*
 * Drives use cases with in-memory storage and an event stream that the tests feed by hand. The
 * constructor initializes the business rules, hands them the storage and RuntimeEvents, and sets
 * four analog slots. Each test then executes a use case, subscribes to its monitor and pushes
 * events through RuntimeEvents.RunTime to see what the monitor emits. RuntimeEvents returns null
 * for every stream except RunTimeEventObservable and GetEventObservable, so only use cases that
 * read those streams can run here.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.FwdPgm;
using AirWare.ChannelProcessor.Telemetry;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.TestingHelpers;
using Shared.DataStructures;
using Shared.Events;
using UseCase.Boundary.Exceptions;
using UseCase.Boundary.RequestImplementations;
using UseCases.Initialization;
using Xunit;

namespace Tests.UseCases
{
    /// <summary>
    /// Stands in for the channel processor's runtime event stream.
    /// </summary>
    internal class RuntimeEvents : ICPEvents
    {
        /// <summary>
        /// A Subject, so each OnNext from a test reaches every subscriber of RunTimeEventObservable
        /// at once, before the test's asserts run.
        /// </summary>
        public readonly Subject<Event> RunTime = new Subject<Event>();

        public List<IDisposable> AudioEventsSubscribers { get; set; } = new List<IDisposable>();
        public event EventHandler CheckWarningsHandler;
        public event EventHandler EnterHibernateHandler;
        public event EventHandler LeaveHibernateHandler;
        public IObservable<Event> RunTimeEventObservable() => RunTime;
        /// <summary>
        /// Empty completes immediately for any subscriber, unlike the null returns below.
        /// </summary>
        public IObservable<Event> GetEventObservable() => Observable.Empty<Event>();
        public IObservable<byte[]> GetTelemetryLoggableObservable() => null;
        public IObservable<TelemetryPacket> GetTelemetryObservable() => null;
        public IObservable<RawFwdPgmReturn> GetFwdPgmObservable() => null;
        public IObservable<PowerButtonEvent> GetPowerButtonObservable() => null;
        public IObservable<AirRuntimeDataEvent> GetRuntimeEventObservable() => null;
        public IObservable<ServoMonitorData> GetServoMonitorObservable(int channelNumber) => null;
        public IObservable<ExportProgressEvent> GetExportProgressObservable() => null;
        public IObservable<ButtonClickEvent> GetButonEventObservable() => null;
        public IObservable<CenterReportEvent> GetCenterReportEventObservable() => null;
        public IObservable<FlightModeEvent> GetFlightModeChangedObservable() => null;
        public IObservable<TrimClickEvent> GetTrimEventObservable() => null;
        public IObservable<TouchEvent> GetTouchEventObservable() => null;
        public IObservable<OtfEvent> GetOtfEventObservable() => null;
    }

    public class UseCaseTests
    {
        private readonly RuntimeEvents _events = new RuntimeEvents();

        public UseCaseTests()
        {
            // This runs before every test because xUnit builds a new instance per test. The slot
            // count of 4 makes slots 0 to 3 valid, which the refusal test relies on.
            BusinessRulesInitializer.Init();
            BusinessRulesInitializer.AcceptStorage(new InMemoryStorage());
            BusinessRulesInitializer.AcceptChannelProcessor(null, _events, null);
            BusinessRulesInitializer.SetNumAnalogSlots(4);
        }

        [Fact]
        public void AnalogMonitorFollowsItsSlotInTheRuntimeData()
        {
            var request = new AnalogMonitorRequest { SlotNumber = 2 };
            UseCaseFactory.GetUseCase("GetAnalogMonitor").Execute(request);
            var seen = new List<AnalogMonitorData>();
            request.Monitor.AnalogValueObservable.Subscribe(seen.Add);

            var data = new AirRuntimeDataEvent();
            // The value 1234 in slot 2 is expected back as the stick position reported for slot 2.
            data.OutputValues[2] = 1234;
            _events.RunTime.OnNext(new Event { Type = EventType.RunTimeData, Payload = data });
            // The CustomMonitor event is pushed as well, so the single item asserted below shows
            // that the analog monitor skips events other than RunTimeData.
            _events.RunTime.OnNext(new Event { Type = EventType.CustomMonitor, Payload = new CustomMonitorEvent() });

            Assert.True(request.DidSucceed);
            Assert.Equal(2, Assert.Single(seen).Slot);
            Assert.Equal(1234, seen[0].StickPosition);
        }

        [Fact]
        public void AnalogMonitorRefusesASlotPastTheCount()
        {
            // With four slots, 4 is one past the last valid slot. The failure is reported on the
            // request rather than thrown.
            var request = new AnalogMonitorRequest { SlotNumber = 4 };
            UseCaseFactory.GetUseCase("GetAnalogMonitor").Execute(request);

            Assert.False(request.DidSucceed);
            Assert.IsType<InvalidAnalogSlotNumberException>(request.Error);
        }

        [Fact]
        public void ReinitializeCachesSucceeds()
        {
            var request = new global::UseCase.Boundary.Requests.BoundaryRequest();
            // Executed directly rather than through the factory, with a plain boundary request.
            new global::UseCases.UseCases.ReinitializeCaches().Execute(request);

            Assert.True(request.DidSucceed);
        }

        [Fact]
        public void CustomMonitorReportsTheCustomOutput()
        {
            var request = new CustomMonitorRequest();
            UseCaseFactory.GetUseCase("GetCustomMonitor").Execute(request);
            var seen = new List<AnalogMonitorData>();
            request.Monitor.ValueObservable.Subscribe(seen.Add);

            // The value -300 shows that a negative output passes through unchanged as the stick
            // position.
            _events.RunTime.OnNext(new Event { Type = EventType.CpCustomMonitorData, Payload = new CustomMonitorEvent { OutputValue = -300 } });

            Assert.Equal(-300, Assert.Single(seen).StickPosition);
        }
    }
}
