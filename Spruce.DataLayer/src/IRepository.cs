/*
 * Generic contract for one entity class: a queryable set, lookup by long id, insert, update and
 * delete.
 */
using System.Linq;

namespace Spruce.DataLayer
{
    public interface IRepository<TEntity> where TEntity:class
    {
        IQueryable<TEntity> All { get; }
        TEntity FindById(long id);
        void Insert(TEntity entity);
        void Delete(long id);
        void Delete(TEntity entity);
        void Update(TEntity entity);
    }
}
