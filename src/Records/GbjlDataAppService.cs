/*
 * Drives a member's working day: StartDailyAsync opens a daily record, UploadAsync attaches
 * positions to it, and EndDailyAsync closes it. The current daily record and last position live in
 * GbjlCacheManager, keyed by member id, and each method decides from the cached daily record
 * rather than querying the repository. Each step persists to a repository, publishes a distributed
 * event and then refreshes the cache.
 */
using AutoMapper.Internal.Mappers;
using Zalvotia.Ics.Gbjl.Localization;
using Zalvotia.Ics.Gbjl.Records.Dtos;
using Zalvotia.Ics.Gbjl.Records.Etos;
using System;
using System.Threading.Tasks;
using Volo.Abp;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Services;

namespace Zalvotia.Ics.Gbjl.Records
{
    public class GbjlDataAppService : GbjlAppService, ITransientDependency
    {
        private GbjlCacheManager CacheManager => LazyServiceProvider.GetRequiredService<GbjlCacheManager>();
        private IGbjlPositionRecordRepository RecordRepository => LazyServiceProvider.GetRequiredService<IGbjlPositionRecordRepository>();
        private IGbjlDailyRecordRepository DailyRepository => LazyServiceProvider.GetRequiredService<IGbjlDailyRecordRepository>();
        private IDistributedEventBus DistributedEventBus => LazyServiceProvider.GetRequiredService<IDistributedEventBus>();
        /// <summary>
        /// Idempotent within a day: an unfinished record started today is returned as is.
        /// Otherwise, including when today's record is already finished, a new record is created.
        /// </summary>
        public virtual async Task<GbjlDailyRecordDto> StartDailyAsync(Guid memberId, StartDailyInputDto input)
        {
            var daily = await CacheManager.GetCurrentDailyAsync(memberId);
            if (daily is not null && daily.StartTime >= DateTime.Today && !daily.IsFinished)
            {
                return daily;
            }
            // The record is built from a create DTO with zero seconds and unfinished state, so
            // creation goes through the same mapping as the CRUD service.
            var entity = ObjectMapper.Map<CreateGbjlDailyRecordDto, GbjlDailyRecord>(
                new CreateGbjlDailyRecordDto()
                {
                    MemberId = memberId,
                    StartTime = DateTime.Now,
                    StartLng = input.Lng,
                    StartLat = input.Lat,
                    IsFinished = false,
                    TotalSeconds = 0
                });
            entity = await DailyRepository.InsertAsync(entity);
            var eto = ObjectMapper.Map<GbjlDailyRecord, GbjlDailyRecordEto>(entity);
            await DistributedEventBus.PublishAsync(eto);

            // The cached copy is mapped from the inserted entity, so it carries the generated id
            // that EndDailyAsync and UploadAsync later read.
            daily = ObjectMapper.Map<GbjlDailyRecord, GbjlDailyRecordDto>(entity);
            await CacheManager.SetCurrentDailyAsync(memberId, daily);
            return daily;
        }

        public virtual async Task<GbjlDailyRecordDto> EndDailyAsync(Guid memberId, EndDailyInputDto input)
        {
            // Ending is refused until after 17:30 local time, so a request at exactly 17:30:00 is
            // still rejected.
            if (DateTime.Now <= DateTime.Today.AddHours(17).AddMinutes(30))
                throw new UserFriendlyException("CheckEndDailyTime", "Ics.GBJL:100002");
            var daily = await CacheManager.GetCurrentDailyAsync(memberId);
            // Only presence and finished state are checked here, not the start date.
            if (daily is null || daily.IsFinished)
            {
                throw new UserFriendlyException("CheckEndDaily", "Ics.GBJL:100001");
            }
            input.DailyId = daily.Id;
            var entity = await DailyRepository.GetAsync(input.DailyId);
            entity.IsFinished = true;
            entity.EndTime = DateTime.Now;
            entity.FinishedLat = input.Lat;
            entity.FinishedLng = input.Lng;
            // Duration is measured in whole seconds from start to end, so a start at 08:50 and an
            // end at 17:40 give 31800.
            entity.TotalSeconds = Convert.ToUInt32((entity.EndTime.Value - entity.StartTime).TotalSeconds);
            // Saved immediately, then the cache is overwritten with the finished record. A later
            // StartDailyAsync therefore sees it as finished and creates a new one.
            entity = await DailyRepository.UpdateAsync(entity, true);
            daily = ObjectMapper.Map<GbjlDailyRecord, GbjlDailyRecordDto>(entity);
            await CacheManager.SetCurrentDailyAsync(memberId, daily);

            var eto = ObjectMapper.Map<GbjlDailyRecordDto, GbjlDailyRecordEto>(daily);
            // The event is mapped from the DTO, so the tenant id is copied from the entity.
            eto.TenantId = entity.TenantId;
            await DistributedEventBus.PublishAsync(eto);
            return daily;
        }

        public virtual async Task UploadAsync(Guid memberId, CreateGbjlPositionRecordDto input)
        {
            var daily = await CacheManager.GetCurrentDailyAsync(memberId);
            // Only the start date is checked, so positions attach to today's record whether or not
            // it has ended.
            if (daily is null || daily.StartTime < DateTime.Today)
            {
                throw new UserFriendlyException("UploadCheckDaily", "Ics.GBJL:100003");
            }
            input.DailyId = daily.Id;
            var entity = ObjectMapper.Map<CreateGbjlPositionRecordDto, GbjlPositionRecord>(input);
            await RecordRepository.InsertAsync(memberId, entity);
            var dto = ObjectMapper.Map<GbjlPositionRecord, GbjlPositionRecordDto>(entity);
            var eto = ObjectMapper.Map<GbjlPositionRecord, GbjlPositionRecordEto>(entity);
            // The tenant and member ids are set by hand on the event after mapping.
            eto.TenantId =CurrentTenant.Id;
            eto.MemberId = memberId;
            await DistributedEventBus.PublishAsync(eto);
            await CacheManager.SetCurrentPositionAsync(memberId, dto);
        }

    }
}
