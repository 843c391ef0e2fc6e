/*
 * Byte-sized bind type codes; the values are not contiguous, so they cannot serve as indexes.
 */
namespace ModelLib.Bind
{
    public enum RawBindType
    {
        DSM_NULL        = 0xFF,

        DSM2_1024_22    = 0x01,
        DSM2_1024_11_M  = 0x02,

        DSM2_2048_11    = 0x12,

        DSM3_2048_22    = 0xA2,
        DSM3_2048_11    = 0xB2,
    }
}
