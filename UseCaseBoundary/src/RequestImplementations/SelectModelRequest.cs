/*
 * Mutable request naming the model slot to select, with the success flag and error fields.
 */
using Obderex.Toolbox.Boundary;
using System;
using UseCase.Boundary.Requests;

namespace UseCase.Boundary.RequestImplementations
{
  public class SelectModelRequest : ISelectModel
  {
    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public int ModelSlotNumber { get; set; }
  }
}
