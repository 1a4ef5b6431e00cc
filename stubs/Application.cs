// Stand-in for the Volo.Abp.Ddd.Application and Volo.Abp.Authorization packages, which no registry here serves:
// the application service bases, the DTO bases and the policy check against the signed-in user's permissions.
using System.Linq.Dynamic.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Authorization;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.Application
{
    public class AbpDddApplicationModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddHttpContextAccessor();
            context.Services.AddDistributedMemoryCache();
            context.Services.AddSingleton(typeof(IDistributedCache<,>), typeof(DistributedCache<,>));
        }

        // No Autofac here: the container sets LazyServiceProvider on each application service it creates.
        public override void PostConfigureServices(ServiceConfigurationContext context)
        {
            var services = context.Services;
            for (var i = 0; i < services.Count; i++)
            {
                var descriptor = services[i];
                var type = descriptor.IsKeyedService ? null : descriptor.ImplementationType;
                if (type?.IsAssignableTo(typeof(ApplicationService)) != true)
                {
                    continue;
                }
                services[i] = ServiceDescriptor.Describe(descriptor.ServiceType, provider =>
                {
                    var service = (ApplicationService)ActivatorUtilities.CreateInstance(provider, type);
                    service.LazyServiceProvider = provider.GetRequiredService<IAbpLazyServiceProvider>();
                    return service;
                }, descriptor.Lifetime);
            }
        }
    }
}

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService : IRemoteService
    {
    }

    public abstract class ApplicationService : IApplicationService, ITransientDependency
    {
        internal const string PermissionClaimType = "permission";

        public IAbpLazyServiceProvider LazyServiceProvider { get; set; } = default!;
        protected Type? ObjectMapperContext { get; set; }
        protected Type? LocalizationResource { get; set; }
        /// <summary>
        /// Always resolves the default IObjectMapper and ignores ObjectMapperContext, whereas ABP
        /// maps through the mapper for that context type when one is set.
        /// </summary>
        protected IObjectMapper ObjectMapper => LazyServiceProvider.LazyGetRequiredService<IObjectMapper>();
        protected ICurrentTenant CurrentTenant => LazyServiceProvider.LazyGetRequiredService<ICurrentTenant>();
        protected ILogger Logger => LazyServiceProvider.LazyGetRequiredService<ILoggerFactory>().CreateLogger(GetType().FullName!);

        protected void CheckPolicy(string? policyName)
        {
            var user = LazyServiceProvider.LazyGetRequiredService<IHttpContextAccessor>().HttpContext?.User;
            // Passes only when the user has a claim of type "permission" equal to the policy name;
            // ABP instead checks the policy through its authorization service and permission
            // grants.
            if (policyName != null && user?.HasClaim(PermissionClaimType, policyName) != true)
            {
                throw new AbpAuthorizationException("Authorization failed! Given policy has not granted: " + policyName);
            }
        }
    }

    public abstract class CrudAppService<TEntity, TEntityDto, TKey, TGetListInput, TCreateInput, TUpdateInput> : ApplicationService
        where TEntity : Entity<TKey>
        where TGetListInput : PagedAndSortedResultRequestDto
    {
        protected IRepository<TEntity, TKey> Repository { get; }
        protected virtual string? GetPolicyName { get; set; }
        protected virtual string? GetListPolicyName { get; set; }
        protected virtual string? CreatePolicyName { get; set; }
        protected virtual string? UpdatePolicyName { get; set; }
        protected virtual string? DeletePolicyName { get; set; }

        protected CrudAppService(IRepository<TEntity, TKey> repository) => Repository = repository;

        public virtual async Task<TEntityDto> GetAsync(TKey id)
        {
            CheckPolicy(GetPolicyName);
            return ObjectMapper.Map<TEntity, TEntityDto>(await Repository.GetAsync(id));
        }

        public virtual async Task<PagedResultDto<TEntityDto>> GetListAsync(TGetListInput input)
        {
            CheckPolicy(GetListPolicyName);
            var query = await CreateFilteredQueryAsync(input);
            var totalCount = query.Count();
            // With no Sorting, the query stays unordered here, whereas ABP applies a default order
            // before paging.
            if (!input.Sorting.IsNullOrWhiteSpace())
            {
                query = query.OrderBy(input.Sorting);
            }
            var entities = query.Skip(input.SkipCount).Take(input.MaxResultCount).ToList();
            return new PagedResultDto<TEntityDto>(totalCount, await MapToGetListOutputDtosAsync(entities));
        }

        public virtual async Task<TEntityDto> CreateAsync(TCreateInput input)
        {
            CheckPolicy(CreatePolicyName);
            var entity = await Repository.InsertAsync(ObjectMapper.Map<TCreateInput, TEntity>(input));
            return ObjectMapper.Map<TEntity, TEntityDto>(entity);
        }

        public virtual async Task<TEntityDto> UpdateAsync(TKey id, TUpdateInput input)
        {
            CheckPolicy(UpdatePolicyName);
            var entity = ObjectMapper.Map(input, await Repository.GetAsync(id));
            return ObjectMapper.Map<TEntity, TEntityDto>(await Repository.UpdateAsync(entity));
        }

        public virtual async Task DeleteAsync(TKey id)
        {
            CheckPolicy(DeletePolicyName);
            await Repository.DeleteAsync(id);
        }

        protected virtual async Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input)
        {
            return await Repository.GetQueryableAsync();
        }

        protected virtual Task<List<TEntityDto>> MapToGetListOutputDtosAsync(List<TEntity> entities)
        {
            return Task.FromResult(ObjectMapper.Map<List<TEntity>, List<TEntityDto>>(entities));
        }
    }
}

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; } = default!;
    }

    public class ListResultDto<T>
    {
        public IReadOnlyList<T> Items { get; set; } = [];

        public ListResultDto()
        {
        }

        public ListResultDto(IReadOnlyList<T> items) => Items = items;
    }

    public class PagedResultDto<T>(long totalCount, IReadOnlyList<T> items) : ListResultDto<T>(items)
    {
        public long TotalCount { get; set; } = totalCount;
    }

    public class PagedAndSortedResultRequestDto
    {
        public string? Sorting { get; set; }
        public int SkipCount { get; set; }
        /// <summary>
        /// There is no range check here; in ABP, a MaxResultCount above 1000 or a negative
        /// SkipCount fails input validation.
        /// </summary>
        public int MaxResultCount { get; set; } = 10;
    }
}

namespace Volo.Abp.Authorization
{
    public class AbpAuthorizationException(string message) : BusinessException("Volo.Authorization:010001", message);
}
