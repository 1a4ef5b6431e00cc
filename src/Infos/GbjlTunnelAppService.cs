/*
 * Exposes tunnels through the framework's standard create, read, update, delete and paged-list
 * operations, each guarded by a permission name. Paged lists can be narrowed by name or free-text
 * filter. A separate method returns all tunnels unpaged.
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

public class GbjlTunnelAppService : CrudAppService<GbjlTunnel, GbjlTunnelDto, System.Guid, GbjlTunnelGetListInput, CreateGbjlTunnelDto, UpdateGbjlTunnelDto>, IGbjlTunnelAppService
{
    protected override string GetPolicyName { get; set; } = "Gbjl.GbjlTunnel";
    protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlTunnel";
    protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlTunnel.Create";
    protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlTunnel.Update";
    protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlTunnel.Delete";
    private readonly IGbjlTunnelRepository _repository;

    public GbjlTunnelAppService(IGbjlTunnelRepository repository)
        : base(repository)
    {
        _repository = repository;
    }
    /// <summary>
    /// Name and Filter both match as substrings of Name; when both are set, a tunnel must contain
    /// both, and when neither is set every tunnel is returned.
    /// </summary>
    protected override async Task<IQueryable<GbjlTunnel>> CreateFilteredQueryAsync(GbjlTunnelGetListInput input)
    {
        return (await _repository.WithDetailsAsync())
            .WhereIf(!string.IsNullOrWhiteSpace(input.Name), x => x.Name.Contains(input.Name))
            .WhereIf(!string.IsNullOrWhiteSpace(input.Filter), x => x.Name.Contains(input.Filter))
            ;
    }

    /// <summary>
    /// Skips paging and filtering and reuses the base list mapping, so items match the paged list
    /// output.
    /// </summary>
    public virtual async Task<ListResultDto<GbjlTunnelDto>> GetAllListAsync()
    {
        var list = await _repository.GetListAsync();
        return new ListResultDto<GbjlTunnelDto>(await MapToGetListOutputDtosAsync(list));
    }
}
