/*
 * Registers the module's EF Core context on SQLite and the memory cache that the repositories
 * share, then creates the database schema once the application initializes.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.CuringRoom.EntityFrameworkCore;

[DependsOn(typeof(CuringRoomDomainModule))]
public class CuringRoomEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        var connectionString = context.Services.GetConfiguration().GetConnectionString("Default");
        context.Services.AddDbContext<CuringRoomDbContext>(options => options.UseSqlite(connectionString));
        // IMemoryCache is registered as a singleton, so its entries outlive the transient
        // repositories that write them.
        context.Services.AddMemoryCache();
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        // No migrations: the schema is made from the model at start.
        using var scope = context.ServiceProvider.CreateScope();
        // The context is scoped, so it is resolved inside a scope of its own. EnsureCreated does
        // nothing when the database already exists, so later model changes never reach an existing
        // file.
        scope.ServiceProvider.GetRequiredService<CuringRoomDbContext>().Database.EnsureCreated();
    }
}
