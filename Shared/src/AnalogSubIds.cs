/*
 * Byte sub-ids for analog input data: an ADC value and Record.
 */
using Shared;

namespace Shared
{
    public enum AnalogSubIds : byte
    {
        AdcValue = 1,
        Record = 128
    }
}
