using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;

/// <summary>
/// Configuration for the optional Combining-Leftovers plugin.
///
/// <para>The mixtures applied by <see cref="CombiningLeftoversEngine"/>:</para>
/// <list type="bullet">
///   <item>Upgrade: 2× Box of Kundun +N (g14#11) + Jewel of Life + Jewel of Creation → Box of
///         Kundun +N+1. This ladder is gated by <see cref="MaxBoxLevel"/> and the season stage.</item>
///   <item>Exchange: 5× Rena (g14#21) → Goblin Points, 5× Sign of Lord (g14#21 +3) → Goblin
///         Points.</item>
/// </list>
/// </summary>
public sealed class CombiningLeftoversConfiguration
{
    /// <summary>State-store file name.</summary>
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";

    /// <summary>
    /// NPC number that opens the combining window.
    /// </summary>
    [Range(0, 10000)]
    public short ExchangeNpcNumber { get; set; } = 546;

    /// <summary>
    /// Admin ceiling: highest box level this server allows at all.
    /// </summary>
    [Range(1, 15)]
    public int MaxBoxLevel { get; set; } = 5;

    /// <summary>
    /// Upgrade recipes. Pre-loaded with <see cref="DefaultRecipes"/>; bound values replace the
    /// list wholesale.
    /// </summary>
    public List<LeftoverRecipe> Recipes { get; set; } = DefaultRecipes();

    /// <summary>
    /// Exchange offers. Pre-loaded with <see cref="DefaultOffers"/> (Rena / Sign of Lord -> Goblin
    /// Points); bound values replace the list wholesale.
    /// </summary>
    public List<LeftoverExchangeOffer> ExchangeOffers { get; set; } = DefaultOffers();

    /// <summary>
    /// Built-in recipe table.
    /// Levels are the internal level encoding (box "+N" = level N+7).
    /// </summary>
    public static List<LeftoverRecipe> DefaultRecipes() =>
    [
        // --- Upgrade ladder: Box of Kundun (g14#11), guarded by MaxBoxLevel / season stage.
        new LeftoverRecipe
        {
            // Levels use the internal encoding, box "+N" = level N+7, so ExactLevel 8 means Box +1
            // and OutputLevel 9 means Box +2. RequiredStageBoxLevel is the target "+N" and is
            // compared against MaxBoxLevel and the season cap. The default cap of 5 allows all
            // four steps, and a cap of 3 stops at box-2-to-3. ExactLevel -1 accepts any level of
            // that item. Count 2 may be filled from one stack or from several slots.
            Id = "box-1-to-2", NameEn = "Box +1 x2 + JoL + JoC -> Box +2",
            NameVi = "Hộp +1 x2 + Sinh Mệnh + Sáng Tạo -> Hộp +2",
            SuccessRatePercent = 100, ZenCost = 500_000, OutputGroup = 14, OutputNumber = 11,
            OutputLevel = 9, RequiredStageBoxLevel = 2,
            Inputs =
            [
                new LeftoverIngredient { Group = 14, Number = 11, ExactLevel = 8, Count = 2, NameEn = "Box of Kundun +1", NameVi = "Hộp Kundun +1" },
                new LeftoverIngredient { Group = 14, Number = 16, ExactLevel = -1, Count = 1, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh" },
                new LeftoverIngredient { Group = 14, Number = 22, ExactLevel = -1, Count = 1, NameEn = "Jewel of Creation", NameVi = "Ngọc Sáng Tạo" }
            ]
        },
        new LeftoverRecipe
        {
            Id = "box-2-to-3", NameEn = "Box +2 x2 + JoL + JoC -> Box +3",
            NameVi = "Hộp +2 x2 + Sinh Mệnh + Sáng Tạo -> Hộp +3",
            SuccessRatePercent = 90, ZenCost = 1_000_000, OutputGroup = 14, OutputNumber = 11,
            OutputLevel = 10, RequiredStageBoxLevel = 3,
            Inputs =
            [
                new LeftoverIngredient { Group = 14, Number = 11, ExactLevel = 9, Count = 2, NameEn = "Box of Kundun +2", NameVi = "Hộp Kundun +2" },
                new LeftoverIngredient { Group = 14, Number = 16, ExactLevel = -1, Count = 1, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh" },
                new LeftoverIngredient { Group = 14, Number = 22, ExactLevel = -1, Count = 1, NameEn = "Jewel of Creation", NameVi = "Ngọc Sáng Tạo" }
            ]
        },
        new LeftoverRecipe
        {
            Id = "box-3-to-4", NameEn = "Box +3 x2 + JoL + JoC -> Box +4",
            NameVi = "Hộp +3 x2 + Sinh Mệnh + Sáng Tạo -> Hộp +4",
            SuccessRatePercent = 85, ZenCost = 2_000_000, OutputGroup = 14, OutputNumber = 11,
            OutputLevel = 11, RequiredStageBoxLevel = 4,
            Inputs =
            [
                new LeftoverIngredient { Group = 14, Number = 11, ExactLevel = 10, Count = 2, NameEn = "Box of Kundun +3", NameVi = "Hộp Kundun +3" },
                new LeftoverIngredient { Group = 14, Number = 16, ExactLevel = -1, Count = 1, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh" },
                new LeftoverIngredient { Group = 14, Number = 22, ExactLevel = -1, Count = 1, NameEn = "Jewel of Creation", NameVi = "Ngọc Sáng Tạo" }
            ]
        },
        new LeftoverRecipe
        {
            Id = "box-4-to-5", NameEn = "Box +4 x2 + JoL + JoC -> Box +5",
            NameVi = "Hộp +4 x2 + Sinh Mệnh + Sáng Tạo -> Hộp +5",
            SuccessRatePercent = 80, ZenCost = 3_000_000, OutputGroup = 14, OutputNumber = 11,
            OutputLevel = 12, RequiredStageBoxLevel = 5,
            Inputs =
            [
                new LeftoverIngredient { Group = 14, Number = 11, ExactLevel = 11, Count = 2, NameEn = "Box of Kundun +4", NameVi = "Hộp Kundun +4" },
                new LeftoverIngredient { Group = 14, Number = 16, ExactLevel = -1, Count = 1, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh" },
                new LeftoverIngredient { Group = 14, Number = 22, ExactLevel = -1, Count = 1, NameEn = "Jewel of Creation", NameVi = "Ngọc Sáng Tạo" }
            ]
        }
    ];

    /// <summary>
    /// Built-in Goblin Point redemption offers: Rena (g14#21)
    /// -> 25, Sign of Lord (g14#21 +3) -> 40.
    /// </summary>
    public static List<LeftoverExchangeOffer> DefaultOffers() =>
    [
        new LeftoverExchangeOffer { Id = "ex-rena", NameEn = "5 × Rena -> 25 Goblin Points",
            NameVi = "Đổi 5 Rena -> 25 Goblin Points", InputGroup = 14, InputNumber = 21, InputLevel = 0,
            InputCount = 5, RewardCoins = 25, RewardCoinType = CashShopCoinType.GoblinPoint },
        new LeftoverExchangeOffer { Id = "ex-sign", NameEn = "5 × Sign of Lord -> 40 Goblin Points",
            NameVi = "Đổi 5 Huy hiệu Chúa Tể -> 40 Goblin Points", InputGroup = 14, InputNumber = 21, InputLevel = 3,
            InputCount = 5, RewardCoins = 40, RewardCoinType = CashShopCoinType.GoblinPoint }
    ];
}
