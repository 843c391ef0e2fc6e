/*
 * Twelve servo channel choices, from Throttle (0) through Aux7 (11).
 */
namespace AirWare.UI.Controls
{
    public enum ServoChannelOption
    {
        Throttle,
        Aileron,
        Elevator,
        Rudder,
        Gear,
        Aux1,
        Aux2,
        Aux3,
        Aux4,
        Aux5,
        Aux6,
        Aux7
    }
}
