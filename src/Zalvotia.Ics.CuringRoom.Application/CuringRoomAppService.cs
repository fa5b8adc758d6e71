/*
 * Base for the curing-room application services, pointing localization at CuringRoomResource and
 * object mapping at this module's AutoMapper context.
 */
using Zalvotia.Ics.CuringRoom.Localization;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.CuringRoom;

public abstract class CuringRoomAppService : ApplicationService
{
    protected CuringRoomAppService()
    {
        LocalizationResource = typeof(CuringRoomResource);
        ObjectMapperContext = typeof(CuringRoomApplicationModule);
    }
}
