/*
 * Contract behind the curing-room-client routes: paged CRUD that shares one input DTO, plus
 * GetAllListAsync for the unpaged all-list route.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.CuringRoom.Clients.Dtos;

namespace Zalvotia.Ics.CuringRoom.Clients;

public interface ICuringRoomClientAppService : ICrudAppService<CuringRoomClientDto, Guid,
    PagedAndSortedResultRequestDto, CreateUpdateCuringRoomClientDto, CreateUpdateCuringRoomClientDto>
{
    Task<List<CuringRoomClientDto>> GetAllListAsync();
}
