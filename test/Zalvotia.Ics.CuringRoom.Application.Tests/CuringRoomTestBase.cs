/*
 * Gives each test a fresh ABP application on its own shared in-memory SQLite database, with
 * helpers to reach services, create settings and clients, post readings and read alerts and
 * published events. xUnit runs the constructor, then InitializeAsync, then the test, then
 * DisposeAsync. Tests edit Configuration after start-up, and the application holds that same
 * object.
 */
global using Microsoft.Data.Sqlite;
global using Microsoft.Extensions.Configuration;
global using Microsoft.Extensions.DependencyInjection;
global using Volo.Abp;
global using Volo.Abp.Application.Dtos;
global using Volo.Abp.Authorization;
global using Volo.Abp.DependencyInjection;
global using Volo.Abp.Domain.Entities;
global using Volo.Abp.EventBus;
global using Volo.Abp.Modularity;
global using Xunit;
global using Zalvotia.Abp.Sms.Messages;
global using Zalvotia.Ics.AlarmClose.Infos;
global using Zalvotia.Ics.AlarmClose.Infos.Dtos;
global using Zalvotia.Ics.CuringRoom.Alerts;
global using Zalvotia.Ics.CuringRoom.Alerts.Dtos;
global using Zalvotia.Ics.CuringRoom.Clients;
global using Zalvotia.Ics.CuringRoom.Clients.Dtos;
global using Zalvotia.Ics.CuringRoom.EntityFrameworkCore;
global using Zalvotia.Ics.CuringRoom.Enums;
global using Zalvotia.Ics.CuringRoom.Records;
global using Zalvotia.Ics.CuringRoom.Records.Dtos;
global using Zalvotia.Ics.CuringRoom.Records.Etos;
global using Zalvotia.Ics.MessageNumber.Toolbars;

namespace Zalvotia.Ics.CuringRoom;

[DependsOn(typeof(CuringRoomApplicationModule), typeof(CuringRoomEntityFrameworkCoreModule))]
public class CuringRoomTestModule : AbpModule;

/// <summary>
/// Keeps each SimpleSmsMessage and CuringRoomRecordEto it handles, in arrival order, for Published
/// to read; as an ISingletonDependency its list lasts the whole application, not one scope.
/// </summary>
public class PublishedEvents : ILocalEventHandler<SimpleSmsMessage>, ILocalEventHandler<CuringRoomRecordEto>, ISingletonDependency
{
    public List<object> Events { get; } = [];

    public Task HandleEventAsync(SimpleSmsMessage eventData) => Add(eventData);

    public Task HandleEventAsync(CuringRoomRecordEto eventData) => Add(eventData);

    private Task Add(object eventData)
    {
        Events.Add(eventData);
        return Task.CompletedTask;
    }
}

// Each test gets its own application and in-memory database, with the host's appsettings.json.
public abstract class CuringRoomTestBase : IAsyncLifetime
{
    /// <summary>
    /// Held open until DisposeAsync, since a shared-cache in-memory SQLite database is deleted when
    /// its last connection closes.
    /// </summary>
    private readonly SqliteConnection _connection;
    private IAbpApplicationWithInternalServiceProvider _application;
    protected IConfigurationRoot Configuration { get; }

    protected CuringRoomTestBase()
    {
        // A new Guid names the database, so tests running side by side do not share data.
        var connectionString = $"Data Source={Guid.NewGuid()};Mode=Memory;Cache=Shared";
        _connection = new SqliteConnection(connectionString);
        _connection.Open();
        // appsettings.json must sit in the base directory or Build throws; the in-memory entry is
        // added later and so overrides its ConnectionStrings:Default.
        Configuration = new ConfigurationBuilder().AddJsonFile("appsettings.json")
            .AddInMemoryCollection([KeyValuePair.Create("ConnectionStrings:Default", connectionString)]).Build();
    }

    public async Task InitializeAsync()
    {
        _application = await AbpApplicationFactory.CreateAsync<CuringRoomTestModule>(o => o.Services.ReplaceConfiguration(Configuration));
        await _application.InitializeAsync();
    }

    public async Task DisposeAsync()
    {
        // The application stops before the connection closes, so the database outlives it.
        await _application.ShutdownAsync();
        _application.Dispose();
        _connection.Dispose();
    }

    // A new scope for each call, as the host makes for each request.
    protected T Service<T>() => _application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Returns a new list, in publication order, so events raised later do not show up in it.
    /// </summary>
    protected List<T> Published<T>() => Service<PublishedEvents>().Events.OfType<T>().ToList();

    /// <summary>
    /// Single needs exactly one key under Permissions whose value is this name, else it throws;
    /// setting it to null through the root writes to every provider, so the JSON value is hidden
    /// from later reads.
    /// </summary>
    protected void Revoke(string permission) =>
        Configuration[Configuration.GetSection("Permissions").GetChildren().Single(p => p.Value == permission).Path] = null;

    protected Task<CuringRoomAlertSettingDto> CreateSettingAsync(double maxTemperature = 22, string msnNumbers = "13800000000") =>
        Service<ICuringRoomAlertSettingAppService>().CreateAsync(new CreateUpdateCuringRoomAlertSettingDto
        {
            Name = "标准养护", MaxTemperature = maxTemperature, MinTemperature = 18, MinHumidity = 95, MsnNumbers = msnNumbers
        });

    /// <summary>
    /// Each call makes a new setting for its client, on device D1 with nodes 1 and 2 listed.
    /// </summary>
    protected async Task<CuringRoomClientDto> CreateClientAsync(double maxTemperature = 22, string msnNumbers = "13800000000") =>
        await Service<ICuringRoomClientAppService>().CreateAsync(new CreateUpdateCuringRoomClientDto
        {
            Name = "一号养护室", DeviceNo = "D1", Node1 = "1", Node2 = "2", AlertId = (await CreateSettingAsync(maxTemperature, msnNumbers)).Id
        });

    protected Task<CuringRoomCurrentDto> PostAsync(double temperature, double humidity, string nodeNo = "1", string deviceNo = "D1",
        Guid? clientId = null, DateTime? clientTime = null) =>
        Service<ICuringRoomCurrentAppService>().CreateAsync(new CreateUpdateCuringRoomCurrentDto
        {
            ClientId = clientId, DeviceNo = deviceNo, NodeNo = nodeNo, Temperature = temperature, Humidity = humidity,
            ClientTime = clientTime ?? DateTime.Now
        });

    /// <summary>
    /// Ordered by BeginTime, so index 0 is the earliest alert.
    /// </summary>
    protected async Task<List<CuringRoomAlertRecord>> AlertsAsync() =>
        (await Service<ICuringRoomAlertRecordRepository>().GetListAsync()).OrderBy(a => a.BeginTime).ToList();
}
