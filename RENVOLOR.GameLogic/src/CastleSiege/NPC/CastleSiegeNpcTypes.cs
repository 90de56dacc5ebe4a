namespace RENVOLOR.GameLogic.CastleSiege.NPC;

/// <summary>
/// The kinds of upgrades of the defense structures.
/// </summary>
public enum CastleSiegeUpgradeType
{
    /// <summary>
    /// The defense rate.
    /// </summary>
    DefenseRate,

    /// <summary>
    /// The maximum health.
    /// </summary>
    MaxLife,

    /// <summary>
    /// The health regeneration of a statue.
    /// </summary>
    LifeRegeneration,

    /// <summary>
    /// The health value of a structure: the values of the <see cref="MaxLife"/> table, whose level 0 is the full health of a new structure.
    /// </summary>
    Value = MaxLife,
}

/// <summary>
/// The state of the crown.
/// </summary>
public enum CastleSiegeCrownState
{
    /// <summary>
    /// The crown is locked; the switches are not held by one attacking side.
    /// </summary>
    Locked,

    /// <summary>
    /// The crown can be taken.
    /// </summary>
    Idle,
}

/// <summary>
/// The type of a siege machine.
/// </summary>
public enum CastleSiegeMachineType
{
    /// <summary>
    /// The machine of the attackers.
    /// </summary>
    Attack,

    /// <summary>
    /// The machine of the defenders.
    /// </summary>
    Defense,
}
