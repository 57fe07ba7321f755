/*
 * Wraps one entity type's DbSet with query, find, insert, update and delete methods that only
 * change tracked state. Nothing here saves, so changes reach the database only when the context is
 * saved. Insert and Update stamp Created and Modified by reflection. Subclasses hook in through
 * RemoveAllLinkedEntities, UnchangeRefAttributes and BeforeUpdate, which do nothing here.
 */
using System;
using System.Data.Entity;
using System.Linq;

namespace Spruce.DataLayer.Repositories
{
    internal class GenericRepository<TEntity> : IRepository<TEntity> where TEntity : class
    {
        internal DbContext _context;
        internal DbSet<TEntity> _dbSet;

        public GenericRepository(DbContext context)
        {
            _context = context;
            // With a null context _dbSet stays null, so every member that uses the set fails.
            if (context != null)
                _dbSet = context.Set<TEntity>();
        }

        public IQueryable<TEntity> All
        {
            get { return _dbSet; }
        }

        public void Delete(TEntity entity)
        {
            // A detached entity is attached first so that Remove can mark it Deleted instead of
            // throwing.
            if (_context.Entry(entity).State == EntityState.Detached)
            {
                _dbSet.Attach(entity);
            }

            this.RemoveAllLinkedEntities(entity);
            _dbSet.Remove(entity);
        }

        public virtual void RemoveAllLinkedEntities(TEntity entity)
        {
            // do nothing by default
        }

        public void Delete(long id)
        {
            // An id with no matching row is ignored, not reported.
            var entity = _dbSet.Find(id);
            if (entity != null)
            {
                this.Delete(entity);
            }
        }

        public TEntity FindById(long id)
        {
            return _dbSet.Find(id);
        }

        public void Insert(TEntity entity)
        {
            this.SetCreatedDate(entity);
            this.SetModifiedDate(entity);

            this.UnchangeRefAttributes(entity);
            _dbSet.Add(entity);
        }

        public void Update(TEntity entity)
        {
            this.BeforeUpdate(entity);

            // An entity tracked as Unchanged after BeforeUpdate is skipped, so its Modified date
            // stays as it was.
            if (_context.Entry(entity).State == EntityState.Unchanged)
            {
                return;
            }

            this.SetModifiedDate(entity);
            this.UnchangeRefAttributes(entity);

            try
            {
                //some cases, it throws. ignore. 
                _dbSet.Attach(entity);
            }
            catch (Exception)
            {
            }

            // Marks every property modified, so the whole row is written on save.
            _context.Entry(entity).State = EntityState.Modified;
        }

        public virtual void UnchangeRefAttributes(TEntity entity)
        {
            // do nothing by default
        }

        public virtual void BeforeUpdate(TEntity entity)
        {
            // do nothing by default
        }

        internal void SetCreatedDate(TEntity entity)
        {
            // Uses the runtime type, so types without a Created property are skipped; times are
            // UTC.
            var entityType = entity.GetType();
            var createdProperty = entityType.GetProperty("Created");
            if (createdProperty != null)
            {
                createdProperty.SetValue(entity, DateTime.UtcNow);
            }
        }

        internal void SetModifiedDate(TEntity entity)
        {
            var entityType = entity.GetType();
            var modifiedProperty = entityType.GetProperty("Modified");
            if (modifiedProperty != null)
            {
                modifiedProperty.SetValue(entity, DateTime.UtcNow);
            }
        }
    }

}
