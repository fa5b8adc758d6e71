/*
 * Exposes create, read, update, delete and paged listing of curing room clients through ABP's
 * CrudAppService, which maps entities to CuringRoomClientDto and uses one CreateUpdate DTO for
 * both create and update. The permission names below guard each operation, and GetAllListAsync
 * adds an unpaged listing.
 */
using Zalvotia.Ics.CuringRoom.Clients.Dtos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Clients;

public class CuringRoomClientAppService : CrudAppService<CuringRoomClient, CuringRoomClientDto, Guid, PagedAndSortedResultRequestDto, CreateUpdateCuringRoomClientDto, CreateUpdateCuringRoomClientDto>,
    ICuringRoomClientAppService
{

    private readonly ICuringRoomClientRepository _repository;

    /// <summary>
    /// Reading one client and reading the paged list share one permission, while create, update and
    /// delete each need their own child permission.
    /// </summary>
    protected override string GetPolicyName { get; set; } = "CuringRoom.CuringRoomClient";
    protected override string GetListPolicyName { get; set; } = "CuringRoom.CuringRoomClient";
    protected override string CreatePolicyName { get; set; } = "CuringRoom.CuringRoomClient.Create";
    protected override string UpdatePolicyName { get; set; } = "CuringRoom.CuringRoomClient.Update";
    protected override string DeletePolicyName { get; set; } = "CuringRoom.CuringRoomClient.Delete";

    public CuringRoomClientAppService(ICuringRoomClientRepository repository) : base(repository)
    {
        _repository = repository;
    }

    public virtual async Task<List<CuringRoomClientDto>> GetAllListAsync()
    {
        // The base class does not guard this added method, so the list permission is checked here
        // before any data is read.
        await CheckGetListPolicyAsync();

        // Loads every client with no paging or sorting, so the result grows with the table.
        var data = await _repository.GetListAsync();
        return await MapToGetListOutputDtosAsync(data);
    }
}
