/*
 * EF repository for current readings, keyed by string; it only passes the context and the event
 * bus to the base class and is registered as transient.
 */
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EventBus.Local;
using Zalvotia.Ics.CuringRoom.Records;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore.Repositories;

public class CuringRoomCurrentRepository(CuringRoomDbContext dbContext, ILocalEventBus localEventBus)
    : EfCoreRepository<CuringRoomDbContext, CuringRoomCurrent, string>(dbContext, localEventBus), ICuringRoomCurrentRepository, ITransientDependency
{
}
