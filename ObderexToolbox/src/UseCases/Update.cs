/*
 * Loads an entity by Id, lets the translator apply and validate the submitted view model on it,
 * runs the extra update steps, then saves it with Update.
 */
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    internal class Update : GenericUseCase
    {
        protected override void TryExecuteRequest<T>(IBoundaryRequest boundaryRequest)
        {
            var request = (IUpdateRequest)boundaryRequest;
            var storage = StorageProviderFactory.GetStorage();
            // Soft-deleted entities are not excluded from this lookup.
            var entity = storage.GetEntity<T>(x=>x.Id == request.EntityId);
            var inputValidator = GetTranslator<T>();

            // Validation throws before storage.Update, so a rejected model is not saved and
            // Execute records the error.
            UpdateEntity(inputValidator, entity, request);
            inputValidator.TryPerformAdditionalUpdateSteps(storage, request.UpdatedEntityDetails);

            storage.Update(entity);

            UpdateRequest<T>(request);
        }

        private static void UpdateEntity<T>(Translator<T> translater, T entity, IUpdateRequest r) where T : IStorable
        {
            translater.ReplaceEntityWith(entity);
            translater.Translate(r.UpdatedEntityDetails);
            translater.Validate();
        }

        private static void UpdateRequest<T>(IUpdateRequest r)
        {
            r.DidSucceed = true;
        }
    }
}
