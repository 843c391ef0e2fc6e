/*
 * Byte sub-ids for forward programming: page request and simple message.
 */
namespace Shared
{
    public enum FwdPgmSubId : byte
    {
        RequestPage = 1,
        SimpleMessage = 2
    }
}
