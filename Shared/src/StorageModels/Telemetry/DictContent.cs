namespace Shared.StorageModels.Telemetry
{
    /// <summary>
    /// Keys of DictionaryContent.IContentDict, which are alarm type values: the spoken file name
    /// sits under the voice alarm (2).
    /// </summary>
    public enum DictContent
    {
        CDC_ALARM_TYPE_FILENAME = 2
    }
}
