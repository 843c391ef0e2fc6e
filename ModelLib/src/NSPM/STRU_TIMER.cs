/*
 * Holds one timer's settings and fills each field from the JSON key of the same name. The fields
 * cover mode, downMins and downSecs, audio and vibrate bytes, start and clear sources, a start
 * threshold, active and clear positions, and a Name string. Serialize returns {} without writing
 * any of them.
 */
using Shared;
using Newtonsoft.Json.Linq;
using IXInterface.Constants;

namespace ModelLib.NSPM
{
    public class STRU_TIMER
    {
        public byte Mode;
        public byte downMins;
        public byte downSecs;
        public byte oneTime;
        public byte Audio;
        public byte Vibrate;
        public DEVID startSource;
        public byte startEvent;
        public short startThresh;
        public uint ActivePositions;
        public byte voice;
        public byte voxEv1;
		
		// New - custom name 
		public string Name;

        public ushort clearPositions;
        public DEVID clearID;

        public string Serialize() { return "{}"; }

        public void Deserialize(JToken obj)
        {
            if (obj == null)
                return;

            Mode = (byte)obj["Mode"].GetUIntVal(Mode);
            downMins = (byte)obj["downMins"].GetUIntVal(downMins);
            downSecs = (byte)obj["downSecs"].GetUIntVal(downSecs);
            oneTime = (byte)obj["oneTime"].GetUIntVal(oneTime);
            Audio = (byte)obj["Audio"].GetUIntVal(Audio);
            Vibrate = (byte)obj["Vibrate"].GetUIntVal(Vibrate);
            // startSource and clearID go through GetDevId instead of a numeric getter, so they
            // come back as DEVID values.
            startSource = obj["startSource"].GetDevId(startSource);
            startEvent = (byte)obj["startEvent"].GetUIntVal(startEvent);
            // startThresh is read signed and narrowed to short. ActivePositions just below keeps
            // the full uint, while clearPositions is narrowed to ushort.
            startThresh = (short)obj["startThresh"].GetIntVal(startThresh);
            ActivePositions = obj["ActivePositions"].GetUIntVal(ActivePositions);
            voice = (byte)obj["voice"].GetUIntVal(voice);
            voxEv1 = (byte)obj["voxEv1"].GetUIntVal(voxEv1);
			Name = obj["Name"].GetString(Name);
            clearPositions = (ushort)obj["clearPositions"].GetUIntVal(clearPositions);
            clearID = obj["clearID"].GetDevId(clearID);
        }
    }
}
