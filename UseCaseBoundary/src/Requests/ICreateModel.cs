/*
 * Boundary request contract that carries the new model's name and its slot number.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface ICreateModel : IBoundaryRequest
  {
    string ModelName { get; set; }
    int ModelSlotNumber { get; set; }
  }
}
