/*
 * Holds the raw channel-processor bytes of a bundled default template in Data.
 */
namespace IX12App
{
    class DefaultCp
    {
        public byte[] Data;
    };
}
