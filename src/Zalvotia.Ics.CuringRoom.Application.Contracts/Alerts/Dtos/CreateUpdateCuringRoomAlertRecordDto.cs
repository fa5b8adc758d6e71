/*
 * Input for an alert record: the client's Guid, the alert type and a MaxAlertValue, with no id.
 */
using Zalvotia.Ics.CuringRoom.Enums;

namespace Zalvotia.Ics.CuringRoom.Alerts.Dtos;

public class CreateUpdateCuringRoomAlertRecordDto
{
    public Guid ClientId { get; set; }
    public CuringRoomAlertType AlertType { get; set; }
    public double MaxAlertValue { get; set; }
}
