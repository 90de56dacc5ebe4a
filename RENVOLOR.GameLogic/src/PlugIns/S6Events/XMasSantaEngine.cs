/*
 * Computes the Santa Village effects without touching player state. ComputeBlessingBonuses turns a
 * level into damage and defense bonuses. BuildBuffPowerUps maps a buff kind to its stat elements,
 * using those bonuses through BuildBlessingElements for the blessing. PickSnowmanGift turns a
 * caller-supplied random fraction into an owed reward drawn from four weighted gifts.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Pure calculations for the Santa Village NPCs. Keeping these separate from Player I/O makes
/// the holiday economy deterministic and testable without a live server socket.
/// </summary>
public static class XMasSantaEngine
{
    public static (float MinPhysBonus, float DefenseBonus) ComputeBlessingBonuses(int playerLevel)
    {
        if (playerLevel > 180)
        {
            // Above level 180: fixed 105 min damage and 86 defense.
            return (105f, 86f);
        }

        // Levels below 1 count as 1, giving 45 damage and 50 defense.
        var level = System.Math.Max(1, playerLevel);
        // Integer division truncates before the float add. Level 100 gives 33 + 45 = 78 and 20 +
        // 50 = 70. Level 180 gives 105 and 86, the same as the fixed values above it.
        return (level / 3 + 45f, level / 5 + 50f);
    }

    public static MagicEffect.ElementWithTarget[] BuildBuffPowerUps(XMasBuffKind kind, int playerLevel)
    {
        // Any other kind yields an empty array rather than throwing.
        return kind switch
        {
            XMasBuffKind.SantaHealing => new[]
            {
                new MagicEffect.ElementWithTarget(new SimpleElement(500f), Stats.MaximumHealth)
            },
            XMasBuffKind.SantaProtection => new[]
            {
                new MagicEffect.ElementWithTarget(new SimpleElement(500f), Stats.MaximumMana)
            },
            XMasBuffKind.BlessingOfChristmas => BuildBlessingElements(playerLevel),
            _ => System.Array.Empty<MagicEffect.ElementWithTarget>()
        };
    }

    public static S6EventsOwedReward PickSnowmanGift(double randomFraction)
    {
        // Weights sum to 100, so as relative weights they give 30, 25, 25 and 20 percent chances.
        var reward = S6EventsEngine.PickWeightedReward(new[]
        {
            new S6ExchangeRewardEntry { Weight = 30, NameEn = "Christmas Blessings + 30,000 Zen", NameVi = "Quà Giáng Sinh + 30.000 Zen", Zen = 30000, ItemGroup = 12, ItemNumber = 15, ItemCount = 1 },
            new S6ExchangeRewardEntry { Weight = 25, NameEn = "Snowman Transformation Ring + 60,000 Zen", NameVi = "Nhẫn Người Tuyết + 60.000 Zen", Zen = 60000, ItemGroup = 13, ItemNumber = 68, ItemCount = 1 },
            new S6ExchangeRewardEntry { Weight = 25, NameEn = "Christmas Firecracker + 60,000 Zen", NameVi = "Pháo Hoa Giáng Sinh + 60.000 Zen", Zen = 60000, ItemGroup = 14, ItemNumber = 99, ItemCount = 1 },
            new S6ExchangeRewardEntry { Weight = 20, NameEn = "Pet Rudolph + 90,000 Zen", NameVi = "Tuần Lộc Rudolph + 90.000 Zen", Zen = 90000, ItemGroup = 13, ItemNumber = 67, ItemCount = 1 }
        }, randomFraction);

        // Only zen, item fields and names are carried over. These entries set no coins, and
        // ItemLevel stays at its default.
        return new S6EventsOwedReward
        {
            Zen = reward.Zen,
            ItemGroup = reward.ItemGroup,
            ItemNumber = reward.ItemNumber,
            ItemLevel = reward.ItemLevel,
            ItemCount = reward.ItemCount,
            ReasonEn = reward.NameEn,
            ReasonVi = reward.NameVi
        };
    }

    private static MagicEffect.ElementWithTarget[] BuildBlessingElements(int playerLevel)
    {
        var (minPhys, defense) = ComputeBlessingBonuses(playerLevel);
        // Minimum and maximum physical damage get the same bonus, so the range shifts without
        // widening.
        return new[]
        {
            new MagicEffect.ElementWithTarget(new SimpleElement(minPhys), Stats.MinimumPhysBaseDmg),
            new MagicEffect.ElementWithTarget(new SimpleElement(minPhys), Stats.MaximumPhysBaseDmg),
            new MagicEffect.ElementWithTarget(new SimpleElement(defense), Stats.DefenseBase)
        };
    }
}
