/*
 * Registers the website mail services as singletons. The settings store reads renvolor-state.json
 * in the save folder under the application base directory. The challenge store's row backend is
 * looked up by that same state path, and the SMTP mailer is added last. TryAdd leaves any earlier
 * registration of a service in place.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace RENVOLOR.Web.AdminPanel.Services;

internal static class WebsiteMailServices
{
    internal static void AddWebsiteAccountMail(this IServiceCollection services)
    {
        services.TryAddSingleton(TimeProvider.System);
        services.TryAddSingleton(provider => new WebsiteMailSettingsStore(
            RenvolorStateStore.Open(
                Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json"),
                null),
            provider.GetRequiredService<IDataProtectionProvider>()));
        services.TryAddSingleton(provider => new WebsiteEmailChallengeStore(
            RenvolorPlayerStateRowStoreRegistry.GetBackend(
                provider.GetRequiredService<WebsiteMailSettingsStore>().StatePath),
            provider.GetRequiredService<IDataProtectionProvider>()));
        services.TryAddSingleton<IWebsiteConfirmationMail, SmtpWebsiteConfirmationMail>();
    }
}
