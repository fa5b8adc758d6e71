using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public interface ICuringRoomAlertRecordRepository : IRepository<CuringRoomAlertRecord, Guid>
{
    /// <summary>
    /// The open alert of a device and alert type, kept in memory until its EndTime; null when there is none.
    /// </summary>
    Task<CuringRoomAlertRecord> GetCacheAsync(string deviceNo, CuringRoomAlertType alertType);

    Task SetCacheAsync(string deviceNo, CuringRoomAlertType alertType, CuringRoomAlertRecord record);

    /// <summary>
    /// A new alert record, not yet saved.
    /// </summary>
    Task<CuringRoomAlertRecord> GetEmptyAsync();
}
