/*
 * Handles the /loren chat command and holds LorenDeepEngine, a pure helper for the Loren Deep
 * assault. Like its sibling commands, the command looks up the S6 events plug-in for the player's
 * game context. It then forwards the player to that plug-in's Loren handler, or shows a disabled
 * notice in Vietnamese or English. The engine first picks an assault type from two weights and a
 * random fraction. It then maps that type and a wave number to a fixed list of monster numbers and
 * counts.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

[Guid("5F4B2C18-7A3D-48B9-92E1-4C5D6E7F8A11")]
[PlugIn]
[ChatCommandHelp("/loren")]
[Display(
    Name = "Loren Deep Chat Command (/loren)",
    Description = "Checks Loren Deep assault schedule and wave status.")]
public sealed class LorenChatCommandPlugIn : IChatCommandPlugIn
{
    private const string Command = "/loren";

    public string Key => Command;

    public CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    public async ValueTask HandleCommandAsync(Player player, string command)
    {
        var s6 = S6EventsPlugIn.Get(player.GameContext);
        if (s6 is null)
        {
            var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
            await player.ShowBlueMessageAsync(vi
                ? "Sự kiện Loren Deep chưa được bật."
                : "Loren Deep is disabled on this server.").ConfigureAwait(false);
            return;
        }

        await s6.HandleLorenCommandAsync(player).ConfigureAwait(false);
    }
}

/// <summary>
/// One spawn instruction: a monster number and how many of that monster to place.
/// </summary>
public readonly record struct LorenDeepSpawnEntry(short MonsterNumber, ushort Count);

/// <summary>Weighted assault mix and pure wave composition helper (unit-testable, no I/O).</summary>
public static class LorenDeepEngine
{
    /// <summary>
    /// Byte coordinate bounds of the spawn area: X runs from 60 to 132 and Y from 28 to 101.
    /// </summary>
    public const byte SpawnMinX = 60;
    public const byte SpawnMaxX = 132;
    public const byte SpawnMinY = 28;
    public const byte SpawnMaxY = 101;

    public enum AssaultType
    {
        CommonAssault = 1,
        SpecialRaid = 2,
    }

    /// <summary>
    /// Deterministic weighted choice for tests: randomFraction in [0,1).
    /// </summary>
    public static AssaultType SelectAssaultType(int commonWeight, int specialWeight, double randomFraction)
    {
        // Negative weights count as zero, and if both weights are zero the result is
        // CommonAssault.
        var common = Math.Max(0, commonWeight);
        var special = Math.Max(0, specialWeight);
        var total = common + special;
        if (total <= 0) return AssaultType.CommonAssault;
        // Clamping below 1 keeps point under total, so even a fraction of 1 or more lands inside a
        // range. For example, weights 70 and 30 with fraction 0.5 give point 50 and CommonAssault,
        // while 0.75 gives 75 and SpecialRaid.
        var point = Math.Clamp(randomFraction, 0d, 0.999999999) * total;
        return point < common ? AssaultType.CommonAssault : AssaultType.SpecialRaid;
    }

    public static IReadOnlyList<LorenDeepSpawnEntry> GetWaveSpawns(AssaultType type, int wave)
    {
        // Only waves 1 to 3 of each type have lists; any other combination yields an empty array.
        // For example, CommonAssault wave 1 totals 8 × 10 + 1 = 81 monsters, and every list ends
        // with count-1 entries.
        return (type, wave) switch
        {
            (AssaultType.CommonAssault, 1) =>
            [
                new(39, 10), new(34, 10), new(41, 10), new(37, 10), new(40, 10),
                new(35, 10), new(48, 10), new(62, 10), new(300, 1),
            ],
            (AssaultType.CommonAssault, 2) =>
            [
                new(69, 10), new(60, 10), new(71, 10), new(57, 10), new(70, 10),
                new(58, 10), new(61, 10), new(73, 10), new(74, 10), new(72, 10), new(301, 1),
            ],
            (AssaultType.CommonAssault, 3) =>
            [
                new(49, 8), new(139, 8), new(123, 8), new(59, 8), new(74, 8), new(63, 8),
                new(293, 12), new(292, 12), new(291, 12), new(303, 1),
            ],
            (AssaultType.SpecialRaid, 1) =>
            [
                new(39, 8), new(34, 8), new(41, 8), new(37, 8), new(40, 8),
                new(35, 8), new(48, 8), new(62, 8), new(300, 1),
            ],
            (AssaultType.SpecialRaid, 2) =>
            [
                new(294, 8), new(290, 8), new(193, 8), new(194, 8),
                new(192, 8), new(190, 8), new(195, 8), new(61, 8), new(73, 8),
                new(127, 8), new(302, 1),
            ],
            (AssaultType.SpecialRaid, 3) =>
            [
                new(49, 8), new(139, 8), new(123, 8), new(59, 8), new(74, 8), new(63, 8),
                new(293, 12), new(292, 12), new(291, 12), new(303, 1), new(295, 1),
            ],
            _ => Array.Empty<LorenDeepSpawnEntry>(),
        };
    }
}
