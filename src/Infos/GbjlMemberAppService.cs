/*
 * Serves GbjlMember records through ABP's CrudAppService and adds a full list enriched with live
 * values. Paged queries start from the repository's detail query and are narrowed by optional
 * project, section, department, job, code and name filters. GetAllListAsync loads all members with
 * details, orders and maps them, then fills each DTO's Position and Daily from GbjlCacheManager
 * under the host tenant.
 */
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp.Application.Services;
using Volo.Abp.Caching;
using Zalvotia.Ics.Gbjl;
using Zalvotia.Ics.Gbjl.Records;
using Zalvotia.Ics.Gbjl.Records.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos
{
    public class GbjlMemberAppService : CrudAppService<GbjlMember, GbjlMemberDto,  Guid, GbjlMemberGetListInput, 
        CreateGbjlMemberDto, UpdateGbjlMemberDto>, IGbjlMemberAppService
    {


        /// <summary>
        /// Only writes are given policies here, so reads keep the base class defaults.
        /// </summary>
        protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlMember.Create";
        protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlMember.Update";
        protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlMember.Delete";

        private readonly IGbjlMemberRepository _repository;
        public GbjlMemberAppService(IGbjlMemberRepository repository):base(repository)
        {
                _repository = repository;
        }

        protected override async Task<IQueryable<GbjlMember>> CreateFilteredQueryAsync(GbjlMemberGetListInput input)
        {
            // WithDetailsAsync replaces the base query so that paged results carry related data.
            // Each filter applies only when its input is set, and Filter matches on Name just as
            // Name does.
            return (await _repository.WithDetailsAsync())
            .WhereIf(input.ProjectId.HasValue, x => x.ProjectId == input.ProjectId)
            .WhereIf(input.SectionId.HasValue, x => x.SectionId == input.SectionId)
            .WhereIf(input.DepartmentId.HasValue, x => x.DepartmentId == input.DepartmentId)
            .WhereIf(input.JobId.HasValue, x => x.JobId == input.JobId)
            .WhereIf(!input.Code.IsNullOrWhiteSpace(), x => x.Code.Contains(input.Code))
            .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
            .WhereIf(!input.Filter.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Filter))
            ;
        }
        /// <summary>
        /// Resolved from LazyServiceProvider on each access rather than being injected through the
        /// constructor.
        /// </summary>
        private GbjlCacheManager CacheManager => LazyServiceProvider.GetRequiredService<GbjlCacheManager>();


        public virtual async Task<ListResultDto<GbjlMemberDto>> GetAllListAsync()
        {
            try
            {

                var items = await _repository.GetListAsync(true);
                // Enumerable OrderBy is stable, so the second call makes project name the main key
                // and section name the tie-breaker. Null names sort first.
                var newItems = items.OrderBy(d => d.SectionInfo?.Name).OrderBy(d => d.ProjectInfo?.Name).ToList();
                var dtos = ObjectMapper.Map<List<GbjlMember>, List<GbjlMemberDto>>(newItems);
                foreach (var dto in dtos)
                {
                    // The cache is read with the tenant set to null, which is the host. Disposing
                    // the scope restores the caller's tenant before the next member, and each
                    // member costs two sequential cache calls.
                    using (CurrentTenant.Change(null))
                    {
                        dto.Position = await CacheManager.GetCurrentPositionAsync(dto.Id);
                        dto.Daily = await CacheManager.GetCurrentDailyAsync(dto.Id);
                    }
                }
                return new ListResultDto<GbjlMemberDto>(dtos);
            }
            catch (Exception ex)
            {
                // Logs the exception, then rethrows it with its original stack so callers still
                // receive it.
                Logger.LogError(ex, ex.Message);
                throw;
            }
        }
    }
}
