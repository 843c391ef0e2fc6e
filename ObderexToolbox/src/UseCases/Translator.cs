/*
 * Base for per-entity translators between view models and entities, driven by the use cases. The
 * abstract members do the mapping, validation and Id generation, and the virtual hooks do nothing
 * unless overridden.
 */
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.UseCases
{
    /// <summary>
    /// TranslatorFactory creates subclasses with a new T as the only argument, so each subclass
    /// needs a public constructor that takes T.
    /// </summary>
    public abstract class Translator<T> : IModelTranslator<T> 
		where T : IStorable
    {
		public abstract ViewModel GetViewModel();
	    public abstract void Translate(ViewModel d);
	    public abstract T GetBusinessObject();
	    public abstract void GenerateStorageId();
	    public abstract void Validate();
		public abstract void ReplaceEntityWith(T entity);

		public virtual void TryPerformAdditionalRetrievalRulesForSingleEntity(IStorage storage)
		{}

		public virtual void TryPerformAdditionalRetrievalRulesForCollection(IStorage storage, IRetrieveAllRequest request)
		{}

		public virtual void TryExtraCreationRules(IStorage storage)
		{}

	    public virtual void TryPerformAdditionalUpdateSteps(IStorage storage, ViewModel updatedEntityViewModel)
	    {}
    }
}
