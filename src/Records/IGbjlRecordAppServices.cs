/*
 * Empty service contracts for daily, message and position records, used as IApplicationService
 * markers.
 */
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Gbjl.Records;

public interface IGbjlDailyRecordAppService : IApplicationService
{
}

public interface IGbjlMessageRecordAppService : IApplicationService
{
}

public interface IGbjlPositionRecordAppService : IApplicationService
{
}
