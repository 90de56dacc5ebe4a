/*
 * Registers the cash shop as a feature plug-in with configurable CashShopSettings and a default
 * configuration. Other code calls GetSettings, where a null result means the plug-in is inactive.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CashShop;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.CashShopFeaturePlugIn_Name),
    Description = nameof(PlugInResources.CashShopFeaturePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("8F5E4988-DB22-4313-BDBD-09A680AD92F8")]
public class CashShopFeaturePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<CashShopSettings>, ISupportDefaultCustomConfiguration
{
    public CashShopSettings? Configuration { get; set; }

    /// <summary> Resolves the cash shop settings. Returns <c>null</c> when the cash shop feature plug-in is not active. </summary>
    public static CashShopSettings? GetSettings(IGameContext gameContext)
    {
        var plugIn = gameContext.FeaturePlugIns.GetPlugIn<CashShopFeaturePlugIn>();
        // An active plug-in without stored configuration yields fresh default settings, so null
        // can only mean inactive.
        return plugIn is null ? null : plugIn.Configuration ?? new();
    }

    public object CreateDefaultConfig() => new CashShopSettings();
}
