/*
 * Defines the voice settings structures read from JSON. STRU_VOX_MODELINFO holds ten volume bytes,
 * a table of user events, a table of user sequences, a sayGeneric value and an analog DEVID. Its
 * Deserialize reads the scalars, then creates a new STRU_VOX_USEREVENT or STRU_VOX_USERSEQ for
 * each array element it has room for and passes that element to the child's own Deserialize. Each
 * class copies only as many array items as both the JSON and its fixed array allow, and slots the
 * JSON does not reach are left untouched. Serialize on all three classes returns {}.
 */
using Shared;
using Newtonsoft.Json.Linq;
using IXInterface.Constants;

namespace ModelLib.NSPM
{
    /// <summary>
    /// One event: a DEVID condition and five action slots.
    /// </summary>
    public class STRU_VOX_USEREVENT
    {
        public DEVID ConditionId;

        public ushort[] Action = new ushort[5];

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            JArray arr = (JArray) obj["Action"];
            if (arr != null)
            {
                // Fills at most five actions and drops extra JSON items. Each value is cast to
                // ushort, so 70000 becomes 4464.
                int min = System.Math.Min(arr.Count, Action.Length);
                for (int i = 0; i < min; i++)
                    Action[i] = (ushort) arr[i].GetUIntVal(Action[i]);
            }
        }
    }

    /// <summary>
    /// A sequence entry with a DEVID condition, three byte fields and up to sixteen action slots.
    /// </summary>
    public class STRU_VOX_USERSEQ
    {
        public const int SOLLAZA_TARGET_VOX_USRSEQTBL_INDEX = 16;
        public DEVID ConditionId;
        public byte actionsInSeq;
        public byte ActivePositions;
        public byte repeatPositions;
        public ushort[] Action = new ushort[SOLLAZA_TARGET_VOX_USRSEQTBL_INDEX];

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            ConditionId = obj["ConditionId"].GetDevId(ConditionId);
            // actionsInSeq is stored as read and does not limit how many Action slots are filled;
            // the loop bound comes only from the array lengths.
            actionsInSeq = (byte)obj["actionsInSeq"].GetUIntVal(actionsInSeq);
            ActivePositions = (byte)obj["ActivePositions"].GetUIntVal(ActivePositions);
            repeatPositions = (byte)obj["repeatPositions"].GetUIntVal(repeatPositions);
            JArray arr = (JArray)obj["Action"];
            if (arr != null)
            {
                int min = System.Math.Min(arr.Count, Action.Length);
                for (int i = 0; i < min; i++)
                    Action[i] = (ushort)arr[i].GetUIntVal(Action[i]);
            }
        }
    }

    public class STRU_VOX_MODELINFO
    {
        public const int SOLLAZA_TARGET_VOX_USREV_INDEX = 8;
        public const int SOLLAZA_TARGET_VOX_USRSSEQ_INDEX = 2;

        public byte masterVolume;
        public byte sysVolume;
        public byte warnVolume;
        public byte timerVolume;
        public byte timerExpVolume;
        public byte teleReportVolume;
        public byte teleWarnVolume;
        public byte userVolume;
        public byte flightModeVolume;
        public byte varioVolume;
        /// <summary>
        /// Eight event slots and two sequence slots, all null until Deserialize creates them.
        /// </summary>
        public STRU_VOX_USEREVENT[] userEvent = new STRU_VOX_USEREVENT[SOLLAZA_TARGET_VOX_USREV_INDEX];
        public STRU_VOX_USERSEQ[] userSequence = new STRU_VOX_USERSEQ[SOLLAZA_TARGET_VOX_USRSSEQ_INDEX];
        public uint sayGeneric;
        public DEVID masterVolumeAnalogID;

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            masterVolume = (byte)obj["masterVolume"].GetUIntVal(masterVolume);
            sysVolume = (byte)obj["sysVolume"].GetUIntVal(sysVolume);
            warnVolume = (byte)obj["warnVolume"].GetUIntVal(warnVolume);
            timerVolume = (byte)obj["timerVolume"].GetUIntVal(timerVolume);
            timerExpVolume = (byte)obj["timerExpVolume"].GetUIntVal(timerExpVolume);
            teleReportVolume = (byte)obj["teleReportVolume"].GetUIntVal(teleReportVolume);
            teleWarnVolume = (byte)obj["teleWarnVolume"].GetUIntVal(teleWarnVolume);
            userVolume = (byte)obj["userVolume"].GetUIntVal(userVolume);
            flightModeVolume = (byte)obj["flightModeVolume"].GetUIntVal(flightModeVolume);
            varioVolume = (byte)obj["varioVolume"].GetUIntVal(varioVolume);

            JArray arr = (JArray)obj["userEvent"];
            if (arr != null)
            {
                // With 10 JSON events only indices 0 to 7 are built. With 3, indices 3 to 7 keep
                // their earlier value, which is null on a new instance.
                int min = System.Math.Min(arr.Count, userEvent.Length);
                for (int i = 0; i < min; i++)
                {
                    // Each present index gets a new object, so earlier child data at that index is
                    // replaced, not merged.
                    userEvent[i] = new STRU_VOX_USEREVENT();
                    userEvent[i].Deserialize(arr[i]);
                }
            }

            arr = (JArray)obj["userSequence"];
            if (arr != null)
            {
                // The same rule applies here with two slots: a third JSON sequence is ignored.
                int min = System.Math.Min(arr.Count, userSequence.Length);
                for (int i = 0; i < min; i++)
                {
                    userSequence[i] = new STRU_VOX_USERSEQ();
                    userSequence[i].Deserialize(arr[i]);
                }
            }

            sayGeneric = obj["sayGeneric"].GetUIntVal(sayGeneric);
            masterVolumeAnalogID = obj["masterVolumeAnalogID"].GetDevId(masterVolumeAnalogID);
        }
    }
}
