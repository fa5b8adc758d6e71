/*
 * Exposes create, read, update, delete and paged listing of curing room alert settings through
 * ABP's CrudAppService base, which uses one DTO for both create and update. Each operation is
 * gated by a permission policy name. An extra method returns every setting unpaged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalvotia.Ics.CuringRoom.Alerts.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.CuringRoom.Alerts
{
    public class CuringRoomAlertSettingAppService : 
        CrudAppService<
            CuringRoomAlertSetting, 
            CuringRoomAlertSettingDto, 
            System.Guid, 
            Volo.Abp.Application.Dtos.PagedAndSortedResultRequestDto, 
            CreateUpdateCuringRoomAlertSettingDto,
            CreateUpdateCuringRoomAlertSettingDto>, 
        ICuringRoomAlertSettingAppService
    {
        private readonly ICuringRoomAlertSettingRepository _repository;

        /// <summary>
        /// Single and list reads share one policy, while create, update and delete each need their
        /// own child policy.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "CuringRoom.CuringRoomAlertSetting";
        protected override string GetListPolicyName { get; set; } = "CuringRoom.CuringRoomAlertSetting";
        protected override string CreatePolicyName { get; set; } = "CuringRoom.CuringRoomAlertSetting.Create";
        protected override string UpdatePolicyName { get; set; } = "CuringRoom.CuringRoomAlertSetting.Update";
        protected override string DeletePolicyName { get; set; } = "CuringRoom.CuringRoomAlertSetting.Delete";

        public CuringRoomAlertSettingAppService(ICuringRoomAlertSettingRepository repository)
            : base(repository)
        {
            _repository = repository;
        }

        public virtual async Task<List<CuringRoomAlertSettingDto>> GetAllListAsync()
        {
            // The check runs before the query, so an unauthorised caller fails without touching
            // the repository.
            await CheckGetListPolicyAsync();

            // Unlike the inherited paged list, this loads every row with no paging or sorting.
            var items = await _repository.GetListAsync();
            return await MapToGetListOutputDtosAsync(items);
        }
    }
}
