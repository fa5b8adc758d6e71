/*
 * Body for creating and updating an alert setting through the curing-room-alert-setting routes; it
 * has the entity's fields but no id.
 */
namespace Zalvotia.Ics.CuringRoom.Alerts.Dtos;

public class CreateUpdateCuringRoomAlertSettingDto
{
    public string Name { get; set; }
    public double MaxTemperature { get; set; }
    public double MinTemperature { get; set; }
    public double MinHumidity { get; set; }
    public string MsnNumbers { get; set; }
}
