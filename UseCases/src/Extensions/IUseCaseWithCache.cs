/*
 * Interfaces for use cases that fill a cache and for types that clear one.
 */
using Obderex.Toolbox.Boundary;

namespace UseCases.Extensions
{
    internal interface IUseCaseWithCache: IUseCase
    {
        void InitializeCache();   
    }

    internal interface IUseCaseWithClearCache 
    {
        void ClearCache();
    }
}
