/*
 * A storage contract that finds entities with LINQ expression predicates, adds, updates or deletes
 * them, and clears everything, taking the entity's class as the type argument.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Obderex.Toolbox.StorageInterfaces
{
    /// <summary>
    /// Entities are kept per type and keyed by their IStorable Id.
    /// </summary>
    public interface IStorage
    {
        /// <summary>
        /// Only GetEntity also requires a public parameterless constructor (new()).
        /// </summary>
        T GetEntity<T>(Expression<Func<T, bool>> predicate) where T : class, new();
        IEnumerable<T> GetAllEntities<T>() where T : class;
        IEnumerable<T> Query<T>(Expression<Func<T, bool>> predicate) where T : class;
        void Add<T>(T entity) where T : class;
        void Delete<T>(T entity) where T : class;
        void Update<T>(T entity) where T : class;
        void AddOrUpdate<T>(T entity) where T : class;
        void Clear();
    }
}
