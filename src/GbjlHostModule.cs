/*
 * Root module started by Program; DependsOn pulls in the application and EF Core modules.
 */
using Volo.Abp.Modularity;
using Zalvotia.Ics.Gbjl.EntityFrameworkCore;

namespace Zalvotia.Ics.Gbjl;

[DependsOn(
    typeof(GbjlApplicationModule),
    typeof(GbjlEntityFrameworkCoreModule)
    )]
public class GbjlHostModule : AbpModule
{
}
