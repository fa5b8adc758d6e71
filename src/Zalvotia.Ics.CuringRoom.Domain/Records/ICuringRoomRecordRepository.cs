/*
 * Repository for stored readings with no methods beyond IRepository.
 */
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Records;

public interface ICuringRoomRecordRepository : IRepository<CuringRoomRecord, Guid>
{
}
