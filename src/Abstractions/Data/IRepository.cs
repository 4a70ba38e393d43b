/*
 * Defines the generic persistence contract each entity repository offers: asynchronous create,
 * update and delete for one entity or a collection, plus a query over all rows of that entity
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Braroro.Elvovia.TC.Omnia.Ntcip1209Adapter.Abstractions.Data
{
    public interface IRepository<TEntity> where TEntity : class, IPersistenceEntity
    {
        Task Update(TEntity entity);

        Task Create(TEntity entity);
        Task Create(IEnumerable<TEntity> entities);

        Task Delete(TEntity entity);
        Task Delete(IEnumerable<TEntity> entities);
        IQueryable<TEntity> GetAll();
    }
}
