/*
 * Member API shapes. The read DTO carries ids plus optional nested project, section, department,
 * job, position and daily-record DTOs. Create takes the name and org links, update adds the code
 * and image URL, and the list query filters on any of them.
 */
using System;
using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.Gbjl.Records.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlMemberDto : EntityDto<Guid>
{
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string? ImgUrl { get; set; }
    public string? ProjectName { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? SectionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? JobId { get; set; }
    public GbjlProjectDto? Project { get; set; }
    public GbjlSectionDto? Section { get; set; }
    public GbjlDepartmentDto? Department { get; set; }
    public GbjlJobDto? Job { get; set; }
    public GbjlPositionRecordDto? Position { get; set; }
    public GbjlDailyRecordDto? Daily { get; set; }
}

/// <summary>
/// Every org link is nullable, so a member can be created with no project, section, department or
/// job.
/// </summary>
public class CreateGbjlMemberDto
{
    public string Name { get; set; } = "";
    public string? ProjectName { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? SectionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? JobId { get; set; }
}

public class UpdateGbjlMemberDto : CreateGbjlMemberDto
{
    public string Code { get; set; } = "";
    public string? ImgUrl { get; set; }
}

/// <summary>
/// All filters are optional; paging defaults come from the base class: skip 0 and take ten rows.
/// </summary>
public class GbjlMemberGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? ProjectId { get; set; }
    public Guid? SectionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? JobId { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? Filter { get; set; }
}
