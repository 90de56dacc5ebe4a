using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// The stats which the stat chat commands name: str, agi, vit, ene and cmd.
/// </summary>
internal static class StatChatCommands
{
    /// <summary>
    /// Gets the base stat attribute a stat name stands for.
    /// </summary>
    /// <param name="statType">The stat name, e.g. "str".</param>
    /// <returns>The attribute; null for an unknown name.</returns>
    public static AttributeDefinition? AttributeOf(string? statType) => statType?.Trim().ToLowerInvariant() switch
    {
        "str" => Stats.BaseStrength,
        "agi" => Stats.BaseAgility,
        "vit" => Stats.BaseVitality,
        "ene" => Stats.BaseEnergy,
        "cmd" => Stats.BaseLeadership,
        _ => null,
    };
}
