/*
 * Storable record of audio settings: a master level, a mute flag, a previous volume, per-category
 * levels, three sound-type switches and an analog control binding. The constructor assigns an Id
 * from Randomizer.NewGuid, and Copy transfers every property into a new instance.
 */
using Obderex.Toolbox;
using Obderex.Toolbox.StorageInterfaces;

namespace Shared.StorageModels
{
    /// <summary>
    /// Do not modify the names or remove properties that exists in the TxSystem as it will break backwards campatability
    /// when this class gets serialized to json.
    /// </summary>
    public class VolumeStorageModel: IStorable
    {
        public VolumeStorageModel()
        {
            Id = Randomizer.NewGuid();
        }

        /// <summary>
        /// A new instance starts at -1 here, while every other numeric property starts at 0.
        /// </summary>
        public float Master { get; set; } = -1;
        public bool Mute { get; set; }
        public float PrevVolume { get; set; }
        public float Warnings { get; set; }
        public float Timer { get; set; }
        public float Expired { get; set; }
        public float TelemetryStatus { get; set; }
        public float TelemetryWarning { get; set; }
        public float UserEvent { get; set; }
        public float FlightMode { get; set; }
        public float Vario { get; set; }
        public bool TimerSoundsEnabled { get; set; }
        public bool TrimSoundsEnabled { get; set; }
        public bool SwitchSoundsEnabled { get; set; }
        public string Id { get; set; }
        public bool IsDeleted { get; set; }

        #region Analog control support

        public int AnalogId { get; set; }
        public bool AnalogInvert { get; set; }

        #endregion

        /// <summary>
        /// The copy keeps the source's Id because the initializer overwrites the Id the constructor
        /// assigned. A property added to the class must also be added here, or the copy will hold
        /// that property's default value.
        /// </summary>
        public VolumeStorageModel Copy()
        {
            return new VolumeStorageModel
                {
                    Master = Master,
                    Mute = Mute,
                    PrevVolume = PrevVolume,
                    Warnings = Warnings,
                    Timer = Timer,
                    Expired = Expired,
                    TelemetryStatus = TelemetryStatus,
                    TelemetryWarning = TelemetryWarning,
                    UserEvent = UserEvent,
                    FlightMode = FlightMode,
                    Vario = Vario,
                    TimerSoundsEnabled = TimerSoundsEnabled,
                    TrimSoundsEnabled = TrimSoundsEnabled,
                    SwitchSoundsEnabled = SwitchSoundsEnabled,
                    Id = Id,
                    IsDeleted = IsDeleted,
                    AnalogId = AnalogId,
                    AnalogInvert = AnalogInvert
                };
        }
    }


}
