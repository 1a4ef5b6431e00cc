/*
 * Holds distributed caches for each member's latest position and current daily record, both keyed
 * by member id, and for member lookups keyed by code. Every read and write switches to the host
 * context (tenant null), so entries are shared across tenants rather than split per tenant.
 * Entries set here are the state that the data app service reads when starting, ending and
 * uploading.
 */
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Records;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Distributed;
using Zalvotia.Ics.Gbjl.Records.Dtos;
using System;

namespace Zalvotia.Ics.Gbjl
{
    public class GbjlCacheManager:GbjlAppService,ITransientDependency
    {
        /// <summary>
        /// GetRequiredService resolves the cache on each access, while the member cache and
        /// repository below use the lazy variant.
        /// </summary>
        private IDistributedCache<GbjlPositionRecordDto, Guid> CurrentPositionCache => LazyServiceProvider.GetRequiredService<IDistributedCache<GbjlPositionRecordDto, Guid>>();
        
        private IDistributedCache<GbjlDailyRecordDto, Guid> CurrentDailyCache => LazyServiceProvider.GetRequiredService<IDistributedCache<GbjlDailyRecordDto, Guid>>();
       
        protected IDistributedCache<GbjlMember,string> MemberCache => LazyServiceProvider.LazyGetRequiredService<IDistributedCache<GbjlMember, string>>();
        private IGbjlMemberRepository MemberRepository => LazyServiceProvider.LazyGetRequiredService<IGbjlMemberRepository>();

        public virtual async Task<GbjlPositionRecordDto?> GetCurrentPositionAsync(Guid memberId)
        {
            using (CurrentTenant.Change(null))
            {
                return await CurrentPositionCache.GetAsync(memberId);
            }
        }
        public virtual async Task SetCurrentPositionAsync(Guid memberId, GbjlPositionRecordDto input)
        {
            using (CurrentTenant.Change(null))
            {
                // Position entries last 300 days, so a member's last known position survives long
                // gaps between uploads.
                await CurrentPositionCache.SetAsync(memberId, input, new DistributedCacheEntryOptions() { AbsoluteExpirationRelativeToNow = TimeSpan.FromDays(300)});
            }

        }

        public virtual async Task<GbjlDailyRecordDto?> GetCurrentDailyAsync(Guid memberId)
        {
            using (CurrentTenant.Change(null))
            {
                return await CurrentDailyCache.GetAsync(memberId);
            }
        }
        public virtual async Task SetCurrentDailyAsync(Guid memberId, GbjlDailyRecordDto input)
        {
            using (CurrentTenant.Change(null))
            {
                // Daily entries expire one day after each write, so a record that is not touched
                // again drops out of the cache by the following day.
                await CurrentDailyCache.SetAsync(memberId, input, new DistributedCacheEntryOptions() {AbsoluteExpirationRelativeToNow=TimeSpan.FromDays(1) });
            }

        }

        public virtual async Task<GbjlMember?> GetMemberAsync(string code)
        {
            using (CurrentTenant.Change(null))
            {
                // A code with no member in the repository still gets a default member built from
                // the code, and that default is cached. A member added later stays hidden behind
                // it until RemoveMemberAsync evicts the code.
                return await MemberCache.GetOrAddAsync(code,async ()=> await MemberRepository.GetByCodeAsync(code)??GbjlMember.GetDefault(code));
            }
        }

        public virtual async Task RemoveMemberAsync(string code)
        {
            using (CurrentTenant.Change(null))
            {
                await MemberCache.RemoveAsync(code);
            }
        }
    }
}
