/*
 * One point of the report list: a time with its temperature and humidity.
 */
namespace Zalvotia.Ics.CuringRoom.Records.Dtos;

public class CuringRoomRecordReportDto
{
    public DateTime Time { get; set; }
    public double Temperature { get; set; }
    public double Humidity { get; set; }
}
