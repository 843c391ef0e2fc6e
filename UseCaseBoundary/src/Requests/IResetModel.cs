/*
 * Boundary request contract that identifies the model to reset by its slot number.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface IResetModel  : IBoundaryRequest
  {
    int ModelSlotNumber { get; set; }
  }
}
