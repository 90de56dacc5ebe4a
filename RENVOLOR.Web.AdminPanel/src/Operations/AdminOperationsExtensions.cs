/*
 * Registers the admin operation classes, their shared services and fallback implementations in
 * dependency injection. Operation classes and the executor are added as scoped, so within one
 * scope the operation classes share one AdminOperationExecutor and one caller context. Shared
 * services such as settings, the audit repository and the world registry use TryAdd, so a
 * registration made earlier by the host or a test is kept. The fallback context and audit
 * repository are used only when nothing else was registered for those types.
 */
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Worlds;
using Microsoft.Extensions.DependencyInjection.Extensions;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.Extensions.DependencyInjection;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Registers console-free operations and explicit fail-closed test
/// defaults. Real hosts override the context/audit repository below.</summary>
public static class AdminOperationsExtensions
{
    /// <summary>
    /// Returns the same collection so calls can be chained.
    /// </summary>
    public static IServiceCollection AddAdminReadOperations(this IServiceCollection services)
    {
        // The system clock is registered only if no TimeProvider was registered before.
        services.TryAddSingleton(TimeProvider.System);
        // Values must survive the short stay on the confirmation page.
        services.TryAddSingleton<AdminChangeConfirmation>();
        services.AddScoped<ConfigurationWriteOperations>();
        services.AddScoped<ShopEditorOperations>();
        services.AddScoped<PluginWriteOperations>();
        services.AddScoped<VipAdminOperations>();
        services.AddScoped<ContentActivationOperations>();
        services.AddScoped<ConfigurationTaskOperations>();
        services.AddScoped<CharacterToolsOperations>();
        services.AddScoped<CharacterWriteOperations>();
        services.AddScoped<GmManagerOperations>();
        services.AddScoped<AccountReadOperations>();
        services.AddScoped<ServerReadOperations>();
        services.AddScoped<GuildReadOperations>();
        services.AddScoped<ConfigurationReadOperations>();
        services.AddScoped<PluginReadOperations>();
        services.AddScoped<MiniGameReadOperations>();
        services.AddScoped<ItemExchange.ItemExchangeOperations>();
        // These fallbacks take effect only when no IAdminOperationContext or IAdminAuditRepository
        // was registered before this call.
        services.TryAddScoped<IAdminOperationContext, UnconfiguredAdminOperationContext>();
        services.TryAddSingleton<IAdminAuditRepository,
            UnconfiguredAdminAuditRepository>();
        services.TryAddSingleton<AdminWriteSettings>();
        services.TryAddSingleton<AdminAuditSettings>();
        services.TryAddSingleton<AdminLogAccess>();
        // The server's own appsettings.json, which it reads its logging levels from at start.
        services.TryAddSingleton(new LoggingConfigurationService(
            Path.Combine(AppContext.BaseDirectory, "appsettings.json")));
        // Scoped, so each scope gets its own executor bound to that scope's caller context.
        services.AddScoped<AdminOperationExecutor>();
        services.AddScoped<ServerWriteOperations>();
        services.AddScoped<PlayerWriteOperations>();
        services.AddScoped<LiveGameOperations>();
        services.AddScoped<PluginAdminOperations>();
        services.AddScoped<AccountWriteOperations>();
        services.AddScoped<CashShopOperations>();
        services.AddScoped<CastleSiegeOperations>();
        services.AddScoped<LogOperations>();
        services.AddScoped<AuditReadOperations>();
        // Season-matched registry file. A test or host may pre-register the
        // real world registry.
        services.TryAddSingleton<WorldRegistryService>(_ =>
            new WorldRegistryService(ResolveWorldsFile(),
                RenvolorSeasonInstance.IsSeasonNine
                    ? WorldSeason.SeasonNine
                    : WorldSeason.SeasonSix));
        services.AddScoped<WorldsOperations>();
        services.AddScoped<CashShopCoinService>();
        services.AddScoped<CashShopCoinDelivery>();
        services.AddScoped<BankTopUpService>();
        services.AddScoped<RenvolorSkillService>();
        services.AddScoped<CastleSiegeManagementService>();
        services.AddScoped<MaintenanceToolsOperations>();
        services.AddScoped<JewelBankOperations>();
        services.AddScoped<EconomyDashboardOperations>();
        services.AddScoped<EventRewardsOperations>();
        services.AddScoped<ServerSettingsOperations>();
        services.AddScoped<GiftBoxAdminOperations>();
        services.AddScoped<BanAdminOperations>();
        services.AddScoped<NewsAdminOperations>();
        return services;
    }

    /// <summary>
    /// Combines the default save folder with the season-specific file name derived from
    /// "renvolor-worlds.json".
    /// </summary>
    private static string ResolveWorldsFile()
    {
        return Path.Combine(RenvolorSaveFolder.Default.Directory,
            RenvolorSeasonInstance.SaveFileFor(RenvolorSeasonInstance.Current, "renvolor-worlds.json"));
    }
}
