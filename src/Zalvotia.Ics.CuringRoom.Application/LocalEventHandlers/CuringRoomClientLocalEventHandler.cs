/*
 * Responds to each change event for a curing room client by refreshing the alert name copied onto
 * it and then evicting its cache entry. With the multi-tenant filter turned off, the alert setting
 * is looked up by AlertId and its Name is copied onto the client. The repository's cache for the
 * client's DeviceNo is then removed so that later reads reload it.
 */
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Clients;
using System;
using System.Threading.Tasks;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.CuringRoom.LocalEventHandlers;

public class CuringRoomClientLocalEventHandler : ILocalEventHandler<EntityChangedEventData<CuringRoomClient>>, ITransientDependency
{
    private readonly ICuringRoomAlertSettingRepository _curingRoomAlertSettingRepository;

    private readonly ICuringRoomClientRepository _curingRoomClientRepository;

    private readonly IDataFilter _dataFilter;

    public CuringRoomClientLocalEventHandler(ICuringRoomAlertSettingRepository curingRoomAlertSettingRepository, ICuringRoomClientRepository curingRoomClientRepository, IDataFilter dataFilter)
    {
        _curingRoomAlertSettingRepository = curingRoomAlertSettingRepository;
        _curingRoomClientRepository = curingRoomClientRepository;
        _dataFilter = dataFilter;
    }

    public async Task HandleEventAsync(EntityChangedEventData<CuringRoomClient> eventData)
    {
        var curingRoomClient = eventData.Entity;
        // The tenant filter is turned off so that the alert setting is found even if it belongs to
        // another tenant. The using block turns the filter back on when the handler finishes or
        // throws.
        using (_dataFilter.Disable<Volo.Abp.MultiTenancy.IMultiTenant>())
        {
            // An empty AlertId means no alert is linked, so the lookup is skipped, but the cache
            // is still cleared.
            if (curingRoomClient.AlertId != Guid.Empty)
            {
                // FindAsync gives null when no setting has this id (it was deleted), and AlertName is
                // then left as it is.
                var curingRoomAlertSetting = await _curingRoomAlertSettingRepository.FindAsync(curingRoomClient.AlertId);
                if (curingRoomAlertSetting != null)
                {
                    curingRoomClient.AlertName = curingRoomAlertSetting.Name;
                }
            }
            // This runs on every create, update and delete event, so a stale cached copy keyed by
            // the device number is never served after a change.
            await _curingRoomClientRepository.RemoveCacheAsync(curingRoomClient.DeviceNo);
        }
    }
}
