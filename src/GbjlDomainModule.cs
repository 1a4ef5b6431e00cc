/*
 * Empty ABP module that GbjlEntityFrameworkCoreModule depends on.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Gbjl;

public class GbjlDomainModule : AbpModule
{
}
