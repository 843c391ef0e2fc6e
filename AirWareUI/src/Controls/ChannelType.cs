/*
 * Five channel kinds: Normal plus Up, Down, Left, Right.
 */
namespace AirWare.UI.Controls
{
    public enum ChannelType
    {
        Normal,
        Up,
        Down,
        Left,
        Right
    }
}
