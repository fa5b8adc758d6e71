/*
 * Read-only contract behind curing-room-record: there are no create, update or delete routes, the
 * list takes a custom filter, and GetReportListAsync serves report-list.
 */
using Volo.Abp.Application.Services;
using Zalvotia.Ics.CuringRoom.Records.Dtos;

namespace Zalvotia.Ics.CuringRoom.Records;

public interface ICuringRoomRecordAppService : IReadOnlyAppService<CuringRoomRecordDto, Guid,
    CuringRoomRecordPagedAndSortedResultRequestDto>
{
    Task<List<CuringRoomRecordReportDto>> GetReportListAsync(CuringRoomRecordReportRequestDto input);
}
