/*
 * Validates the requested analog slot, then hands back a monitor whose observable turns
 * command-mode output events into readings for that slot.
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
    internal class GetAnalogMonitor : Obderex.Toolbox.UseCases.UseCase
    {
        protected override void TryExecuteRequest(IBoundaryRequest boundaryRequest)
        {
            var request = (IAnalogMonitorRequest)boundaryRequest;

            ValidateRequest((byte)request.SlotNumber);

            request.Monitor = new AnalogMonitor((byte)request.SlotNumber);
            // The Rx chain is lazy, so nothing is read until a caller subscribes; each matching
            // event yields the slot's entry from its output array, e.g. slot 2 takes
            // OutputValues[2].
            request.Monitor.AnalogValueObservable = Resolver.CPEvents.RunTimeEventObservable()
                .Where(evt => evt.Type == EventType.CommandModeOutputs)
                .Select(evt => evt.Payload as AirRuntimeDataEvent)
                .Select(cmEvent => new AnalogMonitorData(request.SlotNumber, cmEvent.OutputValues[request.SlotNumber]));
            boundaryRequest.DidSucceed = true;
        }

        protected void ValidateRequest(byte? analogNumber)
        {
            AnalogUtils.ValidateSlotNumber(analogNumber);
        }
    }
}
