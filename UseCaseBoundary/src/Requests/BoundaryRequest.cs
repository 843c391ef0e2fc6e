/*
 * Minimal concrete IBoundaryRequest that holds only a success flag and an error.
 */
using System;
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{

  public class BoundaryRequest : IBoundaryRequest
  {
    public bool DidSucceed { get; set; }
    public  Exception Error { get; set; }
  }

}
