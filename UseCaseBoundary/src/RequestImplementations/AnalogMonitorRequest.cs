/*
 * Mutable holder for the analog monitor request: a slot number and an AnalogMonitor, next to the
 * DidSucceed and Error outcome fields.
 */
using Obderex.Toolbox.Boundary;
using Shared;
using UseCase.Boundary.Requests;
using System;

namespace UseCase.Boundary.RequestImplementations
{
  public class AnalogMonitorRequest : IAnalogMonitorRequest
  {
    public int SlotNumber { get; set; }
    public AnalogMonitor Monitor { get; set; }

    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
  }
}
