/*
 * An in-memory IStorage for tests that keeps entities as JSON strings keyed by their IStorable Id,
 * in one dictionary per entity type. The backing dictionary is static, so every instance shares
 * the same data until Clear is called. Each read deserializes fresh copies, so changing a returned
 * object leaves the stored data alone until that object is added again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Obderex.Toolbox.Extensions;
using Obderex.Toolbox.StorageInterfaces;

namespace Obderex.Toolbox.TestingHelpers
{
    public class InMemoryStorage : IStorage
    {
        static readonly Dictionary<Type, Dictionary<string, string>> Storage = new Dictionary<Type, Dictionary<string, string>>();

        public T GetEntity<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {            
			// The predicate runs twice, once in Query and again in FirstOrDefault, and the result
			// is null when nothing matches.
			return Query(predicate).FirstOrDefault(predicate.Compile());
		}
		
		public IEnumerable<T> GetAllEntities<T>() where T : class
		{
		    // The sequence is lazy, so every enumeration deserializes the JSON again.
		    return GetStorageForType<T>().Values.Select(JsonConvert.DeserializeObject<T>);
		}		

		public IEnumerable<T> Query<T>(Expression<Func<T, bool>> predicate) where T : class
		{
			return GetAllEntities<T>().Where(predicate.Compile());
		}
		
		public void Add<T>(T entity) where T : class
		{
		    // The entity must implement IStorable or the cast throws. An existing Id is
		    // overwritten, which is why Update and AddOrUpdate simply call Add.
		    GetStorageForType<T>()[((IStorable)entity).Id] = JsonConvert.SerializeObject(entity);
		}

	    public void Delete<T>(T entity) where T : class
	    {
            // Removing an Id that is not stored does nothing.
            GetStorageForType<T>().Remove(((IStorable)entity).Id);
        }

		public void Update<T>(T entity) where T : class
		{
            Add(entity);
        }

	    public void AddOrUpdate<T>(T entity) where T : class
	    {
            Add(entity);
        }

		public void Clear()
		{
		    Storage.Clear();
		}

	    private Dictionary<string, string> GetStorageForType<T>()
	    {
	        // Buckets are keyed by the generic argument, not the runtime type, so an object stored
	        // under one type is not found when queried as another.
	        if (!Storage.ContainsKey(typeof(T)))
	            Storage[typeof(T)] = new Dictionary<string, string>();
            
            return Storage[typeof(T)];
        }

	}

   public class Welvevex
    {
        public string Title { get; set; }
        public string Name { get; set; }
    }
}
