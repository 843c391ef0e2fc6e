/*
 * Settable data for managing the integrated timer: a model slot number and two flags,
 * ShouldStopAllTimers and ShouldResetTimer, beside the success flag and error.
 */
using Obderex.Toolbox.Boundary;
using System;
using UseCase.Boundary.Requests;

namespace UseCase.Boundary.RequestImplementations
{
  public class ManageIntegratedTimerRequest : IManageIntegratedTimer
  {
    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public int ModelSlotNumber { get; set; }
    public bool ShouldStopAllTimers { get; set; }
    /// <summary>
    /// Not declared on IManageIntegratedTimer, so code that holds only the interface cannot read or
    /// set it.
    /// </summary>
    public bool ShouldResetTimer { get; set; }
  }
}
