/*
 * Cloneable mix settings: an offset, signed left and right flap, flaperon and tiperon amounts, an
 * elevator amount, an unsigned speed and an analog source ID.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ISubSailCamberMix
    {
        ISubSailCamberMix Clone();
        int Offset { get; set; }
        int FlapLeft { get; set; }
        int FlapRight { get; set; }
        int FlaperonLeft { get; set; }
        int FlaperonRight { get; set; }
        int TiperonLeft { get; set; }
        int TiperonRight { get; set; }
        int Elevator { get; set; }
        uint Speed { get; set; }
        DEVID AnalogId { get; set; }
    }
}
