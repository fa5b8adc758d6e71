// Stand-in for ABP's Volo.Abp.Authorization and Volo.Abp.Features packages (not served here). Sign-in and
// permission management belong to the platform that hosts the module, so the IAuthorizationService here
// grants exactly the permission names listed under "Permissions" in configuration, and the feature
// checker reads "Features:<name>".
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Authorization;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Authorization
{
    public class AbpAuthorizationException(string message) : Exception(message);

    public class ConfigurationAuthorizationService(IConfiguration configuration) : IAuthorizationService, ITransientDependency
    {
        /// <summary>
        /// This overload always fails in this stub, unlike ASP.NET Core's
        /// DefaultAuthorizationService, which evaluates the requirements.
        /// </summary>
        public Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object resource, IEnumerable<IAuthorizationRequirement> requirements) =>
            Task.FromResult(AuthorizationResult.Failed());

        public Task<AuthorizationResult> AuthorizeAsync(ClaimsPrincipal user, object resource, string policyName) =>
            Task.FromResult(configuration.GetSection("Permissions").GetChildren().Any(p => p.Value == policyName)
                ? AuthorizationResult.Success()
                : AuthorizationResult.Failed());
    }
}

namespace Microsoft.AspNetCore.Authorization
{
    public static class AbpAuthorizationServiceExtensions
    {
        /// <summary>
        /// Checks an empty ClaimsPrincipal here, not the current user as ABP does.
        /// </summary>
        public static async Task<bool> IsGrantedAsync(this IAuthorizationService authorizationService, string policyName) =>
            (await authorizationService.AuthorizeAsync(new ClaimsPrincipal(), null, policyName)).Succeeded;

        public static async Task CheckAsync(this IAuthorizationService authorizationService, string policyName)
        {
            if (!await authorizationService.IsGrantedAsync(policyName))
            {
                throw new AbpAuthorizationException("Authorization failed! Given policy has not granted: " + policyName);
            }
        }
    }
}

namespace Volo.Abp.Features
{
    public interface IFeatureChecker
    {
        Task<bool> IsEnabledAsync(string name);
    }

    public class ConfigurationFeatureChecker(IConfiguration configuration) : IFeatureChecker, ITransientDependency
    {
        public Task<bool> IsEnabledAsync(string name) =>
            Task.FromResult(bool.TryParse(configuration["Features:" + name], out var enabled) && enabled);
    }
}
