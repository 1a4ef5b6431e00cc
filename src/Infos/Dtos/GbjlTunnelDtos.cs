/*
 * Tunnel API shapes: an id-and-name read DTO, name-only create and update bodies, and a paged,
 * sortable list query with optional name and filter.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlTunnelDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
}

public class CreateGbjlTunnelDto
{
    public string Name { get; set; } = "";
}

public class UpdateGbjlTunnelDto : CreateGbjlTunnelDto
{
}

public class GbjlTunnelGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }
    public string? Filter { get; set; }
}
