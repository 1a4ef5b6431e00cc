/*
 * EF Core context over the SQLite database with one set per entity type; the repositories in
 * GbjlRepositories query through it, and GbjlEntityFrameworkCoreModule creates its tables at
 * startup.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Records;

namespace Zalvotia.Ics.Gbjl.EntityFrameworkCore;

// Position records are not here: they live in one table a member (GbjlPositionRecordRepository).
public class GbjlDbContext(DbContextOptions<GbjlDbContext> options) : DbContext(options)
{
    public DbSet<GbjlProject> Projects { get; set; }
    public DbSet<GbjlSection> Sections { get; set; }
    public DbSet<GbjlDepartment> Departments { get; set; }
    public DbSet<GbjlJob> Jobs { get; set; }
    public DbSet<GbjlRoad> Roads { get; set; }
    public DbSet<GbjlTunnel> Tunnels { get; set; }
    public DbSet<GbjlMember> Members { get; set; }
    /// <summary>
    /// This set is keyed by a string id, unlike the others, which use Guid.
    /// </summary>
    public DbSet<GbjlWeixinMember> WeixinMembers { get; set; }
    public DbSet<GbjlDailyRecord> DailyRecords { get; set; }
    public DbSet<GbjlMessageRecord> MessageRecords { get; set; }
}
