/*
 * EF repository for alert records that also keeps one open alert per device and alert type in the
 * shared memory cache, apart from the stored rows. GetEmptyAsync only builds a blank entity and
 * does not store it.
 */
using Microsoft.Extensions.Caching.Memory;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomAlertRecordRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus, IMemoryCache cache)
    : EfCoreRepository<CuringRoomDbContext, CuringRoomAlertRecord, Guid>(dbContext, localEventBus), ICuringRoomAlertRecordRepository, ITransientDependency
{
    /// <summary>
    /// Key example: device D01 with MinHumidity gives CuringRoomAlertRecord:D01:MinHumidity. A
    /// missing or expired entry gives null.
    /// </summary>
    public Task<CuringRoomAlertRecord> GetCacheAsync(string deviceNo, CuringRoomAlertType alertType) =>
        Task.FromResult(cache.Get<CuringRoomAlertRecord>($"CuringRoomAlertRecord:{deviceNo}:{alertType}"));

    // Kept until the alert's EndTime, so a reading after that opens a new alert.
    public Task SetCacheAsync(string deviceNo, CuringRoomAlertType alertType, CuringRoomAlertRecord record)
    {
        // new DateTimeOffset reads EndTime by its Kind, so an Unspecified or Local time counts as
        // local; an EndTime already past leaves no entry to read back.
        cache.Set($"CuringRoomAlertRecord:{deviceNo}:{alertType}", record, new DateTimeOffset(record.EndTime));
        return Task.CompletedTask;
    }

    public Task<CuringRoomAlertRecord> GetEmptyAsync() => Task.FromResult(new CuringRoomAlertRecord());
}
