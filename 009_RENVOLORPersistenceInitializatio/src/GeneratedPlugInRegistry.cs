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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AbolishMagicNoDamageUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AbolishMagicNoDamageUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddAreaSkillSettingsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddAreaSkillSettingsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddAreaSkillSettingsUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddAreaSkillSettingsUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddAreaSkillSettingsUpdatePlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddAreaSkillSettingsUpdatePlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddArenaHeraldUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddArenaHeraldUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddBuffItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddBuffItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCashShopJeweleryUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCashShopJeweleryUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCashShopUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCashShopUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCastleSiegeDataUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCastleSiegeDataUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddChaosCardMixesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddChaosCardMixesUpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingTalismansUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCraftingTalismansUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCrestOfMonarchDropGroupUpdateSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCrestOfMonarchDropGroupUpdateSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCrystalSwordIceChanceUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCrystalSwordIceChanceUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCrystalSwordIceChanceUpdatePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCrystalSwordIceChanceUpdatePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCrystalSwordIceChanceUpdatePlugInSeasonSix),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCrystalSwordIceChanceUpdatePlugInSeasonSix>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddCrywolfEventUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddCrywolfEventUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddDarkHorseCanFlyPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddDarkHorseCanFlyPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddDefenseReductionChancePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddDefenseReductionChancePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddDoppelgangerDataUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddDoppelgangerDataUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddDragonSlasherPveMultiplierPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddDragonSlasherPveMultiplierPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddDragonSlasherShieldDamagePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddDragonSlasherShieldDamagePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddDuelConfigurationPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddDuelConfigurationPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddElfSoldierBuffPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddElfSoldierBuffPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddElitePotionsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddElitePotionsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddFenrirMaterialDropGroupsUpdateSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddFenrirMaterialDropGroupsUpdateSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddFreeTicketItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddFreeTicketItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddGensRewardItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddGensRewardItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddGlobalMoneyAmountRateAttributePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddGlobalMoneyAmountRateAttributePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddGlobalMoneyAmountRateAttributePlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddGlobalMoneyAmountRateAttributePlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddGlobalMoneyAmountRateAttributePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddGlobalMoneyAmountRateAttributePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddGoblinBoxesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddGoblinBoxesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddGuardsDataPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddGuardsDataPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddHarmonyOptionWeightsUpdateSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddHarmonyOptionWeightsUpdateSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddHitShockSettingsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddHitShockSettingsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddHitShockSettingsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddHitShockSettingsPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddHitShockSettingsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddHitShockSettingsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRenvolorSkillsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRenvolorSkillsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddImperialGuardianDataUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddImperialGuardianDataUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddIronKnightStabUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddIronKnightStabUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemDropGroupForJewelsUpdate075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemDropGroupForJewelsUpdate075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemDropGroupForJewelsUpdate095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemDropGroupForJewelsUpdate095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemDropGroupForJewelsUpdateSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemDropGroupForJewelsUpdateSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemPriceDefinitionsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemPriceDefinitionsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemPriceDefinitionsPlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemPriceDefinitionsPlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemPriceDefinitionsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemPriceDefinitionsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemRegistrationAttributesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemRegistrationAttributesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemRuleFlagsPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemRuleFlagsPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemStatProfilesUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemStatProfilesUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemStatProfilesUpdatePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemStatProfilesUpdatePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddItemStatProfilesUpdatePlugInSeasonSix),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddItemStatProfilesUpdatePlugInSeasonSix>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddKalimaPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddKalimaPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddKalimaTicketUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddKalimaTicketUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddKanturuDataUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddKanturuDataUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddLorenMarketJuliaWarpPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddLorenMarketJuliaWarpPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddLorenMarketRaulJewelBundlePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddLorenMarketRaulJewelBundlePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddLuckyItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddLuckyItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddMasterSkillPassivePowerUpsPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddMasterSkillPassivePowerUpsPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddMaximumAllianceSizeUpdatePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddMaximumAllianceSizeUpdatePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddMissingMerchantStoresPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddMissingMerchantStoresPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddMovementSpeedAttributesPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddMovementSpeedAttributesPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddMovementSpeedAttributesPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddMovementSpeedAttributesPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddMovementSpeedAttributesPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddMovementSpeedAttributesPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddPointsPerResetAttributePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddPointsPerResetAttributePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddProtectionTalismansUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddProtectionTalismansUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddQuestItemLimitPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddQuestItemLimitPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRageFighterAncientSetsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRageFighterAncientSetsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRaklionEventUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRaklionEventUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRandomExperienceConfigAttributesPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRandomExperienceConfigAttributesPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRandomExperienceConfigAttributesPlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRandomExperienceConfigAttributesPlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRandomExperienceConfigAttributesPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRandomExperienceConfigAttributesPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddRenaItemUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddRenaItemUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddResetFruitsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddResetFruitsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddSantaVillageInvitationUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddSantaVillageInvitationUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddShieldRatioAttributesPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddShieldRatioAttributesPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddSmallWingsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddSmallWingsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddStardustItemUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddStardustItemUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddSummonerBuffSkillsPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddSummonerBuffSkillsPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AddWhiteWizardInvasionMobsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AddWhiteWizardInvasionMobsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AdjustIceArrowFreezeDurationUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AdjustIceArrowFreezeDurationUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ArenaGuardShopUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ArenaGuardShopUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ArenaTitlesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ArenaTitlesUpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.AuditDataFixesUpdatePlugInSeason6>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ChainLightningUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ChainLightningUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ChaosCastleDataUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ChaosCastleDataUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureCastleSiegeGuardTalkPlugInsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureCastleSiegeGuardTalkPlugInsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ConfigureNpcTalkPlugInsPlugInSeason6>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.DarkWizardTeleportSoulBarrierUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.DarkWizardTeleportSoulBarrierUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.DevilSquarePlayerLimitUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.DevilSquarePlayerLimitUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.DurabilityReductionFlatUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.DurabilityReductionFlatUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.EpisodeQuestsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.EpisodeQuestsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.EternalWingSetUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.EternalWingSetUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ExcellentDropChanceUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ExcellentDropChanceUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ExperienceLossRowsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ExperienceLossRowsUpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FieldMonsterSpawnsUpdatePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FieldMonsterSpawnsUpdatePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FieldSpawnCountsFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FieldSpawnCountsFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkKnightMasterTreePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkKnightMasterTreePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkKnightMasterTreePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkKnightMasterTreePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkKnightMasterTreePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkKnightMasterTreePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkLordMasterTreePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkLordMasterTreePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkWizardMasterTreePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishDarkWizardMasterTreePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishElfMasterTreePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishElfMasterTreePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishRageFighterMasterTreePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishRageFighterMasterTreePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FinishSummonerMasterTreePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FinishSummonerMasterTreePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixAncientDiscriminatorsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixAncientDiscriminatorsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixAttackSpeedCalculationUpdate),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixAttackSpeedCalculationUpdate>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixChaosMixesPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixChaosMixesPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixChaosMixesPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixChaosMixesPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixChaosMixesUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixChaosMixesUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixCharStatsForceWavePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixCharStatsForceWavePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixCharStatsForceWavePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixCharStatsForceWavePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixCharStatsForceWavePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixCharStatsForceWavePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDamageAbsorbItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDamageAbsorbItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDamageCalcsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDamageCalcsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDamageCalcsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDamageCalcsPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDamageCalcsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDamageCalcsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDefenseCalcsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDefenseCalcsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDefenseCalcsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDefenseCalcsPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDefenseCalcsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDefenseCalcsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDestroyPhantomArmorNamesPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDestroyPhantomArmorNamesPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDinorantOptionNumbersPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDinorantOptionNumbersPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDinorantOptionNumbersPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDinorantOptionNumbersPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDrainLifeSkillUpdate),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDrainLifeSkillUpdate>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixDuelArenaSafezoneMapUpdate),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixDuelArenaSafezoneMapUpdate>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixElvenlandMonstersUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixElvenlandMonstersUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixEventItemsDropFromMonstersUpdatePlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixEventItemsDropFromMonstersUpdatePlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixEventItemsDropFromMonstersUpdatePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixEventItemsDropFromMonstersUpdatePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixFireScreamRequirementsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixFireScreamRequirementsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixHorseFenrirOptionsSoulBarrierPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixHorseFenrirOptionsSoulBarrierPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixIcarusSafezonePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixIcarusSafezonePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixIcarusSafezonePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixIcarusSafezonePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixIgnoreDefenseSkillUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixIgnoreDefenseSkillUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixItemOptionsAndAttackSpeedPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixItemOptionsAndAttackSpeedPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixItemOptionsAndAttackSpeedPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixItemOptionsAndAttackSpeedPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixItemOptionsAndAttackSpeedPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixItemOptionsAndAttackSpeedPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixItemRequirementsPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixItemRequirementsPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixJeweleryPetsDamageCalcsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixJeweleryPetsDamageCalcsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixJeweleryPetsDamageCalcsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixJeweleryPetsDamageCalcsPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixJeweleryPetsDamageCalcsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixJeweleryPetsDamageCalcsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixKanturuRuins3LandingUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixKanturuRuins3LandingUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixLevelDiv20ExcOptionUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixLevelDiv20ExcOptionUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixLifeSwellEffectUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixLifeSwellEffectUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixMaxManaAndAbilityJewelryOptionsUpdateSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixMaxManaAndAbilityJewelryOptionsUpdateSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixMonsterStatTyposUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixMonsterStatTyposUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixMurenRingOfFireBonusPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixMurenRingOfFireBonusPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixOrbRequirementsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixOrbRequirementsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixOrbRequirementsPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixOrbRequirementsPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixOrbRequirementsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixOrbRequirementsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixRageFighterMultipleHitSkillsPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixRageFighterMultipleHitSkillsPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSeedSphereMaximumItemLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSeedSphereMaximumItemLevelUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSkillMultipliersPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSkillMultipliersPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSocketSeedCraftingUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSocketSeedCraftingUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSummonerCurseSkillsPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSummonerCurseSkillsPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixTransformationRingRulesUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixTransformationRingRulesUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixTransformationRingRulesUpdatePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixTransformationRingRulesUpdatePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixTransformationRingRulesUpdatePlugInSeasonSix),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixTransformationRingRulesUpdatePlugInSeasonSix>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixVulcanusWarpIndexUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixVulcanusWarpIndexUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWarpLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWarpLevelUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWarriorMorningStarPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWarriorMorningStarPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWeaponRisePercentagePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWeaponRisePercentagePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWeaponRisePercentagePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWeaponRisePercentagePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWeaponRisePercentagePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWeaponRisePercentagePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWingsAndCapesCraftingsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWingsAndCapesCraftingsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWingsDmgRatesUpdatePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWingsDmgRatesUpdatePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWingsDmgRatesUpdatePlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWingsDmgRatesUpdatePlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixWingsDmgRatesUpdatePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixWingsDmgRatesUpdatePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.GroundDropDurationUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.GroundDropDurationUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.GuildCreateLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.GuildCreateLevelUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.GuildMembersCapUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.GuildMembersCapUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.HappyHourScheduleUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.HappyHourScheduleUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.HarmonyLevels14And15UpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.HarmonyLevels14And15UpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.IllusionTempleDataUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.IllusionTempleDataUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.IncreaseBlockMasterFlatUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.IncreaseBlockMasterFlatUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.InfinityArrowSkillOnQuestCompletionPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.InfinityArrowSkillOnQuestCompletionPlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ItemDurabilityRefactorPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ItemDurabilityRefactorPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ItemDurabilityRefactorPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ItemDurabilityRefactorPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ItemDurabilityRefactorPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ItemDurabilityRefactorPlugInSeason6>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.JewelOfLifeOption28UpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.JewelOfLifeOption28UpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.LimitWhiteWizardDropsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.LimitWhiteWizardDropsUpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MasterPassives314To324UpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MasterPassives314To324UpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MasterTreeRanksAndLinksUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MasterTreeRanksAndLinksUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MasterTreeRealmUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MasterTreeRealmUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MayaBodyNonAttackableUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MayaBodyNonAttackableUpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MonsterStatsFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MonsterStatsFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MossMerchantShopUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MossMerchantShopUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MoveServerPortsOutOfDynamicRangePlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MoveServerPortsOutOfDynamicRangePlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MoveServerPortsOutOfDynamicRangePlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MoveServerPortsOutOfDynamicRangePlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MoveServerPortsOutOfDynamicRangePlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MoveServerPortsOutOfDynamicRangePlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.MuHelperLevelUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.MuHelperLevelUpdatePlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RageFighterResistanceMasterSkillsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RageFighterResistanceMasterSkillsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RaklionSwampGateLevelsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RaklionSwampGateLevelsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RankSixToNineActiveSkillsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RankSixToNineActiveSkillsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RankSixToNineClassNodesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RankSixToNineClassNodesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RankSixToNineNodeEffectsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RankSixToNineNodeEffectsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RegenerationsRefactorPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RegenerationsRefactorPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RegenerationsRefactorPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RegenerationsRefactorPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RegenerationsRefactorPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RegenerationsRefactorPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RemoveDuplicateStatAttributesPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RemoveDuplicateStatAttributesPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RemoveDuplicateStatAttributesPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RemoveDuplicateStatAttributesPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RemoveDuplicateStatAttributesPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RemoveDuplicateStatAttributesPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RemoveJewelDropLevelGapPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RemoveJewelDropLevelGapPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RemoveJewelDropLevelGapPlugIn095D),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RemoveJewelDropLevelGapPlugIn095D>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RemoveJewelDropLevelGapPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RemoveJewelDropLevelGapPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RenumberArenaHeraldUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RenumberArenaHeraldUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.RestoreClassicConnectServerUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.RestoreClassicConnectServerUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.S6EventsMonstersAndItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.S6EventsMonstersAndItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ScopeExtraProjectilesPlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ScopeExtraProjectilesPlugIn>()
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
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SecondWingOptionsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SecondWingOptionsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SetIntroducedGameVersionsPlugIn075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SetIntroducedGameVersionsPlugIn075>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SetIntroducedGameVersionsPlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SetIntroducedGameVersionsPlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SetIntroducedGameVersionsPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SetIntroducedGameVersionsPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SkillEnergyRequirementsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SkillEnergyRequirementsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SkillRangesAndNovaAgUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SkillRangesAndNovaAgUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SocketCriticalDamageUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SocketCriticalDamageUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SocketShieldProtectionUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SocketShieldProtectionUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SocketWeaponMixUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SocketWeaponMixUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SpawnFixesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SpawnFixesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.StandardizeEventEnterDurationPlugIn095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.StandardizeEventEnterDurationPlugIn095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.StandardizeEventEnterDurationPlugInSeason6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.StandardizeEventEnterDurationPlugInSeason6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.StrengthenerDamageFromSuitesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.StrengthenerDamageFromSuitesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.StrongerRenvolorSkillsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.StrongerRenvolorSkillsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SwellLifeDurationUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SwellLifeDurationUpdatePlugIn>()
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
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ThirdWingsLuckUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ThirdWingsLuckUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.VaultPagesDefaultsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.VaultPagesDefaultsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.WizEnhanceAndRagefighterSkillsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.WizEnhanceAndRagefighterSkillsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.ZenLossBagOnlyUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.ZenLossBagOnlyUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineExtendedSharedItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineExtendedSharedItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineJinShopsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineJinShopsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMapsAndGatesUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMapsAndGatesUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMasterTreeUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMasterTreeUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMonstersUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMonstersUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineOnlyItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineOnlyItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSharedItemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSharedItemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSocketOptionsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSocketOptionsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSystemsUpdatePlugIn),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineSystemsUpdatePlugIn>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddArrowsForFairyElf),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddArrowsForFairyElf>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddChargeForRageFighter),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddChargeForRageFighter>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddCrescentMoonSlashForDarkKnight),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddCrescentMoonSlashForDarkKnight>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddEnergyBallForDarkWizard),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddEnergyBallForDarkWizard>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddFireBlastForDarkLord),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddFireBlastForDarkLord>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddForceForDarkLord),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddForceForDarkLord>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddLanceForSummoner),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddLanceForSummoner>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddManaRaysForMagicGladiator),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddManaRaysForMagicGladiator>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddRingOfWarriorLevel40ForNewCharacters),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddRingOfWarriorLevel40ForNewCharacters>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddRingOfWarriorLevel80ForNewCharacters),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddRingOfWarriorLevel80ForNewCharacters>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddShortBowForFairyElf),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddShortBowForFairyElf>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddShortSwordForDarkLord),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddShortSwordForDarkLord>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddShortSwordForMagicGladiator),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddShortSwordForMagicGladiator>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSmallAxeForDarkKnight),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSmallAxeForDarkKnight>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSmallShieldForDarkLord),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSmallShieldForDarkLord>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSmallShieldForMagicGladiator),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSmallShieldForMagicGladiator>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSpiralSlashForMagicGladiator),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddSpiralSlashForMagicGladiator>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddStarfallForFairyElf),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.GameLogic.PlugIns.ICharacterCreatedPlugIn, global::RENVOLOR.Persistence.Initialization.PlugIns.CharacterCreated.AddStarfallForFairyElf>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSetBonusesPlugIn.Season6),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSetBonusesPlugIn.Season6>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSetBonusesPlugIn.V095d),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSetBonusesPlugIn.V095d>()
        ),
        new PlugInRegistration(
            typeof(global::RENVOLOR.Persistence.Initialization.Updates.FixSetBonusesPlugIn.V075),
            static manager => manager.RegisterPlugIn<global::RENVOLOR.Persistence.Initialization.Updates.IConfigurationUpdatePlugIn, global::RENVOLOR.Persistence.Initialization.Updates.FixSetBonusesPlugIn.V075>()
        ),
    };
}
