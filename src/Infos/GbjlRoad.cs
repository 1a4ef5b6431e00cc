/*
 * Road entity tied to one section that holds its route as text, plus its repository contract.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlRoad : Entity<Guid>
{
    public string Name { get; set; } = "";
    public Guid SectionId { get; set; }
    // Route texts: one "stake,lat,lng" line a point.
    public string? Data { get; set; }
    /// <summary>
    /// A second route text, kept separate from Data.
    /// </summary>
    public string? Data2 { get; set; }
}

public interface IGbjlRoadRepository : IRepository<GbjlRoad, Guid>
{
}
