namespace IXInterface.CPComms
{
    /// <summary>
    /// A record that travels to and from the channel processor as raw bytes.
    /// </summary>
    public interface ICPStruct
    {
        /// <summary>
        /// Size of the record on the link, in bytes.
        /// </summary>
        int NumBytes();

        byte[] ToBytes();

        /// <summary>
        /// Reads the record from bytes at start and returns the index just past it.
        /// </summary>
        int FromBytes(byte[] bytes, int start);

        ICPStruct Copy();
    }
}
