using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

/// <summary>Identifies a guild by its ID together with its name.</summary>
public sealed record GuildKey(Guid GuildId, string Name);

/// <summary>One guild's entry on the weekly ladder: its rank, ID and progress.</summary>
public sealed record GuildLadderEntry(int Rank, Guid GuildId, GuildProgress Progress);

/// <summary>One guild's line on a closed week, and the reward it was credited.</summary>
public sealed class GuildLadderLine
{
    public int Rank { get; set; }
    public Guid GuildId { get; set; }
    public string Name { get; set; } = string.Empty;
    public long Xp { get; set; }

    /// <summary>The coins each member receives for this rank, taken from the ladder reward when
    /// the week was closed.</summary>
    public int CoinsPerMember { get; set; }

    /// <summary>
    /// When the rank earned no reward, this stays at its default value and CoinsPerMember is 0.
    /// </summary>
    public CashShopCoinType CoinType { get; set; }

    public int PaidMembers { get; set; }
}
