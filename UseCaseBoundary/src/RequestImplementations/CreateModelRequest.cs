/*
 * Mutable holder for creating a model, with the model's name and target slot number plus the
 * success flag and error.
 */
using Obderex.Toolbox.Boundary;
using System;
using UseCase.Boundary.Requests;

namespace UseCase.Boundary.RequestImplementations
{
  public class CreateModelRequest : ICreateModel
  {
    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }

    public string ModelName { get; set; }
    public int ModelSlotNumber { get; set; }
  }
}
