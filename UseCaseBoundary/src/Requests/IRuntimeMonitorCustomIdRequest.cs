/*
 * Boundary request contract that carries one device id stored as a byte.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface IRuntimeMonitorCustomIdRequest : IBoundaryRequest
  {
    byte DeviceId { get; set; }
  }
}
