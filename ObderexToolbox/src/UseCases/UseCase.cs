/*
 * The non-generic counterpart of GenericUseCase: Execute runs TryExecuteRequest and turns any
 * exception into DidSucceed false, with the exception stored on the request.
 */
using System;
using Obderex.Toolbox.Boundary;

namespace Obderex.Toolbox.UseCases
{
    public abstract class UseCase : IUseCase
    {
        public void Execute(IBoundaryRequest r)
        {
            try
            {
                TryExecuteRequest(r);
            }
            catch (Exception e)
            {
                HandleError(r, e);
            }
        }

        private void HandleError(IBoundaryRequest request, Exception e)
        {
            request.DidSucceed = false;
            request.Error = e;
        }

        protected abstract void TryExecuteRequest(IBoundaryRequest boundaryRequest);
    }
}
