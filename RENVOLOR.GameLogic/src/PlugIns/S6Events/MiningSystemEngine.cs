/*
 * Pure static helpers for the mining minigame. They map a hammer (twinkle) type and stage to a
 * durability cost, a success rate, a Pandora jackpot rate and a Bless payout, turn that payout
 * into reward items, and say how much durability a Bless item repairs. The two rate lookups read
 * lists from S6EventsConfiguration and fall back to fixed constants when a list is too short. The
 * rest use hard-coded tables and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Stateless engine calculating probabilistic outcomes, drop yields, and repair cost for Mining.
/// </summary>
public static class MiningSystemEngine
{
    /// <summary>
    /// Calculates the durability cost of a strike based on Twinkle Eye type.
    /// </summary>
    public static int GetDurabilityCost(MiningTwinkleType twinkle)
    {
        // Unknown enum values cost the same as Small, 2.
        return twinkle switch
        {
            MiningTwinkleType.Small => 2,
            MiningTwinkleType.Medium => 4,
            MiningTwinkleType.Large => 8,
            _ => 2
        };
    }

    /// <summary>
    /// Gets the configured success rate of a stage. Falls back to 475000 when no rate is configured for the stage.
    /// </summary>
    public static int GetStageSuccessRate(S6EventsConfiguration cfg, MiningTwinkleType twinkle, int stage)
    {
        ArgumentNullException.ThrowIfNull(cfg);
        // Stage is 1-based. Clamping sends stage 0 or below to the first rate and stage 6 or above
        // to the fifth, so stage 9 uses index 4.
        int idx = Math.Clamp(stage - 1, 0, 4);

        List<int> rates = twinkle switch
        {
            MiningTwinkleType.Small => cfg.MiningSmallRates,
            MiningTwinkleType.Medium => cfg.MiningMediumRates,
            MiningTwinkleType.Large => cfg.MiningLargeRates,
            _ => cfg.MiningSmallRates
        };

        // A list shorter than the clamped index, including an empty one, yields the fixed fallback
        // instead of throwing.
        if (idx >= rates.Count)
            return 475000;

        return rates[idx];
    }

    /// <summary>
    /// Gets the Pandora's Jackpot chance for the selected hammer.
    /// </summary>
    public static int GetPandoraJackpotRate(S6EventsConfiguration cfg, MiningTwinkleType twinkle)
    {
        ArgumentNullException.ThrowIfNull(cfg);

        // The slot order is Small, Medium, Large, and any other value uses the Small slot.
        int idx = twinkle switch
        {
            MiningTwinkleType.Small   => 0,
            MiningTwinkleType.Medium  => 1,
            MiningTwinkleType.Large   => 2,
            _ => 0
        };

        // Too few configured entries yield the constant 18000 instead of an out-of-range access.
        if (idx >= cfg.MiningPandoraRates.Count)
            return 18000;

        return cfg.MiningPandoraRates[idx];
    }

    /// <summary>
    /// Resolves total Bless jewel payout for the hammer type and reached stage.
    /// </summary>
    public static int GetRewardBlessTotal(MiningTwinkleType twinkle, int stage, bool isPandoraJackpot)
    {
        // The jackpot table replaces the stage table only at stage 5. A jackpot flag at any other
        // stage is ignored.
        if (stage == 5 && isPandoraJackpot)
        {
            return twinkle switch
            {
                MiningTwinkleType.Small  => 100,
                MiningTwinkleType.Medium => 400,
                MiningTwinkleType.Large  => 1000,
                _ => 100
            };
        }

        // Out-of-range stages pay like the nearest valid stage. A Medium hammer pays 67 at stage 7
        // and 2 at stage 0.
        int stageClamped = Math.Clamp(stage, 1, 5);
        return twinkle switch
        {
            MiningTwinkleType.Small => stageClamped switch
            {
                1 => 1,
                2 => 3,
                3 => 7,
                4 => 16,
                5 => 33,
                _ => 1
            },
            MiningTwinkleType.Medium => stageClamped switch
            {
                1 => 2,
                2 => 6,
                3 => 15,
                4 => 34,
                5 => 67,
                _ => 1
            },
            MiningTwinkleType.Large => stageClamped switch
            {
                1 => 4,
                2 => 12,
                3 => 29,
                4 => 65,
                5 => 125,
                _ => 1
            },
            _ => 1
        };
    }

    /// <summary>
    /// Splits total Bless payout into bundled items (+30 bundles) and remainder raw blesses.
    /// </summary>
    public static List<S6EventsOwedReward> BuildBlessPayoutItems(int totalBless)
    {
        var result = new List<S6EventsOwedReward>();
        // A negative total is treated as zero, which returns an empty list.
        int remaining = Math.Max(0, totalBless);

        // Example: 1000 Bless gives 33 bundles and a remainder of 10. The remainder later becomes
        // one +10 bundle with no loose jewels.
        int bundles30 = remaining / 30;
        remaining %= 30;

        if (bundles30 > 0)
        {
            // Level 2 of item 12/30 is the +30 bundle. Each entry holds at most 20 bundles, but
            // the reason text shows the full bundle total.
            result.Add(new S6EventsOwedReward
            {
                ItemGroup = 12,
                ItemNumber = 30,
                ItemLevel = 2,
                ItemCount = Math.Min(bundles30, 20),
                ReasonEn = $"Mining Bundle of Bless +30 x{bundles30}",
                ReasonVi = $"Đào Khoáng: Cụm Bless +30 x{bundles30}"
            });
            // Leftover bundles go into further entries of up to 20, so 45 bundles become entries
            // of 20, 20 and 5.
            int left = bundles30 - 20;
            while (left > 0)
            {
                int count = Math.Min(left, 20);
                result.Add(new S6EventsOwedReward
                {
                    ItemGroup = 12,
                    ItemNumber = 30,
                    ItemLevel = 2,
                    ItemCount = count,
                    ReasonEn = $"Mining Bundle of Bless +30 x{count}",
                    ReasonVi = $"Đào Khoáng: Cụm Bless +30 x{count}"
                });
                left -= count;
            }
        }

        // The remainder is below 30, so at most one +20 or +10 bundle is added. A remainder of 25
        // gives a +20 bundle and 5 loose jewels.
        if (remaining >= 20)
        {
            result.Add(new S6EventsOwedReward
            {
                ItemGroup = 12,
                ItemNumber = 30,
                ItemLevel = 1,
                ItemCount = 1,
                ReasonEn = "Mining Bundle of Bless +20",
                ReasonVi = "Đào Khoáng: Cụm Bless +20"
            });
            remaining -= 20;
        }
        else if (remaining >= 10)
        {
            result.Add(new S6EventsOwedReward
            {
                ItemGroup = 12,
                ItemNumber = 30,
                ItemLevel = 0,
                ItemCount = 1,
                ReasonEn = "Mining Bundle of Bless +10",
                ReasonVi = "Đào Khoáng: Cụm Bless +10"
            });
            remaining -= 10;
        }

        // What is left, 1 to 9, is paid in one entry of loose Jewel of Bless (14/13).
        if (remaining > 0)
        {
            result.Add(new S6EventsOwedReward
            {
                ItemGroup = 14,
                ItemNumber = 13,
                ItemLevel = 0,
                ItemCount = remaining,
                ReasonEn = $"Mining Jewel of Bless x{remaining}",
                ReasonVi = $"Đào Khoáng: Ngọc Ước Nguyện x{remaining}"
            });
        }

        return result;
    }

    /// <summary>
    /// Calculates the repair amount granted by a Bless item or bundle.
    /// </summary>
    public static int GetRepairAmount(int group, short number, byte level)
    {
        // Each bundle repairs 4 per Bless it holds, the same as a loose jewel. Any level above 1
        // counts as +30.
        if (group == 12 && number == 30)
        {
            return level switch
            {
                0 => 40,   // Bless +10
                1 => 80,   // Bless +20
                _ => 120   // Bless +30
            };
        }
        
        if (group == 14 && number == 13) // Ngọc Ước Nguyện rời
        {
            return 4;
        }

        return 0;
    }
}
