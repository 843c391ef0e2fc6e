using IXInterface.Constants;
using Shared;

namespace AirWare.UI.Views;

/// <summary>
/// Internally used to switch between UI and NanoVNA id sets
/// </summary>
readonly struct SequencerIdMap
{ 
    /// <summary>
    /// Fields are readonly; build a new map to change any id.
    /// </summary>
    public readonly VectorId Vector;
    public readonly ChName Vsource;
    public readonly DEVID DevId;
    public readonly ChName NameId;
        
    /// <summary>
    /// Stores the four ids together without validation, so a mismatched combination passes through
    /// unchanged.
    /// </summary>
    public SequencerIdMap(VectorId vec, ChName vsource, DEVID dev, ChName nameid)
    {
        Vector = vec;
        Vsource = vsource;
        DevId = dev;
        NameId = nameid;
    }
}
