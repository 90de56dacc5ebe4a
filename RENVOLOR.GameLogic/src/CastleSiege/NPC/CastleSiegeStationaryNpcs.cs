using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.NPC;

namespace RENVOLOR.GameLogic.CastleSiege.NPC;

/// <summary>
/// A lever which opens and closes a gate.
/// </summary>
public sealed class CastleSiegeLever : NonPlayerCharacter
{
    /// <summary>
    /// The monster number of the lever.
    /// </summary>
    public const short MonsterNumber = 219;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeLever"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    public CastleSiegeLever(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map)
        : base(spawnInfo, stats, map)
    {
    }

    /// <summary>
    /// Gets or sets the gate which the lever operates.
    /// </summary>
    public CastleSiegeGate? Gate { get; set; }

    /// <summary>
    /// Gets the type of the lever, which the client shows: 1 while its gate is open, else 0.
    /// </summary>
    /// <returns>The lever type.</returns>
    public byte GetLeverType() => this.Gate is { IsOpen: true } ? (byte)1 : (byte)0;
}

/// <summary>
/// A siege machine, which one player of its side operates.
/// </summary>
public sealed class CastleSiegeMachine : NonPlayerCharacter
{
    /// <summary>
    /// The monster number of the machine of the attackers.
    /// </summary>
    public const short AttackMonsterNumber = 221;

    /// <summary>
    /// The monster number of the machine of the defenders.
    /// </summary>
    public const short DefenseMonsterNumber = 222;

    /// <summary>
    /// The range in which a player can operate the machine.
    /// </summary>
    public const int OperationRange = 3;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeMachine"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    public CastleSiegeMachine(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map)
        : base(spawnInfo, stats, map)
    {
        this.MachineType = stats.Number == DefenseMonsterNumber ? CastleSiegeMachineType.Defense : CastleSiegeMachineType.Attack;
    }

    /// <summary>
    /// Gets the type of the machine.
    /// </summary>
    public CastleSiegeMachineType MachineType { get; }

    /// <summary>
    /// Gets or sets the player who operates the machine.
    /// </summary>
    public Player? Operator { get; set; }

    /// <summary>
    /// Determines whether a player of the side may use the machine: the defense machine the defenders, the attack machine the attackers.
    /// </summary>
    /// <param name="side">The side.</param>
    /// <returns><c>true</c> if the side may use the machine.</returns>
    public bool CanBeUsedBy(CastleSiegeJoinSide side) => this.MachineType == CastleSiegeMachineType.Defense
        ? side == CastleSiegeJoinSide.Defense
        : side is not (CastleSiegeJoinSide.None or CastleSiegeJoinSide.Unknown or CastleSiegeJoinSide.Defense or CastleSiegeJoinSide.Spectator or CastleSiegeJoinSide.Unset);
}

/// <summary>
/// The crown, which takes the castle for the side which holds it long enough.
/// </summary>
public sealed class CastleSiegeCrown : NonPlayerCharacter
{
    /// <summary>
    /// The monster number of the crown.
    /// </summary>
    public const short MonsterNumber = 216;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeCrown"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    public CastleSiegeCrown(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map)
        : base(spawnInfo, stats, map)
    {
    }

    /// <summary>
    /// Gets or sets the state of the crown.
    /// </summary>
    public CastleSiegeCrownState State { get; set; }
}

/// <summary>
/// A crown switch; both switches must be held by one attacking side to unlock the crown.
/// </summary>
public sealed class CastleSiegeSwitch : NonPlayerCharacter
{
    /// <summary>
    /// The monster number of the first switch; the second has the next number.
    /// </summary>
    public const short FirstMonsterNumber = 217;

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeSwitch"/> class.
    /// </summary>
    /// <param name="spawnInfo">The spawn information.</param>
    /// <param name="stats">The monster definition.</param>
    /// <param name="map">The map.</param>
    public CastleSiegeSwitch(MonsterSpawnArea spawnInfo, MonsterDefinition stats, GameMap map)
        : base(spawnInfo, stats, map)
    {
        this.SwitchIndex = stats.Number == FirstMonsterNumber ? 0 : 1;
    }

    /// <summary>
    /// Gets the index of the switch in <see cref="CastleSiegeContext.SwitchUsers"/>.
    /// </summary>
    public int SwitchIndex { get; }

    /// <summary>
    /// Gets or sets the player who holds the switch.
    /// </summary>
    public Player? Occupant { get; set; }
}
