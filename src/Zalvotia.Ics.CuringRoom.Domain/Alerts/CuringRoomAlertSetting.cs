using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.CuringRoom.Alerts;

public class CuringRoomAlertSetting : Entity<Guid>
{
    public string Name { get; set; }
    public double MaxTemperature { get; set; }
    public double MinTemperature { get; set; }
    public double MinHumidity { get; set; }

    /// <summary>
    /// Phone numbers that get the alert SMS, separated by commas.
    /// </summary>
    public string MsnNumbers { get; set; }
}
