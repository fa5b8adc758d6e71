/*
 * Contract behind curing-room-current, keyed by string. It offers CRUD plus two lookups of the
 * current reading, one by the deviceNo query parameter and one by a client's Guid.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.CuringRoom.Records.Dtos;

namespace Zalvotia.Ics.CuringRoom.Records;

public interface ICuringRoomCurrentAppService : ICrudAppService<CuringRoomCurrentDto, string,
    PagedAndSortedResultRequestDto, CreateUpdateCuringRoomCurrentDto, CreateUpdateCuringRoomCurrentDto>
{
    Task<CuringRoomCurrentDto> GetByDeviceNoAsync(string deviceNo);

    Task<CuringRoomCurrentDto> GetByClientIdAsync(Guid id);
}
