/*
 * Declares BluetoothHandler, which has only an empty parameterless constructor and no other
 * members.
 */
namespace AirWare.UI.Util.Bluetooth
{
    class BluetoothHandler
    {
        public BluetoothHandler()
        {
        }
    }
}
