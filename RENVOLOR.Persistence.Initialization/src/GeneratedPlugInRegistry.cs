using System.CodeDom.Compiler;
using System.Collections.Generic;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization;

[GeneratedCode("RENVOLOR.PlugIns.Generators", "1.0")]
internal sealed class GeneratedPlugInRegistry : IPlugInRegistry
{
    public IReadOnlyList<PlugInRegistration> PlugIns => Registrations;

    private static readonly PlugInRegistration[] Registrations = new[]
    {
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.VersionSeasonSix.DataInitialization),
            static manager => manager.RegisterPlugIn<IDataInitializationPlugIn, global::RENVOLOR.Persistence.Initialization.VersionSeasonSix.DataInitialization>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Version095d.DataInitialization),
            static manager => manager.RegisterPlugIn<IDataInitializationPlugIn, global::RENVOLOR.Persistence.Initialization.Version095d.DataInitialization>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Version075.DataInitialization),
            static manager => manager.RegisterPlugIn<IDataInitializationPlugIn, global::RENVOLOR.Persistence.Initialization.Version075.DataInitialization>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddShieldRatioAttributesPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddShieldRatioAttributesPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.BlessPotionSiegeOnlyUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.BlessPotionSiegeOnlyUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.BloodCastleDurationUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.BloodCastleDurationUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.CrywolfWarpLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.CrywolfWarpLevelUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.DarkLordAttackRateUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.DarkLordAttackRateUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.DevilSquarePlayerLimitUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.DevilSquarePlayerLimitUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ExcellentDropChanceUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ExcellentDropChanceUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FenrirSecondClassUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FenrirSecondClassUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FieldMonsterSpawnsUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FieldMonsterSpawnsUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FieldMonsterSpawnsUpdatePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FieldMonsterSpawnsUpdatePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.GroundDropDurationUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.GroundDropDurationUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.JewelDropsByMonsterLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.JewelDropsByMonsterLevelUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.JewelNpcPricesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.JewelNpcPricesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.KundunFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.KundunFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.Level380ItemRequirementsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.Level380ItemRequirementsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.LuckyItemSpeedsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.LuckyItemSpeedsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MagicGladiatorDefenseUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MagicGladiatorDefenseUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MonsterResistancesFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MonsterResistancesFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MonsterRespawnFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MonsterRespawnFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MonsterSpeedsAndRangesFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MonsterSpeedsAndRangesFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.PhoenixShotPvpBlockUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.PhoenixShotPvpBlockUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.PkClearCostUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.PkClearCostUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RaklionSwampGateLevelsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RaklionSwampGateLevelsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.Season6ShopListsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.Season6ShopListsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SecondClassItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SecondClassItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ThirdWingsLuckUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ThirdWingsLuckUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineExtendedSharedItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineExtendedSharedItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSharedItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSharedItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddArenaHeraldUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddArenaHeraldUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SystemConfigurationAddedPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SystemConfigurationAddedPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SystemConfigurationAddedPlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SystemConfigurationAddedPlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SystemConfigurationAddedPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SystemConfigurationAddedPlugInSeason6>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.GuildCreateLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.GuildCreateLevelUpdatePlugIn>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.GuildMembersCapUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.GuildMembersCapUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddStardustItemUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddStardustItemUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingBonusPercentageAttributePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingBonusPercentageAttributePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingBonusPercentageAttributePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingBonusPercentageAttributePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingBonusPercentageAttributePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingBonusPercentageAttributePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.JewelOfLifeOption28UpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.JewelOfLifeOption28UpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.EpisodeQuestsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.EpisodeQuestsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugInSeason6>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ExperienceLossRowsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ExperienceLossRowsUpdatePlugIn>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.HappyHourScheduleUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.HappyHourScheduleUpdatePlugIn>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ZenLossBagOnlyUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ZenLossBagOnlyUpdatePlugIn>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn075>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn095D>()
        ),
        new global::RENVOLOR.PlugIns.PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ArenaTitlesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ArenaTitlesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineJinShopsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineJinShopsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSystemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSystemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MuHelperLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MuHelperLevelUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.VaultPagesDefaultsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.VaultPagesDefaultsUpdatePlugIn>()
        ),
    };
}
