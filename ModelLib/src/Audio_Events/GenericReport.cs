/*
 * Enable, subscription and session flags shared by the report classes that derive from it.
 */
namespace ModelLib.Audio_Events
{
    public class GenericReport
    {
        public bool Enable { get; set; }

        public bool IsSubscribed { get; set; }

        public bool SessionActive { get; set; }
    }
}
