/*
 * Names the use-case operations as one enum member each, covering model management, calibration,
 * trims, timers, monitors and transmitter system settings.
 */
namespace UseCase.Boundary
{
  /// <summary>
  /// No member has an explicit value, so CreateModel is 0, DeleteModel is 1 and so on; inserting or
  /// reordering members renumbers every later one.
  /// </summary>
  public enum AirWareUseCase
  {
    CreateModel,
    DeleteModel,
    DuplicateModel,
    SelectModel,
    GetSelectedModel,
    GetAllModels,
    ResetModel,
    SaveCalibrationSettings,
    SetAircraftType,
    GetChannelNamesForWingAndTailType,
    GetTrimPercentage,
    RenameModel,
    ManagePowerOutput,
    ReadTrimSetup,
    TrimSetup,
    ManageIntegratedTimer,
    GetAvailableTelemetrySensorTypes,
    SetChannelSourceIdAndName,
    FindChannelByVector,
    ChangeModelImage,
    GetAnalogMonitor,
    GetCustomMonitor,
    GetVSourceNameMapForWingAndTailType,
    GetCpControlledChannelsForWingAndTailType,
    GetTxSystemConfig,
    SetTxSystemConfig,
    GetSystemSounds,
    SetSystemSounds,
  }
}
