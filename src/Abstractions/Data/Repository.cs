/*
 * Implements the repository contract over the shared EF Core context. Each write stages its
 * changes on the entity's DbSet and then calls SaveChangesAsync at once, so every public write
 * method is its own separate save. Reads return the live IQueryable, and the query runs only when
 * the caller enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Data;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data
{
    public abstract class Repository<TEntity> : IRepository<TEntity> where TEntity : class, IPersistenceEntity
    {
        protected readonly Ntcip1209AdapterDbContext context;

        public Repository(Ntcip1209AdapterDbContext context)
        {
            this.context = context;
            // Runs each time a repository is constructed. It creates the database and its tables
            // only when the database does not exist yet, and leaves an existing database
            // unchanged.
            context.Database.EnsureCreated();
        }

        public async Task Create(TEntity entity)
        {
            await context.Set<TEntity>().AddAsync(entity);
            await context.SaveChangesAsync();
        }
        /// <summary>
        /// Stages every element first and then saves once. An empty sequence still reaches
        /// SaveChangesAsync, which then has nothing to write.
        /// </summary>
        public async Task Create(IEnumerable<TEntity> entities)
        {
            foreach (TEntity element in entities)
                await context.Set<TEntity>().AddAsync(element);

            await context.SaveChangesAsync();
        }

        public async Task Delete(TEntity entity)
        {
            context.Set<TEntity>().Remove(entity);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Remove marks each element for deletion; no row is deleted until the single
        /// SaveChangesAsync call below.
        /// </summary>
        public async Task Delete(IEnumerable<TEntity> entities)
        {
            foreach (TEntity element in entities)
                context.Set<TEntity>().Remove(element);

            await context.SaveChangesAsync();
        }

        /// <summary>
        /// No query runs here, so the caller must enumerate the result while the context is still
        /// alive.
        /// </summary>
        public IQueryable<TEntity> GetAll()
        {
            return context.Set<TEntity>();
        }

        public async Task Update(TEntity entity)
        {
            // Update marks the entity as modified, so the save writes all of its columns, not only
            // the ones that changed.
            context.Update(entity);
            await context.SaveChangesAsync();
        }
    }
}
