using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Records;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomRecordRepository : EfCoreRepository<CuringRoomDbContext, CuringRoomRecord, Guid>,
    ICuringRoomRecordRepository, ITransientDependency
{
    public CuringRoomRecordRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus)
        : base(dbContext, localEventBus)
    {
    }
}
