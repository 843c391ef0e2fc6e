/*
 * Three dual-rate choices: Aileron (0), Elevator (1), Rudder (2).
 */
namespace AirWare.UI.Controls
{
    public enum DualRateChannelOption
    {
        Aileron,
        Elevator,
        Rudder
    }
}
