/*
 * Runs the curing room application services end to end on the test base's application: each test
 * creates settings and clients, posts readings with PostAsync and checks what the services,
 * repositories and PublishedEvents give back. With the base defaults a client's setting limits
 * temperature to 18–22 and humidity to at least 95, so a reading of 25 and 90 is expected to raise
 * two alerts.
 */
namespace Zalvotia.Ics.CuringRoom;

public class CuringRoomAppServiceTests : CuringRoomTestBase
{
    [Fact]
    public async Task Alert_settings_are_created_read_listed_updated_and_deleted()
    {
        var created = await CreateSettingAsync();
        await CreateSettingAsync(30);
        var service = Service<ICuringRoomAlertSettingAppService>();

        Assert.Equal(22, (await service.GetAsync(created.Id)).MaxTemperature);
        // TotalCount still counts both settings though the page holds one item, the 30 setting,
        // which comes first under the descending sort.
        var page = await service.GetListAsync(new PagedAndSortedResultRequestDto { MaxResultCount = 1, Sorting = "MaxTemperature desc" });
        Assert.Equal((2, 30d), (page.TotalCount, Assert.Single(page.Items).MaxTemperature));
        Assert.Equal(2, (await service.GetAllListAsync()).Count);
        // Only Name is sent, so the DTO's limits stay 0; only the new name is checked.
        await Service<ICuringRoomAlertSettingAppService>().UpdateAsync(created.Id, new CreateUpdateCuringRoomAlertSettingDto { Name = "冬季" });
        Assert.Equal("冬季", (await Service<ICuringRoomAlertSettingAppService>().GetAsync(created.Id)).Name);
        await Service<ICuringRoomAlertSettingAppService>().DeleteAsync(created.Id);
        await Assert.ThrowsAsync<EntityNotFoundException>(() => Service<ICuringRoomAlertSettingAppService>().GetAsync(created.Id));
    }

    [Fact]
    public async Task Clients_are_saved_with_the_name_of_their_alert_setting()
    {
        var client = await CreateClientAsync();
        var service = Service<ICuringRoomClientAppService>();

        Assert.Equal("标准养护", (await service.GetAsync(client.Id)).AlertName);
        Assert.Equal(1, (await service.GetListAsync(new PagedAndSortedResultRequestDto())).TotalCount);
        // With its setting deleted the client is expected to raise nothing, even for 25 and 90.
        await Service<ICuringRoomAlertSettingAppService>().DeleteAsync(client.AlertId);
        await PostAsync(25, 90);
        Assert.Empty(await AlertsAsync());
        var input = new CreateUpdateCuringRoomClientDto { Name = "二号养护室", AlertId = client.AlertId };
        await Service<ICuringRoomClientAppService>().UpdateAsync(client.Id, input);
        Assert.Equal("二号养护室", Assert.Single(await Service<ICuringRoomClientAppService>().GetAllListAsync()).Name);
        await Service<ICuringRoomClientAppService>().DeleteAsync(client.Id);
        Assert.Empty(await Service<ICuringRoomClientAppService>().GetAllListAsync());
    }

    [Fact]
    public async Task A_changed_alert_setting_renames_its_clients_and_refreshes_the_cache()
    {
        var client = await CreateClientAsync();
        await PostAsync(20, 96); // caches the setting

        var input = new CreateUpdateCuringRoomAlertSettingDto { Name = "夏季", MaxTemperature = 30, MinTemperature = 18, MinHumidity = 95 };
        // The cached limit of 22 would flag 25 and the new 30 does not, so an empty alert list
        // shows the cache was refreshed.
        await Service<ICuringRoomAlertSettingAppService>().UpdateAsync(client.AlertId, input);
        await PostAsync(25, 96);

        Assert.Equal("夏季", (await Service<ICuringRoomClientAppService>().GetAsync(client.Id)).AlertName);
        Assert.Empty(await AlertsAsync());
    }

    [Fact]
    public async Task A_reading_is_stored_replaces_the_current_value_and_raises_an_alert()
    {
        await CreateClientAsync();
        await PostAsync(20, 96);
        // Both readings come from node 1 of D1, so the second replaces the first as current value
        // D1_1 while both stay as records.
        await PostAsync(25, 96);

        var current = Assert.Single((await Service<ICuringRoomCurrentAppService>().GetListAsync(new PagedAndSortedResultRequestDto())).Items);
        Assert.Equal(("D1_1", 25d), (current.Id, current.Temperature));
        Assert.Equal(2, (await Service<ICuringRoomRecordRepository>().GetListAsync()).Count);
        var alert = Assert.Single(await AlertsAsync());
        Assert.Equal((CuringRoomAlertType.MaxTemperature, 25d, 22d), (alert.AlertType, alert.MaxAlertValue, alert.AlertSettingValue));
        var sms = Assert.Single(Published<SimpleSmsMessage>());
        // The SMS gives the value with one decimal and a unit: 25 becomes 25.0℃.
        Assert.Equal(("13800000000", "温度过高", "25.0℃"), (sms.PhoneNumbers.Single(), sms.ExtendData["报警类型"], sms.ExtendData["最大报警值"]));
        Assert.Equal([20d, 25d], Published<CuringRoomRecordEto>().Select(e => e.Temperature));
    }

