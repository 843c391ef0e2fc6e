/*
 * Resolves a use case by the enum value's name and executes it with the request. If the factory
 * returns null, the request is marked as failed instead.
 */
using Obderex.Toolbox.Boundary;
using UseCase.Boundary;

namespace AirWare.UI.Util;

internal class UseCaseRunner
{
    static IUseCase UseCase { get; set; }

    internal static void RunUseCase(AirWareUseCase useCase, IBoundaryRequest request)
    {
        UseCase = UseCaseFactory.GetUseCase(useCase.ToString());

        if (UseCase == null)
        {
            FailWithInvalidUseCase(request);
            return;
        }

        UseCase.Execute(request);
    }

    /// <summary>
    /// Reports the failure through the request's own fields rather than by throwing.
    /// </summary>
    static void FailWithInvalidUseCase(IBoundaryRequest request)
    {
        request.DidSucceed = false;
        request.Error = new InvalidUseCaseException();
    }
}
