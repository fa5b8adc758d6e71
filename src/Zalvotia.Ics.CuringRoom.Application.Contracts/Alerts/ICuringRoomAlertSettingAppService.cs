/*
 * Contract behind the curing-room-alert-setting routes: paged CRUD that uses one DTO for both
 * create and update, plus GetAllListAsync, which serves the unpaged all-list route.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.CuringRoom.Alerts.Dtos;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public interface ICuringRoomAlertSettingAppService : ICrudAppService<CuringRoomAlertSettingDto, Guid,
    PagedAndSortedResultRequestDto, CreateUpdateCuringRoomAlertSettingDto, CreateUpdateCuringRoomAlertSettingDto>
{
    Task<List<CuringRoomAlertSettingDto>> GetAllListAsync();
}
