/*
 * Registers the application layer: it depends on the domain, contracts, DDD application and
 * AutoMapper modules, and wires AutoMapper as the object mapper for GbjlApplicationModule.
 */
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;
using Microsoft.Extensions.DependencyInjection;

namespace Zalvotia.Ics.Gbjl;

[DependsOn(
    typeof(GbjlDomainModule),
    typeof(GbjlApplicationContractsModule),
    typeof(AbpDddApplicationModule),
    typeof(AbpAutoMapperModule)
    )]
public class GbjlApplicationModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAutoMapperObjectMapper<GbjlApplicationModule>();
        Configure<AbpAutoMapperOptions>(options =>
        {
            // With validate set, AutoMapper checks the profiles in this assembly at startup, so an
            // unmapped destination member fails early rather than at call time.
            options.AddMaps<GbjlApplicationModule>(validate: true);
        });
    }
}
