namespace Obderex.Toolbox.Boundary
{
    /// <summary>
    /// Hands out use cases by name through the provider injected at start-up, so callers never new
    /// them up.
    /// </summary>
    public static class UseCaseFactory
    {
        private static IUseCaseProvider Provider { get; set; }

        public static void InjectWith(IUseCaseProvider provider)
        {
            Provider = provider;
        }

        public static IUseCase GetUseCase(string name)
        {
            return Provider.GetUseCase(name);
        }

        public static IGenericUseCase GetGenericUseCase(string name)
        {
            return Provider.GetGenericUseCase(name);
        }
    }
}
