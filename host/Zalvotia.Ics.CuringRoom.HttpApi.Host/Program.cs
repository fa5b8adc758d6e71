// Stands in for the platform that loads the module: routes as ABP's automatic API controllers give them.
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Modularity;
using Zalvotia.Abp.Sms.Messages;
using Zalvotia.Ics.AlarmClose.Infos;
using Zalvotia.Ics.AlarmClose.Infos.Dtos;
using Zalvotia.Ics.CuringRoom;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Alerts.Dtos;
using Zalvotia.Ics.CuringRoom.Clients;
using Zalvotia.Ics.CuringRoom.Clients.Dtos;
using Zalvotia.Ics.CuringRoom.EntityFrameworkCore;
using Zalvotia.Ics.CuringRoom.Records;
using Zalvotia.Ics.CuringRoom.Records.Dtos;
using Zalvotia.Ics.MessageNumber.Toolbars;

var builder = WebApplication.CreateBuilder(args);
// Collects the modules from CuringRoomHttpApiHostModule's DependsOn graph and registers their
// services. InitializeAsync needs the built provider, so it runs after Build and before any
// request, which is when the EF module creates the database.
var abp = await builder.Services.AddApplicationAsync<CuringRoomHttpApiHostModule>();
var app = builder.Build();
await abp.InitializeAsync(app.Services);

// Turns a missing entity into 404 and a denied permission into 403, with the exception's message
// as the body; any other exception passes on.
app.Use(async (context, next) =>
{
    try
    {
        await next(context);
    }
    catch (Exception e) when (e is EntityNotFoundException or AbpAuthorizationException)
    {
        context.Response.StatusCode = e is EntityNotFoundException ? 404 : 403;
        await context.Response.WriteAsync(e.Message);
    }
});

var api = app.MapGroup("/api/app");
// MapCrud gives the list, get, create, update and delete routes. The literal all-list segment
// outranks the {id} parameter in routing, so GET .../all-list never reaches GetAsync.
var settings = MapCrud<ICuringRoomAlertSettingAppService, CuringRoomAlertSettingDto, Guid, CreateUpdateCuringRoomAlertSettingDto>("curing-room-alert-setting");
settings.MapGet("all-list", (ICuringRoomAlertSettingAppService s) => s.GetAllListAsync());
var clients = MapCrud<ICuringRoomClientAppService, CuringRoomClientDto, Guid, CreateUpdateCuringRoomClientDto>("curing-room-client");
clients.MapGet("all-list", (ICuringRoomClientAppService s) => s.GetAllListAsync());
var current = MapCrud<ICuringRoomCurrentAppService, CuringRoomCurrentDto, string, CreateUpdateCuringRoomCurrentDto>("curing-room-current");
current.MapGet("by-device-no", (ICuringRoomCurrentAppService s, string deviceNo) => s.GetByDeviceNoAsync(deviceNo));
// Here {id} is a client's Guid, not the string key of a current reading; text that is not a Guid
// gets a bad-request response.
current.MapGet("{id}/by-client-id", (ICuringRoomCurrentAppService s, Guid id) => s.GetByClientIdAsync(id));
var records = MapRead<ICuringRoomRecordAppService, CuringRoomRecordDto, Guid, CuringRoomRecordPagedAndSortedResultRequestDto>("curing-room-record");
records.MapGet("report-list", (ICuringRoomRecordAppService s, HttpRequest r) => s.GetReportListAsync(FromQuery<CuringRoomRecordReportRequestDto>(r)));
var alarmClose = api.MapGroup("curing-room-alarm-close");
alarmClose.MapPost("{id}/close", (IAlarmCloseAppService s, Guid id, CloseInfoInputDto input) => s.CloseAsync(id, input));
alarmClose.MapGet("rate", (IAlarmCloseAppService s) => s.GetRateAsync());
alarmClose.MapGet("{id}", (IAlarmCloseAppService s, Guid id) => s.GetAsync(id));
// Lies outside /api/app. It asks every registered contributor in turn and returns their non-null
// infos in order, or an empty list when there are none.
app.MapGet("/api/message-number", async (IEnumerable<IMessageNumberAppServiceContributor> contributors) =>
{
    var infos = new List<MessageNumberInfo>();
    foreach (var contributor in contributors)
    {
        if (await contributor.GetInfoAsync() is { } info)
        {
            infos.Add(info);
        }
    }
    return infos;
});

app.Run();

// Adds GET for a paged list, whose input is bound from the query string (FromQuery needs the new()
// constraint), and GET {id}.
RouteGroupBuilder MapRead<TService, TDto, TKey, TGetListInput>(string name)
    where TService : IReadOnlyAppService<TDto, TKey, TGetListInput>
    where TGetListInput : new()
{
    var group = api.MapGroup(name);
    group.MapGet("", (TService s, HttpRequest r) => s.GetListAsync(FromQuery<TGetListInput>(r)));
    group.MapGet("{id}", (TService s, TKey id) => s.GetAsync(id));
    return group;
}

// Only services whose list input is exactly PagedAndSortedResultRequestDto and whose create and
// update share one DTO fit here; the POST and PUT bodies are read as JSON.
RouteGroupBuilder MapCrud<TService, TDto, TKey, TInput>(string name)
    where TService : ICrudAppService<TDto, TKey, PagedAndSortedResultRequestDto, TInput, TInput>
{
    var group = MapRead<TService, TDto, TKey, PagedAndSortedResultRequestDto>(name);
    group.MapPost("", (TService s, TInput input) => s.CreateAsync(input));
    group.MapPut("{id}", (TService s, TKey id, TInput input) => s.UpdateAsync(id, input));
    group.MapDelete("{id}", (TService s, TKey id) => s.DeleteAsync(id));
    return group;
}

// What the query string lacks keeps the DTO's default, as in ABP's controllers.
static T FromQuery<T>(HttpRequest request) where T : new()
{
    var input = new T();
    // A repeated key such as ?a=1&a=2 becomes the text 1,2. A value that cannot be converted makes
    // Bind throw, and the middleware above passes that on.
    new ConfigurationBuilder().AddInMemoryCollection(request.Query.Select(q => KeyValuePair.Create(q.Key, (string)q.Value.ToString())))
        .Build().Bind(input);
    return input;
}

[DependsOn(typeof(CuringRoomApplicationModule), typeof(CuringRoomEntityFrameworkCoreModule), typeof(SmsGatewayModule))]
public class CuringRoomHttpApiHostModule : AbpModule;
