// Stand-in for ABP's Volo.Abp.EntityFrameworkCore package (not served here): a repository on an EF Core
// DbContext that publishes EntityChangedEventData<TEntity> (EntityDeletedEventData<TEntity> on a delete) on
// the local event bus for each entity it inserts, updates or deletes, before SaveChanges, so that what a
// handler changes is saved with it.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus.Local;

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore;

public abstract class EfCoreRepository<TDbContext, TEntity, TKey>(TDbContext dbContext, ILocalEventBus localEventBus)
    : IRepository<TEntity, TKey>, IAsyncQueryableExecuter
    where TDbContext : DbContext
    where TEntity : Entity<TKey>
{
    protected TDbContext DbContext { get; } = dbContext;
    protected DbSet<TEntity> DbSet => DbContext.Set<TEntity>();
    public IAsyncQueryableExecuter AsyncExecuter => this;

    public Task<int> CountAsync<T>(IQueryable<T> queryable) => queryable.CountAsync();
    public Task<List<T>> ToListAsync<T>(IQueryable<T> queryable) => queryable.ToListAsync();

    public Task<IQueryable<TEntity>> GetQueryableAsync() => Task.FromResult<IQueryable<TEntity>>(DbSet);
    public Task<List<TEntity>> GetListAsync() => DbSet.ToListAsync();
    public async Task<TEntity> GetAsync(TKey id) => await FindAsync(id) ?? throw new EntityNotFoundException(typeof(TEntity), id);
    public async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> predicate) =>
        await FindAsync(predicate) ?? throw new EntityNotFoundException(typeof(TEntity));
    public async Task<TEntity> FindAsync(TKey id) => await DbSet.FindAsync(id);
    /// <summary>
    /// FirstOrDefaultAsync returns the first of several matches, where ABP's repository uses
    /// SingleOrDefaultAsync and throws on more than one.
    /// </summary>
    public Task<TEntity> FindAsync(Expression<Func<TEntity, bool>> predicate) => DbSet.FirstOrDefaultAsync(predicate);

    public Task<TEntity> InsertAsync(TEntity entity) => SaveAsync(DbSet.Add, entity);
    public Task<TEntity> UpdateAsync(TEntity entity) => SaveAsync(DbSet.Update, entity);
    public Task UpdateManyAsync(IEnumerable<TEntity> entities) => SaveAsync(DbSet.Update, [.. entities]);

    public async Task DeleteAsync(TKey id)
    {
        if (await FindAsync(id) is { } entity)
        {
            await SaveAsync(DbSet.Remove, entity);
        }
    }

    private async Task<TEntity> SaveAsync(Func<TEntity, object> change, params TEntity[] entities)
    {
        foreach (var entity in entities)
        {
            change(entity);
            await localEventBus.PublishAsync(DbContext.Entry(entity).State == EntityState.Deleted
                ? new EntityDeletedEventData<TEntity>(entity) : new EntityChangedEventData<TEntity>(entity));
        }
        // Every call saves at once, where ABP's repository leaves saving to the unit of work
        // unless autoSave is set.
        await DbContext.SaveChangesAsync();
        return entities.FirstOrDefault();
    }
}
