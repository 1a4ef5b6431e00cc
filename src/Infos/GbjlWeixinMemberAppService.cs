using Zalvotia.Ics.Gbjl.Infos.Dtos;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlWeixinMemberAppService : CrudAppService<GbjlWeixinMember, GbjlWeixinMemberDto, string, PagedAndSortedResultRequestDto, CreateGbjlWeixinMemberDto, UpdateGbjlWeixinMemberDto>, IGbjlWeixinMemberAppService
{
    private readonly IGbjlWeixinMemberRepository _repository;
    public GbjlWeixinMemberAppService(IGbjlWeixinMemberRepository repository) : base(repository)
    {
        _repository = repository;
    }
}
