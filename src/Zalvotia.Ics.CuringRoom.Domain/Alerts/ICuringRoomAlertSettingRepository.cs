/*
 * Alert-setting repository with a memory cache: GetCacheAsync reads through the cache, and
 * SetCacheAsync overwrites an entry.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public interface ICuringRoomAlertSettingRepository : IRepository<CuringRoomAlertSetting, Guid>
{
    Task<CuringRoomAlertSetting> GetCacheAsync(Guid id);

    Task SetCacheAsync(Guid id, CuringRoomAlertSetting setting);
}
