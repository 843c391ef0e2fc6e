/*
 * Exception whose message the constructor builds from the integer index of the calibration
 * settings that failed to match.
 */
using System;

namespace UseCase.Boundary.Exceptions
{
  public class InvalidCalibrationSettings : Exception
  {
    public InvalidCalibrationSettings(int index) : base(string.Format("Callibration settings don't match for index: {0}", index))
    {

    }
  }
}
