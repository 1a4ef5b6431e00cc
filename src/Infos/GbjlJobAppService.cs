/*
 * Exposes create, read, update and delete for GbjlJob records through ABP's CrudAppService, adding
 * a name filter to paged listing and an unpaged list of every job. The derived repository is kept
 * so GetAllListAsync can query it directly, and the policy names below guard each base operation.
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
    public class GbjlJobAppService : CrudAppService<GbjlJob, GbjlJobDto,  Guid, GbjlJobGetListInput, 
        CreateGbjlJobDto, UpdateGbjlJobDto>, IGbjlJobAppService
    {

        /// <summary>
        /// Single and paged reads share one policy name, while each write uses its own suffixed
        /// policy.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gbjl.GbjlJob";
        protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlJob";
        protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlJob.Create";
        protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlJob.Update";
        protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlJob.Delete";

        private readonly IGbjlJobRepository _repository;
        public GbjlJobAppService(IGbjlJobRepository repository):base(repository)
        {
                _repository = repository;
        }

        protected override async Task<IQueryable<GbjlJob>> CreateFilteredQueryAsync(GbjlJobGetListInput input)
        {
            // Starts from the base query and narrows it. Name and Filter both test Name, so giving
            // both keeps only names containing each string; for example, "Ko" and "ka" both match
            // "Kolka".
            return (await base.CreateFilteredQueryAsync(input))
            .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
            .WhereIf(!input.Filter.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Filter))
            ;
        }

        public virtual async Task<ListResultDto<GbjlJobDto>> GetAllListAsync()
        {
            // Loads every job with no filter, sort or paging, then maps the jobs with the same DTO
            // mapping the paged list uses.
            var items = await _repository.GetListAsync(includeDetails: false);
            return new ListResultDto<GbjlJobDto>(await MapToGetListOutputDtosAsync(items)
            );
        }
    }
}
