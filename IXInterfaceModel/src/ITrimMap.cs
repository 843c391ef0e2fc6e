/*
 * Cloneable set of four unsigned values named for the throttle, aileron, elevator and rudder
 * trims.
 */
namespace IXInterface.Model
{
    public interface ITrimMap
    {
        ITrimMap Clone();
        uint ThrTrim { get; set; }
        uint AilTrim { get; set; }
        uint EleTrim { get; set; }
        uint RudTrim { get; set; }
    }
}
