/*
 * Defines how a model's stick, servo and switch warning tables are read and written whole, and the
 * three fixed-size tables it passes. Each table fills all its slots with new default warnings when
 * built. Its Copy builds a fresh table and copies item by item, so an edited copy shares no
 * warning objects with the original.
 */
using IXInterface.SupportStructs;

namespace IXInterface.CPComms
{
    /// <summary>
    /// Reads and writes the model's start-up warning tables on the channel processor, each table
    /// in one transfer.
    /// </summary>
    public interface ICPWarnings
    {
        StickWarningArray GetAllStickWarnings();
        void SetAllStickWarnings(StickWarningArray warnings);
        ServoWarningArray GetAllServoWarnings();
        void SetAllServoWarnings(ServoWarningArray warnings);
        SwitchWarningArray GetAllSwitchWarnings();
        void SetAllSwitchWarnings(SwitchWarningArray warnings);
    }

    /// <summary>
    /// The 12 stick warnings of a model.
    /// </summary>
    public class StickWarningArray
    {
        public STRU_ANALOG_WARNING[] Items = new STRU_ANALOG_WARNING[12];

        public StickWarningArray()
        {
            // Filled at construction so Copy and callers can call into every slot without a null
            // check.
            for (int i = 0; i < Items.Length; i++)
                Items[i] = new STRU_ANALOG_WARNING();
        }

        public StickWarningArray Copy()
        {
            StickWarningArray copy = new StickWarningArray();
            // Items is a public field and may be replaced. The loop stops at the shorter length,
            // so a 20-item array copies its first 12, and an 8-item one leaves slots 8 to 11 as
            // new default warnings.
            for (int i = 0; i < Items.Length && i < copy.Items.Length; i++)
                copy.Items[i] = Items[i].Copy();
            return copy;
        }
    }

    /// <summary>
    /// The 32 servo output warnings of a model.
    /// </summary>
    public class ServoWarningArray
    {
        public STRU_ANALOG_WARNING[] Items = new STRU_ANALOG_WARNING[32];

        public ServoWarningArray()
        {
            for (int i = 0; i < Items.Length; i++)
                Items[i] = new STRU_ANALOG_WARNING();
        }

        public ServoWarningArray Copy()
        {
            ServoWarningArray copy = new ServoWarningArray();
            // Same bound as the stick table, against the 32 slots here.
            for (int i = 0; i < Items.Length && i < copy.Items.Length; i++)
                copy.Items[i] = Items[i].Copy();
            return copy;
        }
    }

    /// <summary>
    /// The 32 switch position warnings of a model.
    /// </summary>
    public class SwitchWarningArray
    {
        public STRU_SWITCH_WARNING[] Items = new STRU_SWITCH_WARNING[32];

        public SwitchWarningArray()
        {
            for (int i = 0; i < Items.Length; i++)
                Items[i] = new STRU_SWITCH_WARNING();
        }

        public SwitchWarningArray Copy()
        {
            SwitchWarningArray copy = new SwitchWarningArray();
            for (int i = 0; i < Items.Length && i < copy.Items.Length; i++)
                copy.Items[i] = Items[i].Copy();
            return copy;
        }
    }
}
