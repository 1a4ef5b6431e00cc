/*
 * Serves message-record CRUD through ABP's CrudAppService, with a permission name for each
 * operation. The list query loads records with their details and can be narrowed by the owning
 * member or by that member's project, section, department or job. Paging, sorting and mapping stay
 * with the base class.
 */
using System.Threading.Tasks;
using Zalvotia.Ics.Gbjl.Records.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.Gbjl.Localization;
using Volo.Abp.Domain.Repositories;
using System;
using System.Linq;


namespace Zalvotia.Ics.Gbjl.Records
{
    public class GbjlMessageRecordAppService :
        CrudAppService<
            GbjlMessageRecord, //The GbjlMessageRecord entity
            GbjlMessageRecordDto, //Used to show GbjlMessageRecords
            Guid, //Primary key of the gbjlMessageRecord entity
            GbjlMessageRecordGetListInput, //Used for paging/sorting
            CreateGbjlMessageRecordDto, //Used to create a new gbjlMessageRecord
            UpdateGbjlMessageRecordDto>, //Used to update a gbjlMessageRecord
            IGbjlMessageRecordAppService //implement the IGbjlMessageRecordAppService
    {
        private readonly IGbjlMessageRecordRepository _repository;

        /// <summary>
        /// Get and list share one permission, while each write operation has its own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gbjl.GbjlMessageRecord";
        protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlMessageRecord";
        protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlMessageRecord.Create";
        protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlMessageRecord.Update";
        protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlMessageRecord.Delete";

        public GbjlMessageRecordAppService(IGbjlMessageRecordRepository repository)
            : base(repository)
        {
            _repository = repository;
        }

        protected override async Task<IQueryable<GbjlMessageRecord>> CreateFilteredQueryAsync(GbjlMessageRecordGetListInput input)
        {
            // Starts from WithDetailsAsync instead of the base query so the filters can read
            // x.Member. Each non-null id adds one equality condition, and the conditions combine
            // with AND. For example, MemberId plus DepartmentId returns that member's records only
            // if the member is in that department; otherwise the result is empty.
            return (await _repository.WithDetailsAsync())
                .WhereIf(input.MemberId != null, x => x.MemberId == input.MemberId)
                .WhereIf(input.ProjectId != null, x => x.Member.ProjectId == input.ProjectId)
                .WhereIf(input.SectionId != null, x => x.Member.SectionId == input.SectionId)
                .WhereIf(input.DepartmentId != null, x => x.Member.DepartmentId == input.DepartmentId)
                .WhereIf(input.JobId != null, x => x.Member.JobId == input.JobId);
        }
    }
}
