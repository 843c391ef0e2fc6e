/*
 * Reads one entity of type T by Id, treating soft-deleted entities as absent, runs the
 * translator's extra retrieval rules and puts the resulting view model on the request. A missing
 * entity raises EntityNotFoundException, which Execute records on the request; SoftDelete reuses
 * the same check.
 */
using System;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    internal class Retrieve : GenericUseCase
    {
        protected override void TryExecuteRequest<T>(IBoundaryRequest boundaryRequest)
        {
            var request = (IRetrieveRequest)boundaryRequest;
            var storage = StorageProviderFactory.GetStorage();
            // The IsDeleted filter makes an entity marked by SoftDelete appear as not found here.
            var entity = storage.GetEntity<T>(e => e.Id == request.EntityId && false == e.IsDeleted);
            var translator = GetTranslator<T>();

            // The translator is built before this check, so an unknown translator name fails first
            // even when the entity is missing.
            ValidateEntityWasRetrieved(entity);
            TryPerformAdditionaRetrievalRules(translator, entity, storage);
            UpdateBoundaryRequest(translator, entity, request);
        }

        private static void TryPerformAdditionaRetrievalRules<T>(Translator<T> translator, T entity, IStorage storage) where T : IStorable
        {
            // The translator must hold the entity before the rules run and before GetViewModel
            // reads it.
            translator.ReplaceEntityWith(entity);
            translator.TryPerformAdditionalRetrievalRulesForSingleEntity(storage);
        }

        internal static void ValidateEntityWasRetrieved<T>(T entity)
        {
            if (entity.IsNull()) throw new EntityNotFoundException();
        }

        private void UpdateBoundaryRequest<T>(Translator<T> translator, T entity, IRetrieveRequest request) where T : class, IStorable, new()
        {
            request.RetrievedEntityDetails = translator.GetViewModel();
            request.DidSucceed = true;
        }
    }

    internal class EntityNotFoundException : Exception
    {
        public EntityNotFoundException()
        {
        }
    }
}
