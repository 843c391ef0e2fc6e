/*
 * Boundary request contract that exposes a settable slot number and an AnalogMonitor.
 */
using Obderex.Toolbox.Boundary;
using Shared;

namespace UseCase.Boundary.Requests
{
  public interface IAnalogMonitorRequest : IBoundaryRequest
  {
    int SlotNumber { get; set; }
    AnalogMonitor Monitor { get; set; }
  }
}
