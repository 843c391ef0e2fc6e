/*
 * Creation use case: it casts the request, builds the entity through T's translator, stores it and
 * writes the new Id back onto the request. Any exception, including a failed cast or a failed
 * validation, is caught by GenericUseCase.Execute and recorded on the request.
 */
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    internal class Create : GenericUseCase
    {
        protected override void TryExecuteRequest<T>(IBoundaryRequest boundaryRequest)
        {
            var request = (ICreationRequest)boundaryRequest;
            var storage = StorageProviderFactory.GetStorage();
            var entity = MakeEntity<T>(request, storage);
            SaveBusinessObject(entity, storage);
            UpdateBoundaryRequest(request, entity);
        }

        private T MakeEntity<T>(ICreationRequest request, IStorage storage) where T : class, IStorable, new()
        {
            var translator = GetTranslator<T>();
            translator.Translate(request.CreationViewModel);
            // Validate runs before GenerateStorageId, so an invalid model never gets an Id. The
            // extra creation rules then see storage with the Id already set, and if they throw,
            // the entity is not saved.
            translator.Validate();
            translator.GenerateStorageId();
            translator.TryExtraCreationRules(storage);
            return translator.GetBusinessObject();
        }

        private static void SaveBusinessObject<T>(T bo, IStorage s) where T : class
        {
            s.Add(bo);
        }

        private static void UpdateBoundaryRequest<T>(ICreationRequest r, T bo) where T : class, IStorable, new()
        {
		    // The Id is read after the save, so the caller gets the key the entity was stored
		    // under.
		    r.NewlyGeneratedStorageId = bo.Id;
            r.DidSucceed = true;
        }
    }
}
