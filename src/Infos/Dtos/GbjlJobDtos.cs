/*
 * Job API shapes: an id-and-name read DTO, name-only create and update bodies, and a paged,
 * sortable list query with optional name and filter.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlJobDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
}

public class CreateGbjlJobDto
{
    public string Name { get; set; } = "";
}

public class UpdateGbjlJobDto : CreateGbjlJobDto
{
}

public class GbjlJobGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }
    public string? Filter { get; set; }
}
