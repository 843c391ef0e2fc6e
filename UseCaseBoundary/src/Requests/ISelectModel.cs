/*
 * Boundary request contract that identifies the model to select by its slot number.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface ISelectModel :IBoundaryRequest
  {
    int ModelSlotNumber { get; set; }
  }
}
