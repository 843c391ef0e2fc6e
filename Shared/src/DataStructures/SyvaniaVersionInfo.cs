/*
 * Pairs a serial number with firmware version information, both settable.
 */
namespace Shared.DataStructures
{
    public class SyvaniaVersionInfo
    {
        public string SerialNumber { get; set; }
        public FirmwareVersionInfo FirmwareVersion { get; set; }
    }
}
