/*
 * Reads and writes the model's stick, servo and switch warning tables through ICPComms, one
 * transfer per table. A read sizes its buffer from a fresh array's Items length at 5 bytes per
 * record, fetches it with retries, and unpacks record i from offset i * 5. A write packs the given
 * items in order and sends them in one call. Stick and servo warnings share the analog layout, so
 * both go through ReadAnalog and WriteAnalog, and only the field descriptor differs between them.
 */
using IXInterface.Constants;
using IXInterface.CPComms;
using System;
using System.Collections.Generic;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// The model's warning tables, each moved in one transfer of all its G3 records. A stick or
    /// servo warning takes 5 bytes (16-bit condition id, type, 16-bit setpoint), a switch warning
    /// 5 bytes too (16-bit condition id, spare, 16-bit position mask).
    /// </summary>
    class IX20Warnings : ICPWarnings
    {
        /// <summary>
        /// Passed as the timeout for every read and write here.
        /// </summary>
        private const uint TIMEOUT = 250;

        ICPComms _cp;

        /// <summary>
        /// The stick and servo descriptors differ only in GroupId; both use the same SubGroupId.
        /// </summary>
        FieldDataX _stickFieldData = new FieldDataX() { GroupId = (byte)GroupId.SG3_ID_CURMODEL_2CPU_STICK_WARNING, SubGroupId = (byte)SubGroupId.SG3_SUBID_CM2CPU_STKWARN_ALL_G3RECORDS };
        FieldDataX _servoFieldData = new FieldDataX() { GroupId = (byte)GroupId.SG3_ID_CURMODEL_2CPU_SERVO_WARNING, SubGroupId = (byte)SubGroupId.SG3_SUBID_CM2CPU_STKWARN_ALL_G3RECORDS };
        FieldDataX _switchFieldData = new FieldDataX() { GroupId = (byte)GroupId.SG3_ID_CURMODEL_2CPU_SWITCH_WARNING, SubGroupId = (byte)SubGroupId.SG3_SUBID_CM2CPU_SWWARN_ALL_G3RECORDS };

        public IX20Warnings(ICPComms cp)
        {
            _cp = cp;
        }

        public StickWarningArray GetAllStickWarnings()
        {
            StickWarningArray x = new StickWarningArray();
            ReadAnalog(_stickFieldData, x.Items);
            return x;
        }

        public void SetAllStickWarnings(StickWarningArray warnings)
        {
            WriteAnalog(_stickFieldData, warnings.Items);
        }

        public ServoWarningArray GetAllServoWarnings()
        {
            ServoWarningArray x = new ServoWarningArray();
            ReadAnalog(_servoFieldData, x.Items);
            return x;
        }

        public void SetAllServoWarnings(ServoWarningArray warnings)
        {
            WriteAnalog(_servoFieldData, warnings.Items);
        }

        public SwitchWarningArray GetAllSwitchWarnings()
        {
            SwitchWarningArray x = new SwitchWarningArray();
            byte[] d = new byte[x.Items.Length * 5];
            _cp.ReadBytesWithRetry(_switchFieldData, d, TIMEOUT);
            for (int i = 0; i < x.Items.Length; i++)
            {
                // For record 3, the id is at bytes 15 and 16, the spare at 17 and the mask at 18
                // and 19.
                x.Items[i].conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(d, i * 5));
                x.Items[i].spare = d[i * 5 + 2];
                x.Items[i].positionMask = BitConverter.ToUInt16(d, i * 5 + 3);
            }
            return x;
        }

        public void SetAllSwitchWarnings(SwitchWarningArray warnings)
        {
            List<byte> d = new List<byte>();
            foreach (var w in warnings.Items)
            {
                d.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(w.conditionID)));
                d.Add(w.spare);
                d.AddRange(BitConverter.GetBytes(w.positionMask));
            }
            // The byte count sent follows the number of items given, 5 per item, not a fixed table
            // size.
            _cp.SetFieldBytes(_switchFieldData, d.ToArray(), TIMEOUT);
        }

        private void ReadAnalog(FieldDataX field, IXInterface.SupportStructs.STRU_ANALOG_WARNING[] items)
        {
            byte[] d = new byte[items.Length * 5];
            _cp.ReadBytesWithRetry(field, d, TIMEOUT);
            for (int i = 0; i < items.Length; i++)
            {
                items[i].conditionID = DevIdMap.Int2DevId(BitConverter.ToUInt16(d, i * 5));
                items[i].warningType = d[i * 5 + 2];
                // The setpoint is read signed, unlike the unsigned switch position mask.
                items[i].setpoint = BitConverter.ToInt16(d, i * 5 + 3);
            }
        }

        private void WriteAnalog(FieldDataX field, IXInterface.SupportStructs.STRU_ANALOG_WARNING[] items)
        {
            List<byte> d = new List<byte>();
            // Array order is record order on the wire; nothing is sorted or filtered.
            foreach (var w in items)
            {
                d.AddRange(BitConverter.GetBytes((ushort)DevIdMap.DevId2Int(w.conditionID)));
                d.Add(w.warningType);
                d.AddRange(BitConverter.GetBytes(w.setpoint));
            }
            _cp.SetFieldBytes(field, d.ToArray(), TIMEOUT);
        }
    }
}
