/*
 * Mutable request carrying a single byte device id, with the success flag and error fields.
 */
using Obderex.Toolbox.Boundary;
using System;
using UseCase.Boundary.Requests;

namespace UseCase.Boundary.RequestImplementations
{
  public class RuntimeMonitorCustomIdRequest : IRuntimeMonitorCustomIdRequest
  {
    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public byte DeviceId { get; set; }
  }
}
