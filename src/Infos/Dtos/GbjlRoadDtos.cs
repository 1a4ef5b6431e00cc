/*
 * Road API shapes. The read, create and update DTOs carry the owning section and the raw Data and
 * Data2 route texts. GbjlRoadPositionDto carries the same road with both texts as lists of point
 * items.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlRoadDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
    public Guid SectionId { get; set; }
    public string? Data { get; set; }
    public string? Data2 { get; set; }
}

public class CreateGbjlRoadDto
{
    public string Name { get; set; } = "";
    /// <summary>
    /// SectionId is a non-nullable Guid, so a create body that leaves it out gets Guid.Empty.
    /// </summary>
    public Guid SectionId { get; set; }
    public string? Data { get; set; }
    public string? Data2 { get; set; }
}

public class UpdateGbjlRoadDto : CreateGbjlRoadDto
{
}

public class GbjlRoadGetListInput : PagedAndSortedResultRequestDto
{
    public string? Name { get; set; }
    public Guid? SectionId { get; set; }
    public string? Filter { get; set; }
}

public class GbjlRoadPositionDto : EntityDto<Guid>
{
    public string Name { get; set; } = "";
    public Guid SectionId { get; set; }
    /// <summary>
    /// Both lists default to empty, so a DTO built without points serializes them as [].
    /// </summary>
    public List<GbjlRoadPositionItemDto> Data { get; set; } = [];
    public List<GbjlRoadPositionItemDto> Data2 { get; set; } = [];
}

public class GbjlRoadPositionItemDto
{
    // The stake number, from the digits of the first field.
    public double K { get; set; }
    // [longitude, latitude]
    public double[] Pos { get; set; } = [];
}
