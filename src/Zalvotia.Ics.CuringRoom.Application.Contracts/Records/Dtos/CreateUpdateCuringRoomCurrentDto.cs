namespace Zalvotia.Ics.CuringRoom.Records.Dtos;

/// <summary>
/// A reading posted by a sensor; it is stored both as history and as the node's current value.
/// </summary>
public class CreateUpdateCuringRoomCurrentDto : CreateUpdateCuringRoomRecordDto
{
}
