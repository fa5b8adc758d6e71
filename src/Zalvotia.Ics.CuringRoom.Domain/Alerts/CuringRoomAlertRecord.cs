/*
 * A stored alert of one client and alert type, scoped to a tenant through IMultiTenant. Beside the
 * ids it keeps copies of ClientName and AlertName, and it holds both the alert's time span and its
 * closing details.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public class CuringRoomAlertRecord : Entity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public Guid ClientId { get; set; }
    public string ClientName { get; set; }
    public Guid AlertId { get; set; }
    public string AlertName { get; set; }
    public CuringRoomAlertType AlertType { get; set; }
    public double AlertSettingValue { get; set; }

    public double MaxAlertValue { get; set; }
    public DateTime BeginTime { get; set; }
    /// <summary>
    /// The alert record repository uses this value as the cache expiry of the open alert for a
    /// device and type.
    /// </summary>
    public DateTime EndTime { get; set; }

    public long AlertTime { get; set; }
    public DateTime LastSendSnsTime { get; set; }
    public bool IsClosed { get; set; }
    public Guid? CloserId { get; set; }
    public string CloserName { get; set; }
    public DateTime CloseTime { get; set; }
    public string CloseContent { get; set; }
    public string ProblemReason { get; set; }
    public string TreatmentMethod { get; set; }
    public string ProcessingResults { get; set; }
}
