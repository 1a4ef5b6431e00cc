/*
 * Event shapes: the daily and position DTOs plus a nullable tenant id, with the position event
 * also naming its member.
 */
using System;
using Zalvotia.Ics.Gbjl.Records.Dtos;

namespace Zalvotia.Ics.Gbjl.Records.Etos;

public class GbjlDailyRecordEto : GbjlDailyRecordDto
{
    public Guid? TenantId { get; set; }
}

public class GbjlPositionRecordEto : GbjlPositionRecordDto
{
    public Guid? TenantId { get; set; }
    public Guid MemberId { get; set; }
}
