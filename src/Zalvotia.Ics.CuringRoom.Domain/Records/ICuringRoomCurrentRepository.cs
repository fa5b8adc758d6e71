/*
 * Repository for current readings, keyed by string, with nothing added to IRepository.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Records;

public interface ICuringRoomCurrentRepository : IRepository<CuringRoomCurrent, string>
{
}
