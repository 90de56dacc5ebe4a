using System.ComponentModel.DataAnnotations;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Properties;

namespace RENVOLOR.GameLogic.PlugIns.WorldBosses;

/// <summary>
/// One killer's line on a kill-board: their rank, what they dealt here, and what that bought them.
/// </summary>
public sealed class WorldBossKillLine
{
    /// <summary>1-based rank among the killers by damage.</summary>
    public int Rank { get; set; }

    /// <summary>The character's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The text the client table shows between the name and the damage.
    /// </summary>
    public string Party { get; set; }

    /// <summary>Damage this killer dealt.</summary>
    public long Damage { get; set; }

    /// <summary>Share of the kill's total damage, 0-100, as the client shows it.</summary>
    public double Share { get; set; }

    /// <summary>Ranking points this line earned.</summary>
    public int Points { get; set; }

    /// <summary>
    /// The Title definition ids this line climbed to, in the order owed. A line that climbed no tier has none.
    /// </summary>
    public List<string> Tiers { get; set; } = [];
}

/// <summary>
/// One reward one character earned on a kill, waiting for them to collect. Nothing is gone until the owner takes it.
/// </summary>
public sealed class WorldBossOwedReward
{
    /// <summary>Which boss paid it.</summary>
    public string BossEn { get; set; } = string.Empty;

    /// <summary>The Vietnamese name, where the record has one.</summary>
    public string BossVi { get; set; } = string.Empty;

    /// <summary>
    /// The kind of place this came from — what the ledger shows as the reason; the item is in <see cref="Reward"/>.
    /// </summary>
    public string Reason { get; set; } = string.Empty;

    /// <summary>
    /// The Title definition this is, for a tier's title — empty for coins, which live in <see cref="Reward"/>.
    /// </summary>
    public string Tier { get; set; } = string.Empty;

    /// <summary>
    /// The kill's stamp, which is how the ledger tells this character's one kill apart from any other's.
    /// </summary>
    public string Reference { get; set; } = string.Empty;

    /// <summary>The character it is owed to.</summary>
    public string Login { get; set; } = string.Empty;

    /// <summary>
    /// What they get, as a <see cref="MissionReward"/>.
    /// </summary>
    public MissionReward Reward { get; set; } = new();

    /// <summary>When it was owed.</summary>
    public DateTime EarnedAtUtc { get; set; }

    /// <summary>Whether the coins have been credited.</summary>
    public bool CoinsGiven { get; set; }
}

/// <summary>
/// One kill's record together with the rewards it owes, by character.
/// </summary>
public sealed record WorldBossKillOutcome(WorldBossKillRecord Record, IReadOnlyDictionary<string, List<WorldBossOwedReward>> Rewards);

/// <summary>
/// The kill-board's line for one kill.
/// </summary>
public sealed class WorldBossKillRecord
{
    /// <summary>What instance of the boss this was.</summary>
    public string InstanceId { get; set; } = string.Empty;

    /// <summary>Which boss it was — the definition id.</summary>
    public string BossId { get; set; } = string.Empty;

    /// <summary>The English name.</summary>
    public string NameEn { get; set; } = string.Empty;

    /// <summary>The Vietnamese name, or empty.</summary>
    public string NameVi { get; set; } = string.Empty;

    /// <summary>The map it appeared on.</summary>
    public short MapNumber { get; set; }

    /// <summary>The server it was killed on.</summary>
    public byte ServerId { get; set; }

    /// <summary>When it appeared, UTC.</summary>
    public DateTime SpawnedAtUtc { get; set; }

    /// <summary>When it was ended, UTC — the kill, or the window's end.</summary>
    public DateTime EndedAtUtc { get; set; }

    /// <summary>Whether it was killed, or its window ran out first.</summary>
    public bool Killed { get; set; }

    /// <summary>The killing blow's character name, when killed.</summary>
    public string LastHit { get; set; }

    /// <summary>The total damage dealt to the boss.</summary>
    public long TotalDamage { get; set; }

    /// <summary>
    /// The board's lines, ranked.
    /// </summary>
    public List<WorldBossKillLine> Lines { get; set; } = [];
}
