/*
 * Section API shapes. Each section belongs to a project through ProjectId, which becomes
 * Guid.Empty when a create body omits it. The list query can narrow by project, name or filter
 * text.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlSectionDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
    public Guid ProjectId { get; set; }
}

public class CreateGbjlSectionDto
{
    public string Name { get; set; } = "";
    public Guid ProjectId { get; set; }
}

public class UpdateGbjlSectionDto : CreateGbjlSectionDto
{
}

public class GbjlSectionGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? ProjectId { get; set; }
    public string? Name { get; set; }
    public string? Filter { get; set; }
}