    [Fact]
    public async Task The_newest_current_value_of_a_listed_node_is_found_by_device_and_by_client()
    {
        var client = await CreateClientAsync();
        await PostAsync(20, 96, "1");
        await PostAsync(21, 97, "2");
        // Node 9 is not one of the client's nodes, so its later reading is passed over and node
        // 2's 21 is the newest.
        await PostAsync(19, 98, "9");

        Assert.Equal("D1_2", (await Service<ICuringRoomCurrentAppService>().GetByDeviceNoAsync("D1")).Id);
        Assert.Equal(21, (await Service<ICuringRoomCurrentAppService>().GetByClientIdAsync(client.Id)).Temperature);
    }

    [Fact]
    public async Task Reading_history_is_filtered_by_client_and_dates_with_the_client_name()
    {
        var client = await CreateClientAsync();
        await PostAsync(20, 96, clientId: client.Id, clientTime: new DateTime(2026, 3, 1, 23, 50, 0));
        await PostAsync(20, 96, clientId: client.Id, clientTime: new DateTime(2026, 3, 2, 8, 0, 0));
        await PostAsync(20, 96, clientTime: new DateTime(2026, 3, 1, 9, 0, 0));

        // The third record has no ClientId and the second falls on 2 March, so only the 23:50
        // record of 1 March is expected, which shows EndDate takes in that whole day.
        var page = await Service<ICuringRoomRecordAppService>().GetListAsync(new CuringRoomRecordPagedAndSortedResultRequestDto
        {
            ClientId = client.Id, BeginDate = new DateTime(2026, 3, 1), EndDate = new DateTime(2026, 3, 1)
        });

        var record = Assert.Single(page.Items);
        Assert.Equal((new DateTime(2026, 3, 1, 23, 50, 0), "一号养护室"), (record.ClientTime, record.ClientName));
    }

    [Fact]
    public async Task The_report_has_a_ten_minute_slot_taking_the_first_reading_of_the_next_thirty_minutes()
    {
        await CreateClientAsync();
        await PostAsync(20, 96, clientTime: new DateTime(2026, 3, 1, 0, 25, 0));
        await PostAsync(21, 97, clientTime: new DateTime(2026, 3, 1, 0, 45, 0));
        await PostAsync(30, 99, "9", clientTime: new DateTime(2026, 3, 1, 0, 5, 0));

        var report = await Service<ICuringRoomRecordAppService>().GetReportListAsync(new CuringRoomRecordReportRequestDto
        {
            DeviceNo = "D1", BeginDate = new DateTime(2026, 3, 1), EndDate = new DateTime(2026, 3, 1)
        });

        // Ten-minute slots from 00:00 to the next midnight, both ends included, give 24 × 6 + 1 =
        // 145.
        Assert.Equal(145, report.Count);
        Assert.Equal(new DateTime(2026, 3, 2), report[^1].Time);
        // 00:00, 00:10 and 00:20 take the 00:25 reading as the first within thirty minutes, 00:30
        // and 00:40 take 00:45, and 00:50 finds none and gives 0; node 9's earlier 30 never
        // counts.
        Assert.Equal([20d, 20d, 20d, 21d, 21d, 0d], report.Take(6).Select(r => r.Temperature));
    }

    [Fact]
    public async Task An_alert_is_closed_and_counted_in_the_close_rate()
    {
        await CreateClientAsync();
        await PostAsync(25, 90);
        var alert = (await AlertsAsync())[0];

        var closed = await Service<IAlarmCloseAppService>().CloseAsync(alert.Id, new CloseInfoInputDto
        {
            IsClosed = true, CloseTime = new DateTime(2026, 3, 1), CloserName = "张三", ProblemReason = "空调故障"
        });

        Assert.Equal((alert.Id, true, "张三"), (closed.Id, closed.IsClosed, closed.CloserName));
        Assert.Equal("空调故障", (await Service<IAlarmCloseAppService>().GetAsync(alert.Id)).ProblemReason);
        var rate = await Service<IAlarmCloseAppService>().GetRateAsync();
        // One of the two alerts closed gives a rate of 50.
        Assert.Equal(("标养室报警闭合率", 50d), (rate.Name, rate.Value));
    }

    [Fact]
    public async Task The_badge_counts_open_alerts()
    {
        await CreateClientAsync();
        await PostAsync(25, 90);

        var info = await Service<IMessageNumberAppServiceContributor>().GetInfoAsync();

        // 25 and 90 leave two open alerts, one for temperature and one for humidity.
        Assert.Equal(("CuringRoom", "标养室", 2), (info.Key, info.Name, info.Count));
    }
}
