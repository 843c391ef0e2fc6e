/*
 * A static registry of types for the factories to scan. The static constructor seeds it with the
 * loadable types of the assembly holding this code, and RememberTypesFrom appends more. Readers
 * get a copy, and GetModelTranslatorTypes picks the types whose interfaces include a name
 * containing IModelTranslator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obderex.Toolbox.Extensions;

namespace Obderex.Toolbox
{
  

    public static class TypeCache
    {
        static TypeCache()
        {
        	// The static constructor runs before any member is used, so every later read finds a
        	// list.
        	RememberTypesFrom(System.Reflection.Assembly.GetExecutingAssembly().GetLoadableTypes().ToArray());
        }

		public static List<System.Type> GetModelTranslatorTypes()
		{
			// This is a substring test, so the generic interface name "IModelTranslator`1"
			// implemented by Translator<T> matches.
			return TypesInHostingAssembly.Where(t=>t.GetInterfaces().Any
				(x=>x.Name.Contains("IModelTranslator"))).ToList();
		}

        public static System.Type[] TypesInHostingAssembly
        {
            get
            {
                ValidateTypesAreLoaded();

                // Returning a copy means callers cannot change the cache through the array.
                return _typesInHostingAssembly.ToArray();
            }
            private set
            {
                var types = new List<System.Type>();
                types.AddRange(value.AsEnumerable());
                RememberTypes(types);
            }
        }

        private static void RememberTypes(List<System.Type> types)
        {
            // The first call adopts the list and later calls append to it, so registering the same
            // types twice leaves duplicates.
            if (_typesInHostingAssembly.IsNull())
                _typesInHostingAssembly = types;
            else _typesInHostingAssembly.AddRange(types);
        }

        public static void RememberTypesFrom(System.Type[] appTypes)
        {
            TypesInHostingAssembly = appTypes;
        }

        private static void ValidateTypesAreLoaded()
        {
            // An empty list throws here, e.g. when the executing assembly had no loadable types
            // and nothing else was registered.
            if (!_typesInHostingAssembly.Any())
                throw new System.Exception("TypeCache uninitialized. Please call InitTypes(Type[] appTypes) on factory in your apps startup logic.");
        }

        private static List<System.Type> _typesInHostingAssembly;
    }
}
