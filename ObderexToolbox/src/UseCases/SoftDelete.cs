/*
 * Marks an entity as deleted instead of removing it: it loads the entity by Id, fails with
 * EntityNotFoundException if it is absent, sets IsDeleted and writes it back with Update.
 */
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    internal class SoftDelete : GenericUseCase
    {
        protected override void TryExecuteRequest<T>(IBoundaryRequest boundaryRequest)
        {
		    var request = (ISoftDeleteRequest)boundaryRequest;
            var storage = StorageProviderFactory.GetStorage();
            // Unlike Retrieve, this lookup does not filter IsDeleted, so deleting an already
            // deleted entity succeeds again.
            var entity = storage.GetEntity<T>(x=>x.Id == request.EntityId);

            Retrieve.ValidateEntityWasRetrieved(entity);
            DeleteEntity(entity, storage);
            UpdateRequest(request);
        }

        private  void UpdateRequest(ISoftDeleteRequest softDeleteRequest)
        {
            softDeleteRequest.DidSucceed = true;
        }

        private static void DeleteEntity<T>(T entity, IStorage storage) where T : class, IStorable
        {
            entity.IsDeleted = true;
            storage.Update(entity);
        }
    }
}
