/*
 * Implements the alarm-close contract for curing-room alert records. Closing copies the close
 * details from the input onto the stored record and saves it. Reading returns those same fields.
 * The rate report gives the percentage of alert records that are closed. The repository is fetched
 * through the lazy service provider whenever it is used.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.AlarmClose.Infos;
using Zalvotia.Ics.AlarmClose.Infos.Dtos;
using Zalvotia.Ics.CuringRoom.Alerts;
using Volo.Abp.DependencyInjection;

namespace Zalvotia.Ics.CuringRoom.Records;

public class CuringRoomAlarmCloseAppService : CuringRoomAppService, IAlarmCloseAppService,
    ITransientDependency
{
    private ICuringRoomAlertRecordRepository Repository =>
        LazyServiceProvider.LazyGetRequiredService<ICuringRoomAlertRecordRepository>();

    public virtual async Task<CloseInfoDto> CloseAsync(Guid id, CloseInfoInputDto input)
    {
        // ABP's repository GetAsync throws when no record has this id, so no partial update
        // happens.
        var entity = await Repository.GetAsync(id);

        // Every close field is overwritten, so sending IsClosed false reopens the alert and clears
        // any omitted details.
        entity.IsClosed = input.IsClosed;
        entity.CloseTime = input.CloseTime;
        entity.CloserId = input.CloserId;
        entity.CloserName = input.CloserName;
        entity.ProblemReason = input.ProblemReason;
        entity.TreatmentMethod = input.TreatmentMethod;
        entity.ProcessingResults = input.ProcessingResults;

        await Repository.UpdateAsync(entity);
        return MapToDto(entity);
    }

    public virtual async Task<CloseInfoDto?> GetAsync(Guid id)
    {
        return MapToDto(await Repository.GetAsync(id));
    }

    protected virtual CloseInfoDto MapToDto(CuringRoomAlertRecord entity)
    {
        var dto = new CloseInfoDto()
        {
            Id = entity.Id,
            IsClosed = entity.IsClosed,
            CloseTime = entity.CloseTime,
            CloserId = entity.CloserId,
            CloserName = entity.CloserName,
            ProblemReason = entity.ProblemReason,
            TreatmentMethod = entity.TreatmentMethod,
            ProcessingResults = entity.ProcessingResults
        };
        return dto;
    }

    public virtual async Task<CloseRateReportDto?> GetRateAsync()
    {
        // A non-empty feature name whose feature is disabled makes the report return null instead
        // of a rate.
        if (!FeatureName.IsNullOrEmpty() && !await FeatureChecker.IsEnabledAsync(FeatureName))
        {
            return null;
        }

        var query = await Repository.GetQueryableAsync();

        var allCount = await Repository.AsyncExecuter.CountAsync(query);
        // Both counts run on the same queryable; only the second filters to closed records.
        var closedCount = await Repository.AsyncExecuter.CountAsync(query.Where(_ => _.IsClosed));

        return new CloseRateReportDto
        {
            Name = L["MaterialRecordCloseRate"],
            Value = GetRate(allCount, closedCount)
        };
    }

    /// <summary>
    /// Eight records with six closed gives 6 / 8 * 100 = 75. With no records the rate is reported
    /// as 100 instead of dividing by zero.
    /// </summary>
    private double GetRate(double allCount, double closedCount)
    {
        if (allCount != 0)
        {
            return closedCount / allCount * 100;
        }

        return 100;
    }

    public string Module { get; } = "CuringRoom";

    /// <summary>
    /// Static and settable, so a change applies to every instance of this service.
    /// </summary>
    public static string FeatureName { get; set; } = "Ics.CuringRoom.EnableModule";
}
