/*
 * Takes in curing-room sensor readings and serves the latest value per monitoring client. Each
 * reading is stored as a history record, and a current-value row keyed by device and node number
 * is created or updated. With tenant filtering off, readings from a client's configured nodes are
 * then checked against its alert setting. Out-of-range values open or extend cached alert records,
 * which send SMS through the local event bus at most once per 30 minutes. Every such reading is
 * also published on the distributed bus. The query methods return the newest current row among a
 * client's three configured nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Zalvotia.Abp.Sms.Messages;
using Zalvotia.Ics.CuringRoom.Alerts;
using Zalvotia.Ics.CuringRoom.Clients;
using Zalvotia.Ics.CuringRoom.Enums;
using Zalvotia.Ics.CuringRoom.Records.Dtos;
using Zalvotia.Ics.CuringRoom.Records.Etos;
using Microsoft.Extensions.Logging;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.CuringRoom.Records;

public class CuringRoomCurrentAppService :
    CrudAppService<CuringRoomCurrent, CuringRoomCurrentDto, string, PagedAndSortedResultRequestDto, CreateUpdateCuringRoomCurrentDto, CreateUpdateCuringRoomCurrentDto>, ICuringRoomCurrentAppService
{
    private readonly ILogger<CuringRoomCurrentAppService> _logger;
    private readonly ICuringRoomCurrentRepository _repository;
    private readonly ICuringRoomRecordRepository _curingRoomRecordRepository;
    private readonly ICuringRoomAlertRecordRepository _curingRoomAlertRecordRepository;
    private readonly ICuringRoomAlertSettingRepository _curingRoomAlertSettingRepository;
    private readonly ICuringRoomClientRepository _curingRoomClientRepository;
    private readonly ILocalEventBus _localEventBus;
    private readonly IDistributedEventBus _distributedEventBus;

    public CuringRoomCurrentAppService(ILogger<CuringRoomCurrentAppService> logger, ICuringRoomCurrentRepository repository, ICuringRoomRecordRepository curingRoomRecordRepository, ICuringRoomAlertRecordRepository curingRoomAlertRecordRepository, ICuringRoomAlertSettingRepository curingRoomAlertSettingRepository, ICuringRoomClientRepository curingRoomClientRepository, ILocalEventBus localEventBus, IDistributedEventBus distributedEventBus) : base(repository)
    {
        LocalizationResource = typeof(Localization.CuringRoomResource);
        _logger = logger;
        _repository = repository;
        _curingRoomRecordRepository = curingRoomRecordRepository;
        _curingRoomAlertRecordRepository = curingRoomAlertRecordRepository;
        _curingRoomAlertSettingRepository = curingRoomAlertSettingRepository;
        _curingRoomClientRepository = curingRoomClientRepository;
        _localEventBus = localEventBus;
        _distributedEventBus = distributedEventBus;
    }

    public override async Task<CuringRoomCurrentDto> CreateAsync(CreateUpdateCuringRoomCurrentDto input)
    {
        // ServerTime is set before any mapping, so the history record and the current row carry
        // the same server timestamp.
        input.ServerTime = DateTime.Now;

        #region 记录
        var entity = ObjectMapper.Map<CreateUpdateCuringRoomCurrentDto, CuringRoomRecord>(input);
        await _curingRoomRecordRepository.InsertAsync(entity);
        #endregion

        #region 当前值
        // One current row exists per device/node pair; for example, device "A1" with node "2"
        // gives the key "A1_2".
        var id = input.DeviceNo + "_" + input.NodeNo;
        var oldItem = await _repository.FindAsync(x => x.Id == id);

        //不存在则新建
        CuringRoomCurrentDto res;
        if (oldItem == null)
        {
            res = await base.CreateAsync(input);
        }
        else
        {
            res = await base.UpdateAsync(id, input);
        }
        #endregion

        // The client, alert setting and alert-record lookups below must find data regardless of
        // the ambient tenant, so the multi-tenant filter is off for the whole block.
        using (DataFilter.Disable<IMultiTenant>())
        {
            #region 报警
            var roomClient = await _curingRoomClientRepository.GetCacheAsync(input.DeviceNo);
            // Readings from nodes not listed on the client are still stored above but are neither
            // checked for alerts nor published.
            if (roomClient != null
                && new string[]{ roomClient.Node1, roomClient.Node2 , roomClient.Node3 }.Contains(input.NodeNo))
            {
                // An empty AlertId means the client has no alert setting, so all threshold checks
                // are skipped but the reading is still published.
                if (roomClient.AlertId != Guid.Empty)
                {
                    var alertSetting = await _curingRoomAlertSettingRepository.GetCacheAsync(roomClient.AlertId);
                    // A deleted setting (null) turns every check off.
                    // A maximum temperature of zero or less turns that check off. The two minimum
                    // checks ignore readings of zero or less, so a zero reading never raises a
                    // low-value alert.
                    if (alertSetting?.MaxTemperature > 0 && alertSetting.MaxTemperature < input.Temperature)
                    {
                        // Example: with MaxTemperature 40 and a reading of 42.5, a MaxTemperature
                        // alert is raised or extended with value 42.5. The three checks are
                        // independent, so one reading can feed both a low-temperature and a
                        // low-humidity alert, each with its own record.
                        await UpdateAlertRecordAsync(roomClient, alertSetting, CuringRoomAlertType.MaxTemperature, input.Temperature);
                    }
                    if (input.Temperature > 0 &&  alertSetting?.MinTemperature > input.Temperature)
                    {
                        await UpdateAlertRecordAsync(roomClient, alertSetting, CuringRoomAlertType.MinTemperature, input.Temperature);
                    }
                    if (input.Humidity > 0 && alertSetting?.MinHumidity > input.Humidity)
                    {
                        await UpdateAlertRecordAsync(roomClient, alertSetting, CuringRoomAlertType.MinHumidity, input.Humidity);
                    }
                }
                // The event is built from the stored history entity and is published whether or
                // not any alert fired.
                var eto = ObjectMapper.Map<CuringRoomRecord, CuringRoomRecordEto>(entity);
                await _distributedEventBus.PublishAsync(eto);
            }
            #endregion
        }
        return res;
    }

    /// <summary>
    /// 更新报警记录
    /// </summary>
    /// <param name="client"></param>
    /// <param name="alertSetting"></param>
    /// <param name="alertType"></param>
    /// <param name="currentValue"></param>
    /// <returns></returns>
    protected virtual async Task UpdateAlertRecordAsync(CuringRoomClient client, CuringRoomAlertSetting alertSetting, CuringRoomAlertType alertType, double currentValue)
    {
        // The alert records and the client may belong to another tenant, so tenant filtering stays
        // off here too.
        using (DataFilter.Disable<IMultiTenant>())
        {
            bool sendSns = false;//是否需要发送短信  ，第一次，或者距离上次发送短信已经超过设定的时间则发送

            // Alert records are cached per device and alert type; a miss starts a new record,
            // while a hit extends the existing one.
            var alert = await _curingRoomAlertRecordRepository.GetCacheAsync(client.DeviceNo, alertType);
            if (alert == null)
            {
                alert = await _curingRoomAlertRecordRepository.GetEmptyAsync();
                alert.TenantId = client.TenantId;
                alert.ClientId = client.Id;
                alert.ClientName = client.Name;
                // Begin is set one minute back and End one minute ahead, so a new alert starts
                // with a duration of 120 seconds. Each later reading pushes EndTime to one minute
                // past its arrival.
                alert.BeginTime = DateTime.Now.AddMinutes(-1);
                alert.EndTime = DateTime.Now.AddMinutes(1);
                alert.AlertType = alertType;
                alert.MaxAlertValue = currentValue;
                alert.AlertId = alertSetting.Id;
                alert.AlertName = alertSetting.Name;
                // The threshold in force when the alert opens is copied onto the record; types
                // outside these three leave AlertSettingValue unset.
                switch (alertType)
                {
                    case CuringRoomAlertType.MaxTemperature:
                        alert.AlertSettingValue = alertSetting.MaxTemperature;
                        break;
                    case CuringRoomAlertType.MinTemperature:
                        alert.AlertSettingValue = alertSetting.MinTemperature;
                        break;
                    case CuringRoomAlertType.MinHumidity:
                        alert.AlertSettingValue = alertSetting.MinHumidity;
                        break;
                }
                alert.IsClosed = false;
                alert.CloserId = default;
                alert.CloserName = "";
                alert.CloseTime = DateTime.MinValue;
                alert.CloseContent = "";
                alert.AlertTime = Convert.ToInt64((alert.EndTime - alert.BeginTime).TotalSeconds);
                // A new record always sends a message, so the send time is stamped now to start
                // the 30-minute throttle.
                alert.LastSendSnsTime = DateTime.Now;
                await _curingRoomAlertRecordRepository.InsertAsync(alert);
                sendSns = true;
            }
            else
            {
                alert.EndTime = DateTime.Now.AddMinutes(1);
                // For the maximum check MaxAlertValue keeps the highest reading. For both minimum
                // checks it keeps the lowest, for example readings of 4 then 3 against a minimum
                // of 5 leave 3.
                if (alertType == CuringRoomAlertType.MaxTemperature)
                {
                    if (alert.MaxAlertValue < currentValue)
                    {
                        alert.MaxAlertValue = currentValue;
                    }
                }
                else
                {
                    if (alert.MaxAlertValue > currentValue)
                    {
                        alert.MaxAlertValue = currentValue;
                    }
                }
                alert.AlertTime = Convert.ToInt64((alert.EndTime - alert.BeginTime).TotalSeconds);
                // Example: with the last message at 10:00, a reading at 10:20 sends nothing, while
                // one at 10:31 sends and resets the stamp to 10:31.
                sendSns = alert.LastSendSnsTime.AddMinutes(30) < DateTime.Now;
                if (sendSns) alert.LastSendSnsTime = DateTime.Now;
                await _curingRoomAlertRecordRepository.UpdateAsync(alert);
            }

            //发送短信
            if (sendSns)
            {
                // The message is built after the record is saved, so it carries the updated
                // duration and extreme value.
                await SendSmsAsync(client, alert, alertSetting.MsnNumbers);
            }
            // The cache is rewritten on every call, so the next reading of this device and type
            // finds and extends this same record.
            await _curingRoomAlertRecordRepository.SetCacheAsync(client.DeviceNo, alert.AlertType, alert);
        }
    }

    /// <summary>
    /// 通过深蓝监测设备id取最新值
    /// </summary>
    /// <param name="deviceNo"></param>
    /// <returns></returns>
    public virtual async Task<CuringRoomCurrentDto> GetByDeviceNoAsync(string deviceNo)
    {
        // The client is resolved by device number only to get its node list, and the newest row by
        // ServerTime among those nodes is returned.
        var roomClient = await _curingRoomClientRepository.GetAsync(x => x.DeviceNo == deviceNo);
        var nodeNoArr = new string[] { roomClient.Node1, roomClient.Node2, roomClient.Node3 };
        var item = (await _repository.GetQueryableAsync()).Where(x => x.DeviceNo == deviceNo && nodeNoArr.Contains(x.NodeNo)).OrderByDescending(x => x.ServerTime).FirstOrDefault();
        return await MapToGetListOutputDtoAsync(item);
    }

    /// <summary>
    /// 发送报警短信
    /// </summary>
    /// <param name="client"></param>
    /// <param name="alertRecord"></param>
    /// <param name="phoneNumbers"></param>
    /// <returns></returns>
    protected virtual async Task SendSmsAsync(CuringRoomClient client, CuringRoomAlertRecord alertRecord, string phoneNumbers)
    {
        // With no recipients configured, no message is built and nothing is logged.
        if (phoneNumbers.IsNullOrEmpty())
        {
            return;
        }
        // Any failure while building or publishing the message is logged and swallowed, so alert
        // recording and reading ingestion carry on.
        try
        {
            var alertMessage = new SimpleSmsMessage();
            alertMessage.AlertType = "标养室报警";
            alertMessage.AlertTime = alertRecord.BeginTime;
            alertMessage.ClientName = client.Name;
            alertMessage.SmsServer = "腾讯云";
            alertMessage.Module = "CuringRoom";
            alertMessage.TenantId = client.TenantId;
            // The recipient field is a comma-separated list; entries are not trimmed, so "a, b"
            // yields " b" as the second number.
            alertMessage.PhoneNumbers = phoneNumbers.Split(',');
            alertMessage.ExtendData = new Dictionary<string, string>();
            var second = alertRecord.AlertTime;

            string alertTime = "";
            // The duration is shown in the largest fitting unit with one decimal by dividing by a
            // tenth of the unit and then by 10.0. For example, 5400 seconds gives 5400 / 360 = 15,
            // then 1.5 hours; 150 seconds gives 25, then 2.5 minutes.
            if (second >= 86400)
            {
                alertTime = (Convert.ToInt32(second / 8640) / 10.0).ToString() + "天";
            }
            else if (second >= 3600)
            {
                alertTime = (Convert.ToInt32(second / 360) / 10.0).ToString() + "时";
            }
            else if (second >= 60)
            {
                alertTime = (Convert.ToInt32(second / 6) / 10.0).ToString() + "分";
            }
            else
            {
                alertTime = second.ToString() + "秒";
            }
            // The ExtendData keys are localized labels, so the keys change with the current UI
            // culture.
            alertMessage.ExtendData.Add(L["CuringRoomAlertRecordAlertTime"].Value, alertTime);

            // Keys are built from the enum's integer value, so each alert type needs matching
            // CuringRoomAlertType_n and CuringRoomValueUnit_n localization entries.
            string alertType = L[$"CuringRoomAlertType_{(int)alertRecord.AlertType}"].Value;
            alertMessage.ExtendData.Add(L["CuringRoomAlertRecordAlertType"].Value, alertType);

            // The extreme value is formatted with one decimal and followed by the unit for that
            // alert type, for example "42.5" plus the temperature unit.
            alertMessage.ExtendData.Add(L["CuringRoomAlertRecordMaxAlertValue"].Value, alertRecord.MaxAlertValue.ToString("0.0") + L[$"CuringRoomValueUnit_{(int)alertRecord.AlertType}"].Value);

            // Sending is left to local event handlers; this method only publishes the message.
            await _localEventBus.PublishAsync(alertMessage);
        }
        catch (Exception e)
        {
            _logger.LogError("发送短信失败：" + e.Message);
        }
    }

    /// <summary>
    /// 按站点ID获取记录
    /// </summary>
    public virtual async Task<CuringRoomCurrentDto> GetByClientIdAsync(Guid id)
    {
        // Works like the device-number query but starts from the client's id, then filters current
        // rows by its device and three configured nodes.
        var client = await _curingRoomClientRepository.GetAsync(id);

        var nodeNoArr = new string[] { client.Node1, client.Node2, client.Node3 };
        var item = (await _repository.GetQueryableAsync()).Where(x => x.DeviceNo == client.DeviceNo && nodeNoArr.Contains(x.NodeNo)).OrderByDescending(x => x.ServerTime).FirstOrDefault();
        return await MapToGetListOutputDtoAsync(item);
    }
}
