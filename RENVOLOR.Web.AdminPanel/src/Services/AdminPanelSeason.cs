using RENVOLOR.Interfaces;

using Microsoft.Extensions.DependencyInjection;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Instance season for the Admin Panel.</summary>
/// <param name="Season">Season of this instance.</param>
public sealed record AdminPanelSeason(string Season) {
    /// <summary>Current season of this admin panel instance; <see cref="RenvolorSeasonInstance"/> default for non-admin hosts.</summary>
    public static string Of(IServiceProvider services) => services.GetService<AdminPanelSeason>()?.Season ?? RenvolorSeasonInstance.Current;
}
