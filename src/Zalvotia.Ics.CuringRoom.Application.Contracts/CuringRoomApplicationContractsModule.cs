/*
 * An ABP module with an empty body, so it overrides none of the module hooks.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.CuringRoom;

public class CuringRoomApplicationContractsModule : AbpModule
{
}
