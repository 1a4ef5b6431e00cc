/*
 * Exposes sections through the framework's standard create, read, update, delete and paged-list
 * operations, each guarded by a permission name. Paged lists can be narrowed to one project and by
 * name or free-text filter. A separate method returns every section, unpaged, using the same
 * output mapping as the paged list.
 */
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Caching;
using Volo.Abp.EventBus.Distributed;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace Zalvotia.Ics.Gbjl.Infos;

public class GbjlSectionAppService : CrudAppService<GbjlSection, GbjlSectionDto, System.Guid, GbjlSectionGetListInput, CreateGbjlSectionDto, UpdateGbjlSectionDto>, IGbjlSectionAppService
{
    /// <summary>
    /// Get and GetList share one permission name; the write operations each have their own.
    /// </summary>
    protected override string GetPolicyName { get; set; } = "Gbjl.GbjlSection";
    protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlSection";
    protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlSection.Create";
    protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlSection.Update";
    protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlSection.Delete";
    private readonly IGbjlSectionRepository _repository;

    public GbjlSectionAppService(IGbjlSectionRepository repository)
        : base(repository)
    {
        _repository = repository;
    }
    /// <summary>
    /// ProjectId is an exact match applied only when present; Name and Filter are both substring
    /// matches on Name, so supplying both requires a name to contain both values.
    /// </summary>
    protected override async Task<IQueryable<GbjlSection>> CreateFilteredQueryAsync(GbjlSectionGetListInput input)
    {
        return (await _repository.WithDetailsAsync())
            .WhereIf(input.ProjectId.HasValue, x => x.ProjectId == input.ProjectId)
            .WhereIf(!string.IsNullOrWhiteSpace(input.Name), x => x.Name.Contains(input.Name))
            .WhereIf(!string.IsNullOrWhiteSpace(input.Filter), x => x.Name.Contains(input.Filter))
            ;
    }

    /// <summary>
    /// Loads every section without paging or filters and maps them through the base list mapping,
    /// so items match those returned by the paged list.
    /// </summary>
    public virtual async Task<ListResultDto<GbjlSectionDto>> GetAllListAsync()
    {
        var list = await _repository.GetListAsync();
        return new ListResultDto<GbjlSectionDto>(await MapToGetListOutputDtosAsync(list));
    }
}
