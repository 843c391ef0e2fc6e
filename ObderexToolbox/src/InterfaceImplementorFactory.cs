/*
 * Creates instances of the types in TypeCache that implement an interface whose simple name
 * matches T's, looked up by the implementing type's simple name. On the first Get the name-to-type
 * map is filled once under a lock. Each later request then creates a fresh instance through the
 * parameterless constructor. Types and the load flag are static fields of a generic class, so each
 * closed T has its own map.
 */
using System.Collections.Generic;
using System.Linq;
using Obderex.Toolbox.Extensions;

namespace Obderex.Toolbox
{
    public class InterfaceImplementorFactory<T> where T : class
    {
        private static readonly object _padlock = new object();
        private static volatile bool _typesLoaded;
        protected static Dictionary<string,System.Type> Types = new Dictionary<string, System.Type>();

        public T Get(string name)
        {
            // Loading runs before the name check, so even a name without valid data triggers the
            // first scan.
            ConfirmTypesAreLoaded();

            if (name.HasValidData()) 
                return FindImplementorFor(name);
            return default(T);
        }



        private void ConfirmTypesAreLoaded()
        {
		    // Loads once; the flag is set only after the map is filled, so a concurrent caller
		    // never sees a partly filled map.
		    if (_typesLoaded) return;

		    lock(_padlock)
		    {
			    if (_typesLoaded) return;
			    foreach (var type in TypeCache.TypesInHostingAssembly
												.Where(TypeImplementsDesiredInterface))
			    {
				    StoreThisType(type);
			    }
			    _typesLoaded = true;
		    }
	    }

        private bool TypeImplementsDesiredInterface(System.Type type)
        {
            // Matching uses simple names only, so the namespace is ignored, and for a generic T
            // the name includes its arity suffix, such as "`1".
            return type.GetInterfaces().Any(x => x.Name.Equals(typeof (T).Name));
        }

        private T FindImplementorFor(string name)
        {
            var key = GetKey(name);

            // Activator needs a public parameterless constructor, and the as cast yields null for
            // an instance not assignable to T.
            if(key !=null) return System.Activator.CreateInstance(Types[key]) as T;
            return default(T);
        }


        private string GetKey(string name)
        {
            // Dictionary keys are unique, so SingleOrDefault finds at most one key, using
            // case-sensitive ordinal equality; an unknown name gives null.
            return Types.Keys.SingleOrDefault(k => k.Equals(name));
        }


        private void StoreThisType(System.Type type)
        {
            // When two types share a simple name in different namespaces, only the first one
            // scanned is kept.
            if (TypeIsNotInCollection(type.Name))
                AddTypeToCollection(type);
        }

        private bool TypeIsNotInCollection(string name)
        {
            return !Types.ContainsKey(name);
        }

        private void AddTypeToCollection(System.Type type)
        {
            Types.Add(type.Name, type);
        }
    }
}
