/*
 * Checks the alert rules against a client built with the base defaults: it alerts above 22 degrees
 * unless a case sets another highest temperature, below 18 degrees and below 95 humidity. Some
 * tests edit the cached alert or the live configuration between readings to reach a case.
 */
namespace Zalvotia.Ics.CuringRoom;

public class CuringRoomRuleTests : CuringRoomTestBase
{
    [Theory]
    [InlineData(22, 23, 96, CuringRoomAlertType.MaxTemperature)]
    [InlineData(22, 17, 96, CuringRoomAlertType.MinTemperature)]
    [InlineData(22, 20, 94, CuringRoomAlertType.MinHumidity)]
    [InlineData(0, 30, 96, null)] // a MaxTemperature of 0 turns that check off
    [InlineData(22, 0, 0, null)] // a zero reading raises no low alert
    public async Task Each_alert_type_has_its_threshold_and_guard(double maxTemperature, double temperature, double humidity, CuringRoomAlertType? expected)
    {
        await CreateClientAsync(maxTemperature);
        await PostAsync(temperature, humidity);

        Assert.Equal(expected == null ? [] : [expected.Value], (await AlertsAsync()).Select(a => a.AlertType));
    }

    [Theory]
    [InlineData(25, 24, 25)]
    [InlineData(17, 16, 16)]
    public async Task A_second_reading_out_of_range_extends_the_alert_and_keeps_the_worst_value(double first, double second, double worst)
    {
        await CreateClientAsync();
        await PostAsync(first, 96);
        await PostAsync(second, 96);

        var alert = Assert.Single(await AlertsAsync());
        // Both readings break the same limit, so one alert is extended and keeps the reading
        // furthest past it: 25 over 24 for heat, 16 under 17 for cold.
        Assert.Equal(worst, alert.MaxAlertValue);
        Assert.Single(Published<SimpleSmsMessage>());
    }

    [Fact]
    public async Task A_reading_after_the_alert_ended_opens_a_new_alert()
    {
        await CreateClientAsync();
        await PostAsync(25, 96);
        var alert = (await AlertsAsync())[0];
        // An EndTime one second ago, written back to the cache under D1 and the alert type, makes
        // the alert finished, so the next 25 opens a second one.
        alert.EndTime = DateTime.Now.AddSeconds(-1);
        await Service<ICuringRoomAlertRecordRepository>().SetCacheAsync("D1", alert.AlertType, alert);
        await PostAsync(25, 96);

        Assert.Equal(2, (await AlertsAsync()).Count);
    }

    [Theory]
    [InlineData(0, "1分")]
    [InlineData(89, "1.5时")]
    [InlineData(1499, "1天")]
    public async Task An_sms_goes_out_again_after_thirty_minutes_with_the_alert_duration(int minutesAgo, string duration)
    {
        await CreateClientAsync();
        await PostAsync(25, 96);
        var alert = await Service<ICuringRoomAlertRecordRepository>().GetCacheAsync("D1", CuringRoomAlertType.MaxTemperature);
        // Sets the start minutesAgo back and the last SMS 31 minutes back, past the thirty-minute
        // gap; unlike the test above, nothing is written back with SetCacheAsync.
        alert.BeginTime = DateTime.Now.AddMinutes(-minutesAgo);
        alert.LastSendSnsTime = DateTime.Now.AddMinutes(-31);
        await PostAsync(25, 96);

        // The first SMS reads 2分; the second follows the moved start: 89 minutes, about 1.48
        // hours, shows as 1.5时, and 1499 minutes, just under 25 hours, shows as 1天.
        Assert.Equal(["2分", duration], Published<SimpleSmsMessage>().Select(m => m.ExtendData["报警时长"]));
    }

    [Fact]
    public async Task No_sms_goes_out_without_phone_numbers()
    {
        await CreateClientAsync(msnNumbers: "");
        await PostAsync(25, 96);

        Assert.Single(await AlertsAsync());
        Assert.Empty(Published<SimpleSmsMessage>());
    }

    [Theory]
    [InlineData("D1", "9")]
    [InlineData("D2", "1")]
    public async Task A_reading_from_a_node_no_client_lists_is_stored_but_raises_nothing(string deviceNo, string nodeNo)
    {
        await CreateClientAsync();
        // The client lists only nodes 1 and 2 of D1.
        await PostAsync(30, 50, nodeNo, deviceNo);

        Assert.Single(await Service<ICuringRoomRecordRepository>().GetListAsync());
        Assert.Empty(await AlertsAsync());
        Assert.Empty(Published<CuringRoomRecordEto>());
    }

    [Fact]
    public async Task A_client_saved_after_its_device_reported_is_found_by_the_next_reading()
    {
        await PostAsync(25, 96);
        await CreateClientAsync();
        // The first reading finds no client; the second must find the one saved since, giving one
        // alert.
        await PostAsync(25, 96);

        Assert.Single(await AlertsAsync());
    }

    [Fact]
    public async Task Missing_permissions_are_refused_and_hide_the_badge()
    {
        Revoke("CuringRoom.CuringRoomClient");
        Revoke("CuringRoom.CuringRoomAlertSetting.Create");
        Revoke("CuringRoom.CuringRoomAlertRecord");

        await Assert.ThrowsAsync<AbpAuthorizationException>(() => Service<ICuringRoomClientAppService>().GetAllListAsync());
        await Assert.ThrowsAsync<AbpAuthorizationException>(() => CreateSettingAsync());
        // Without the alert-record permission the badge info is null rather than a zero count.
        Assert.Null(await Service<IMessageNumberAppServiceContributor>().GetInfoAsync());
    }

    [Fact]
    public async Task The_close_rate_is_100_without_alerts_and_null_with_the_feature_off()
    {
        Assert.Equal(100, (await Service<IAlarmCloseAppService>().GetRateAsync()).Value);
        // Written to the live configuration after start-up, this turns the module feature off for
        // the next call.
        Configuration["Features:Ics.CuringRoom.EnableModule"] = "false";
        Assert.Null(await Service<IAlarmCloseAppService>().GetRateAsync());
    }
}
