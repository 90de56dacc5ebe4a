using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlayerShopCurrencies;

/// <summary>
/// Represents the specific plugIn for the "Player shop currencies" feature.
/// </summary>
[PlugIn]
[Display(Name = "PlayerShopCurrenciesFeaturePlugIn_Name", Description = "PlayerShopCurrenciesFeaturePlugIn_Description", ResourceType = typeof(Properties.PlugInResources))]
[Guid("FF970BE2-DF92-4371-9FE0-C16E9DCA7AB9")]
public class PlayerShopCurrenciesFeaturePlugIn : IFeaturePlugIn, IDisabledByDefault, ISupportCustomConfiguration<PlayerShopCurrenciesConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <inheritdoc/>
	public PlayerShopCurrenciesConfiguration? Configuration { get; set; }

    /// <summary>
    /// Gets the active player shop currency configuration for the current game context from the "Player shop currencies" feature plugin, if available.
    /// </summary>
    /// <param name="gameContext">The game context to get the plugin data and settings for.</param>
    /// <returns>The current <see cref="PlayerShopCurrenciesConfiguration"/> if the shop currency feature plugin is present; otherwise, <see langword="null"/>.</returns>
    /// <remarks>
    /// When the shop currency feature plugin is present but no explicit configuration exists, this returns a new default configuration.
    /// </remarks>
    public static PlayerShopCurrenciesConfiguration? GetActiveConfiguration(IGameContext gameContext)
    {
        var featurePlugIn = gameContext.FeaturePlugIns.GetPlugIn<PlayerShopCurrenciesFeaturePlugIn>();

        // Null means the plug-in is not present in this game context. Returning null instead of
        // defaults keeps an absent feature distinct from an unconfigured one.
        if (featurePlugIn == null)
        {
            return null;
        }

        // If the plug-in is present but unconfigured, a fresh default is built on each call: no
        // coin kinds, no price items, limits of 1000 items and 1000000 coins. It is not stored on
        // the plug-in.
        return featurePlugIn.Configuration ?? new();
    }
	
	/// <inheritdoc/>
	public object? CreateDefaultConfig()
	{
		return new PlayerShopCurrenciesConfiguration();
	}
}
