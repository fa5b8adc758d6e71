/*
 * Latest reading of a node, keyed by a string rather than a Guid; unlike the client and alert
 * record, it has no tenant.
 */
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.CuringRoom.Records;

public class CuringRoomCurrent : Entity<string>
{
    public Guid? ClientId { get; set; }
    public string DeviceNo { get; set; }
    public string NodeNo { get; set; }
    public double Temperature { get; set; }
    public double Humidity { get; set; }
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
}
