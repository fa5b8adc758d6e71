/*
 * Query of the report-list route: one DeviceNo and a date range.
 */
namespace Zalvotia.Ics.CuringRoom.Records.Dtos;

public class CuringRoomRecordReportRequestDto
{
    public string DeviceNo { get; set; }
    public DateTime BeginDate { get; set; }
    public DateTime EndDate { get; set; }
}
