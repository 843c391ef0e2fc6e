/*
 * Resolves use cases by name through two factories, one for plain use cases and one for generic
 * ones.
 */
using Obderex.Toolbox;
using Obderex.Toolbox.Boundary;

namespace UseCases.Providers
{
    public class ConcreteUseCaseProvider: IUseCaseProvider
    {
        /// <summary>
        /// These are static, so each new provider replaces the factories that every instance uses.
        /// </summary>
        private static InterfaceImplementorFactory<IUseCase> UseCases { get; set; }
        private static InterfaceImplementorFactory<IGenericUseCase> GenericUseCases { get; set; }

        public ConcreteUseCaseProvider()
        {
            UseCases = new InterfaceImplementorFactory<IUseCase>();
            GenericUseCases = new InterfaceImplementorFactory<IGenericUseCase>();
        }

        public IUseCase GetUseCase(string name)
        {
            return UseCases.Get(name);
        }

        public IGenericUseCase GetGenericUseCase(string name)
        {
            return GenericUseCases.Get(name);
        }
    }
}
