// Stand-in for the Volo.Abp.AutoMapper, Volo.Abp.Caching, Volo.Abp.EventBus and Volo.Abp.MultiTenancy packages, which
// no registry here serves. The cache lies in Microsoft's in-memory IDistributedCache; with no broker here, the
// distributed event bus publishes in process and logs each event.
using System.Reflection;
using System.Text.Json;
using AutoMapper;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Volo.Abp.AutoMapper;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;
using Volo.Abp.Reflection;

namespace Volo.Abp.ObjectMapping
{
    public interface IObjectMapper
    {
        TDestination Map<TSource, TDestination>(TSource source);
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }
}

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperOptions
    {
        public List<Assembly> Assemblies { get; } = [];
        public bool Validate { get; private set; }

        public void AddMaps<TModule>(bool validate)
        {
            Assemblies.Add(typeof(TModule).Assembly);
            // Asking validation for one module validates the maps of every added assembly here;
            // ABP validates only the profiles of the modules that asked.
            Validate |= validate;
        }
    }

    public class AutoMapperObjectMapper : IObjectMapper
    {
        private readonly IMapper _mapper;

        public AutoMapperObjectMapper(IOptions<AbpAutoMapperOptions> options)
        {
            var configuration = new MapperConfiguration(cfg => cfg.AddMaps(options.Value.Assemblies));
            if (options.Value.Validate)
            {
                configuration.AssertConfigurationIsValid();
            }
            _mapper = configuration.CreateMapper();
        }

        public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) => _mapper.Map(source, destination);
    }

    public class AbpAutoMapperModule : AbpModule
    {
        // The maps are built, and validated where asked, at start: a bad map stops the start.
        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            context.ServiceProvider.GetRequiredService<IObjectMapper>();
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class AbpAutoMapperServiceCollectionExtensions
    {
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
        {
            // TContext is ignored: one shared IObjectMapper is registered, whereas ABP registers a
            // mapper for that context.
            return services.AddSingleton<IObjectMapper, AutoMapperObjectMapper>();
        }
    }
}

namespace Volo.Abp.Caching
{
    public interface IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
    {
        Task<TCacheItem?> GetAsync(TCacheKey key);
        Task SetAsync(TCacheKey key, TCacheItem value, DistributedCacheEntryOptions options);
        Task<TCacheItem?> GetOrAddAsync(TCacheKey key, Func<Task<TCacheItem>> factory);
        Task RemoveAsync(TCacheKey key);
    }

    public class DistributedCache<TCacheItem, TCacheKey>(IDistributedCache cache) : IDistributedCache<TCacheItem, TCacheKey>
        where TCacheItem : class
    {
        private static string NormalizeKey(TCacheKey key) => $"{typeof(TCacheItem).FullName}:{key}";

        public async Task<TCacheItem?> GetAsync(TCacheKey key)
        {
            var bytes = await cache.GetAsync(NormalizeKey(key));
            return bytes == null ? null : JsonSerializer.Deserialize<TCacheItem>(bytes);
        }

        public Task SetAsync(TCacheKey key, TCacheItem value, DistributedCacheEntryOptions options)
        {
            return cache.SetAsync(NormalizeKey(key), JsonSerializer.SerializeToUtf8Bytes(value), options);
        }

        public async Task<TCacheItem?> GetOrAddAsync(TCacheKey key, Func<Task<TCacheItem>> factory)
        {
            var item = await GetAsync(key);
            if (item == null)
            {
                // Here concurrent misses each run the factory, whereas ABP locks around it; the
                // item is also stored with no expiry rather than with ABP's default entry options.
                item = await factory();
                await SetAsync(key, item, new DistributedCacheEntryOptions());
            }
            return item;
        }

        public Task RemoveAsync(TCacheKey key) => cache.RemoveAsync(NormalizeKey(key));
    }
}

namespace Volo.Abp.EventBus
{
    public interface ILocalEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }
}

namespace Volo.Abp.EventBus.Local
{
    // Calls each ILocalEventHandler<TEvent> class of the module assemblies.
    public class LocalEventBus(IServiceProvider serviceProvider, ITypeFinder typeFinder) : ITransientDependency
    {
        public async Task PublishAsync<TEvent>(TEvent eventData)
        {
            foreach (var type in typeFinder.Types.Where(t => !t.IsAbstract && t.IsAssignableTo(typeof(ILocalEventHandler<TEvent>))))
            {
                await ((ILocalEventHandler<TEvent>)serviceProvider.GetRequiredService(type)).HandleEventAsync(eventData);
            }
        }
    }
}

namespace Volo.Abp.EventBus.Distributed
{
    public interface IDistributedEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData) where TEvent : class;
    }

    public class LocalDistributedEventBus(ILogger<LocalDistributedEventBus> logger) : IDistributedEventBus, ISingletonDependency
    {
        public Task PublishAsync<TEvent>(TEvent eventData) where TEvent : class
        {
            // This only logs, and no handler runs, whereas ABP's LocalDistributedEventBus hands
            // the event to in-process handlers.
            logger.LogInformation("Published {EventName}: {EventData}", typeof(TEvent).Name, JsonSerializer.Serialize(eventData));
            return Task.CompletedTask;
        }
    }
}

namespace Volo.Abp.MultiTenancy
{
    public interface ICurrentTenant
    {
        Guid? Id { get; }
        IDisposable Change(Guid? id);
    }

    public class CurrentTenant : ICurrentTenant, ISingletonDependency
    {
        private readonly AsyncLocal<Guid?> _id = new();

        public Guid? Id => _id.Value;

        public IDisposable Change(Guid? id)
        {
            var parentId = _id.Value;
            _id.Value = id;
            return new DisposeAction(() => _id.Value = parentId);
        }
    }
}
