/*
 * Name-only department entity and its repository contract, implemented over EF Core in
 * GbjlRepositories.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlDepartment : Entity<Guid>
{
    public string Name { get; set; } = "";
}

public interface IGbjlDepartmentRepository : IRepository<GbjlDepartment, Guid>
{
}
