/*
 * Storable record of which model slot is current. Each instance gets an Id from Randomizer.NewGuid
 * and starts at slot number 0.
 */
using Obderex.Toolbox.StorageInterfaces;
using Obderex.Toolbox;

namespace Shared.StorageModels
{
    public class SelectedModelStorageModel: IStorable
    {
        public int CurrentModelSlotNumber { get; set; }

        public string Id { get; set; }
        public bool IsDeleted { get; set; }

        public SelectedModelStorageModel()
        {
            Id = Randomizer.NewGuid();
        }
    }
}
