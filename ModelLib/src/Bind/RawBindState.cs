/*
 * Three bind states, numbered 0 to 2: boot, binding and bound.
 */
namespace ModelLib.Bind
{
    public enum RawBindState
    {
        Boot = 0,
        Binding = 1,
        Bound = 2
    }
}
