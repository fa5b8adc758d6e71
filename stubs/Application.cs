// Stand-in for ABP's Volo.Abp.Ddd.Application packages (not served here): DTO bases, application services.
using System.Linq.Dynamic.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Features;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;

namespace Volo.Abp.Application.Dtos
{
    public class EntityDto<TKey>
    {
        public TKey Id { get; set; }
    }

    public class PagedAndSortedResultRequestDto
    {
        public int SkipCount { get; set; }
        /// <summary>
        /// No range check in this stub: ABP's request DTO validates MaxResultCount and caps it at
        /// 1000, while this stub passes any value to Take.
        /// </summary>
        public int MaxResultCount { get; set; } = 10;
        public string Sorting { get; set; }
    }

    public class PagedResultDto<T>
    {
        public long TotalCount { get; set; }
        public IReadOnlyList<T> Items { get; set; }
    }
}

namespace Volo.Abp.Application
{
    using Volo.Abp.Application.Services;

    // Without Autofac nothing injects properties: each ApplicationService that DI creates gets it here.
    public class AbpDddApplicationModule : AbpModule
    {
        public override void PostConfigureServices(ServiceConfigurationContext context)
        {
            var services = context.Services;
            for (var i = 0; i < services.Count; i++)
            {
                var descriptor = services[i];
                if (!descriptor.IsKeyedService && descriptor.ImplementationType is { } type && typeof(ApplicationService).IsAssignableFrom(type))
                {
                    services[i] = new ServiceDescriptor(descriptor.ServiceType, provider =>
                    {
                        var service = (ApplicationService)ActivatorUtilities.CreateInstance(provider, type);
                        service.LazyServiceProvider = provider.GetRequiredService<IAbpLazyServiceProvider>();
                        return service;
                    }, descriptor.Lifetime);
                }
            }
        }
    }
}

namespace Volo.Abp.Application.Services
{
    public interface IApplicationService;

    public interface IReadOnlyAppService<TDto, TKey, TGetListInput> : IApplicationService
    {
        Task<TDto> GetAsync(TKey id);
        Task<PagedResultDto<TDto>> GetListAsync(TGetListInput input);
    }

    public interface ICrudAppService<TDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
        : IReadOnlyAppService<TDto, TKey, TGetListInput>
    {
        Task<TDto> CreateAsync(TCreateInput input);
        Task<TDto> UpdateAsync(TKey id, TUpdateInput input);
        Task DeleteAsync(TKey id);
    }

    public abstract class ApplicationService : IApplicationService, ITransientDependency
    {
        public IAbpLazyServiceProvider LazyServiceProvider { get; set; }
        protected Type LocalizationResource { get; set; }
        protected Type ObjectMapperContext { get; set; }
        protected IObjectMapper ObjectMapper => LazyServiceProvider.LazyGetRequiredService<IObjectMapper>();
        protected IDataFilter DataFilter => LazyServiceProvider.LazyGetRequiredService<IDataFilter>();
        protected IFeatureChecker FeatureChecker => LazyServiceProvider.LazyGetRequiredService<IFeatureChecker>();
        protected IAuthorizationService AuthorizationService => LazyServiceProvider.LazyGetRequiredService<IAuthorizationService>();
        protected IStringLocalizer L => LazyServiceProvider.LazyGetRequiredService<IStringLocalizerFactory>().Create(LocalizationResource);

        protected virtual async Task CheckPolicyAsync(string policyName)
        {
            if (!string.IsNullOrEmpty(policyName))
            {
                await AuthorizationService.CheckAsync(policyName);
            }
        }
    }

    public abstract class ReadOnlyAppService<TEntity, TDto, TKey, TGetListInput>(IRepository<TEntity, TKey> repository)
        : ApplicationService, IReadOnlyAppService<TDto, TKey, TGetListInput>
        where TEntity : Entity<TKey>
        where TGetListInput : PagedAndSortedResultRequestDto
    {
        protected IRepository<TEntity, TKey> Repository { get; } = repository;
        protected virtual string GetPolicyName { get; set; }
        protected virtual string GetListPolicyName { get; set; }

        public virtual async Task<TDto> GetAsync(TKey id)
        {
            await CheckGetPolicyAsync();
            return await MapToGetOutputDtoAsync(await Repository.GetAsync(id));
        }

        public virtual async Task<PagedResultDto<TDto>> GetListAsync(TGetListInput input)
        {
            await CheckGetListPolicyAsync();
            var query = await CreateFilteredQueryAsync(input);
            var totalCount = await Repository.AsyncExecuter.CountAsync(query);
            query = string.IsNullOrEmpty(input.Sorting) ? query.OrderBy(e => e.Id) : query.OrderBy(input.Sorting);
            var entities = await Repository.AsyncExecuter.ToListAsync(query.Skip(input.SkipCount).Take(input.MaxResultCount));
            return new PagedResultDto<TDto> { TotalCount = totalCount, Items = await MapToGetListOutputDtosAsync(entities) };
        }

        protected virtual Task<IQueryable<TEntity>> CreateFilteredQueryAsync(TGetListInput input) => Repository.GetQueryableAsync();
        protected virtual Task<TDto> MapToGetOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TDto>(entity));
        protected virtual Task<TDto> MapToGetListOutputDtoAsync(TEntity entity) => Task.FromResult(ObjectMapper.Map<TEntity, TDto>(entity));

        protected virtual async Task<List<TDto>> MapToGetListOutputDtosAsync(List<TEntity> entities)
        {
            var dtos = new List<TDto>();
            foreach (var entity in entities) dtos.Add(await MapToGetListOutputDtoAsync(entity));
            return dtos;
        }

        protected virtual Task CheckGetPolicyAsync() => CheckPolicyAsync(GetPolicyName);
        protected virtual Task CheckGetListPolicyAsync() => CheckPolicyAsync(GetListPolicyName);
    }

    public abstract class CrudAppService<TEntity, TDto, TKey, TGetListInput, TCreateInput, TUpdateInput>(IRepository<TEntity, TKey> repository)
        : ReadOnlyAppService<TEntity, TDto, TKey, TGetListInput>(repository), ICrudAppService<TDto, TKey, TGetListInput, TCreateInput, TUpdateInput>
        where TEntity : Entity<TKey>
        where TGetListInput : PagedAndSortedResultRequestDto
    {
        protected virtual string CreatePolicyName { get; set; }
        protected virtual string UpdatePolicyName { get; set; }
        protected virtual string DeletePolicyName { get; set; }

        public virtual async Task<TDto> CreateAsync(TCreateInput input)
        {
            await CheckPolicyAsync(CreatePolicyName);
            // This stub only maps and inserts. ABP's CrudAppService also gives a Guid key a new id
            // and sets TenantId on IMultiTenant entities before inserting.
            var entity = await Repository.InsertAsync(ObjectMapper.Map<TCreateInput, TEntity>(input));
            return await MapToGetOutputDtoAsync(entity);
        }

        public virtual async Task<TDto> UpdateAsync(TKey id, TUpdateInput input)
        {
            await CheckPolicyAsync(UpdatePolicyName);
            var entity = await Repository.GetAsync(id);
            ObjectMapper.Map(input, entity);
            return await MapToGetOutputDtoAsync(await Repository.UpdateAsync(entity));
        }

        public virtual async Task DeleteAsync(TKey id)
        {
            await CheckPolicyAsync(DeletePolicyName);
            await Repository.DeleteAsync(id);
        }
    }
}
