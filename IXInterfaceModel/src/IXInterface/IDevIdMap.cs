using IXInterface.Constants;

namespace IXInterface
{
    /// <summary>
    /// Maps the shared DEVID to a transmitter's own device number and back.
    /// </summary>
    public interface IDevIdMap
    {
        uint DtoI(DEVID devid);
        DEVID ItoD(uint id);
    }

    /// <summary>
    /// Maps the shared ChName to a transmitter's own channel code and back.
    /// </summary>
    public interface IChNameMap
    {
        uint CtoI(ChName name);
        ChName ItoC(uint val);
    }
}
