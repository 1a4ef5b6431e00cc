/*
 * Message API shapes: a member id and text content, an update identical to create, and a list
 * query that filters by member or by project, section, department or job ids.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Records.Dtos;

public class GbjlMessageRecordDto : EntityDto<Guid>
{
    public Guid MemberId { get; set; }
    public string Content { get; set; } = "";
}

public class CreateGbjlMessageRecordDto
{
    public Guid MemberId { get; set; }
    public string Content { get; set; } = "";
}

public class UpdateGbjlMessageRecordDto : CreateGbjlMessageRecordDto
{
}

public class GbjlMessageRecordGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? MemberId { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? SectionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? JobId { get; set; }
}
