/*
 * Base for the module's application services, pointing localization at GbjlResource and object
 * mapping at this application module's AutoMapper profiles.
 */
using Zalvotia.Ics.Gbjl.Localization;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Gbjl;

public abstract class GbjlAppService : ApplicationService
{
    protected GbjlAppService()
    {
        LocalizationResource = typeof(GbjlResource);
        ObjectMapperContext = typeof(GbjlApplicationModule);
    }
}
