using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public interface ICuringRoomAlertRecordRepository : IRepository<CuringRoomAlertRecord, Guid>
{
    // The alert of a device and type, kept until its EndTime; null when there is none.
    Task<CuringRoomAlertRecord> GetCacheAsync(string deviceNo, CuringRoomAlertType alertType);

    Task SetCacheAsync(string deviceNo, CuringRoomAlertType alertType, CuringRoomAlertRecord record);

    Task<CuringRoomAlertRecord> GetEmptyAsync();
}
