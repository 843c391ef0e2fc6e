/*
 * Exercises the toolbox's generic create, retrieve, update, soft-delete and retrieve-all use cases
 * on a small Gadget entity kept in memory. Use cases are requested by name and find their
 * translator by the entity's class name. Each one writes its outcome into the Request it is given,
 * and Request has fields for every request kind. The use-case factory, storage factory and type
 * cache are static, so the test constructor installs a new provider and empties its storage before
 * each test.
 */
using System;
using System.Linq;
using Obderex.Toolbox;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.StorageInterfaces;
using Obderex.Toolbox.TestingHelpers;
using Obderex.Toolbox.UseCases;
using Xunit;

namespace Tests.Toolbox
{
    public class Gadget : IStorable
    {
        public string Id { get; set; }
        public bool IsDeleted { get; set; }
        public string Name { get; set; }
    }

    public class GadgetViewModel : ViewModel
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Found by name ("Gadget" + "Translator") as the toolbox finds the program's translators.
    /// </summary>
    public class GadgetTranslator : Translator<Gadget>
    {
        /// <summary>
        /// Not readonly, because ReplaceEntityWith swaps the entity this translator works on.
        /// </summary>
        private Gadget _entity;

        public GadgetTranslator(Gadget entity) { _entity = entity; }

        public override ViewModel GetViewModel() => new GadgetViewModel { Name = _entity.Name };
        /// <summary>
        /// The cast throws if a view model of another type is passed.
        /// </summary>
        public override void Translate(ViewModel d) => _entity.Name = ((GadgetViewModel)d).Name;
        public override Gadget GetBusinessObject() => _entity;
        /// <summary>
        /// Each call gives the entity a new random GUID string as its Id.
        /// </summary>
        public override void GenerateStorageId() => _entity.Id = Guid.NewGuid().ToString();
        public override void ReplaceEntityWith(Gadget entity) => _entity = entity;

        public override void Validate()
        {
            // A null or empty name is refused. The invalid-entity test expects this exception to
            // end up in the request's Error.
            if (string.IsNullOrEmpty(_entity.Name)) throw new ArgumentException("Name");
        }
    }

    /// <summary>
    /// One class implements every request interface, so the same type can be passed to each use
    /// case.
    /// </summary>
    public class Request : IBoundaryRequest, ICreationRequest, IRetrieveRequest, IRetrieveAllRequest, IUpdateRequest, ISoftDeleteRequest
    {
        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }
        public ViewModel CreationViewModel { get; set; }
        public string NewlyGeneratedStorageId { get; set; }
        public string EntityId { get; set; }
        public ViewModel RetrievedEntityDetails { get; set; }
        public ViewModel[] AllEntityDetails { get; set; }
        public ViewModel UpdatedEntityDetails { get; set; }
    }

    /// <summary>
    /// Hands out the toolbox's use cases by class name, as the program's provider does.
    /// </summary>
    public class Provider : IUseCaseProvider, IStorageProvider
    {
        /// <summary>
        /// Created once per provider, so every use case served by this provider shares this store.
        /// </summary>
        private readonly IStorage _storage = new InMemoryStorage();
        /// <summary>
        /// Builds a new factory on each call, which picks the implementing class by the given name.
        /// </summary>
        public IUseCase GetUseCase(string name) => new InterfaceImplementorFactory<IUseCase>().Get(name);
        public IGenericUseCase GetGenericUseCase(string name) => new InterfaceImplementorFactory<IGenericUseCase>().Get(name);
        public IStorage GetStorage() => _storage;
    }

    public class GenericUseCaseTests
    {
        public GenericUseCaseTests()
        {
            // Registers the translator's type, so the lookup of "Gadget" + "Translator" can find
            // it.
            TypeCache.RememberTypesFrom(new[] { typeof(GadgetTranslator) });
            var provider = new Provider();
            UseCaseFactory.InjectWith(provider);
            StorageProviderFactory.ConfigureConcreteResolver(provider);
            provider.GetStorage().Clear();
        }

        private static Request Run(string useCase, Request request)
        {
            // Execute fills in the request object it is given, so the caller reads the result from
            // that same object.
            UseCaseFactory.GetGenericUseCase(useCase).Execute<Gadget>(request);
            return request;
        }

        private static string Create(string name)
        {
            var created = Run("Create", new Request { CreationViewModel = new GadgetViewModel { Name = name } });
            // Uses the error text as the failure message, so a failed create shows why it failed.
            Assert.True(created.DidSucceed, created.Error?.ToString());
            return created.NewlyGeneratedStorageId;
        }

        private static string NameOf(ViewModel viewModel) => ((GadgetViewModel)viewModel).Name;

        [Fact]
        public void AddedEntityIsRetrievedAndUpdated()
        {
            var id = Create("first");

            var retrieved = Run("Retrieve", new Request { EntityId = id });
            Assert.True(retrieved.DidSucceed);
            Assert.Equal("first", NameOf(retrieved.RetrievedEntityDetails));

            var updated = Run("Update", new Request { EntityId = id, UpdatedEntityDetails = new GadgetViewModel { Name = "second" } });
            Assert.True(updated.DidSucceed, updated.Error?.ToString());
            Assert.Equal("second", NameOf(Run("Retrieve", new Request { EntityId = id }).RetrievedEntityDetails));
        }

        [Fact]
        public void SoftDeletedEntityIsNotReturned()
        {
            var kept = Create("kept");
            var deleted = Create("deleted");

            // After the soft delete, the checks below expect the entity to be hidden from both
            // retrieve and retrieve-all.
            Assert.True(Run("SoftDelete", new Request { EntityId = deleted }).DidSucceed);

            var retrieved = Run("Retrieve", new Request { EntityId = deleted });
            Assert.False(retrieved.DidSucceed);
            Assert.NotNull(retrieved.Error);
            var all = Run("RetrieveAll", new Request());
            Assert.Equal(new[] { "kept" }, all.AllEntityDetails.Select(NameOf));
            // The other gadget is still retrievable, so only the deleted one is hidden.
            Assert.True(Run("Retrieve", new Request { EntityId = kept }).DidSucceed);
        }

        [Fact]
        public void InvalidEntityFailsTheRequestAndIsNotStored()
        {
            var created = Run("Create", new Request { CreationViewModel = new GadgetViewModel { Name = "" } });

            Assert.False(created.DidSucceed);
            // The exception from Validate is expected in Error rather than thrown out of Execute.
            Assert.IsType<ArgumentException>(created.Error);
            // RetrieveAll is expected to give an empty array, not null, when nothing is stored.
            Assert.Empty(Run("RetrieveAll", new Request()).AllEntityDetails);
        }
    }
}
