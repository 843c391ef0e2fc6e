/*
 * Mutable request that implements ITimer12Request, pairing a timer slot number with a
 * TimerViewModel, plus the success flag and error.
 */
using Obderex.Toolbox.Boundary;
using Shared.ViewModels;
using System;
using UseCase.Boundary.Requests;

namespace UseCase.Boundary.RequestImplementations
{
  public class Timer12Request : ITimer12Request
  {
    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public int TimerSlot { get; set; }
    public TimerViewModel ViewModel { get; set; }
  }
}
