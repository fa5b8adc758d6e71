using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public interface ICuringRoomAlertSettingRepository : IRepository<CuringRoomAlertSetting, Guid>
{
    /// <summary>
    /// The setting of this id, kept in memory until SetCacheAsync replaces it.
    /// </summary>
    Task<CuringRoomAlertSetting> GetCacheAsync(Guid id);

    Task SetCacheAsync(Guid id, CuringRoomAlertSetting setting);
}
