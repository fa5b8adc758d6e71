using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public class CuringRoomAlertSetting : Entity<Guid>
{
    public string Name { get; set; }
    public double MaxTemperature { get; set; }
    public double MinTemperature { get; set; }
    public double MinHumidity { get; set; }

    // Phone numbers for the alert SMS, separated by commas.
    public string MsnNumbers { get; set; }
}
