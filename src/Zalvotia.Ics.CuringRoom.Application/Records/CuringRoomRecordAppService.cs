/*
 * Read-only service for curing room sensor records. Paged lists are narrowed by optional client
 * and time filters, and each listed record is then given its client's name by matching device
 * numbers. A separate report resamples one device's readings into fixed ten-minute slots over a
 * date range.
 */
using Zalvotia.Ics.CuringRoom.Records.Dtos;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using System;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.CuringRoom.Clients;

namespace Zalvotia.Ics.CuringRoom.Records;

public class CuringRoomRecordAppService : ReadOnlyAppService<CuringRoomRecord, CuringRoomRecordDto, Guid, CuringRoomRecordPagedAndSortedResultRequestDto>, ICuringRoomRecordAppService
{
    protected override string GetPolicyName { get; set; } = "CuringRoom.CuringRoomRecord";
    protected override string GetListPolicyName { get; set; } = "CuringRoom.CuringRoomRecord";
    private readonly ICuringRoomRecordRepository _repository;
    private readonly ICuringRoomClientRepository _clientRepository;
    public CuringRoomRecordAppService(ICuringRoomRecordRepository repository, ICuringRoomClientRepository clientRepository) : base(repository)
    {
        _repository = repository;
        _clientRepository = clientRepository;
    }

    /// <summary>
    /// BeginDate and EndDate count as unset at DateTime.MinValue. EndDate is a whole day, so its
    /// bound is the next midnight, taken as exclusive. StartTime and EndTime are exact inclusive
    /// bounds. Every filter that is set applies, combined with AND.
    /// </summary>
    protected async override Task<IQueryable<CuringRoomRecord>> CreateFilteredQueryAsync(CuringRoomRecordPagedAndSortedResultRequestDto input)
    {
        var baseQuery = await base.CreateFilteredQueryAsync(input);

        return baseQuery
             .WhereIf(input.ClientId.HasValue, x => x.ClientId == input.ClientId)
             .WhereIf(input.BeginDate > DateTime.MinValue, x => x.ClientTime >= input.BeginDate)
             .WhereIf(input.EndDate > DateTime.MinValue, x => x.ClientTime < input.EndDate.AddDays(1))
             .WhereIf(input.StartTime.HasValue, x => x.ClientTime >= input.StartTime)
             .WhereIf(input.EndTime.HasValue, x => x.ClientTime <= input.EndTime);
    }

    protected async override Task<List<CuringRoomRecordDto>> MapToGetListOutputDtosAsync(List<CuringRoomRecord> entities)
    {
        // All clients are loaded once per page and matched in memory; with duplicate device
        // numbers the first match wins, and a record with no matching client keeps ClientName
        // unset.
        var clients = await _clientRepository.GetListAsync();
        var list = await base.MapToGetListOutputDtosAsync(entities);
        foreach (var dto in list)
        {
            var client = clients.FirstOrDefault(x => x.DeviceNo == dto.DeviceNo);
            if (client != null)
            {
                dto.ClientName = client.Name;
            }
        }
       return list;
    }

    /// <summary>
    /// 获取数据报表
    /// </summary>
    public virtual async Task<List<CuringRoomRecordReportDto>> GetReportListAsync(CuringRoomRecordReportRequestDto input)
    {
        // GetAsync throws when no client has this device number, so the report fails rather than
        // returning an empty list.
        var client = await _clientRepository.GetAsync(x => x.DeviceNo == input.DeviceNo);
        // Only readings from the client's three configured nodes are included.
        var nodeNoArr = new string[] { client.Node1, client.Node2, client.Node3 };
        var query = (await _repository.GetQueryableAsync())
            .Where(x => x.DeviceNo == input.DeviceNo && nodeNoArr.Contains(x.NodeNo)
                && x.ClientTime >= input.BeginDate && x.ClientTime < input.EndDate.AddDays(1))
                .OrderBy(x=>x.ClientTime).ToList();
        List<CuringRoomRecordReportDto> reportList = new List<CuringRoomRecordReportDto>();
        var dirrMinute = 10;
        var tempTime = input.BeginDate;
        // Slots run every ten minutes from BeginDate up to and including the midnight after
        // EndDate; for a single day that makes 145 slots, from 00:00 through the next 00:00.
        while (tempTime <= input.EndDate.AddDays(1))
        {
            var report = new CuringRoomRecordReportDto();
            report.Time = tempTime;
            // Each slot takes the earliest reading in a 30-minute window that starts at the slot,
            // and the list is sorted by time, so windows overlap: a reading at 00:25 fills the
            // 00:00, 00:10 and 00:20 slots. A slot with no reading keeps default temperature and
            // humidity.
            var record = query.FirstOrDefault(x => x.ClientTime >= tempTime && x.ClientTime < tempTime.AddMinutes(dirrMinute * 3));
            if (record != null)
            {
                report.Temperature = record.Temperature;
                report.Humidity = record.Humidity;
            }
            reportList.Add(report);
            tempTime = tempTime.AddMinutes(dirrMinute);
        }
        return reportList;
    }
}
