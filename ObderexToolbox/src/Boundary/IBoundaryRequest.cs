using System;

namespace Obderex.Toolbox.Boundary
{
    /// <summary>
    /// A request is both the input and the output of a use case: the outcome is written back on it.
    /// </summary>
    public interface IBoundaryRequest
    {
        bool DidSucceed { get; set; }
        Exception Error { get; set; }
    }

    public interface ICreationRequest : IBoundaryRequest
    {
        ViewModel CreationViewModel { get; }
        string NewlyGeneratedStorageId { get; set; }
    }

    public interface IRetrieveRequest : IBoundaryRequest
    {
        string EntityId { get; }
        ViewModel RetrievedEntityDetails { get; set; }
    }

    public interface IRetrieveAllRequest : IBoundaryRequest
    {
        ViewModel[] AllEntityDetails { get; set; }
    }

    public interface IUpdateRequest : IBoundaryRequest
    {
        string EntityId { get; }
        ViewModel UpdatedEntityDetails { get; }
    }

    public interface ISoftDeleteRequest : IBoundaryRequest
    {
        string EntityId { get; }
    }
}
