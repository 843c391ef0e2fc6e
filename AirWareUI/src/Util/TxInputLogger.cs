/*
 * Turns runtime switch positions and channel output values into 16-byte packets and hands them out
 * one at a time. ApplyRuntimeData copies an event's values into a held digital packet and a held
 * analog packet. GetNextPacket then serializes these two in turn, digital first, and always uses
 * the values most recently applied. DumpCurrent writes the same held values to SollazaLogger. Each
 * packet class starts with the same identifier byte, followed by a source byte that tells the
 * three layouts apart.
 */
using System;
using System.Collections.Generic;
using Shared;

namespace AirWare.UI.Util;

public class TxInputLogger
{
    /// <summary>
    /// Digital packet: identifier byte, source 0, the 64-bit switch word in BitConverter's host
    /// byte order, then six padding bytes, giving 1 + 1 + 8 + 6 = 16 bytes.
    /// </summary>
    public class STRU_TX_DIGITAL
    {
        protected byte identifier = 0x7A;
        protected byte source = 0;
        public ulong swDigital = (ulong)0;
        protected byte[] spare = new byte[6] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        // functions
        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();

            ret.Add(identifier);
            ret.Add(source);
            ret.AddRange(BitConverter.GetBytes(swDigital));
            
            ret.AddRange(spare);

