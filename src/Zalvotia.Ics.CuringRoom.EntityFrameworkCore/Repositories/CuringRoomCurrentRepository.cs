using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Records;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomCurrentRepository : EfCoreRepository<CuringRoomDbContext, CuringRoomCurrent, string>,
    ICuringRoomCurrentRepository, ITransientDependency
{
    public CuringRoomCurrentRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus)
        : base(dbContext, localEventBus)
    {
    }
}
