/*
 * A client scoped to a tenant, holding a device number, three node fields, an AlertId and an
 * AlertName.
 */
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Zalvotia.Ics.CuringRoom.Clients;

public class CuringRoomClient : Entity<Guid>, IMultiTenant
{
    public Guid? TenantId { get; set; }
    public string Name { get; set; }
    public string DeviceNo { get; set; }
    public string Node1 { get; set; }
    public string Node2 { get; set; }
    public string Node3 { get; set; }
    public Guid AlertId { get; set; }
    public string AlertName { get; set; }
}
