using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Clients;

public interface ICuringRoomClientRepository : IRepository<CuringRoomClient, Guid>
{
    Task<List<CuringRoomClient>> GetListByAlertIdAsync(Guid alertId);

    /// <summary>
    /// The client of a device, kept in memory until RemoveCacheAsync.
    /// </summary>
    Task<CuringRoomClient> GetCacheAsync(string deviceNo);

    Task RemoveCacheAsync(string deviceNo);
}
