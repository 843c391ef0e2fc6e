/*
 * Holds the multi-engine setup: an engine count, two start-lock switch ids, a start mode, an
 * all-engine position and four engine records. They are packed into 119 bytes and filled from
 * JSON. The constructor builds the four engine records, and all four are always written and read
 * whatever NumEngines says. FromBytes reads the 7-byte header and then chains each engine's
 * FromBytes offset.
 */
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json.Linq;
using Shared;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// Multi-engine record, 119 bytes: the engine count, two 16-bit start locks, start mode and
    /// all-engine position a byte each, then the 4 engines.
    /// </summary>
    public class IX20_MULT_ENGINE : ICPStruct, IMultiEngine
    {
        private byte numEngines;
        private DEVID startLock_a;
        private DEVID startLock_b;
        private byte startMode;
        private byte allEnginePos;
        private IX20_ENGINE[] engine = new IX20_ENGINE[4];

        public IX20_MULT_ENGINE()
        {
            for (int i = 0; i < engine.Length; i++)
            {
                engine[i] = new IX20_ENGINE();
            }
        }

        public int NumBytes()
        {
            // The 7-byte header leaves 112 bytes, so this count assumes 28 bytes per IX20_ENGINE.
            return 119;
        }

        public ICPStruct Copy()
        {
            var newObj = new IX20_MULT_ENGINE();
            newObj.FromBytes(ToBytes(), 0);
            return newObj;
        }

        public byte[] ToBytes()
        {
            // The header order is count, lock A, lock B, mode, then position, and FromBytes reads
            // the same order.
            List<byte> block = new List<byte> { numEngines };
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(startLock_a)));
            block.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(startLock_b)));
            block.Add(startMode);
            block.Add(allEnginePos);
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
            startLock_a = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            startLock_b = DevIdMap.Int2DevId(BitConverter.ToUInt16(bytes, s)); s += 2;
            startMode = bytes[s++];
            allEnginePos = bytes[s++];
            for (int i = 0; i < 4; i++)
            {
                s = engine[i].FromBytes(bytes, s);
            }
            return s;
        }

        public IMultiEngine Clone()
        {
            // Copy always returns an IX20_MULT_ENGINE, so the as cast never yields null here.
            return Copy() as IMultiEngine;
        }

        /// <summary>
        /// The byte-backed setters keep only the low 8 bits, so a NumEngines of 260 is stored as 4.
        /// </summary>
        public uint NumEngines { get => numEngines; set => numEngines = (byte)value; }
        public DEVID StartLockA { get => startLock_a; set => startLock_a = value; }
        public DEVID StartLockB { get => startLock_b; set => startLock_b = value; }
        public uint StartMode { get => startMode; set => startMode = (byte)value; }
        public uint AllEnginePos { get => allEnginePos; set => allEnginePos = (byte)value; }
        /// <summary>
        /// The IX20_ENGINE array is exposed as IEngine[] through array covariance. Storing any
        /// other IEngine type into it throws ArrayTypeMismatchException.
        /// </summary>
        public IEngine[] Engine { get => engine; }

        public void Deserialize(JToken obj, bool convert4096)
        {
            if (obj == null) return;
            NumEngines = obj["NumEngines"].GetUIntVal(NumEngines);
            StartLockA = obj["StartLockA"].GetDevId(StartLockA);
            StartLockB = obj["StartLockB"].GetDevId(StartLockB);
            StartMode = obj["StartMode"].GetUIntVal(StartMode);
            AllEnginePos = obj["AllEnginePos"].GetUIntVal(AllEnginePos);
            // Engines load by position. A shorter JSON array leaves the later engines unchanged,
            // and extra entries are ignored.
            JArray arr = (JArray)obj["Engine"];
            if (arr != null)
            {
                for (int i = 0; i < Math.Min(arr.Count, engine.Length); i++)
                {
                    engine[i].Deserialize(arr[i], convert4096);
                }
            }
        }
    }
}
