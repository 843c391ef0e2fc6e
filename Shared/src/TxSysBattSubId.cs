/*
 * Byte sub-ids for transmitter battery settings: inactivity alarm and Record.
 */
namespace Shared
{
    public enum TxSysBattSubId : byte
    {
        InactivityAlarm = 8,
        Record = 128
    }
}
