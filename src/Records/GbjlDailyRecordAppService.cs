/*
 * CRUD service for daily attendance records, plus a monthly report that marks each member on each
 * day as normal, late or absent. List queries filter records by member, time range, finished state
 * and the member's organisational fields. The report loads the month's records and all members
 * once, then builds every member's day grid in memory.
 */
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using Zalvotia.Ics.Gbjl.Records.Dtos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Records
{
    public class GbjlDailyRecordAppService : CrudAppService<GbjlDailyRecord,GbjlDailyRecordDto,Guid,GbjlDailyRecordGetListInput,CreateGbjlDailyRecordDto,UpdateGbjlDailyRecordDto>, IGbjlDailyRecordAppService
    {
        private readonly IGbjlDailyRecordRepository _repository;
        private readonly IGbjlMemberRepository _memberRepository;
        /// <summary>
        /// Reads and lists share one permission, while create, update and delete each require their
        /// own.
        /// </summary>
        protected override string GetPolicyName { get; set; } = "Gbjl.GbjlDailyRecord";
        protected override string GetListPolicyName { get; set; } = "Gbjl.GbjlDailyRecord";
        protected override string CreatePolicyName { get; set; } = "Gbjl.GbjlDailyRecord.Create";
        protected override string UpdatePolicyName { get; set; } = "Gbjl.GbjlDailyRecord.Update";
        protected override string DeletePolicyName { get; set; } = "Gbjl.GbjlDailyRecord.Delete";
        public GbjlDailyRecordAppService(IGbjlDailyRecordRepository repository, IGbjlMemberRepository memberRepository) : base(repository)
        {
            _repository = repository;
            _memberRepository = memberRepository;
        }

        /// <summary>
        /// Starts from WithDetailsAsync because several filters go through the Member navigation.
        /// </summary>
        protected override async Task<IQueryable<GbjlDailyRecord>> CreateFilteredQueryAsync(GbjlDailyRecordGetListInput input)
        {
            return (await _repository.WithDetailsAsync())
                .WhereIf(input.MemberId.HasValue, x => x.MemberId == input.MemberId)
                .WhereIf(input.StartDate.HasValue, x => x.StartTime >= input.StartDate)
                .WhereIf(input.EndDate.HasValue, x => x.StartTime < input.EndDate.Value.AddDays(1))
                .WhereIf(input.StartTime.HasValue, x => x.StartTime >= input.StartTime)
                .WhereIf(input.EndTime.HasValue, x => x.StartTime < input.EndTime)
                .WhereIf(input.IsFinished.HasValue, x => x.IsFinished == input.IsFinished)
                .WhereIf(input.ProjectId.HasValue, _ => _.Member.ProjectId == input.ProjectId)
                .WhereIf(input.SectionId.HasValue, _ => _.Member.SectionId == input.SectionId)
                .WhereIf(input.DepartmentId.HasValue, _ => _.Member.DepartmentId == input.DepartmentId)
                .WhereIf(input.JobId.HasValue, _ => _.Member.JobId == input.JobId)
                .WhereIf(!String.IsNullOrEmpty(input.Name), _ => _.Member.Name.Contains(input.Name!));
        }


        /// <summary>
        /// Only the year and month of input.Date matter. The range is capped at tomorrow, so future
        /// days are left out. For example, a request for 15 March when today is 10 March yields
        /// days 1 to 10.
        /// </summary>
        public virtual async Task<ListResultDto<GbjlDailyMonthlyReportDto>> GetMonthlyReportListAsync(GbjlDailyMonthlyReportGetListInput input)
        {
            var startTime = new DateTime(input.Date.Year, input.Date.Month, 1);
            var endTime=startTime.AddMonths(1);
            if(endTime>DateTime.Today.AddDays(1))
                endTime = DateTime.Today.AddDays(1);
            // All records in the range are loaded once and filtered per member and day in memory
            // below.
            var entities = await _repository.GetListAsync(_=>_.StartTime>=startTime&&_.StartTime<endTime);
            var members =await _memberRepository.GetListAsync(true);
            var items =members.OrderBy(d=>d.Name).Select(member=>new GbjlDailyMonthlyReportDto()
            {
                Member=ObjectMapper.Map<GbjlMember,GbjlMemberDto>(member),
                Items=new List<GbjlDailyMonthlyReportItemDto>()
            }).ToList();

            var tempTime = startTime;
            // Walks each day and, inside it, each member, so every member gets one entry per day
            // in date order. Members stay sorted by name.
            while (tempTime < endTime)
            {
                foreach (var memberItem in items)
                {
                    // The query is deferred and evaluated by both Any and Min below.
                    var memberRecords = entities.Where(d => d.MemberId == memberItem.Member.Id && d.StartTime >= tempTime && d.StartTime < tempTime.AddDays(1));
                    var monthlyReport = new GbjlDailyMonthlyReportItemDto()
                    {
                        Day = tempTime.Day,
                        State = GbjlDailyMemberMonthlyReportState.Absent
                    };
                    if (memberRecords.Any())
                    {
                        monthlyReport.StartTime = memberRecords.Min(d => d.StartTime);
                        // The member's earliest start that day decides the state: at or before
                        // 09:00 is Normal, so 09:00 exactly is Normal and 09:01 is Late.
                        monthlyReport.State = monthlyReport.StartTime <= tempTime.AddHours(9) ? GbjlDailyMemberMonthlyReportState.Normal : GbjlDailyMemberMonthlyReportState.Late;
                    }
                    memberItem.Items.Add(monthlyReport);
                }
                tempTime = tempTime.AddDays(1);
            }
            return new ListResultDto<GbjlDailyMonthlyReportDto>(items);
        }

    }
}
