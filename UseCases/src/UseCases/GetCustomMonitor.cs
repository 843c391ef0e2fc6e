/*
 * Returns a monitor streaming the values of custom-monitor events, with no slot to validate.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.UseCases;
using Shared;
using Shared.DataStructures;
using Shared.Events;
using UseCase.Boundary.Requests;
using UseCases.Collaborators;
using UseCases.Initialization;

namespace UseCases.UseCases
{
    internal class GetCustomMonitor : Obderex.Toolbox.UseCases.UseCase
    {
        protected override void TryExecuteRequest(IBoundaryRequest boundaryRequest)
        {
            var request = (ICustomMonitorRequest)boundaryRequest;

            request.Monitor = new CustomMonitor();

            // Each custom event carries one value, so it is tagged with slot 0 to reuse the analog
            // reading type.
            request.Monitor.ValueObservable = Resolver.CPEvents.RunTimeEventObservable()
                .Where(evt => evt.Type == EventType.CustomMonitor)
                .Select(evt => evt.Payload as CustomMonitorEvent)
                .Select(cmEvent => new AnalogMonitorData(0, cmEvent.OutputValue));

            // Success here only means the stream is wired; no event has arrived yet.
            boundaryRequest.DidSucceed = true;

        }
    }
}
