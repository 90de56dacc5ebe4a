using Microsoft.Extensions.DependencyInjection.Extensions;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Registers what the Discord setup page edits.</summary>
internal static class DiscordSetupServices
{
    /// <summary>The settings file of the Discord section, next to the program.</summary>
    internal const string SettingsFileName = "Settings.json";

    /// <summary>Adds the <see cref="DiscordConfigurationService"/> on <see cref="SettingsFileName"/>; an empty file is created when there is none.</summary>
    internal static void AddDiscordSetup(this IServiceCollection services, IConfiguration configuration)
    {
        services.TryAddSingleton(_ =>
        {
            var path = Path.Combine(AppContext.BaseDirectory, SettingsFileName);
            if (!File.Exists(path))
            {
                File.WriteAllText(path, "{}" + Environment.NewLine);
            }

            return new DiscordConfigurationService(path, configuration);
        });
    }
}
