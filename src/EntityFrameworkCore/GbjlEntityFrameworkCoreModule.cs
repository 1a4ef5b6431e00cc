/*
 * Registers GbjlDbContext on SQLite using the "Default" connection string, and builds the schema
 * once the application starts.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Gbjl.EntityFrameworkCore;

[DependsOn(typeof(GbjlDomainModule))]
public class GbjlEntityFrameworkCoreModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddDbContext<GbjlDbContext>((provider, options) =>
            options.UseSqlite(provider.GetRequiredService<IConfiguration>().GetConnectionString("Default")));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        // The context comes from its own scope because AddDbContext registers it as scoped.
        // EnsureCreated builds tables only for a new database and leaves an existing one
        // unchanged.
        using var scope = context.ServiceProvider.CreateScope();
        scope.ServiceProvider.GetRequiredService<GbjlDbContext>().Database.EnsureCreated();
    }
}
