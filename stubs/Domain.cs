// Stand-in for the Volo.Abp.Ddd.Domain and Volo.Abp.EntityFrameworkCore packages, which no registry here serves:
// the entity base, the repository contract and its EF Core implementation. There is no unit of work: each change is
// saved at once, and an insert publishes EntityCreatedEventData on the local event bus once it is saved.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus.Local;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        /// <summary>
        /// Id has a public setter here; ABP's Entity&lt;TKey&gt; lets only the class and its
        /// subclasses set it.
        /// </summary>
        public virtual TKey Id { get; set; } = default!;
    }

    public class EntityNotFoundException(Type entityType, object? id)
        : AbpException($"There is no such an entity. Entity type: {entityType.FullName}, id: {id}");
}

namespace Volo.Abp.Domain.Entities.Events
{
    public class EntityCreatedEventData<TEntity>(TEntity entity)
    {
        public TEntity Entity { get; } = entity;
    }
}

namespace Volo.Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        Task<TEntity> GetAsync(TKey id, bool includeDetails = true);
        Task<List<TEntity>> GetListAsync(bool includeDetails = false);
        Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = false);
        Task<TEntity> InsertAsync(TEntity entity);
        Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false);
        Task DeleteAsync(TKey id);
        Task<IQueryable<TEntity>> WithDetailsAsync();
        Task<IQueryable<TEntity>> GetQueryableAsync();
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public abstract class EfCoreRepository<TDbContext, TEntity, TKey>(IServiceProvider serviceProvider) : IRepository<TEntity, TKey>, ITransientDependency
        where TDbContext : DbContext
        where TEntity : Entity<TKey>
    {
        protected TDbContext DbContext => serviceProvider.GetRequiredService<TDbContext>();

        public virtual Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            return Task.FromResult<IQueryable<TEntity>>(DbContext.Set<TEntity>());
        }

        public virtual Task<IQueryable<TEntity>> WithDetailsAsync()
        {
            return GetQueryableAsync();
        }

        private async Task<IQueryable<TEntity>> GetQueryableAsync(bool includeDetails)
        {
            return includeDetails ? await WithDetailsAsync() : await GetQueryableAsync();
        }

        public virtual async Task<TEntity> GetAsync(TKey id, bool includeDetails = true)
        {
            return await (await GetQueryableAsync(includeDetails)).FirstOrDefaultAsync(e => e.Id!.Equals(id)) ?? throw new EntityNotFoundException(typeof(TEntity), id);
        }

        public virtual async Task<List<TEntity>> GetListAsync(bool includeDetails = false)
        {
            return await (await GetQueryableAsync(includeDetails)).ToListAsync();
        }

        public virtual async Task<List<TEntity>> GetListAsync(Expression<Func<TEntity, bool>> predicate, bool includeDetails = false)
        {
            return await (await GetQueryableAsync(includeDetails)).Where(predicate).ToListAsync();
        }

        public virtual async Task<TEntity> InsertAsync(TEntity entity)
        {
            DbContext.Add(entity);
            await DbContext.SaveChangesAsync();
            await serviceProvider.GetRequiredService<LocalEventBus>().PublishAsync(new EntityCreatedEventData<TEntity>(entity));
            return entity;
        }

        // The entity is saved whatever autoSave says: there is no unit of work to save it later.
        public virtual async Task<TEntity> UpdateAsync(TEntity entity, bool autoSave = false)
        {
            await DbContext.SaveChangesAsync();
            return entity;
        }

        public virtual async Task DeleteAsync(TKey id)
        {
            // An id with no row throws EntityNotFoundException here, whereas ABP's DeleteAsync by
            // id returns without error.
            DbContext.Remove(await GetAsync(id, false));
            await DbContext.SaveChangesAsync();
        }
    }
}
