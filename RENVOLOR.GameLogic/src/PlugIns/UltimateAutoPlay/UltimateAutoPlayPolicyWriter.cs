/*
 * Turns an Ultimate Autoplay configuration and a VIP level into the compact JSON string sent to
 * clients. The string holds version 2, a global enabled flag, a VIP flag and level, and one entry
 * per feature. Each feature entry carries its mode number, whether it's on, whether it's locked
 * for lack of VIP, and the minimum VIP level it needs. A fixed string covers the case where no
 * configuration is available.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RENVOLOR.GameLogic.PlugIns.UltimateAutoPlay;

/// <summary>Serialises the compact, versioned policy packet consumed by the client.</summary>
public static class UltimateAutoPlayPolicyWriter
{
    /// <summary>
    /// Has an empty features object, unlike Write's output with the global switch off, which still
    /// lists every feature.
    /// </summary>
    public const string DisabledPolicyJson = """{"v":2,"enabled":false,"isVip":false,"vipLevel":0,"features":{}}""";

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = false
    };

    /// <summary>
    /// A true flag maps to level 2, so it also unlocks HigherVipOnly features.
    /// </summary>
    public static string Write(UltimateAutoPlayConfiguration cfg, bool plugInActive, bool isVip)
        => Write(cfg, plugInActive, isVip ? 2 : 0);

    public static string Write(UltimateAutoPlayConfiguration cfg, bool plugInActive, int vipLevel)
    {
        // Negative levels become 0. When globalOn is false, every feature comes out off and
        // unlocked.
        vipLevel = Math.Max(0, vipLevel);
        var globalOn = plugInActive && cfg.Enabled;
        var f = new Dictionary<string, object>(capacity: 9)
        {
            ["sparkleGuide"] = Feature(cfg.SparkleGuide, globalOn, vipLevel),
            ["extrasTown"] = Feature(cfg.ExtrasTown, globalOn, vipLevel),
            ["manaSdPotions"] = Feature(cfg.ManaSdPotions, globalOn, vipLevel),
            ["jewelDeposit"] = Feature(cfg.JewelDeposit, globalOn, vipLevel),
            ["targetPriority"] = Feature(cfg.TargetPriority, globalOn, vipLevel),
            ["patrol"] = Feature(cfg.Patrol, globalOn, vipLevel),
            ["survival"] = Feature(cfg.Survival, globalOn, vipLevel),
            ["bossFocus"] = Feature(cfg.BossFocus, globalOn, vipLevel),
            ["presetsStats"] = Feature(cfg.PresetsAndStats, globalOn, vipLevel)
        };
        return JsonSerializer.Serialize(new
        {
            v = 2,
            enabled = globalOn,
            isVip = vipLevel > 0,
            vipLevel,
            features = f
        }, JsonOptions);
    }

    private static object Feature(UltimateFeatureMode mode, bool enabled, int vipLevel)
    {
        // VipOnly needs level 1 and HigherVipOnly needs level 2. Free and any other mode need
        // level 0.
        var required = mode switch
        {
            UltimateFeatureMode.VipOnly => 1,
            UltimateFeatureMode.HigherVipOnly => 2,
            _ => 0
        };
        // A mode other than the three named ones has a required level of 0, so it is never allowed
        // and never locked.
        var allowed = enabled && (mode == UltimateFeatureMode.Free || (required > 0 && vipLevel >= required));
        // For example, HigherVipOnly at level 1 gives on=false, locked=true, minVip=2.
        return new
        {
            mode = (int)mode,
            on = allowed,
            locked = enabled && required > 0 && vipLevel < required,
            minVip = required
        };
    }
}
