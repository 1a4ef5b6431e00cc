/*
 * Project API shapes: an id-and-name read DTO, name-only create and update bodies, and a paged,
 * sortable list query with optional name and filter text.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlProjectDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
}

public class CreateGbjlProjectDto
{
    public string Name { get; set; } = "";
}

public class UpdateGbjlProjectDto : CreateGbjlProjectDto
{
}

public class GbjlProjectGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }
    public string? Filter { get; set; }
}
