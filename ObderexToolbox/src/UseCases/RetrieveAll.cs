/*
 * Returns view models for every non-deleted entity of T. One translator is reused, with each
 * entity swapped into it before its view model is read. ToArray forces the projection right away,
 * so each view model is taken while its own entity is loaded, and the collection rules then run
 * against the filled request.
 */
using System.Linq;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    internal class RetrieveAll : GenericUseCase
    {
        protected override void TryExecuteRequest<T>(IBoundaryRequest boundaryRequest)
        {
            var request = (IRetrieveAllRequest)boundaryRequest;
            var storage = StorageProviderFactory.GetStorage();
            var translator = GetTranslator<T>();
            request.AllEntityDetails = storage.GetAllEntities<T>()
                                                .Where(x=>x.IsDeleted == false)
                                                .Select(x=>GetEntityDetailsTranslator(translator,x))
                                                .ToArray<ViewModel>();
            // This runs after AllEntityDetails is set, so the rules can read or replace that
            // array.
            translator.TryPerformAdditionalRetrievalRulesForCollection(storage, request);
            UpdateRequest<T>(request);
        }

        private ViewModel GetEntityDetailsTranslator<T>(Translator<T> translator, T entity)where T : IStorable
        {
            translator.ReplaceEntityWith(entity);
            return translator.GetViewModel();
        }

        private static void UpdateRequest<T>(IRetrieveAllRequest request)
        {
            request.DidSucceed = true;
        }
    }
}
