/*
 * EF repository for clients. It adds a query by AlertId and a lookup by device number that is
 * cached with no expiry.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Clients;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomClientRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus, IMemoryCache cache)
    : EfCoreRepository<CuringRoomDbContext, CuringRoomClient, Guid>(dbContext, localEventBus), ICuringRoomClientRepository, ITransientDependency
{
    /// <summary>
    /// This query goes straight to the table, without the cache.
    /// </summary>
    public Task<List<CuringRoomClient>> GetListByAlertIdAsync(Guid alertId) =>
        DbSet.Where(x => x.AlertId == alertId).ToListAsync();

    /// <summary>
    /// Example key: CuringRoomClient:D01. A miss loads the client through FindAsync and caches it,
    /// null included, so a client added or changed later shows only after RemoveCacheAsync for its
    /// device number.
    /// </summary>
    public Task<CuringRoomClient> GetCacheAsync(string deviceNo) =>
        cache.GetOrCreateAsync("CuringRoomClient:" + deviceNo, _ => FindAsync(x => x.DeviceNo == deviceNo));

    public Task RemoveCacheAsync(string deviceNo)
    {
        cache.Remove("CuringRoomClient:" + deviceNo);
        return Task.CompletedTask;
    }
}
