/*
 * Byte sub-id, Record at 128, for digital input data.
 */
namespace Shared
{
    public enum DigitalSubIds : byte
    {
        Record = 128
    }
}
