/*
 * Byte sub-id, Record at 128, for center report data.
 */
namespace Shared
{
    public enum CenterReportSubId : byte
    {
        Record = 128
    }
}
