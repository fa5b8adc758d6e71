/*
 * Keeps curing room clients and the alert setting cache in step with changes to an alert setting.
 * When a setting is created, updated or deleted, the handler copies its current name onto every
 * client whose alert id matches, then stores the setting in the repository cache, or null when it
 * was deleted. The tenant filter is switched off so that clients of all tenants are found. Any
 * exception is logged and swallowed, so a failure leaves names and cache stale but does not reach
 * the code that raised the event.
 */
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Clients;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.CuringRoom.LocalEventHandlers;

public class CuringRoomAlertSettingLocalEventHandler : ILocalEventHandler<EntityChangedEventData<CuringRoomAlertSetting>>, ITransientDependency
{
    private readonly ICuringRoomClientRepository _curingRoomClientRepository;
    private readonly ICuringRoomAlertSettingRepository _curingRoomAlertSettingRepository;
    private readonly ILogger<CuringRoomAlertSettingLocalEventHandler> _logger;
    private readonly IDataFilter _dataFilter;
    public CuringRoomAlertSettingLocalEventHandler(ICuringRoomClientRepository curingRoomClientRepository,
        ICuringRoomAlertSettingRepository curingRoomAlertSettingRepository,
        ILogger<CuringRoomAlertSettingLocalEventHandler> logger,
        IDataFilter dataFilter)
    {
        _curingRoomClientRepository = curingRoomClientRepository;
        _curingRoomAlertSettingRepository = curingRoomAlertSettingRepository;
        _logger = logger;
        _dataFilter = dataFilter;
    }
    public async Task HandleEventAsync(EntityChangedEventData<CuringRoomAlertSetting> eventData)
    {
        var entity = eventData.Entity;
        try
        {
            // The tenant filter is off only inside this block and comes back when the scope is
            // disposed, so both the client lookup and the cache write run across tenants.
            using (_dataFilter.Disable<IMultiTenant>())
            {
                var clients = await _curingRoomClientRepository.GetListByAlertIdAsync(entity.Id);
                if(clients != null && clients.Count>0)
                {
                    foreach (var client in clients)
                    {
                        // On deletion the clients still receive the deleted setting's name,
                        // because the entity in the event keeps its last values.
                        client.AlertName = entity.Name;
                    }
                    // Skipped when no client references the setting, but the cache is refreshed
                    // either way; a deleted setting is cached as absent.
                    await _curingRoomClientRepository.UpdateManyAsync(clients);
                }
                await _curingRoomAlertSettingRepository.SetCacheAsync(entity.Id, eventData is EntityDeletedEventData<CuringRoomAlertSetting> ? null : entity);
                _logger.LogInformation("CuringRoomAlertSettingLocalEventHandler 数据更新成功");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("CuringRoomAlertSettingLocalEventHandler 数据更新失败：" + ex.Message);
        }


    }
}
