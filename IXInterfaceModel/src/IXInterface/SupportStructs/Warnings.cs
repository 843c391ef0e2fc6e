using IXInterface.Constants;
using IXInterface.CPComms;

namespace IXInterface.SupportStructs
{
    /// <summary>
    /// A stick or servo warning: the device, how its value is compared (WarningType) and the
    /// threshold.
    /// </summary>
    public class STRU_ANALOG_WARNING
    {
        public DEVID conditionID;
        public byte warningType;
        public short setpoint;

        public STRU_ANALOG_WARNING Copy()
        {
            return (STRU_ANALOG_WARNING)MemberwiseClone();
        }
    }

    /// <summary>
    /// A switch warning: the switch and a mask of the positions that raise it.
    /// </summary>
    public class STRU_SWITCH_WARNING
    {
        public DEVID conditionID;
        public byte spare;
        public ushort positionMask;

        public STRU_SWITCH_WARNING Copy()
        {
            return (STRU_SWITCH_WARNING)MemberwiseClone();
        }
    }

    /// <summary>
    /// All warning tables of one model, as cached with the model.
    /// </summary>
    public class STRU_WARNINGS
    {
        public StickWarningArray sticks = new StickWarningArray();
        public ServoWarningArray servos = new ServoWarningArray();
        public SwitchWarningArray switches = new SwitchWarningArray();

        public STRU_WARNINGS Copy()
        {
            return new STRU_WARNINGS() { sticks = sticks.Copy(), servos = servos.Copy(), switches = switches.Copy() };
        }
    }
}
