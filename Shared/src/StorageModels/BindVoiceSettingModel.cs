/*
 * Stores four on/off voice announcement choices as a storable record. The constructor gives each
 * new instance an Id from Randomizer.NewGuid, and IsDeleted starts false.
 */
using Obderex.Toolbox;
using Obderex.Toolbox.StorageInterfaces;

namespace Shared.StorageModels
{
    public class BindVoiceSettingModel : IStorable
    {
        public BindVoiceSettingModel()
        {
            Id = Randomizer.NewGuid();
        }
        
        public bool SayBindStarting { get; set; }
        public bool SayBindType { get; set; }
        public bool SayTelemetry { get; set; }
        public bool SayBindFailed { get; set; }
        public string Id { get; set; }
        public bool IsDeleted { get; set; }
    }
}
