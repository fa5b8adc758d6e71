/*
 * Client repository that adds a query by AlertId and a cache keyed by device number, which
 * RemoveCacheAsync clears entry by entry.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Clients;

public interface ICuringRoomClientRepository : IRepository<CuringRoomClient, Guid>
{
    Task<List<CuringRoomClient>> GetListByAlertIdAsync(Guid alertId);

    Task<CuringRoomClient> GetCacheAsync(string deviceNo);

    Task RemoveCacheAsync(string deviceNo);
}
