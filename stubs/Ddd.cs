// Stand-in for ABP's Volo.Abp.Ddd.Domain, Volo.Abp.Data and Volo.Abp.MultiTenancy packages (not served
// here): entities, repositories, the change event and the data filter, with the members this module calls.
using System.Linq.Expressions;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity<TKey>
    {
        public virtual TKey Id { get; set; }
    }

    public class EntityNotFoundException(Type entityType, object id = null)
        : Exception($"There is no such an entity: {entityType.Name}" + (id == null ? "" : $", id: {id}"));
}

namespace Volo.Abp.Domain.Entities.Events
{
    public class EntityChangedEventData<TEntity>(TEntity entity)
    {
        public TEntity Entity { get; } = entity;
    }

    public class EntityDeletedEventData<TEntity>(TEntity entity) : EntityChangedEventData<TEntity>(entity);
}

namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant
    {
        Guid? TenantId { get; }
    }
}

namespace Volo.Abp.Data
{
    using Volo.Abp.DependencyInjection;

    public interface IDataFilter
    {
        IDisposable Disable<TFilter>() where TFilter : class;
    }

    // The stand-in host has a single tenant and no tenant filter, so there is nothing to lift.
    public class DataFilter : IDataFilter, ISingletonDependency
    {
        public IDisposable Disable<TFilter>() where TFilter : class => NullDisposable.Instance;
    }
}

namespace Volo.Abp.Domain.Repositories
{
    using Volo.Abp.Domain.Entities;

    public interface IAsyncQueryableExecuter
    {
        Task<int> CountAsync<T>(IQueryable<T> queryable);
        Task<List<T>> ToListAsync<T>(IQueryable<T> queryable);
    }

    public interface IRepository<TEntity, TKey> where TEntity : Entity<TKey>
    {
        IAsyncQueryableExecuter AsyncExecuter { get; }
        Task<IQueryable<TEntity>> GetQueryableAsync();
        Task<List<TEntity>> GetListAsync();
        Task<TEntity> GetAsync(TKey id);
        Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate);
        Task<TEntity> FindAsync(TKey id);
        Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate);
        Task<TEntity> InsertAsync(TEntity entity);
        Task<TEntity> UpdateAsync(TEntity entity);
        Task UpdateManyAsync(IEnumerable<TEntity> entities);
        Task DeleteAsync(TKey id);
    }
}
