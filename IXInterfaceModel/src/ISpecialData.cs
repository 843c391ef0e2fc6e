/*
 * Minimal cloneable record that holds only a source device ID.
 */
using IXInterface.Constants;

namespace IXInterface.Model
{
    public interface ISpecialData
    {
        ISpecialData Clone();
        DEVID SourceId { get; set; }
    }
}
