/*
 * Serves department CRUD through ABP's CrudAppService, with a permission name for each operation.
 * Paged list queries can be narrowed by name, and one extra call returns every department without
 * filtering or paging.
 */
using System;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.Gbjl.Localization;
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using System.Linq;
using Volo.Abp.Application.Dtos;
using System.Threading.Tasks;

namespace Zalvotia.Ics.Gbjl.Infos
{
    public class GbjlDepartmentAppService : CrudAppService<GbjlDepartment, GbjlDepartmentDto, Guid, GbjlDepartmentGetListInput, CreateGbjlDepartmentDto, UpdateGbjlDepartmentDto>, IGbjlDepartmentAppService
    {
        private readonly IGbjlDepartmentRepository _repository;

        /// <summary>
        /// Reading one department and reading the paged list share a permission, while create,
        /// update and delete each have their own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gbjl.GbjlDepartment";
        protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlDepartment";
        protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlDepartment.Create";
        protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlDepartment.Update";
        protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlDepartment.Delete";

        public GbjlDepartmentAppService(IGbjlDepartmentRepository repository)
            : base(repository) => _repository = repository;


        protected override async Task<IQueryable<GbjlDepartment>> CreateFilteredQueryAsync(GbjlDepartmentGetListInput input)
        {
            // Name and Filter both test the Name column, so when both are given a row must contain
            // each; with Name "Sales" and Filter "North", only names containing both match. Empty
            // or whitespace values add no condition.
            return (await base.CreateFilteredQueryAsync(input))
            .WhereIf(!input.Name.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Name))
            .WhereIf(!input.Filter.IsNullOrWhiteSpace(), x => x.Name.Contains(input.Filter));
        }


        /// <summary>
        /// Skips CreateFilteredQueryAsync and paging, so every department is loaded and mapped with
        /// the same list mapping as the paged call.
        /// </summary>
        public virtual async Task<ListResultDto<GbjlDepartmentDto>> GetAllListAsync()
        {
            var list = await _repository.GetListAsync();
            return new ListResultDto<GbjlDepartmentDto>(await MapToGetListOutputDtosAsync(list));
        }

    }
}
