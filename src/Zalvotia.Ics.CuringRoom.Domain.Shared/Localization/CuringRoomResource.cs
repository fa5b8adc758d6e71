namespace Zalvotia.Ics.CuringRoom.Localization;

/// <summary>
/// Texts of the curing-room module; they live in CuringRoomResource.resx beside this class.
/// </summary>
public class CuringRoomResource
{
}