            return ret.ToArray();
        }
    }

    /// <summary>
    /// Analog packet with source 1: two header bytes, then seven 16-bit channel values in
    /// declaration order, giving 2 + 7 × 2 = 16 bytes. ToBytes must keep this field order.
    /// </summary>
    public class STRU_TX_ANALOG_B
    {
        protected byte identifier = 0x7A;
        protected byte source = 1;
        public short knob_R = (short)0;
        public short stick_Thr = (short)0;
        public short stick_Ele = (short)0;
        public short stick_Ail = (short)0;
        public short stick_Rud = (short)0;
        public short slider_L = (short)0;
        public short slider_R = (short)0;

        // functions
        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();

            ret.Add(identifier);
            ret.Add(source);
            ret.AddRange(BitConverter.GetBytes(knob_R));
            ret.AddRange(BitConverter.GetBytes(stick_Thr));
            ret.AddRange(BitConverter.GetBytes(stick_Ele));
            ret.AddRange(BitConverter.GetBytes(stick_Ail));
            ret.AddRange(BitConverter.GetBytes(stick_Rud));
            ret.AddRange(BitConverter.GetBytes(slider_L));
            ret.AddRange(BitConverter.GetBytes(slider_R));

            return ret.ToArray();
        }
    }

    /// <summary>
    /// Second analog layout with source 2, also 16 bytes. Its last two 16-bit slots come from
    /// protected fields initialised to zero.
    /// </summary>
    public class STRU_TX_ANALOG_X
    {
        protected byte identifier = 0x7A;
        protected byte source = 2;
        public short pot_3 = (short)0;
        public short pot_4 = (short)0;
        public short pot_5 = (short)0;
        public short pot_6 = (short)0;
        public short knob_L = (short)0;
        protected short tbd_1 = (short)0;
        protected short tbd_2 = (short)0;

        // functions
        public byte[] ToBytes()
        {
            List<byte> ret = new List<byte>();

            ret.Add(identifier);
            ret.Add(source);
            ret.AddRange(BitConverter.GetBytes(pot_3));
            ret.AddRange(BitConverter.GetBytes(pot_4));
            ret.AddRange(BitConverter.GetBytes(pot_5));
            ret.AddRange(BitConverter.GetBytes(pot_6));
            ret.AddRange(BitConverter.GetBytes(knob_L));
            ret.AddRange(BitConverter.GetBytes(tbd_1));
            ret.AddRange(BitConverter.GetBytes(tbd_2));

            return ret.ToArray();
        }
    }

    STRU_TX_DIGITAL _digital = new();
    STRU_TX_ANALOG_B _analogBase = new();

    /// <summary>
    /// Index of the next packet to send: 0 for digital, 1 for analog. It starts at 0, so the first
    /// packet is digital.
    /// </summary>
    int _curPkt;

    public void ApplyRuntimeData(Shared.Events.AirRuntimeDataEvent data)
    {
        #region Digital switches
        // Each switch position takes two bits, so every value must be 0–3 or it spills into the
        // next field. Indices 0–7 fill bits 0–15, indices 10–17 fill bits 16–31, indices 8–9 fill
        // bits 32–35 and indices 18–21 fill bits 36–43, so the array needs at least 22 entries.
        // Example: position[1] = 2 gives 2 << 2 = 0x8, and position[10] = 1 gives 0x10000.
        ulong sw = (ulong)0;
        sw |= data.SwitchPositions[0];
        sw |= (ulong)data.SwitchPositions[1] << 2;
        sw |= (ulong)data.SwitchPositions[2] << 4;
        sw |= (ulong)data.SwitchPositions[3] << 6;
        sw |= (ulong)data.SwitchPositions[4] << 8;
        sw |= (ulong)data.SwitchPositions[5] << 10;
        sw |= (ulong)data.SwitchPositions[6] << 12;
        sw |= (ulong)data.SwitchPositions[7] << 14;
        sw |= (ulong)data.SwitchPositions[10] << 16;
        sw |= (ulong)data.SwitchPositions[11] << 18;
        sw |= (ulong)data.SwitchPositions[12] << 20;
        sw |= (ulong)data.SwitchPositions[13] << 22;
        sw |= (ulong)data.SwitchPositions[14] << 24;
        sw |= (ulong)data.SwitchPositions[15] << 26;
        sw |= (ulong)data.SwitchPositions[16] << 28;
        sw |= (ulong)data.SwitchPositions[17] << 30;
        sw |= (ulong)data.SwitchPositions[8] << 32;
        sw |= (ulong)data.SwitchPositions[9] << 34;
        sw |= (ulong)data.SwitchPositions[18] << 36;
        sw |= (ulong)data.SwitchPositions[19] << 38;
        sw |= (ulong)data.SwitchPositions[20] << 40;
        sw |= (ulong)data.SwitchPositions[21] << 42;

        _digital.swDigital = sw;
        #endregion

        #region Analog - base protocol
        // Output indices are not in field order: 0 is throttle, 1 aileron, 2 elevator, 3 rudder, 5
        // the right knob, and 6 and 7 the sliders.
        _analogBase.knob_R = data.OutputValues[5];
        _analogBase.stick_Thr = data.OutputValues[0];
        _analogBase.stick_Ele = data.OutputValues[2];
        _analogBase.stick_Ail = data.OutputValues[1];
        _analogBase.stick_Rud = data.OutputValues[3];
        _analogBase.slider_L = data.OutputValues[6];
        _analogBase.slider_R = data.OutputValues[7];
        #endregion
    }

    public byte[] GetNextPacket()
    {
        //
        // Flushing all possible data combos
        //
        byte[] ret;

        // Alternates digital, analog, digital and so on. The default arm sends digital and
        // restarts the cycle if the index holds any other value.
        switch (_curPkt)
        {
            case 0:
                ret = _digital.ToBytes();
                _curPkt = 1;
                break;
            case 1:
                ret = _analogBase.ToBytes();
                _curPkt = 0;
                break;
            default:
                ret = _digital.ToBytes();
                _curPkt = 1;
                break;
        }
        return ret;
    }

    public void DumpCurrent()
    {
        SollazaLogger.Write("TxInputLogger:");
        // X8 sets a minimum of eight hex digits, so any set bits in 32–43 print as extra digits.
        SollazaLogger.Write($" Digital: 0x{_digital.swDigital:X8}");
        SollazaLogger.Write(" Analog:  ");
        SollazaLogger.Write($"{_analogBase.knob_R} ");
        SollazaLogger.Write($"{_analogBase.stick_Thr} ");
        SollazaLogger.Write($"{_analogBase.stick_Ele} ");
        SollazaLogger.Write($"{_analogBase.stick_Ail} ");
        SollazaLogger.Write($"{_analogBase.stick_Rud} ");
        SollazaLogger.Write($"{_analogBase.slider_L} ");
        SollazaLogger.WriteLine($"{_analogBase.slider_R}");
    }
}
