/*
 * A client as returned by the curing-room-client routes; it adds the Guid Id and AlertName, which
 * the create and update body lacks.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.CuringRoom.Clients.Dtos;

public class CuringRoomClientDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public string Node1 { get; set; }
    public string Node2 { get; set; }
    public string Node3 { get; set; }
    public Guid AlertId { get; set; }
    public string AlertName { get; set; }
}
