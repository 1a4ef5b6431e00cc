/*
 * Empty service contracts, one per info entity. Because they are IApplicationService types, any
 * concrete class that implements one gets HTTP routes from InitializeApplication for its public
 * Task-returning methods.
 */
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Gbjl.Infos;

public interface IGbjlProjectAppService : IApplicationService
{
}

public interface IGbjlSectionAppService : IApplicationService
{
}

public interface IGbjlDepartmentAppService : IApplicationService
{
}

public interface IGbjlJobAppService : IApplicationService
{
}

public interface IGbjlRoadAppService : IApplicationService
{
}

public interface IGbjlTunnelAppService : IApplicationService
{
}

public interface IGbjlMemberAppService : IApplicationService
{
}

public interface IGbjlWeixinMemberAppService : IApplicationService
{
}
