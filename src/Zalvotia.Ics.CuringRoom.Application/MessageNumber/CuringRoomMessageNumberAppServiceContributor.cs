/*
 * Supplies the curing room's entry for a message count badge. For callers who hold the alert
 * record permission, it counts alert records that are not yet closed and returns that count under
 * the key "CuringRoom" with the localized menu name.
 */
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Localization;
using Zalvotia.Ics.MessageNumber.Toolbars;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.CuringRoom.MessageNumber;

public class CuringRoomMessageNumberAppServiceContributor : IMessageNumberAppServiceContributor, ITransientDependency
{
    private readonly IAuthorizationService AuthorizationService;
    private readonly IStringLocalizer<CuringRoomResource> L;
    private readonly ICuringRoomAlertRecordRepository _repository;


    public CuringRoomMessageNumberAppServiceContributor(
        IAuthorizationService authorizationService,
        IStringLocalizer<CuringRoomResource> l
        , ICuringRoomAlertRecordRepository repository)
    {
        AuthorizationService = authorizationService;
        L = l;
        _repository = repository;
    }

    public async Task<MessageNumberInfo> GetInfoAsync()
    {
        var hasPermission = await AuthorizationService.IsGrantedAsync("CuringRoom.CuringRoomAlertRecord");
        if (!hasPermission)
        {
            // A null result gives callers without the permission no curing room entry at all,
            // rather than an entry with a zero count.
            return null;
        }
        var query = await _repository.GetQueryableAsync();
        query = query.Where(x => !x.IsClosed);
        return new MessageNumberInfo()
        {
            Key = "CuringRoom",
            Name = L["Menu:CuringRoom"],
            Count = query.Count()
        };
    }
}
