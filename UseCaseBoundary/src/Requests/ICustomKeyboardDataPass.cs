/*
 * Callback contract that receives a string of data through OnDataPass; it does not extend
 * IBoundaryRequest.
 */
namespace UseCase.Boundary.Requests
{
  public interface ICustomKeyboardDataPass
  {
    void OnDataPass(string data);
  }
}
