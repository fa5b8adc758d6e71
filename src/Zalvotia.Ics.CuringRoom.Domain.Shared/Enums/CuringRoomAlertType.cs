/*
 * The three kinds of alert; with no explicit values they are 0, 1 and 2.
 */
namespace Zalvotia.Ics.CuringRoom.Enums;

public enum CuringRoomAlertType
{
    MaxTemperature,
    MinTemperature,
    MinHumidity
}
