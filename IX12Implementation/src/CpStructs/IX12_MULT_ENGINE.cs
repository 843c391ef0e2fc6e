/*
 * Serializes a multi-engine setup as a 12-byte header of a count, two start-lock device ids, mode
 * bytes and spare fields, followed by four engine blocks in index order. FromBytes threads the
 * running offset through each engine's FromBytes, so the header must be read first and the engines
 * in order 0 to 3. Copy and Clone rebuild an instance from its own bytes, and Deserialize fills
 * the header from JSON and hands each engine its matching array element.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shared;

namespace IX12Implementation.CpStructs
{
    public class IX12_MULT_ENGINE : ICPStruct, IMultiEngine
    {
        private byte numEngines;
        private DEVID startLock_a;
        private DEVID startLock_b;
        private byte startMode;
        private byte allEnginePos;
        private byte spare8_1;
        private byte spare8_2;
        private byte spare8_3;
        private uint spare32;
        private IX12_ENGINE[] engine = new IX12_ENGINE[4];

        /// <summary>
        /// All four slots are filled here because ToBytes and FromBytes call into each of them
        /// directly.
        /// </summary>
        public IX12_MULT_ENGINE()
        {
            int x = 4;
            for (int ix = 0; ix < x; ix++)
            {
                engine[ix] = new IX12_ENGINE();
            }
        }

        //140
        public int NumBytes()
        {
            return 140;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX12_MULT_ENGINE();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            List<byte> block = new List<byte>();

            block.Add(numEngines);
            block.Add((byte)DevIdMap.DevId2Int(startLock_a));
            block.Add((byte)DevIdMap.DevId2Int(startLock_b));
            block.Add(startMode);
            block.Add(allEnginePos);
            block.Add(spare8_1);
            block.Add(spare8_2);
            block.Add(spare8_3);
            // spare32 takes the four bytes after the eight single-byte fields, so the engines
            // start at offset start + 12.
            block.AddRange(BitConverter.GetBytes(spare32));

            for (int i = 0; i < 4; i++)
            {
                block.AddRange(engine[i].ToBytes());
            }

            return block.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int s = start;
            numEngines = bytes[s++];
            startLock_a = DevIdMap.Int2DevId(bytes[s++]);
            startLock_b = DevIdMap.Int2DevId(bytes[s++]);
            startMode = bytes[s++];
            allEnginePos = bytes[s++];
            spare8_1 = bytes[s++];
            spare8_2 = bytes[s++];
            spare8_3 = bytes[s++];
            spare32 = BitConverter.ToUInt32(bytes, s);
            s += 4;
            for (int i = 0; i < 4; i++)
            {
                // Each engine returns the offset just past its own bytes, which becomes the start
                // for the next engine.
                s = engine[i].FromBytes(bytes, s);
            }

            return s;
        }

        public IMultiEngine Clone()
        {
            return Copy() as IMultiEngine;
        }

        /// <summary>
        /// The setter keeps only the low byte, so 300 is stored as 44; StartMode and AllEnginePos
        /// do the same.
        /// </summary>
        public uint NumEngines { get => numEngines; set => numEngines = (byte)value; }
        public DEVID StartLockA { get => startLock_a; set => startLock_a = value; }
        public DEVID StartLockB { get => startLock_b; set => startLock_b = value; }
        public uint StartMode { get => startMode; set => startMode = (byte)value; }
        public uint AllEnginePos { get => allEnginePos; set => allEnginePos = (byte)value; }

        public IEngine[] Engine { get => engine; set => engine = value as IX12_ENGINE[]; }

        /// <summary>
        /// The spare fields are never read from JSON and keep their current values.
        /// </summary>
        public new void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;

            NumEngines = JUtils.GetUIntVal(obj["NumEngines"], NumEngines);
            StartLockA = JUtils.GetDevId(obj["StartLockA"], StartLockA);
            StartLockB = JUtils.GetDevId(obj["StartLockB"], StartLockB);
            StartMode = JUtils.GetUIntVal(obj["StartMode"], StartMode);
            AllEnginePos = JUtils.GetUIntVal(obj["AllEnginePos"], AllEnginePos);
            // The cast throws InvalidCastException if "Engine" is present but not a JSON array.
            JArray arr = (JArray)obj["Engine"];
            if (arr != null)
            {
                // Only the first min(JSON count, 4) engines are updated; the rest keep their
                // values.
                int count = Math.Min(arr.Count, engine.Length);
                for (int ix = 0; ix < count; ix++)
                {
                    engine[ix].Deserialize(arr[ix], convert4096);
                }
            }
        }
    }
}
