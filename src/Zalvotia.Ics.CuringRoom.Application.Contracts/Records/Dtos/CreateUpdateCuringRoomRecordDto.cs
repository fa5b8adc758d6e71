/*
 * Reading fields that the record and current services take as input;
 * CreateUpdateCuringRoomCurrentDto derives from this class and adds nothing. ClientId may be null.
 */
namespace Zalvotia.Ics.CuringRoom.Records.Dtos;

public class CreateUpdateCuringRoomRecordDto
{
    public Guid? ClientId { get; set; }
    public string DeviceNo { get; set; }
    public string NodeNo { get; set; }
    public double Temperature { get; set; }
    public double Humidity { get; set; }
    public DateTime ClientTime { get; set; }
    public DateTime ServerTime { get; set; }
}
