using System;
using System.Linq;
using System.Reflection;
using Obderex.Toolbox.Boundary;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.UseCases;
using Shared;
using UseCases.Extensions;

namespace UseCases.UseCases
{
    /// <summary>
    /// Search for UseCases that implment IUseCaseWithClearCache, and
    /// loop on each implementation telling it to clear its cached data.
    /// Use this when an import file overwrites all information regaurding the Model list
    /// </summary>
    public class ReinitializeCaches : Obderex.Toolbox.UseCases.UseCase
    {
        protected override void TryExecuteRequest(IBoundaryRequest boundaryRequest)
        {
            // Scans every loadable type in this assembly, so a new cache holder is picked up by
            // implementing IUseCaseWithClearCache alone.
            foreach (var useCase in Assembly.GetExecutingAssembly()
                .GetLoadableTypes()
                .Where(t=>t.GetInterfaces().Contains(typeof(IUseCaseWithClearCache))))
            {
                // A fresh instance is created per type, so ClearCache must reset shared or static
                // state to have any effect. One failing type is logged and the rest still clear.
                try
                {
                    ((IUseCaseWithClearCache) Activator.CreateInstance(useCase)).ClearCache();
                }
                catch (Exception e)
                {
                    SollazaLogger.WriteLine("*** Reinit Cache ERROR : " + e.Message);
                }                
            }
            boundaryRequest.DidSucceed = true;
        }
    }
}
