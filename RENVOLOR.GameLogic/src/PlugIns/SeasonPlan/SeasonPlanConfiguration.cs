/*
 * Holds the season plan settings: the state file, whether unlocks are announced in game, and the
 * ordered stage list that the engine walks when it evaluates. FileName names the store that is
 * opened. It is also the key of the engine's pending announcement queue. Each stage's Unlocks and
 * MaxBoxLevel feed the feature gate and box cap queries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.SeasonPlan
{
    public sealed class SeasonPlanConfiguration
    {
        /// <summary>
        /// The length limit applies only where DataAnnotations validation is run on this object.
        /// Two configurations whose names match without regard to case share one queue of pending
        /// announcements.
        /// </summary>
        [StringLength(260)]
        public string FileName { get; set; } = "renvolor-state.json";

        [StringLength(64)]
        public string TimeZone { get; set; } = "Australia/Sydney";

        /// <summary>
        /// When false, new unlocks skip the golden center message, but every player still receives
        /// the refreshed season plan state.
        /// </summary>
        public bool AnnounceInGame { get; set; } = true;

        /// <summary>
        /// DefaultStages builds new objects on every call, so each configuration gets its own list,
        /// and editing one list leaves the others unchanged.
        /// </summary>
        public List<SeasonStageDefinition> Stages { get; set; } = DefaultStages();

        /// <summary>
        /// In these initializers only the first stage sets an unlock date and only the second sets
        /// a player condition; the others set just their unlocks and a box cap. For example, stage
        /// 2 unlocks once ten stored characters reach level 400. The engine takes the highest
        /// MaxBoxLevel among unlocked stages, so with stages 1 and 2 unlocked the cap is 3.
        /// </summary>
        public static List<SeasonStageDefinition> DefaultStages()
        {
            return new List<SeasonStageDefinition>
            {
                new SeasonStageDefinition
                {
                    // Ids are the keys of the stored UnlockedStages and UnlockReasons. If an id is
                    // renamed, the old record no longer matches, and the stage counts as locked
                    // until its conditions are met again.
                    Id = "stage-1-plus9",
                    NameEn = "Stage 1: Classic Launch (+9 Max, Wing 1)",
                    NameVi = "Giai đoạn 1: Khởi đầu cổ điển (Tối đa +9, Cánh C1)",
                    DescriptionEn = "Opening phase: items capped at +9, classic farming and Chaos Weapon / Wing 1 crafting.",
                    DescriptionVi = "Giai đoạn mở màn: giới hạn ép đồ +9, cày cuốc cổ điển và xoay Cánh cấp 1.",
                    Unlocks = new List<SeasonFeatureGate>(),
                    UnlockAtUtc = new System.DateTime(2026, 11, 1, 0, 0, 0, System.DateTimeKind.Utc),
                    MaxBoxLevel = 2
                },
                new SeasonStageDefinition
                {
                    Id = "stage-2-plus15-master",
                    NameEn = "Stage 2: +10..+15 & Master Levels",
                    NameVi = "Giai đoạn 2: Ép +10..+15 & Cấp Master",
                    DescriptionEn = "Unlocks +10 to +15 Chaos upgrading and Master experience.",
                    DescriptionVi = "Mở khóa nâng cấp đồ +10..+15 và cày cấp Master.",
                    Unlocks = new List<SeasonFeatureGate> { SeasonFeatureGate.ItemPlus10To15, SeasonFeatureGate.MasterLevels },
                    RequiredPlayerLevel = 400,
                    RequiredPlayersCount = 10,
                    MaxBoxLevel = 3
                },
                new SeasonStageDefinition
                {
                    Id = "stage-3-harmony",
                    NameEn = "Stage 3: Jewel of Harmony",
                    NameVi = "Giai đoạn 3: Đá Tạo Hóa (Harmony)",
                    DescriptionEn = "Unlocks Refining Stones and Jewel of Harmony equipment options.",
                    DescriptionVi = "Mở khóa ép Đá tinh luyện và gia cường Đá Tạo Hóa.",
                    Unlocks = new List<SeasonFeatureGate> { SeasonFeatureGate.Harmony },
                    MaxBoxLevel = 3
                },
                new SeasonStageDefinition
                {
                    Id = "stage-4-wing2",
                    NameEn = "Stage 4: Second Wings",
                    NameVi = "Giai đoạn 4: Cánh Cấp 2",
                    DescriptionEn = "Unlocks Level 2 Wings Chaos Machine crafting.",
                    DescriptionVi = "Mở khóa xoay Cánh cấp 2 tại Chaos Goblin.",
                    Unlocks = new List<SeasonFeatureGate> { SeasonFeatureGate.Wing2 },
                    MaxBoxLevel = 4
                },
                new SeasonStageDefinition
                {
                    Id = "stage-5-fenrir",
                    NameEn = "Stage 5: Horn of Fenrir (The Wolf)",
                    NameVi = "Giai đoạn 5: Sói Tinh (Fenrir)",
                    DescriptionEn = "Unlocks Fenrir crafting and upgrades.",
                    DescriptionVi = "Mở khóa chế tạo và nâng cấp Sói Tinh.",
                    Unlocks = new List<SeasonFeatureGate> { SeasonFeatureGate.Fenrir },
                    MaxBoxLevel = 4
                },
                new SeasonStageDefinition
                {
                    Id = "stage-6-380",
                    NameEn = "Stage 6: 380 PvP Items",
                    NameVi = "Giai đoạn 6: Đồ 380 PvP",
                    DescriptionEn = "Unlocks Level 380 Guardian Chaos Machine option crafting.",
                    DescriptionVi = "Mở khóa gia cường dòng tím đồ 380.",
                    Unlocks = new List<SeasonFeatureGate> { SeasonFeatureGate.Items380 },
                    MaxBoxLevel = 5
                },
                new SeasonStageDefinition
                {
                    Id = "stage-7-wing3",
                    NameEn = "Stage 7: Third Wings",
                    NameVi = "Giai đoạn 7: Cánh Cấp 3",
                    DescriptionEn = "Unlocks Level 3 Wings Chaos Machine crafting.",
                    DescriptionVi = "Mở khóa xoay Cánh cấp 3.",
                    Unlocks = new List<SeasonFeatureGate> { SeasonFeatureGate.Wing3 },
                    MaxBoxLevel = 5
                }
            };
        }
    }
}
