/*
 * Department API shapes: an id-and-name read DTO, name-only create and update bodies, and a paged,
 * sortable list query with optional name and filter text.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlDepartmentDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
}

public class CreateGbjlDepartmentDto
{
    public string Name { get; set; } = "";
}

public class UpdateGbjlDepartmentDto : CreateGbjlDepartmentDto
{
}

public class GbjlDepartmentGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }
    public string? Filter { get; set; }
}
