/*
 * Declares the one place from which callers get an IStorage instance.
 */
namespace Obderex.Toolbox.StorageInterfaces
{
    public interface IStorageProvider
    {
        IStorage GetStorage();
    }
}
