using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.Persistence;
using RENVOLOR.Stripe;
using RENVOLOR.Web.AdminPanel.Operations;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Registers the test top-ups of the test mode: the store, the simulated bank and the Stripe test cards.</summary>
internal static class WebsiteTestTopUpServices
{
    /// <summary>Adds the test top-up services; all share the state file of the shared state store.</summary>
    internal static void AddWebsiteTestTopUps(this IServiceCollection services)
    {
        services.TryAddSingleton(provider => new WebsiteTestTopUpStore(
            RenvolorStateStore.Open(RenvolorStateStore.StateFileName)!,
            provider.GetService<AdminAuditSettings>()));
        services.TryAddSingleton(provider => new WebsiteStripeTestSettings(
            RenvolorStateStore.Open(RenvolorStateStore.StateFileName)!,
            provider.GetRequiredService<IDataProtectionProvider>()));
        services.TryAddSingleton<StripeCheckoutClient>();
        // One instance, so its lock serialises every confirmation of an order.
        services.TryAddSingleton(provider => new WebsiteTestBankConfirmation(
            provider.GetRequiredService<WebsiteTestTopUpStore>(),
            provider.GetRequiredService<IPersistenceContextProvider>(),
            provider.GetRequiredService<IDataSource<GameConfiguration>>(),
            new CashShopCoinService(
                provider.GetRequiredService<IPersistenceContextProvider>(),
                provider.GetRequiredService<IDataSource<GameConfiguration>>())));
        services.TryAddSingleton<WebsiteStripeTestCheckout>();
    }
}
