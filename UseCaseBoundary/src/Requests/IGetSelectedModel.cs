/*
 * Boundary request contract that holds a settable Model for the selected aircraft.
 */
using ModelLib.GenericModel;
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface IGetSelectedModel : IBoundaryRequest
  {
    Model SelectedAircraftModel { get; set; }
  }
}
