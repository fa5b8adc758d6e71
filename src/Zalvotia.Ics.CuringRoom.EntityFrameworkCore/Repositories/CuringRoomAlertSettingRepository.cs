/*
 * EF repository for alert settings that reads them through the shared memory cache under
 * CuringRoomAlertSetting:<id>, with no expiry.
 */
using Microsoft.Extensions.Caching.Memory;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Alerts;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomAlertSettingRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus, IMemoryCache cache)
    : EfCoreRepository<CuringRoomDbContext, CuringRoomAlertSetting, Guid>(dbContext, localEventBus), ICuringRoomAlertSettingRepository, ITransientDependency
{
    /// <summary>
    /// On a miss, FindAsync loads the row and the result is cached even when it is null. An unknown
    /// id therefore keeps giving null until SetCacheAsync replaces the entry.
    /// </summary>
    public Task<CuringRoomAlertSetting> GetCacheAsync(Guid id) =>
        cache.GetOrCreateAsync("CuringRoomAlertSetting:" + id, _ => FindAsync(id));

    public Task SetCacheAsync(Guid id, CuringRoomAlertSetting setting)
    {
        // This overwrites the entry; a setting that changes without this call stays stale in the
        // cache.
        cache.Set("CuringRoomAlertSetting:" + id, setting);
        return Task.CompletedTask;
    }
}
