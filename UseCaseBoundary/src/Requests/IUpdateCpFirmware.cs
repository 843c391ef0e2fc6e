/*
 * Boundary request contract that carries firmware file bytes and a separately stated unsigned
 * size.
 */
using Obderex.Toolbox.Boundary;

namespace UseCase.Boundary.Requests
{
  public interface IUpdateCpFirmware : IBoundaryRequest
  {
    byte[] FileContents { get; set; }
    uint FileSize { get; set; }
  }
}
