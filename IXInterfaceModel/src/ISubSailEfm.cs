/*
 * Declares the same members as ISubSailCamberMix as a separate type whose Clone returns
 * ISubSailEfm, so neither interface converts implicitly to the other.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ISubSailEfm
    {
        ISubSailEfm Clone();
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
