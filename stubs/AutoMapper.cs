// Stand-in for ABP's Volo.Abp.AutoMapper and Volo.Abp.ObjectMapping packages (not served here): an
// IObjectMapper backed by AutoMapper 14 that asserts the configuration of the maps added with validate.
using AutoMapper;
using AutoMapper.Internal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;
using Volo.Abp.ObjectMapping;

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
    public class AbpAutoMapperModule : AbpModule;

    public class AbpAutoMapperOptions
    {
        internal List<(Type Module, bool Validate)> Maps { get; } = [];

        public void AddMaps<TModule>(bool validate = false) => Maps.Add((typeof(TModule), validate));
    }

    public static class AbpAutoMapperServiceCollectionExtensions
    {
        /// <summary>
        /// TContext is ignored here: this registers the one IObjectMapper as a singleton, where ABP
        /// registers a mapper for IObjectMapper&lt;TContext&gt;.
        /// </summary>
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services) =>
            services.AddSingleton<IObjectMapper, AutoMapperObjectMapper>();
    }

    public class AutoMapperObjectMapper : IObjectMapper
    {
        private readonly IMapper _mapper;

        public AutoMapperObjectMapper(IOptions<AbpAutoMapperOptions> options)
        {
            var maps = options.Value.Maps;
            var configuration = new MapperConfiguration(c => maps.ForEach(m => c.AddMaps(m.Module.Assembly)));
            foreach (var profile in maps.Where(m => m.Validate).SelectMany(m => m.Module.Assembly.GetTypes())
                         .Where(t => typeof(Profile).IsAssignableFrom(t)))
            {
                configuration.Internal().AssertConfigurationIsValid(profile.FullName);
            }
            _mapper = configuration.CreateMapper();
        }

        public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) =>
            _mapper.Map(source, destination);
    }
}
