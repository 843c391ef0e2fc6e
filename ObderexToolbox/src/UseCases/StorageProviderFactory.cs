/*
 * Holds the process-wide storage provider. ConfigureConcreteResolver must run before any use case
 * calls GetStorage, which otherwise dereferences a null provider.
 */
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    public static class StorageProviderFactory
    {
        public static void ConfigureConcreteResolver(IStorageProvider resolver)
        {
            ConcreteResolver = resolver;
        }

        public static IStorage GetStorage()
        {
            return ConcreteResolver.GetStorage();
        }

        private static IStorageProvider ConcreteResolver { get; set; }
    }
}
