namespace Obderex.Toolbox.StorageInterfaces
{
    /// <summary>
    /// An entity that a storage keeps by Id; a soft delete only sets IsDeleted.
    /// </summary>
    public interface IStorable
    {
        string Id { get; set; }
        bool IsDeleted { get; set; }
    }
}
