/*
 * Exposes members keyed by a string identifier through the framework's standard create, read,
 * update, delete and paged-list operations, each guarded by a permission name.
 */
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

/// <summary>
/// Uses the plain paged and sorted request as list input, so lists have no custom filtering and use
/// the base class's default query.
/// </summary>
public class GbjlWeixinMemberAppService : CrudAppService<GbjlWeixinMember, GbjlWeixinMemberDto, string, PagedAndSortedResultRequestDto, CreateGbjlWeixinMemberDto, UpdateGbjlWeixinMemberDto>, IGbjlWeixinMemberAppService
{
    protected override string GetPolicyName { get; set; } = "Gbjl.GbjlWeixinMember";
    protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlWeixinMember";
    protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlWeixinMember.Create";
    protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlWeixinMember.Update";
    protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlWeixinMember.Delete";

    /// <summary>
    /// Kept in addition to the base class's own repository reference.
    /// </summary>
    private readonly IGbjlWeixinMemberRepository _repository;
    public GbjlWeixinMemberAppService(IGbjlWeixinMemberRepository repository) : base(repository)
    {
        _repository = repository;
    }
}
