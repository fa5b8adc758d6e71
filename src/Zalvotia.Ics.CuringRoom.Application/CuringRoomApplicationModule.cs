/*
 * ABP module for the curing-room application layer. It pulls in the domain, contracts, AutoMapper,
 * event bus, message-number and alarm-close modules, and registers this assembly's AutoMapper
 * profiles under its own mapper context.
 */
using Zalvotia.Ics.AlarmClose;
using Zalvotia.Ics.MessageNumber;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.CuringRoom;

[DependsOn(
    typeof(CuringRoomDomainModule),
    typeof(CuringRoomApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule),
    typeof(AbpEventBusModule)
)]
[DependsOn(typeof(MessageNumberDomainSharedModule))]
[DependsOn(typeof(AlarmCloseApplicationModule))]
public class CuringRoomApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<CuringRoomApplicationModule>();
        // validate: true checks the profiles, so an unmapped member is reported as a configuration
        // error instead of silently staying at its default.
        Configure<AbpAutoMapperOptions>(options => { options.AddMaps<CuringRoomApplicationModule>(validate: true); });
    }
}
