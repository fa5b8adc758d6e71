using Microsoft.Extensions.Caching.Memory;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Alerts;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomAlertSettingRepository : EfCoreRepository<CuringRoomDbContext, CuringRoomAlertSetting, Guid>,
    ICuringRoomAlertSettingRepository, ITransientDependency
{
    private readonly IMemoryCache _cache;

    public CuringRoomAlertSettingRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus, IMemoryCache cache)
        : base(dbContext, localEventBus)
    {
        _cache = cache;
    }

    public Task<CuringRoomAlertSetting> GetCacheAsync(Guid id) =>
        _cache.GetOrCreateAsync("CuringRoomAlertSetting:" + id, _ => FindAsync(id));

    public Task SetCacheAsync(Guid id, CuringRoomAlertSetting setting)
    {
        _cache.Set("CuringRoomAlertSetting:" + id, setting);
        return Task.CompletedTask;
    }
}
