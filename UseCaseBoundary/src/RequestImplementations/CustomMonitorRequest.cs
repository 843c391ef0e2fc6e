/*
 * Mutable holder for a CustomMonitor with the success flag and error; unlike the analog monitor
 * request it carries no slot number.
 */
using Obderex.Toolbox.Boundary;
using Shared;
using UseCase.Boundary.Requests;
using System;

namespace UseCase.Boundary.RequestImplementations
{
  public class CustomMonitorRequest : ICustomMonitorRequest
  {
    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public CustomMonitor Monitor { get; set; }
  }
}
