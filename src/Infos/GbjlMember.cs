/*
 * Member entity with a code, a name, an optional image and a free-text project, plus four optional
 * links to project, section, department and job rows; its repository adds a lookup by code.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlMember : Entity<Guid>
{
    public string Code { get; set; } = "";
    public string Name { get; set; } = "";
    public string? ImgUrl { get; set; }
    public string? Project { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? SectionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? JobId { get; set; }
    /// <summary>
    /// This attribute ties the navigation to the nullable ProjectId, so the relation is optional;
    /// the other three attributes do the same.
    /// </summary>
    [ForeignKey(nameof(ProjectId))]
    public GbjlProject? ProjectInfo { get; set; }
    [ForeignKey(nameof(SectionId))]
    public GbjlSection? SectionInfo { get; set; }
    [ForeignKey(nameof(DepartmentId))]
    public GbjlDepartment? DepartmentInfo { get; set; }
    [ForeignKey(nameof(JobId))]
    public GbjlJob? JobInfo { get; set; }

    /// <summary>
    /// Returns an unsaved member with only Code set; Name stays empty.
    /// </summary>
    public static GbjlMember GetDefault(string code)
    {
        return new GbjlMember { Code = code };
    }
}

public interface IGbjlMemberRepository : IRepository<GbjlMember, Guid>
{
    Task<GbjlMember?> GetByCodeAsync(string code);
}
