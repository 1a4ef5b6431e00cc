/*
 * Name-only job entity and its repository contract, implemented in GbjlRepositories.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlJob : Entity<Guid>
{
    public string Name { get; set; } = "";
}

public interface IGbjlJobRepository : IRepository<GbjlJob, Guid>
{
}
