/*
 * Boundary request contract with a model slot number and a flag for stopping all timers.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface IManageIntegratedTimer : IBoundaryRequest
  {
    int ModelSlotNumber { get; set; }
    bool ShouldStopAllTimers { get; set; }
  }
}
