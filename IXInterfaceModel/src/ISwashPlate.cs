/*
 * Cloneable swash plate settings: signed aileron, elevator, pitch and expo rates, unsigned
 * ERingEnabled and ExpoEnabled values, an elevator compensation value, and five IOtf entries, one
 * matching each signed value.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ISwashPlate
    {
        ISwashPlate Clone();
        int RateAileron { get; set; }
        int RateElevator { get; set; }
        int RatePitch { get; set; }
        int RateExpo { get; set; }
        uint ERingEnabled { get; set; }
        uint ExpoEnabled { get; set; }
        int EleComp { get; set; }
        IOtf OtfAileronFuture { get; set; }
        IOtf OtfElevatorFuture { get; set; }
        IOtf OtfPitchFuture { get; set; }
        IOtf OtfExpoFuture { get; set; }
        IOtf OtfEleCompFuture { get; set; }
    }
}
