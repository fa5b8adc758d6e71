// Stand-in for ABP's Volo.Abp.EventBus package (not served here): an in-process local bus that awaits each
// handler resolved in the current scope, and a distributed bus that, with no broker here, logs the event
// and hands it to the local bus.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Modularity;

namespace Volo.Abp.EventBus
{
    public interface ILocalEventHandler<in TEvent>
    {
        Task HandleEventAsync(TEvent eventData);
    }

    public class AbpEventBusModule : AbpModule
    {
        public override void PreConfigureServices(ServiceConfigurationContext context)
        {
            // Every class that implements ILocalEventHandler<T> is registered as that service.
            context.Services.OnExposing(exposing =>
            {
                foreach (var handler in exposing.ImplementationType.GetInterfaces()
                             .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ILocalEventHandler<>)))
                {
                    if (!exposing.ExposedTypes.Any(e => e.ServiceType == handler))
                    {
                        exposing.ExposedTypes.Add(new ServiceIdentifier(handler));
                    }
                }
            });
        }
    }
}

namespace Volo.Abp.EventBus.Local
{
    public interface ILocalEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData);
    }

    public class LocalEventBus(IServiceProvider serviceProvider) : ILocalEventBus, ITransientDependency
    {
        public async Task PublishAsync<TEvent>(TEvent eventData)
        {
            foreach (var handler in serviceProvider.GetServices<ILocalEventHandler<TEvent>>())
            {
                await handler.HandleEventAsync(eventData);
            }
        }
    }
}

namespace Volo.Abp.EventBus.Distributed
{
    public interface IDistributedEventBus
    {
        Task PublishAsync<TEvent>(TEvent eventData);
    }

    public class LocalDistributedEventBus(ILocalEventBus localEventBus, ILogger<LocalDistributedEventBus> logger)
        : IDistributedEventBus, ITransientDependency
    {
        public Task PublishAsync<TEvent>(TEvent eventData)
        {
            logger.LogInformation("Distributed event {EventType} published in process", typeof(TEvent).Name);
            return localEventBus.PublishAsync(eventData);
        }
    }
}
