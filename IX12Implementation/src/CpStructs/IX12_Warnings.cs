/*
 * Converts warning tables between the interface arrays (StickWarningArray, ServoWarningArray,
 * SwitchWarningArray) and byte-packed structs exchanged through ICPComms. IX12Warnings moves a
 * whole table per call. A get reads the struct with GetCPField and copies each entry, mapping
 * condition IDs with DevIdMap. A set builds a new struct, fills it and passes it to SetField. Each
 * entry packs into 4 bytes, and the array structs write entries back to back, so 12 stick entries
 * make 48 bytes and 32 servo or switch entries make 128.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.SupportStructs;

namespace IX12Implementation.CpStructs
{
    class IX12Warnings : ICPWarnings
    {
        /// <summary>
        /// Communication link shared by all six get and set methods; it is only stored here, never
        /// replaced.
        /// </summary>
        ICPComms _cp;

        /// <summary>
        /// The three tables differ only by GroupId and share SubGroupId 130; these instances are
        /// reused on every call.
        /// </summary>
        FieldDataX _stickFieldData = new FieldDataX() { GroupId = (byte)154, SubGroupId = (byte)130 };
        FieldDataX _servoFieldData = new FieldDataX() { GroupId = (byte)155, SubGroupId = (byte)130 };
        FieldDataX _switchFieldData = new FieldDataX() { GroupId = (byte)156, SubGroupId = (byte)130 };

        public IX12Warnings(ICPComms cp)
        {
            _cp = cp;
        }
        public StickWarningArray GetAllStickWarnings()
        {
            var d = _cp.GetCPField<IX12_StickWarningArray>(_stickFieldData);
            StickWarningArray x = new StickWarningArray();
            // The count of 12 must match IX12_StickWarningArray and the interface array, whose
            // Items must already hold 12 allocated entries.
            for (int i = 0; i < 12; i++)
            {
                x.Items[i].conditionID = DevIdMap.Int2DevId((int)d.Items[i].conditionID);
                x.Items[i].warningType = d.Items[i].warningType;
                x.Items[i].setpoint = d.Items[i].setpoint;
            }

            return x;
        }

        public void SetAllStickWarnings(StickWarningArray warnings)
        {
            // The constructor presets entry 0 with a default, but the loop overwrites all 12
            // entries from the input.
            IX12_StickWarningArray d = new IX12_StickWarningArray();

            for (int i = 0; i < 12; i++)
            {
                // The byte cast keeps only the low 8 bits of the mapped ID, since the wire field
                // is one byte.
                d.Items[i].conditionID = (byte)DevIdMap.DevId2Int(warnings.Items[i].conditionID);
                d.Items[i].warningType = warnings.Items[i].warningType;
                d.Items[i].setpoint = warnings.Items[i].setpoint;
            }
            _cp.SetField<IX12_StickWarningArray>(_stickFieldData, d, 0u);

        }

        public ServoWarningArray GetAllServoWarnings()
        {
            var d = _cp.GetCPField<IX12_ServoWarningArray>(_servoFieldData);
            ServoWarningArray x = new ServoWarningArray();
            for (int i = 0; i < 32; i++)
            {
                x.Items[i].conditionID = DevIdMap.Int2DevId((int)d.Items[i].conditionID);
                x.Items[i].warningType = d.Items[i].warningType;
                x.Items[i].setpoint = d.Items[i].setpoint;
            }

            return x;
        }

        public void SetAllServoWarnings(ServoWarningArray warnings)
        {
            IX12_ServoWarningArray d = new IX12_ServoWarningArray();

            for (int i = 0; i < 32; i++)
            {
                d.Items[i].conditionID = (byte)DevIdMap.DevId2Int(warnings.Items[i].conditionID);
                d.Items[i].warningType = warnings.Items[i].warningType;
                d.Items[i].setpoint = warnings.Items[i].setpoint;
            }
            // Writes all 32 servo entries in one call; there is no per-entry write.
            _cp.SetField<IX12_ServoWarningArray>(_servoFieldData, d, 0u);
        }

        public SwitchWarningArray GetAllSwitchWarnings()
        {
            var d = _cp.GetCPField<IX12_SwitchWarningArray>(_switchFieldData);
            SwitchWarningArray x = new SwitchWarningArray();
            for (int i = 0; i < 32; i++)
            {
                x.Items[i].conditionID = DevIdMap.Int2DevId((int)d.Items[i].conditionID);
                // The spare byte is carried through unchanged so a read followed by a write
                // preserves it.
                x.Items[i].spare = d.Items[i].spare;
                x.Items[i].positionMask = d.Items[i].positionMask;
            }
            return x;
        }

        public void SetAllSwitchWarnings(SwitchWarningArray warnings)
        {
            IX12_SwitchWarningArray d = new IX12_SwitchWarningArray();

            for (int i = 0; i < 32; i++)
            {
                d.Items[i].conditionID = (byte)DevIdMap.DevId2Int(warnings.Items[i].conditionID);
                d.Items[i].spare = warnings.Items[i].spare;
                d.Items[i].positionMask = warnings.Items[i].positionMask;
            }
            _cp.SetField<IX12_SwitchWarningArray>(_switchFieldData, d, 0u);
        }
    }

    /// <summary>
    /// One analog warning on the wire: condition byte, type byte, then a 16-bit setpoint, 4 bytes
    /// in total.
    /// </summary>
    public class IX12_ANALOG_WARNING : ICPStruct
    {
        public byte conditionID;
        public byte warningType;
        public short setpoint;

        public int NumBytes() { return 4; }

        public ICPStruct Copy()
        {
            IX12_ANALOG_WARNING x = new IX12_ANALOG_WARNING();
            // Copy round-trips through bytes, so the setpoint passes To2048 then To4096 and
            // matches the original only if those mappings invert each other.
            x.FromBytes(ToBytes(), 0);
            return x;
        }
        public byte[] ToBytes()
        {
            List<Byte> a = new List<byte>() { conditionID, warningType };
            // The in-memory setpoint is converted with To2048 before packing; NumBytes assumes
            // this serializes to two bytes, in the host byte order BitConverter uses.
            a.AddRange(BitConverter.GetBytes(ServoRangeMap.To2048(setpoint)));
            return a.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;

            conditionID = bytes[i]; i++;
            warningType = bytes[i]; i++;
            // Returns the index just past this entry so array structs can chain calls; too few
            // bytes after start makes the reads throw.
            setpoint = ServoRangeMap.To4096(BitConverter.ToInt16(bytes, i)); i += 2;

            return i;
        }

    }

    /// <summary>
    /// One switch warning on the wire: condition byte, spare byte, then a 16-bit position mask, 4
    /// bytes in total.
    /// </summary>
    public class IX12_SWITCH_WARNING : ICPStruct
    {
        public byte conditionID;
        public byte spare;
        public UInt16 positionMask;

        public int NumBytes() { return 4; }

        public ICPStruct Copy()
        {
            IX12_SWITCH_WARNING x = new IX12_SWITCH_WARNING();
            x.FromBytes(ToBytes(), 0);
            return x;
        }
        public byte[] ToBytes()
        {
            List<Byte> a = new List<byte>() { conditionID, spare };
            a.AddRange(BitConverter.GetBytes(positionMask));
            return a.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;

            conditionID = bytes[i]; i++;
            spare = bytes[i]; i++;
            // The mask is copied as raw bits with no range mapping, unlike the analog setpoint.
            positionMask = BitConverter.ToUInt16(bytes, i); i += 2;

            return i;
        }
    }


    public class IX12_StickWarningArray : ICPStruct
    {
        public int NumBytes() { return 48; }


        public ICPStruct Copy()
        {
            IX12_StickWarningArray x = new IX12_StickWarningArray();
            x.FromBytes(ToBytes(), 0);
            return x;
        }

        /// <summary>
        /// Entries are allocated by the constructor, and FromBytes fills those existing objects
        /// rather than creating new ones.
        /// </summary>
        public IX12_ANALOG_WARNING[] Items = new IX12_ANALOG_WARNING[12];

        public IX12_StickWarningArray()
        {
            for (int i = 0; i < 12; i++)
                Items[i] = new IX12_ANALOG_WARNING();

            // Default entry 0 uses condition 64, UnderRange type and a 10 percent threshold; the
            // other 11 entries stay zeroed.
            Items[0].conditionID = 64;
            Items[0].warningType = (byte)CPENUMS.WARNINGTYPES.UnderRange;
            Items[0].setpoint = MakeAnalogThr(10);
        }

        public byte[] ToBytes()
        {
            List<Byte> a = new List<byte>();

            for (int i = 0; i < 12; i++)
                a.AddRange(Items[i].ToBytes());
          
            return a.ToArray();
        }


        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;

            // Consumes 48 bytes from start, 4 per entry, and returns the index after the last
            // entry.
            for (int j = 0; j < 12; j++)
                i = Items[j].FromBytes(bytes, i);

            return i;
        }

        /// <summary>
        /// Maps a percentage to a threshold between -2047 and 2047 using integer math: 10 gives
        /// 40940 / 100 = 409, and 409 - 2047 = -1638; 0 gives -2047 and 100 gives 2047.
        /// </summary>
        private short MakeAnalogThr(short x) { return (short)((short)(4094 * x / 100) - 2047); }


    }

    public class IX12_ServoWarningArray : ICPStruct
    {
        public int NumBytes() { return 128; }


        public ICPStruct Copy()
        {
            IX12_ServoWarningArray x = new IX12_ServoWarningArray();
            x.FromBytes(ToBytes(), 0);
            return x;
        }

        /// <summary>
        /// Holds 32 analog entries, so NumBytes is 32 × 4 = 128; unlike the stick table, the
        /// constructor sets no defaults.
        /// </summary>
        public IX12_ANALOG_WARNING[] Items = new IX12_ANALOG_WARNING[32];

        public IX12_ServoWarningArray()
        {
            for (int i = 0; i < 32; i++)
                Items[i] = new IX12_ANALOG_WARNING();
        }

        public byte[] ToBytes()
        {
            List<Byte> a = new List<byte>();

            for (int i = 0; i < 32; i++)
                a.AddRange(Items[i].ToBytes());

            return a.ToArray();
        }


        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;

            // Each entry advances i by 4, so the returned index is start + 128.
            for (int j = 0; j < 32; j++)
                i = Items[j].FromBytes(bytes, i);

            return i;
        }
    }
    public class IX12_SwitchWarningArray : ICPStruct
    {
        public int NumBytes() { return 128; }


        public ICPStruct Copy()
        {
            IX12_SwitchWarningArray x = new IX12_SwitchWarningArray();
            x.FromBytes(ToBytes(), 0);
            return x;
        }

        /// <summary>
        /// Holds 32 switch entries of 4 bytes each, so NumBytes is 128, and every entry starts
        /// zeroed.
        /// </summary>
        public IX12_SWITCH_WARNING[] Items = new IX12_SWITCH_WARNING[32];

        public IX12_SwitchWarningArray()
        {
            for (int i = 0; i < 32; i++)
                Items[i] = new IX12_SWITCH_WARNING();
        }

        public byte[] ToBytes()
        {
            List<Byte> a = new List<byte>();

            for (int i = 0; i < 32; i++)
                a.AddRange(Items[i].ToBytes());

            return a.ToArray();
        }


        public int FromBytes(byte[] bytes, int start)
        {
            int i = start;

            // Reads entries in the same order ToBytes writes them, which a byte round trip depends
            // on.
            for (int j = 0; j < 32; j++)
                i = Items[j].FromBytes(bytes, i);

            return i;
        }
    }

}
