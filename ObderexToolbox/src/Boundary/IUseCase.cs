using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.Boundary
{
    public interface IUseCase
    {
        void Execute(IBoundaryRequest r);
    }

    public interface IGenericUseCase
    {
        void Execute<T>(IBoundaryRequest boundaryRequest) where T : class, IStorable, new();
    }

    /// <summary>
    /// Finds a use case by its name; returns null for an unknown name.
    /// </summary>
    public interface IUseCaseProvider
    {
        IUseCase GetUseCase(string name);
        IGenericUseCase GetGenericUseCase(string name);
    }
}
