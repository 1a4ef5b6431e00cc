/*
 * Exposes roads through the framework's standard create, read, update, delete and paged-list
 * operations, each guarded by a permission name. Paged list requests go through the filtered query
 * below, which narrows results by name, section and free-text filter. A separate method returns
 * every road in one unpaged list mapped to position objects.
 */
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using System.Collections.Generic;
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

public class GbjlRoadAppService : CrudAppService<GbjlRoad, GbjlRoadDto, System.Guid, GbjlRoadGetListInput, CreateGbjlRoadDto, UpdateGbjlRoadDto>, IGbjlRoadAppService
{
    /// <summary>
    /// Reading one road and listing roads share one permission name, while create, update and
    /// delete each need their own suffixed name.
    /// </summary>
    protected override string GetPolicyName { get; set; } = "Gbjl.GbjlRoad";
    protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlRoad";
    protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlRoad.Create";
    protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlRoad.Update";
    protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlRoad.Delete";
    private readonly IGbjlRoadRepository _repository;
    private readonly IGbjlTunnelRepository _tunnelRepository;

    public GbjlRoadAppService(IGbjlRoadRepository repository, IGbjlTunnelRepository tunnelRepository)
        : base(repository)
    {
        _repository = repository;
        _tunnelRepository = tunnelRepository;
    }
    /// <summary>
    /// Each WhereIf applies only when its input is set, so an empty input returns all roads. Name
    /// and Filter both match against Name, so if both are given a road must contain both, e.g. Name
    /// "A1" and Filter "North" keep only names containing "A1" and "North".
    /// </summary>
    protected override async Task<IQueryable<GbjlRoad>> CreateFilteredQueryAsync(GbjlRoadGetListInput input)
    {
        return (await _repository.WithDetailsAsync())
            .WhereIf(!string.IsNullOrWhiteSpace(input.Name), x => x.Name.Contains(input.Name))
            .WhereIf(input.SectionId.HasValue, x => x.SectionId == input.SectionId)
            .WhereIf(!string.IsNullOrWhiteSpace(input.Filter), x => x.Name.Contains(input.Filter))
            ;
    }

    /// <summary>
    /// Ignores paging and filters, and maps straight to position objects with the object mapper
    /// instead of the list mapping used by paged results.
    /// </summary>
    public virtual async Task<ListResultDto<GbjlRoadPositionDto>> GetAllListAsync()
    {
        var list = await _repository.GetListAsync(true);
        return new ListResultDto<GbjlRoadPositionDto>(ObjectMapper.Map<List<GbjlRoad>, List<GbjlRoadPositionDto>>(list));
    }
}
