namespace RENVOLOR.GameLogic.CastleSiege;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.NPC;

/// <summary>
/// Lookup helpers for Castle Siege upgrade tables.
/// </summary>
internal static class CastleSiegeConfigurationExtensions
{
    /// <summary>
    /// Returns the upgrade table that applies to <paramref name="monsterNumber"/>/<paramref name="upgradeType"/>,
    /// or <c>null</c> when no tier table is defined for that combination.
    /// </summary>
    internal static ICollection<CastleSiegeUpgradeDefinition>? GetUpgrades(this CastleSiegeConfiguration configuration, short monsterNumber, CastleSiegeUpgradeType upgradeType) =>
        monsterNumber switch
        {
            CastleSiegeGate.MonsterNumber when upgradeType == CastleSiegeUpgradeType.DefenseRate => configuration.GateDefenseUpgrades,
            CastleSiegeGate.MonsterNumber when upgradeType == CastleSiegeUpgradeType.MaxLife => configuration.GateLifeUpgrades,
            CastleSiegeStatue.MonsterNumber when upgradeType == CastleSiegeUpgradeType.DefenseRate => configuration.StatueDefenseUpgrades,
            CastleSiegeStatue.MonsterNumber when upgradeType == CastleSiegeUpgradeType.MaxLife => configuration.StatueLifeUpgrades,
            CastleSiegeStatue.MonsterNumber when upgradeType == CastleSiegeUpgradeType.LifeRegeneration => configuration.StatueRegenUpgrades,
            _ => null,
        };

    /// <summary>
    /// Returns the value in the first definition matching <paramref name="level"/>,
    /// or <c>null</c> when no definition for that level exists.
    /// </summary>
    internal static int? GetValue(this IEnumerable<CastleSiegeUpgradeDefinition> definitions, byte level) =>
        definitions.FirstOrDefault(definition => definition.Level == level)?.Value;
}
