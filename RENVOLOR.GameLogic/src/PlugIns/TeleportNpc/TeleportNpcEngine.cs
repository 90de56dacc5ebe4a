/*
 * Holds the editable teleport NPC settings and a stateless rule check for them. HandlesNpc tells
 * whether the plug-in should answer a given NPC number. EvaluateWarp looks up a destination by id
 * and tests the player's state against it in a fixed order. It returns either the first denial or
 * an approval that carries the Zen cost and messages in English and Vietnamese. Neither method
 * takes Zen or moves the character; the caller acts on the returned TeleportDecision.
 * CreateDefaultDestinations supplies a starter list of five destinations.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.TeleportNpc;

/// <summary>
/// One warp target. A value of zero in MinLevel, MaxLevel or MinResets turns that check off in
/// EvaluateWarp, and a negative ZenCost is treated as free.
/// </summary>
public sealed class TeleportDestinationConfig
{
    [Display(Name = "Id")]
    public string Id { get; set; } = string.Empty;

    [Display(Name = "Enabled")]
    public bool Enabled { get; set; } = true;

    [Display(Name = "Name (EN)")]
    public string NameEn { get; set; } = string.Empty;

    [Display(Name = "Name (VI)")]
    public string NameVi { get; set; } = string.Empty;

    [Display(Name = "Map Number")]
    public short MapNumber { get; set; }

    [Display(Name = "Target X")]
    public byte TargetX { get; set; }

    [Display(Name = "Target Y")]
    public byte TargetY { get; set; }

    [Display(Name = "Min Level")]
    public int MinLevel { get; set; }

    [Display(Name = "Max Level")]
    public int MaxLevel { get; set; }

    [Display(Name = "Min Resets")]
    public int MinResets { get; set; }

    [Display(Name = "Zen Cost")]
    public int ZenCost { get; set; }

    /// <summary>
    /// When false, a player flagged as PK is refused this destination.
    /// </summary>
    [Display(Name = "Allow PK")]
    public bool AllowPk { get; set; } = true;

    /// <summary>
    /// EvaluateWarp passes this check only when vipLevel is above zero.
    /// </summary>
    [Display(Name = "VIP Only")]
    public bool VipOnly { get; set; }
}

/// <summary>
/// Enabled defaults to false, so no NPC is handled until it is switched on. NpcNumbers is matched
/// exactly against the NPC number passed to HandlesNpc.
/// </summary>
public sealed class TeleportNpcConfiguration
{
    [Display(Name = "Enabled")]
    public bool Enabled { get; set; }

    [Display(Name = "NPC Numbers")]
    public List<short> NpcNumbers { get; set; } = new();

    [Display(Name = "Close Dialog After Warp")]
    public bool CloseAfterWarp { get; set; }

    [Display(Name = "Destinations")]
    public List<TeleportDestinationConfig> Destinations { get; set; } = new();

    /// <summary>
    /// Builds a new list on every call, so callers can edit the result without sharing it. Unset
    /// fields keep their defaults: Enabled and AllowPk are true, and MaxLevel and MinResets are
    /// zero, which means no limit.
    /// </summary>
    public static List<TeleportDestinationConfig> CreateDefaultDestinations()
    {
        return new List<TeleportDestinationConfig>
        {
            new()
            {
                Id = "lorencia",
                NameEn = "Lorencia Safe Zone",
                NameVi = "Thành Lorencia",
                MapNumber = 0,
                TargetX = 130,
                TargetY = 127,
                MinLevel = 1,
                ZenCost = 0
            },
            new()
            {
                Id = "noria",
                NameEn = "Noria Town",
                NameVi = "Thị Trấn Noria",
                MapNumber = 3,
                TargetX = 174,
                TargetY = 111,
                MinLevel = 10,
                ZenCost = 2_000
            },
            new()
            {
                Id = "devias",
                NameEn = "Devias Outpost",
                NameVi = "Băng Thành Devias",
                MapNumber = 2,
                TargetX = 211,
                TargetY = 41,
                MinLevel = 20,
                ZenCost = 5_000
            },
            new()
            {
                Id = "atlans",
                NameEn = "Atlans Harbor",
                NameVi = "Vùng Biển Atlans",
                MapNumber = 7,
                TargetX = 23,
                TargetY = 19,
                MinLevel = 60,
                ZenCost = 15_000
            },
            new()
            {
                Id = "icarus",
                NameEn = "Icarus Sky Gate",
                NameVi = "Bầu Trời Icarus",
                MapNumber = 10,
                TargetX = 15,
                TargetY = 13,
                MinLevel = 170,
                ZenCost = 50_000
            }
        };
    }
}

/// <summary>
/// ZenCost is the destination's cost clamped at zero, even on a denial. It is zero when no
/// destination was found. Destination is null only for the Disabled and DestinationNotFound cases.
/// </summary>
public sealed record TeleportDecision(
    bool Allowed,
    TeleportDenialReason Reason,
    TeleportDestinationConfig? Destination,
    int ZenCost,
    string MessageEn,
    string MessageVi);

public static class TeleportNpcEngine
{
    /// <summary>
    /// Both the active flag and config.Enabled must be true. A null NpcNumbers list yields false
    /// instead of throwing.
    /// </summary>
    public static bool HandlesNpc(TeleportNpcConfiguration config, bool plugInActive, short npcNumber)
    {
        if (!plugInActive || !config.Enabled)
        {
            return false;
        }

        return config.NpcNumbers != null && config.NpcNumbers.Contains(npcNumber);
    }

    /// <summary>
    /// Checks run in order and the first failure wins. For example, a PK player at level 5 asking
    /// for a non-PK destination with MinLevel 60 gets PkBlocked, not LevelTooLow. The zen argument
    /// is only compared and is never changed here.
    /// </summary>
    public static TeleportDecision EvaluateWarp(
        TeleportNpcConfiguration config,
        bool plugInActive,
        string destinationId,
        int level,
        int resets,
        int vipLevel,
        long zen,
        bool isPk,
        bool inMiniGame)
    {
        if (!plugInActive || !config.Enabled)
        {
            return Deny(TeleportDenialReason.Disabled, null, "Teleport NPC is currently disabled.", "NPC Dịch Chuyển hiện đang tắt.");
        }

        // A null id becomes empty and surrounding whitespace is trimmed. Matching ignores case, so
        // " Noria " finds "noria". If ids repeat, the first one in the list wins.
        var cleanId = (destinationId ?? string.Empty).Trim();
        var dest = (config.Destinations ?? new List<TeleportDestinationConfig>()).FirstOrDefault(d => string.Equals(d.Id, cleanId, StringComparison.OrdinalIgnoreCase));

        if (dest is null)
        {
            return Deny(TeleportDenialReason.DestinationNotFound, null, $"Unknown destination '{cleanId}'.", $"Không tìm thấy điểm dịch chuyển '{cleanId}'.");
        }

        if (!dest.Enabled)
        {
            return Deny(TeleportDenialReason.DestinationDisabled, dest, $"{dest.NameEn} is currently disabled.", $"{dest.NameVi} hiện đang tạm đóng.");
        }

        // This runs after the lookup, so the denial still carries the destination and its cost.
        if (inMiniGame)
        {
            return Deny(TeleportDenialReason.InMiniGame, dest, "Cannot teleport out of an active event.", "Không thể dịch chuyển khi đang ở trong sự kiện.");
        }

        if (!dest.AllowPk && isPk)
        {
            return Deny(TeleportDenialReason.PkBlocked, dest, $"PK players cannot use teleport to {dest.NameEn}.", $"Nhân vật PK không thể dịch chuyển tới {dest.NameVi}.");
        }

        if (dest.VipOnly && vipLevel <= 0)
        {
            return Deny(TeleportDenialReason.VipRequired, dest, $"{dest.NameEn} requires VIP status.", $"{dest.NameVi} chỉ dành cho tài khoản VIP.");
        }

        // With MinLevel 20, level 19 is denied and level 20 passes.
        if (dest.MinLevel > 0 && level < dest.MinLevel)
        {
            return Deny(TeleportDenialReason.LevelTooLow, dest, $"You need at least level {dest.MinLevel} to warp to {dest.NameEn}.", $"Cần đạt tối thiểu cấp {dest.MinLevel} để dịch chuyển tới {dest.NameVi}.");
        }

        if (dest.MaxLevel > 0 && level > dest.MaxLevel)
        {
            return Deny(TeleportDenialReason.LevelTooHigh, dest, $"{dest.NameEn} is limited to level {dest.MaxLevel} or below.", $"{dest.NameVi} chỉ dành cho cấp {dest.MaxLevel} trở xuống.");
        }

        if (dest.MinResets > 0 && resets < dest.MinResets)
        {
            return Deny(TeleportDenialReason.InsufficientResets, dest, $"You need at least {dest.MinResets} resets to warp to {dest.NameEn}.", $"Cần tối thiểu {dest.MinResets} lần Reset để dịch chuyển tới {dest.NameVi}.");
        }

        // A negative cost is clamped to zero, which makes the destination free. With ZenCost 5000,
        // a zen of 4999 is denied and 5000 passes.
        var requiredZen = Math.Max(0, dest.ZenCost);
        if (zen < requiredZen)
        {
            return Deny(TeleportDenialReason.InsufficientZen, dest, $"Not enough Zen ({requiredZen:N0} Zen required) for {dest.NameEn}.", $"Không đủ Zen (cần {requiredZen:N0} Zen) để dịch chuyển tới {dest.NameVi}.");
        }

        // The fee is mentioned only when it is above zero. N0 formats it with the current
        // culture's group separators, for example 15,000.
        var msgEn = requiredZen > 0 ? $"Warped to {dest.NameEn} for {requiredZen:N0} Zen." : $"Warped to {dest.NameEn}.";
        var msgVi = requiredZen > 0 ? $"Đã dịch chuyển tới {dest.NameVi} (phí {requiredZen:N0} Zen)." : $"Đã dịch chuyển tới {dest.NameVi}.";
        return new TeleportDecision(true, TeleportDenialReason.None, dest, requiredZen, msgEn, msgVi);
    }

    /// <summary>
    /// Shared denial builder. It reports the destination's clamped cost whenever a destination is
    /// known, so the caller can still show the price.
    /// </summary>
    private static TeleportDecision Deny(TeleportDenialReason reason, TeleportDestinationConfig? dest, string msgEn, string msgVi)
    {
        return new TeleportDecision(false, reason, dest, Math.Max(0, dest?.ZenCost ?? 0), msgEn, msgVi);
    }
}
