/*
 * EF Core repositories over GbjlDbContext, one per entity set; most add nothing to the ABP base.
 * The member, daily-record and message-record repositories override WithDetailsAsync so detail
 * queries load related rows, and the member repository adds a lookup by code.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Records;

namespace Zalvotia.Ics.Gbjl.EntityFrameworkCore;

public class GbjlProjectRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlProject, Guid>(serviceProvider), IGbjlProjectRepository;

public class GbjlSectionRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlSection, Guid>(serviceProvider), IGbjlSectionRepository;

public class GbjlDepartmentRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlDepartment, Guid>(serviceProvider), IGbjlDepartmentRepository;

public class GbjlJobRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlJob, Guid>(serviceProvider), IGbjlJobRepository;

public class GbjlRoadRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlRoad, Guid>(serviceProvider), IGbjlRoadRepository;

public class GbjlTunnelRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlTunnel, Guid>(serviceProvider), IGbjlTunnelRepository;

/// <summary>
/// This is the only repository here keyed by string rather than Guid.
/// </summary>
public class GbjlWeixinMemberRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlWeixinMember, string>(serviceProvider), IGbjlWeixinMemberRepository;

public class GbjlMemberRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlMember, Guid>(serviceProvider), IGbjlMemberRepository
{
    /// <summary>
    /// Eager-loads the project, section, department and job rows named by the member's four
    /// nullable foreign keys; a null key just leaves its navigation null.
    /// </summary>
    public override async Task<IQueryable<GbjlMember>> WithDetailsAsync()
    {
        return (await GetQueryableAsync())
            .Include(x => x.ProjectInfo)
            .Include(x => x.SectionInfo)
            .Include(x => x.DepartmentInfo)
            .Include(x => x.JobInfo);
    }

    public async Task<GbjlMember?> GetByCodeAsync(string code)
    {
        // Matches Code exactly and returns null when no member has it. If codes are duplicated,
        // the query has no order, so which member comes back is not fixed.
        return await (await GetQueryableAsync()).FirstOrDefaultAsync(x => x.Code == code);
    }
}

public class GbjlDailyRecordRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlDailyRecord, Guid>(serviceProvider), IGbjlDailyRecordRepository
{
    /// <summary>
    /// Detail queries bring the owning GbjlMember along with each daily record.
    /// </summary>
    public override async Task<IQueryable<GbjlDailyRecord>> WithDetailsAsync()
    {
        return (await GetQueryableAsync()).Include(x => x.Member);
    }
}

public class GbjlMessageRecordRepository(IServiceProvider serviceProvider)
    : EfCoreRepository<GbjlDbContext, GbjlMessageRecord, Guid>(serviceProvider), IGbjlMessageRecordRepository
{
    /// <summary>
    /// As with daily records, each message loads its GbjlMember.
    /// </summary>
    public override async Task<IQueryable<GbjlMessageRecord>> WithDetailsAsync()
    {
        return (await GetQueryableAsync()).Include(x => x.Member);
    }
}
