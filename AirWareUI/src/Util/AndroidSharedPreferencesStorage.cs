/*
 * Persists entities as JSON strings in shared preferences. Every write reads the whole map for the
 * entity's type, changes one entry and commits it back together with the set of type keys written
 * so far, which is what lets Clear find every stored type. Reads deserialize the whole map and
 * filter in memory. Add and Delete hold one lock, so their read-modify-write sequences on this
 * instance do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.Content;
using Newtonsoft.Json;
using Obderex.Toolbox.StorageInterfaces;

namespace AirWare.UI.Util
{
    /// <summary>
    /// The app's entity storage in its shared preferences: the entities of one type are one JSON
    /// map from Id to entity, under a key named after the type. Entities must be IStorable.
    /// </summary>
    public class AndroidSharedPreferencesStorage : IStorage
    {
        private const string KeyPrefix = "storage:";
        private const string TypesKey = KeyPrefix + "types";

        private readonly ISharedPreferences _prefs;
        private readonly object _lock = new object();

        public AndroidSharedPreferencesStorage(ISharedPreferences prefs)
        {
            _prefs = prefs;
        }

        public T GetEntity<T>(Expression<Func<T, bool>> predicate) where T : class, new()
        {
            return Query(predicate).FirstOrDefault();
        }

        public IEnumerable<T> GetAllEntities<T>() where T : class
        {
            return Read<T>().Values.Select(JsonConvert.DeserializeObject<T>).ToList();
        }

        public IEnumerable<T> Query<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            // The predicate is compiled and run over every deserialized entity, so each query
            // costs a full read of that type's map.
            return GetAllEntities<T>().Where(predicate.Compile()).ToList();
        }

        /// <summary>
        /// An entity with the Id of a stored one replaces it.
        /// </summary>
        public void Add<T>(T entity) where T : class
        {
            lock (_lock)
            {
                var map = Read<T>();
                // The cast throws InvalidCastException for an entity that is not IStorable.
                map[((IStorable)entity).Id] = JsonConvert.SerializeObject(entity);
                Write<T>(map);
            }
        }

        public void Delete<T>(T entity) where T : class
        {
            lock (_lock)
            {
                var map = Read<T>();
                // The map is written back only when the Id was present, so deleting an unknown
                // entity leaves the preferences untouched.
                if (map.Remove(((IStorable)entity).Id))
                {
                    Write<T>(map);
                }
            }
        }

        public void Update<T>(T entity) where T : class
        {
            // Update and AddOrUpdate are the same upsert as Add, so updating an Id that is not
            // stored inserts it.
            Add(entity);
        }

        public void AddOrUpdate<T>(T entity) where T : class
        {
            Add(entity);
        }

        public void Clear()
        {
            lock (_lock)
            {
                var editor = _prefs.Edit();
                foreach (var key in ReadTypes())
                {
                    editor.Remove(key);
                }
                editor.Remove(TypesKey);
                // Every type key and the type list go in one committed edit, so Clear leaves no
                // type half removed.
                editor.Commit();
            }
        }

        private static string KeyOf<T>()
        {
            // The key is built from the type's full name, so data stored under one type is not
            // found after that type is renamed or moved.
            return KeyPrefix + typeof(T).FullName;
        }

        private Dictionary<string, string> Read<T>()
        {
            string json = _prefs.GetString(KeyOf<T>(), null);
            return json == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        private void Write<T>(Dictionary<string, string> map)
        {
            var types = ReadTypes();
            // The key is added on every write; the HashSet drops the duplicate, and the type list
            // is committed in the same edit as the map.
            types.Add(KeyOf<T>());
            _prefs.Edit()
                .PutString(KeyOf<T>(), JsonConvert.SerializeObject(map))
                .PutString(TypesKey, JsonConvert.SerializeObject(types))
                .Commit();
        }

        private HashSet<string> ReadTypes()
        {
            string json = _prefs.GetString(TypesKey, null);
            return json == null ? new HashSet<string>() : JsonConvert.DeserializeObject<HashSet<string>>(json);
        }
    }
}
