/*
 * Holds an integer id that construction always sets to zero.
 */
namespace Shared.Events
{
    public class GenericCPEvent
    {
        public int id;

        public GenericCPEvent()
        {
            id = 0;
        }
    }
}
