/*
 * Declares what the rest of the program needs from a channel-processor link. Callers such as the
 * model holders reach every CP field through SetField and GetCPField, with an IFieldData naming
 * the group, index and subgroup.
 */
using IXInterface.Constants;

namespace IXInterface.CPComms
{
    /// <summary>
    /// The link to the channel processor: field reads and writes, device positions, processing
    /// state and the legacy model file export and import. Each transmitter's app implements it.
    /// </summary>
    public interface ICPComms
    {
        bool IsInitialized();
        void TerminateProtocol();

        bool hibernateActive();
        bool setHibernateActive(bool setActive);
        bool isTransmitLocked();
        bool setTransmitLock(bool setLock);

        void SaveModelToFlash();

        ushort GetDevicePosition(DEVID globalDeviceId);
        short GetOutputValue(DEVID globalDeviceId);
        int PositionToPercent(short analog);

        bool IsBootloaderMode();
        int ExecuteBootloader();
        int UpdateUsingSaxFile(byte[] fileContents, uint fileSize);

        /// <summary>
        /// Generic field write; the record holders call it without a timeout, so the default of 0
        /// applies.
        /// </summary>
        void SetField<T>(IFieldData fieldData, T value, uint timeout = 0);
        void SetFieldNoResponse<T>(IFieldData fieldData, T value);
        void SetFieldBytes(IFieldData fieldData, byte[] value, uint timeout = 0);
        void SetFieldWords(IFieldData fieldData, short[] value);
        void SetFieldString(IFieldData fieldData, string newName, int maxLength);
        /// <summary>
        /// Generic field read; CurModelContainer uses it for single bytes and uints.
        /// </summary>
        T GetCPField<T>(IFieldData fieldData);

        void SetByteNoResponse(uint fieldId, byte value);
        int SetByteWithResponse(uint fieldId, byte value);

        /// <summary>
        /// Reads into the caller's array and returns an int; the callers shown size the array
        /// themselves, 16 bytes for the serial number or 7 words for glue data.
        /// </summary>
        int ReadBytesWithRetry(IFieldData fieldData, byte[] bytes, uint timeoutMs = 0);
        int ReadBytesWithRetry(uint fieldId, byte[] bytes, uint timeoutMs);
        int ReadWordsWithRetry(IFieldData fieldData, short[] bytes, uint timeoutMs = 0);

        void StartChannelMonitorTimer();
        void StopChannelMonitorTimer();

        bool IsRFEnabled();
        int EnableRFCommunications(bool enabled);
        int SetProcessingState(ProcessingState newState);

        int StartBind();
        void SetRangeTest(byte enable);
        bool IsRecievingTelemetryData();

        int ExportLegacyModelFile(byte[] cpStruct, byte[] trimClicks, string pModelName);
        /// <summary>
        /// Takes the caller's cpStruct and trimClicks arrays and reports the aircraft type and
        /// enableXPlusEnabled through out parameters.
        /// </summary>
        int ImportLegacyModelFile(byte[] fileContents, byte[] cpStruct, byte[] trimClicks,
            out ModelType aircraftType, out byte enableXPlusEnabled);
    }
}
