using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.Views.CastleSiege;

/// <summary>
/// The result of buying or repairing a defense structure of the castle.
/// </summary>
public enum CastleSiegeNpcOperationResult
{
    /// <summary>
    /// The operation failed.
    /// </summary>
    Failed,

    /// <summary>
    /// The operation succeeded.
    /// </summary>
    Success,

    /// <summary>
    /// The player is no officer of the castle owner guild.
    /// </summary>
    NotAuthorized,

    /// <summary>
    /// The player has not enough money.
    /// </summary>
    InsufficientMoney,

    /// <summary>
    /// A requirement of the operation is not met, e.g. the structure to buy still stands.
    /// </summary>
    RequirementNotMet,
}

/// <summary>
/// The command which an alliance master gives to a command group during the siege.
/// </summary>
public enum CastleSiegeCommandType
{
    /// <summary>
    /// Attack at the position.
    /// </summary>
    Attack,

    /// <summary>
    /// Defend the position.
    /// </summary>
    Defend,

    /// <summary>
    /// Wait at the position.
    /// </summary>
    Wait,
}

/// <summary>
/// The access of a player to the hunt zone of the castle.
/// </summary>
public enum CastleSiegeHuntZoneAccessType
{
    /// <summary>
    /// No access information; the castle has no owner.
    /// </summary>
    Failed,

    /// <summary>
    /// The player is the master of the castle owner guild.
    /// </summary>
    OwnerGuildMaster,

    /// <summary>
    /// The player is a member of the castle owner's alliance.
    /// </summary>
    OwnerAllianceMember,

    /// <summary>
    /// The player is a guest, who pays the hunt tax.
    /// </summary>
    Guest,
}

/// <summary>
/// The state of one crown switch.
/// </summary>
/// <param name="ObjectId">The object id of the switch.</param>
/// <param name="IsOccupied">A value indicating whether a player holds the switch.</param>
/// <param name="Side">The side of the player who holds the switch.</param>
/// <param name="GuildName">The guild name of the player who holds the switch.</param>
/// <param name="PlayerName">The name of the player who holds the switch.</param>
public readonly record struct CastleSiegeSwitchInfo(ushort ObjectId, bool IsOccupied, CastleSiegeJoinSide Side, string GuildName, string PlayerName);

/// <summary>
/// The position of a player on the siege mini map.
/// </summary>
/// <param name="X">The x coordinate.</param>
/// <param name="Y">The y coordinate.</param>
public readonly record struct CastleSiegeMiniMapPlayerInfo(byte X, byte Y);

/// <summary>
/// The position of a defense structure on the siege mini map.
/// </summary>
/// <param name="IsGate">A value indicating whether the structure is a gate (else a statue).</param>
/// <param name="X">The x coordinate.</param>
/// <param name="Y">The y coordinate.</param>
public readonly record struct CastleSiegeMiniMapNpcInfo(bool IsGate, byte X, byte Y);

/// <summary>
/// The state of a defense structure, as the castle owner sees it in the list of structures.
/// </summary>
/// <param name="MonsterNumber">The monster number of the structure.</param>
/// <param name="InstanceId">The instance id of the structure.</param>
/// <param name="DefenseLevel">The upgrade level of the defense.</param>
/// <param name="RegenLevel">The upgrade level of the regeneration.</param>
/// <param name="LifeLevel">The upgrade level of the maximum health.</param>
/// <param name="CurrentHealth">The current health.</param>
/// <param name="MaximumHealth">The maximum health.</param>
/// <param name="X">The x coordinate of its spawn.</param>
/// <param name="Y">The y coordinate of its spawn.</param>
/// <param name="IsAlive">A value indicating whether the structure stands.</param>
public sealed record CastleSiegeNpcInfo(short MonsterNumber, byte InstanceId, byte DefenseLevel, byte RegenLevel, byte LifeLevel, int CurrentHealth, int MaximumHealth, byte X, byte Y, bool IsAlive);
