/*
 * An alert setting as returned by the curing-room-alert-setting routes: its Guid Id plus the same
 * fields as CuringRoomAlertSetting.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.CuringRoom.Alerts.Dtos;

public class CuringRoomAlertSettingDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public double MaxTemperature { get; set; }
    public double MinTemperature { get; set; }
    public double MinHumidity { get; set; }
    public string MsnNumbers { get; set; }
}
