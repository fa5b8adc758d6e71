/*
 * Event form of a stored reading: the record's fields plus TenantId and ClientName, which
 * CuringRoomRecord lacks. It is a plain class with no base type.
 */
namespace Zalvotia.Ics.CuringRoom.Records.Etos;

public class CuringRoomRecordEto
{
    public Guid Id { get; set; }
    public Guid? TenantId { get; set; }
    public Guid? ClientId { get; set; }
    public string DeviceNo { get; set; }
    public string NodeNo { get; set; }
    public double Temperature { get; set; }
    public double Humidity { get; set; }
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
    public string ClientName { get; set; }
}
