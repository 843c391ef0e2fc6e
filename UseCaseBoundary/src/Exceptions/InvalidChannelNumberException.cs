/*
 * Marker exception with no message or fields, so callers can tell it apart only by its type.
 */
using System;

namespace UseCase.Boundary.Exceptions
{
  public class InvalidChannelNumberException : Exception
  {
  }
}
