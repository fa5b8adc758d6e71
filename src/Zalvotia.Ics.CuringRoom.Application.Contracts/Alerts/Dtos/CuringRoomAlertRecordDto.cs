using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.Alerts.Dtos;

public class CuringRoomAlertRecordDto : EntityDto<Guid>
{
    public Guid ClientId { get; set; }
    public string ClientName { get; set; }
    public string AlertName { get; set; }
    public CuringRoomAlertType AlertType { get; set; }
    public double AlertSettingValue { get; set; }
    public double MaxAlertValue { get; set; }
    public DateTime BeginTime { get; set; }
    public DateTime EndTime { get; set; }
    public long AlertTime { get; set; }
    public bool IsClosed { get; set; }
}
