/*
 * An alert record as sent to callers: its Guid Id from EntityDto and a subset of
 * CuringRoomAlertRecord's fields, without the alert setting or the closing details.
 */
using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.Alerts.Dtos;

public class CuringRoomAlertRecordDto : EntityDto<Guid>
{
    public string ClientName { get; set; }
    public CuringRoomAlertType AlertType { get; set; }
    public double MaxAlertValue { get; set; }
    public DateTime BeginTime { get; set; }
    public bool IsClosed { get; set; }
}
