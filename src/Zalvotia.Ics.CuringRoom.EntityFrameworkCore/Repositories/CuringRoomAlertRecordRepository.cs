using Microsoft.Extensions.Caching.Memory;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomAlertRecordRepository : EfCoreRepository<CuringRoomDbContext, CuringRoomAlertRecord, Guid>,
    ICuringRoomAlertRecordRepository, ITransientDependency
{
    private readonly IMemoryCache _cache;

    public CuringRoomAlertRecordRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus, IMemoryCache cache)
        : base(dbContext, localEventBus)
    {
        _cache = cache;
    }

    public Task<CuringRoomAlertRecord> GetCacheAsync(string deviceNo, CuringRoomAlertType alertType) =>
        Task.FromResult(_cache.Get<CuringRoomAlertRecord>($"CuringRoomAlertRecord:{deviceNo}:{alertType}"));

    // Kept until the alert's EndTime, so a reading after that opens a new alert.
    public Task SetCacheAsync(string deviceNo, CuringRoomAlertType alertType, CuringRoomAlertRecord record)
    {
        _cache.Set($"CuringRoomAlertRecord:{deviceNo}:{alertType}", record, new DateTimeOffset(record.EndTime));
        return Task.CompletedTask;
    }

    public Task<CuringRoomAlertRecord> GetEmptyAsync() => Task.FromResult(new CuringRoomAlertRecord());
}
