/*
 * Section entity that belongs to a project through a non-null ProjectId, plus its repository
 * contract.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlSection : Entity<Guid>
{
    public string Name { get; set; } = "";
    public Guid ProjectId { get; set; }
}

public interface IGbjlSectionRepository : IRepository<GbjlSection, Guid>
{
}
