using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;
using Xunit;
using Zalvotia.Abp.Sms.Messages;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Alerts.Dtos;
using Zalvotia.Ics.CuringRoom.Clients;
using Zalvotia.Ics.CuringRoom.Clients.Dtos;
using Zalvotia.Ics.CuringRoom.EntityFrameworkCore;
using Zalvotia.Ics.CuringRoom.Records;
using Zalvotia.Ics.CuringRoom.Records.Dtos;
using Zalvotia.Ics.CuringRoom.Records.Etos;

namespace Zalvotia.Ics.CuringRoom;

[DependsOn(typeof(CuringRoomApplicationModule), typeof(CuringRoomEntityFrameworkCoreModule))]
public class CuringRoomTestModule : AbpModule;

/// <summary>
/// Keeps the SMS messages and record ETOs that the module publishes.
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

/// <summary>
/// Each test gets its own application, on its own in-memory database, with the host's appsettings.json.
/// </summary>
public abstract class CuringRoomTestBase : IAsyncLifetime
{
    private readonly SqliteConnection _connection;
    private IAbpApplicationWithInternalServiceProvider _application;
    protected IConfigurationRoot Configuration { get; }

    protected CuringRoomTestBase()
    {
        var connectionString = $"Data Source={Guid.NewGuid()};Mode=Memory;Cache=Shared";
        _connection = new SqliteConnection(connectionString);
        _connection.Open();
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
        await _application.ShutdownAsync();
        _application.Dispose();
        _connection.Dispose();
    }

    /// <summary>
    /// Resolves a service in a new scope, as the host does for each request.
    /// </summary>
    protected T Service<T>() => _application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();

    protected List<T> Published<T>() => Service<PublishedEvents>().Events.OfType<T>().ToList();

    protected void Revoke(string permission) =>
        Configuration[Configuration.GetSection("Permissions").GetChildren().Single(p => p.Value == permission).Path] = null;

    protected Task<CuringRoomAlertSettingDto> CreateSettingAsync(double maxTemperature = 22, string msnNumbers = "13800000000") =>
        Service<ICuringRoomAlertSettingAppService>().CreateAsync(new CreateUpdateCuringRoomAlertSettingDto
        {
            Name = "标准养护", MaxTemperature = maxTemperature, MinTemperature = 18, MinHumidity = 95, MsnNumbers = msnNumbers
        });

    protected async Task<CuringRoomClientDto> CreateClientAsync(double maxTemperature = 22, string msnNumbers = "13800000000", string deviceNo = "D1") =>
        await Service<ICuringRoomClientAppService>().CreateAsync(new CreateUpdateCuringRoomClientDto
        {
            Name = "一号养护室", DeviceNo = deviceNo, Node1 = "1", Node2 = "2", AlertId = (await CreateSettingAsync(maxTemperature, msnNumbers)).Id
        });

    protected Task<CuringRoomCurrentDto> PostAsync(double temperature, double humidity, string nodeNo = "1", string deviceNo = "D1",
        Guid? clientId = null, DateTime? clientTime = null) =>
        Service<ICuringRoomCurrentAppService>().CreateAsync(new CreateUpdateCuringRoomCurrentDto
        {
            ClientId = clientId, DeviceNo = deviceNo, NodeNo = nodeNo, Temperature = temperature, Humidity = humidity,
            ClientTime = clientTime ?? DateTime.Now
        });

    protected async Task<List<CuringRoomAlertRecord>> AlertsAsync() =>
        (await Service<ICuringRoomAlertRecordRepository>().GetListAsync()).OrderBy(a => a.BeginTime).ToList();
}
