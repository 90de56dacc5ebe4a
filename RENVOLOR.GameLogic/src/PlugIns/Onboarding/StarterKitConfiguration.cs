/*
 * Describes the first-login gift: Zen, coins, level-up points, an experience buff scroll and a
 * list of items, each optionally limited to one class. Every amount has its own Enabled switch,
 * and the state writer reports a disabled amount as 0. Range attributes bound each value for
 * validation.
 */
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// The first-login starter gift: currency, points and gear for a new
/// character.
/// </summary>
public class StarterKitConfiguration
{
    public bool Enabled { get; set; } = true;

    /// <summary>True = one kit per account; false = one per character.</summary>
    public bool PerAccount { get; set; }

    public bool MoneyPerAccount { get; set; } = true;

    public bool ItemsEnabled { get; set; } = true;

    /// <summary>
    /// New configurations start with the default item list. Replacing the collection replaces the
    /// whole kit.
    /// </summary>
    public ICollection<StarterKitItem> Items { get; set; } = CreateDefaultItems();

    /// <summary>
    /// SetCount grows the list to seven entries that start out null, and the span fills them in
    /// place. Every index from 0 to count - 1 must be assigned, or null entries remain. The first
    /// three entries keep ClassNumber -1, so they go to every class. The rest are tied to classes
    /// 0, 4 and 8.
    /// </summary>
    public static List<StarterKitItem> CreateDefaultItems()
    {
        const int count = 7;
        List<StarterKitItem> list = new(count);
        CollectionsMarshal.SetCount(list, count);
        var span = CollectionsMarshal.AsSpan(list);
        span[0] = new StarterKitItem { Group = 14, Number = 1, Count = 3, Durability = 3 };
        span[1] = new StarterKitItem { Group = 14, Number = 4, Count = 2, Durability = 3 };
        span[2] = new StarterKitItem { Group = 14, Number = 10, Count = 1 };
        span[3] = new StarterKitItem { Group = 5, Number = 0, Level = 3, Skill = false, Luck = true, ClassNumber = 0 };
        span[4] = new StarterKitItem { Group = 0, Number = 1, Level = 3, Skill = true, Luck = true, ClassNumber = 4 };
        span[5] = new StarterKitItem { Group = 4, Number = 0, Level = 3, Skill = true, Luck = true, ClassNumber = 8 };
        span[6] = new StarterKitItem { Group = 4, Number = 15, Count = 1, Durability = 255, ClassNumber = 8 };
        return list;
    }

    public bool ZenEnabled { get; set; } = true;

    [Range(0, 2_000_000_000)]
    public int Zen { get; set; } = 50_000;

    public bool CoinsEnabled { get; set; } = true;

    [Range(0, 1_000_000)]
    public int Coins { get; set; } = 20;

    public CashShopCoinType CoinType { get; set; } = CashShopCoinType.Bless;

    public bool PointsEnabled { get; set; }

    [Range(0, 10_000)]
    public int LevelUpPoints { get; set; } = 15;

    public StarterKitBuffConfiguration ExperienceBuff { get; set; } = new();
}
public class StarterKitBuffConfiguration
{
    public bool Enabled { get; set; } = true;

    /// <summary>Item group of the buff scroll (13/43 by default).</summary>
    [Range(0, 15)]
    public short ItemGroup { get; set; } = 13;

    [Range(0, 511)]
    public short ItemNumber { get; set; } = 43;

    /// <summary>
    /// The upper bound, 10,080 minutes, equals seven days (7 × 24 × 60).
    /// </summary>
    [Range(1, 10_080)]
    public int Minutes { get; set; } = 60;
}
public class StarterKitItem
{
    [Range(0, 15)]
    public short Group { get; set; }

    [Range(0, 511)]
    public short Number { get; set; }

    [Range(0, 15)]
    public byte Level { get; set; }

    /// <summary>
    /// Validation requires at least one copy. The state writer also drops any item whose Count is 0
    /// or less when it lists the whole kit.
    /// </summary>
    [Range(1, 50)]
    public int Count { get; set; } = 1;

    [Range(0, 255)]
    public byte Durability { get; set; }

    public bool Skill { get; set; }

    public bool Luck { get; set; }

    [Range(0, 7)]
    public byte OptionLevel { get; set; }

    [Range(0, 63)]
    public byte ExcellentOptions { get; set; }

    /// <summary>
    /// Character class the item is for: -1 every class, 0 DW, 4 DK, 8 DL, 12 MG, 16 RF.
    /// </summary>
    [Range(-1, 255)]
    public short ClassNumber { get; set; } = -1;
}
