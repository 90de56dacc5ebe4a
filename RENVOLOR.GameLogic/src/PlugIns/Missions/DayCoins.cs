using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Coins for reaching a given day of the month. A day with several entries
/// pays only the last one.
/// </summary>
public class DayCoins
{
    /// <summary>
    /// Validation attributes act only where DataAnnotations validation is run; setting the property
    /// in code does not check the range.
    /// </summary>
    [Range(1, 31)]
    public int Day { get; set; }

    /// <summary>
    /// Zero is a real value, not "unset": CoinsOf returns a matching entry's coins as they are, so
    /// a Day 7 entry of 0 pays 0 rather than the DefaultCoins of 5.
    /// </summary>
    [Range(0, 1_000_000)]
    public int Coins { get; set; }
}

/// <summary>
/// A one-off bonus when someone arrives by invitation.
///
/// **`RefuseSameAddress` is not optional decoration.** "Two accounts registered
/// from the same IP, one invites the other, both collect ₮30" is the simplest
/// coin farm there is, and it needs no code from the player at all. Refusing it
/// covers cousins, flatmates, households, and internet cafés all at once, which
/// is the right answer: none of them is a community bringing in a stranger.
/// </summary>
public class InviteCoinsConfiguration
{
    /// <summary>On by default: inviting is something we want happening.</summary>
    public bool Enabled { get; set; } = true;

    public RENVOLOR.DataModel.Configuration.CashShopCoinType CoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.Deposit;

    /// <summary>The invited account must reach this first. A coin for every
    /// throwaway registration is worthless, and rewarding that would be an
    /// invitation to generate them.</summary>
    [Range(1, 1000)]
    public int RequiredLevel { get; set; } = 150;

    /// <summary>
    /// Zero is allowed and pays the inviter nothing. With the defaults, one invitation that reaches
    /// the level pays 100 + 30 = 130 coins in all.
    /// </summary>
    [Range(0, 1_000_000)]
    public int InviterCoins { get; set; } = 100;

    [Range(0, 1_000_000)]
    public int InvitedCoins { get; set; } = 30;

    public bool RefuseSameAddress { get; set; } = true;
}

/// <summary>
/// A one-off bonus when a character passes a level. Distinct from the login
/// calendar, which rewards showing up and pays again every month.
/// </summary>
public class LevelCoins
{
    /// <summary>
    /// Shares the 1 to 1000 bounds of InviteCoinsConfiguration.RequiredLevel.
    /// </summary>
    [Range(1, 1000)]
    public int Level { get; set; }

    /// <summary>
    /// Zero is accepted, so a listed level can pay nothing.
    /// </summary>
    [Range(0, 1_000_000)]
    public int Coins { get; set; }
}

/// <summary>
/// What for having an account, rather than what for doing something with it.
///
/// **`DefaultCoins` is a floor, and is easy to miss for that.** An unconfigured
/// day earns a token rather than silence. It is deliberately small enough that
/// a configurator still dominates it.
/// </summary>
public class LoginCalendarConfiguration
{
    /// <summary>On by default.</summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Each of the three systems picks its own coin type; all default to Deposit.
    /// </summary>
    public RENVOLOR.DataModel.Configuration.CashShopCoinType CoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.Deposit;

    /// <summary>Coins for any day the <see cref="Days"/> list does not mention.</summary>
    [Range(0, 1_000_000)]
    public int DefaultCoins { get; set; } = 5;

    /// <summary>
    /// Named days and what they are worth. Deliberately few: a day your
    /// players will recognise (payday, the first of the month) is worth more
    /// than a row in a table nobody reads.
    /// </summary>
    public ICollection<DayCoins> Days { get; set; } = new List<DayCoins>
    {
        new DayCoins { Day = 7, Coins = 20 },
        new DayCoins { Day = 14, Coins = 30 },
        new DayCoins { Day = 28, Coins = 60 },
    };

    /// <summary>The coins for a day: the last matching entry, or <see cref="DefaultCoins"/>.</summary>
    public int CoinsOf(int day) => Days.LastOrDefault(d => d.Day == day)?.Coins ?? DefaultCoins;
}

/// <summary>
/// What for passing a level. Distinct from quests (what for playing) and the
/// calendar (what for logging in).
/// </summary>
public class MilestoneCoinsConfiguration
{
    /// <summary>**On by default.** A configurator is reached for to *adjust*
    /// a system, and a player with no file at all should nonetheless be
    /// earning.</summary>
    public bool Enabled { get; set; } = true;

    public RENVOLOR.DataModel.Configuration.CashShopCoinType CoinType { get; set; } = RENVOLOR.DataModel.Configuration.CashShopCoinType.Deposit;

    /// <summary>
    /// Paid per reset, apart from the Levels list, which names normal levels only.
    /// </summary>
    [Range(0, 1_000_000)]
    public int CoinsPerReset { get; set; } = 50;

    /// <summary>
    /// Named levels and what they are worth. **Normal levels, not resets.**
    /// </summary>
    public ICollection<LevelCoins> Levels { get; set; } = new List<LevelCoins>
    {
        new LevelCoins { Level = 100, Coins = 20 },
        new LevelCoins { Level = 200, Coins = 30 },
        new LevelCoins { Level = 300, Coins = 50 },
        new LevelCoins { Level = 400, Coins = 80 },
    };
}
