/*
 * Boundary request contract that adds only a settable CustomMonitor to the base request.
 */
using Obderex.Toolbox.Boundary;
using Shared;

namespace UseCase.Boundary.Requests
{
  public interface ICustomMonitorRequest : IBoundaryRequest
  {
    CustomMonitor Monitor { get; set; }
  }
}
