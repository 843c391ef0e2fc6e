/*
 * Boundary request contract that pairs a timer slot number with a TimerViewModel.
 */
using Obderex.Toolbox.Boundary;
using Shared.ViewModels;

namespace UseCase.Boundary.Requests
{
  public interface ITimer12Request : IBoundaryRequest
  {
    int TimerSlot { get; set; }
    TimerViewModel ViewModel { get; set; }
  }
}
