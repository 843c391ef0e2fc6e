/*
 * Base class for the entity use cases. Execute runs the subclass's TryExecuteRequest and turns any
 * exception into DidSucceed false with the exception stored on the request, so callers inspect the
 * request instead of catching. GetTranslator looks up T's translator by the type's simple name.
 */
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    internal abstract class GenericUseCase : IGenericUseCase
    {
        public void Execute<T>(IBoundaryRequest boundaryRequest) where T : class, IStorable, new()
        {
            try
            {
				TryExecuteRequest<T>(boundaryRequest);
            }
            catch (System.Exception e)
            {
                HandleError(boundaryRequest, e);
            }
        }
        private static void HandleError(IBoundaryRequest request, System.Exception e)
        {
            request.DidSucceed = false;
            request.Error = e;
        }

        protected Translator<T> GetTranslator<T>() where T : class, IStorable, new()
        {
            // For example, an entity type named Customer resolves to the translator class named
            // CustomerTranslator in TranslatorFactory.
            return TranslatorFactory.Get<T>(typeof(T).Name);
        }

        protected abstract void TryExecuteRequest<T>(IBoundaryRequest boundaryRequest) where T : class, IStorable, new();
    }
}
