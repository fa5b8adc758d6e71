// Stand-in for the platform's MessageNumber, AlarmClose and SMS modules, which are not to be had: their
// module classes and the types this module uses, and an SMS module whose handler stands in for the SMS
// gateway by logging each message; it sends nothing.
using Microsoft.Extensions.Logging;
using Volo.Abp.DependencyInjection;
using Volo.Abp.EventBus;
using Volo.Abp.Modularity;
using Zalvotia.Ics.AlarmClose.Infos.Dtos;

namespace Zalvotia.Ics.MessageNumber
{
    public class MessageNumberDomainSharedModule : AbpModule;
}

namespace Zalvotia.Ics.MessageNumber.Toolbars
{
    public interface IMessageNumberAppServiceContributor
    {
        Task<MessageNumberInfo> GetInfoAsync();
    }

    public class MessageNumberInfo
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
    }
}

namespace Zalvotia.Ics.AlarmClose
{
    public class AlarmCloseApplicationModule : AbpModule;
}

namespace Zalvotia.Ics.AlarmClose.Infos
{
    public interface IAlarmCloseAppService
    {
        string Module { get; }
        Task<CloseInfoDto> CloseAsync(Guid id, CloseInfoInputDto input);
        Task<CloseInfoDto> GetAsync(Guid id);
        Task<CloseRateReportDto> GetRateAsync();
    }
}

namespace Zalvotia.Ics.AlarmClose.Infos.Dtos
{
    public class CloseInfoInputDto
    {
        public bool IsClosed { get; set; }
        public DateTime CloseTime { get; set; }
        public Guid? CloserId { get; set; }
        public string CloserName { get; set; }
        public string ProblemReason { get; set; }
        public string TreatmentMethod { get; set; }
        public string ProcessingResults { get; set; }
    }

    public class CloseInfoDto : CloseInfoInputDto
    {
        public Guid Id { get; set; }
    }

    public class CloseRateReportDto
    {
        public string Name { get; set; }
        public double Value { get; set; }
    }
}

namespace Zalvotia.Abp.Sms.Messages
{
    public class SimpleSmsMessage
    {
        public string AlertType { get; set; }
        public DateTime AlertTime { get; set; }
        public string ClientName { get; set; }
        public string SmsServer { get; set; }
        public string Module { get; set; }
        public Guid? TenantId { get; set; }
        public string[] PhoneNumbers { get; set; }
        public Dictionary<string, string> ExtendData { get; set; }
    }

    public class SmsGatewayModule : AbpModule;

    public class SmsGatewayLocalEventHandler(ILogger<SmsGatewayLocalEventHandler> logger)
        : ILocalEventHandler<SimpleSmsMessage>, ITransientDependency
    {
        public Task HandleEventAsync(SimpleSmsMessage message)
        {
            logger.LogInformation("SMS to {PhoneNumbers}: {AlertType}, {ClientName}, {ExtendData}",
                string.Join(",", message.PhoneNumbers), message.AlertType, message.ClientName,
                string.Join("; ", message.ExtendData.Select(d => d.Key + ": " + d.Value)));
            return Task.CompletedTask;
        }
    }
}
