/*
 * Empty ABP module for the contracts layer; it registers nothing.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.Gbjl;

public class GbjlApplicationContractsModule : AbpModule
{
}
