/*
 * Provides create, read, update and delete for GbjlProject records via ABP's CrudAppService, with
 * a name filter on paged lists and an unpaged list of all projects. The policy names below guard
 * each base operation, and the typed repository is kept for the full listing.
 */
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Caching;
using Zalvotia.Ics.Gbjl;

namespace Zalvotia.Ics.Gbjl.Infos
{
    public class GbjlProjectAppService : CrudAppService<GbjlProject, GbjlProjectDto,  Guid, GbjlProjectGetListInput, 
        CreateGbjlProjectDto, UpdateGbjlProjectDto>, IGbjlProjectAppService
    {

        /// <summary>
        /// Reads share the base GbjlProject policy, while each write has its own suffixed policy.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gbjl.GbjlProject";
        protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlProject";
        protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlProject.Create";
        protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlProject.Update";
        protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlProject.Delete";

        private readonly IGbjlProjectRepository _repository;
        public GbjlProjectAppService(IGbjlProjectRepository repository):base(repository)
        {
                _repository = repository;
        }

        protected override async Task<IQueryable<GbjlProject>> CreateFilteredQueryAsync(GbjlProjectGetListInput input)
        {
            // Both filters apply only when non-blank and both match on Name, so supplying both
            // requires a name containing each string.
            return (await base.CreateFilteredQueryAsync(input))
            .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
            .WhereIf(!input.Filter.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Filter))
            ;
        }

        public virtual async Task<ListResultDto<GbjlProjectDto>> GetAllListAsync()
        {
            // Returns every project unpaged and unfiltered, without details, using the paged
            // list's DTO mapping.
            var items = await _repository.GetListAsync(includeDetails: false);
            return new ListResultDto<GbjlProjectDto>(await MapToGetListOutputDtosAsync(items)
            );
        }
    }
}
