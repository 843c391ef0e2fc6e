/*
 * Boundary request contract that identifies the model to delete by its slot number.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface IDeleteModel :IBoundaryRequest
  {
    int ModelSlotNumber { get; set; }
  }
}
