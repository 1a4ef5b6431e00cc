/*
 * Handles the creation of a new member by removing that member's cached entry, keyed by its code,
 * and then having the position-record repository create a table for the new member's id.
 */
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Records;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities.Events;
using Volo.Abp.EventBus;

namespace Zalvotia.Ics.Gbjl.LocalEventHandlers;

public class GbjlMemberLocalEventBusHandler : ILocalEventHandler<EntityCreatedEventData<GbjlMember>>, ITransientDependency
{
    private readonly IGbjlPositionRecordRepository RecordRepository;
    private readonly GbjlCacheManager CacheManager;
    public GbjlMemberLocalEventBusHandler(IGbjlPositionRecordRepository recordRepository, GbjlCacheManager cacheManager)
    {
        RecordRepository = recordRepository;
        CacheManager = cacheManager;
    }

    public virtual async Task HandleEventAsync(EntityCreatedEventData<GbjlMember> eventData)
    {
        // Cache removal runs first, so if table creation throws, the cache entry has already been
        // removed.
        await CacheManager.RemoveMemberAsync(eventData.Entity.Code);
        await RecordRepository.CreateTableAsync(eventData.Entity.Id);
    }
}
