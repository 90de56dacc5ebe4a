/*
 * Holds the batch of SELECT statements that reads every row of the configuration tables, plus the
 * player items that sit in merchant stores, together with the readers for three of its result
 * sets. Each reader walks one result set row by row and fills a new entity from fixed ordinals. It
 * stores the entity in a keyed map that belongs to the partial class and appends it, with its raw
 * foreign key values where it has any, to a row list. The merchant store statements (63, 64, 65,
 * 84) reach the data schema only through nested IN subqueries on
 * MonsterDefinition.MerchantStoreId. The join tables (75 to 86) select just their two keys.
 */
namespace RENVOLOR.Persistence.EntityFramework.Loading;

using System.Data.Common;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// The statements of the batch and the readers of the tables which the other pieces leave out.
/// </summary>
internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    /// The statements of the batch, in the order of <see cref="ReadResultAsync"/>. Each selects the
    /// columns of its table in the order of the ordinals its reader uses: the key first, then the
    /// other columns by name. Of the player data only the items of the merchant stores are read.
    /// </summary>
    private static readonly string[] Statements =
    [
        // 0: GameConfiguration
        """
        SELECT "Id", "AncientDropLevelBonus", "AreaSkillHitsPlayer", "CashShopConfigurationId", "CastleSiegeConfigurationId", "CharacterNameRegex", "ClampMoneyOnPickup", "DamagePerOneItemDurability", "DamagePerOnePetDurability", "DuelConfigurationId", "ExcellentDropLevelBonus", "ExcellentItemDropLevelDelta", "ExperienceFormula", "ExperienceRate", "HitsPerOneItemDurability", "InfoRange", "ItemDropDuration", "LetterSendPrice", "MasterExperienceFormula", "MasterExperienceRate", "MaximumCharactersPerAccount", "MaximumInventoryMoney", "MaximumItemOptionLevelDrop", "MaximumLetters", "MaximumLevel", "MaximumMasterLevel", "MaximumPartySize", "MaximumPasswordLength", "MaximumVaultMoney", "MinimumMonsterLevelForMasterExperience", "MoneyDropDuration", "PreventExperienceOverflow", "RecoveryInterval", "ShouldDropMoney" FROM config."GameConfiguration"
        """,
        // 1: AttributeDefinition
        """
        SELECT "Id", "Description", "Designation", "GameConfigurationId", "MaximumValue" FROM config."AttributeDefinition"
        """,
        // 2: CashShopConfiguration
        """
        SELECT "Id", "BannerSaleZone", "BannerYear", "BannerYearId", "ScriptSaleZone", "ScriptYear", "ScriptYearId" FROM config."CashShopConfiguration"
        """,
        // 3: CashShopPackage
        """
        SELECT "Id", "CashShopConfigurationId", "CoinType", "IsBundle", "IsForSale", "IsGiftable", "Name", "PackageSequence", "Price" FROM config."CashShopPackage"
        """,
        // 4: CashShopProduct
        """
        SELECT "Id", "CashShopPackageId", "Duration", "ItemDefinitionId", "ItemLevel", "Price", "PriceSequence", "ProductSequence", "Quantity" FROM config."CashShopProduct"
        """,
        // 5: CastleSiegeConfiguration
        """
        SELECT "Id", "AttackRespawnAreaId", "CastleSiegeMapDefinitionId", "CrownHoldTimeSeconds", "DefenseRespawnAreaId", "Enabled", "GateBuyPrice", "GateRepairCostPerHealthPoint", "GuildScoreCastleSiege", "GuildScoreCastleSiegeMembers", "LandOfTrialsMapDefinitionId", "MaxAttackingGuilds", "ParticipantRewardMinSeconds", "RegisterMinLevel", "RegisterMinMembers", "RepairCostPerUpgradeLevel", "RewardItemDefinitionId", "SignOfLordItemDefinitionId", "SignOfLordItemLevel", "StatueBuyPrice", "StatueRepairCostPerHealthPoint" FROM config."CastleSiegeConfiguration"
        """,
        // 6: CastleSiegeZoneDefinition
        """
        SELECT "Id", "CastleSiegeConfigurationId", "CastleSiegeConfigurationId1", "X1", "X2", "Y1", "Y2" FROM config."CastleSiegeZoneDefinition"
        """,
        // 7: CastleSiegeUpgradeDefinition
        """
        SELECT "Id", "CastleSiegeConfigurationId", "CastleSiegeConfigurationId1", "CastleSiegeConfigurationId2", "CastleSiegeConfigurationId3", "CastleSiegeConfigurationId4", "Level", "RequiredJewelOfGuardianCount", "RequiredZen", "Value" FROM config."CastleSiegeUpgradeDefinition"
        """,
        // 8: CastleSiegeNpcDefinition
        """
        SELECT "Id", "CastleSiegeConfigurationId", "DefaultSide", "Direction", "InstanceId", "IsPersistedToDatabase", "MonsterDefinitionId", "SpawnX", "SpawnY" FROM config."CastleSiegeNpcDefinition"
        """,
        // 9: CastleSiegeStateScheduleEntry
        """
        SELECT "Id", "CastleSiegeConfigurationId", "DayOfWeek", "Hour", "Minute", "State" FROM config."CastleSiegeStateScheduleEntry"
        """,
        // 10: CharacterClass
        """
        SELECT "Id", "CanGetCreated", "ComboDefinitionId", "CreationAllowedFlag", "FruitCalculation", "GameConfigurationId", "HomeMapId", "IntroducedIn", "IsActive", "IsMasterClass", "LevelRequirementByCreation", "LevelWarpRequirementReductionPercent", "Name", "NextGenerationClassId", "Number" FROM config."CharacterClass"
        """,
        // 11: AttributeRelationship
        """
        SELECT "Id", "AggregateType", "CharacterClassId", "GameConfigurationId", "InputAttributeId", "InputOperand", "InputOperator", "OperandAttributeId", "PowerUpDefinitionValueId", "SkillId", "TargetAttributeId" FROM config."AttributeRelationship"
        """,
        // 12: ConstValueAttribute
        """
        SELECT "Id", "AggregateType", "CharacterClassId", "DefinitionId", "GameConfigurationId", "Value" FROM config."ConstValueAttribute"
        """,
        // 13: SkillComboDefinition
        """
        SELECT "Id", "MaximumCompletionTime", "Name" FROM config."SkillComboDefinition"
        """,
        // 14: SkillComboStep
        """
        SELECT "Id", "IsFinalStep", "Order", "SkillComboDefinitionId", "SkillId" FROM config."SkillComboStep"
        """,
        // 15: StatAttributeDefinition
        """
        SELECT "Id", "AttributeId", "BaseValue", "CharacterClassId", "IncreasableByPlayer" FROM config."StatAttributeDefinition"
        """,
        // 16: DropItemGroup
        """
        SELECT "Id", "Chance", "Description", "ExcellentOptionsAddChance", "ExcellentOptionsMaximumOptionsPerItem", "GameConfigurationId", "ItemLevel", "ItemType", "MaximumMonsterLevel", "MinimumMonsterLevel", "MonsterId" FROM config."DropItemGroup"
        """,
        // 17: DuelConfiguration
        """
        SELECT "Id", "EntranceFee", "ExitId", "MaximumScore", "MaximumSpectatorsPerDuelRoom", "MinimumCharacterLevel" FROM config."DuelConfiguration"
        """,
        // 18: DuelArea
        """
        SELECT "Id", "DuelConfigurationId", "FirstPlayerGateId", "Index", "SecondPlayerGateId", "SpectatorsGateId" FROM config."DuelArea"
        """,
        // 19: ItemLevelBonusTable
        """
        SELECT "Id", "Description", "GameConfigurationId", "Name" FROM config."ItemLevelBonusTable"
        """,
        // 20: LevelBonus
        """
        SELECT "Id", "AdditionalValue", "ItemLevelBonusTableId", "Level" FROM config."LevelBonus"
        """,
        // 21: ItemOptionCombinationBonus
        """
        SELECT "Id", "AppliesMultipleTimes", "BonusId", "Description", "GameConfigurationId", "Number" FROM config."ItemOptionCombinationBonus"
        """,
        // 22: PowerUpDefinition
        """
        SELECT "Id", "BoostId", "GameMapDefinitionId", "MagicEffectDefinitionId", "MagicEffectDefinitionId1", "MasterSkillDefinitionId", "TargetAttributeId" FROM config."PowerUpDefinition"
        """,
        // 23: PowerUpDefinitionValue
        """
        SELECT "Id", "AggregateType", "MaximumValue", "Value" FROM config."PowerUpDefinitionValue"
        """,
        // 24: CombinationBonusRequirement
        """
        SELECT "Id", "ItemOptionCombinationBonusId", "MinimumCount", "OptionTypeId", "SubOptionType" FROM config."CombinationBonusRequirement"
        """,
        // 25: ItemOptionDefinition
        """
        SELECT "Id", "AddChance", "AddsRandomly", "GameConfigurationId", "MaximumOptionsPerItem", "Name" FROM config."ItemOptionDefinition"
        """,
        // 26: IncreasableItemOption
        """
        SELECT "Id", "ItemOptionDefinitionId", "LevelType", "Number", "OptionTypeId", "PowerUpDefinitionId", "SubOptionType", "Weight" FROM config."IncreasableItemOption"
        """,
        // 27: ItemOptionOfLevel
        """
        SELECT "Id", "IncreasableItemOptionId", "Level", "PowerUpDefinitionId", "RequiredItemLevel" FROM config."ItemOptionOfLevel"
        """,
        // 28: ItemOptionType
        """
        SELECT "Id", "Description", "GameConfigurationId", "IsVisible", "Name" FROM config."ItemOptionType"
        """,
        // 29: ItemPriceDefinition
        """
        SELECT "Id", "BasePriceFormula", "CraftingReferencePrice", "GameConfigurationId", "Modifiers", "Name", "QuantityScaling", "SellingPriceRounding" FROM config."ItemPriceDefinition"
        """,
        // 30: ItemLevelPrice
        """
        SELECT "Id", "ItemPriceDefinitionId", "Level", "Price" FROM config."ItemLevelPrice"
        """,
        // 31: ItemDefinition
        """
        SELECT "Id", "ConsumeEffectId", "DropLevel", "DropsFromMonsters", "Durability", "ExcellentBonus", "ExcellentRaisesLevel", "GameConfigurationId", "Group", "Height", "IntroducedIn", "IsActive", "IsAmmunition", "IsBoundToCharacter", "IsDroppable", "IsPersonalStoreSellable", "IsQuestItem", "IsRepairable", "IsSellableToNpc", "IsStorable", "IsTradable", "ItemSlotId", "MaximumDropLevel", "MaximumItemLevel", "MaximumSockets", "Name", "Number", "PetExperienceFormula", "PriceDefinitionId", "SkillId", "StatProfileId", "StorageLimitPerCharacter", "Value", "Width" FROM config."ItemDefinition"
        """,
        // 32: ItemBasePowerUpDefinition
        """
        SELECT "Id", "AggregateType", "BaseValue", "BonusPerLevelTableId", "ItemDefinitionId", "TargetAttributeId" FROM config."ItemBasePowerUpDefinition"
        """,
        // 33: ItemDropItemGroup
        """
        SELECT "Id", "Chance", "Description", "DropEffect", "ExcellentOptionsAddChance", "ExcellentOptionsMaximumOptionsPerItem", "ItemDefinitionId", "ItemLevel", "ItemType", "MaximumLevel", "MaximumMonsterLevel", "MinimumLevel", "MinimumMonsterLevel", "MoneyAmount", "MonsterId", "RequiredCharacterLevel", "SourceItemLevel" FROM config."ItemDropItemGroup"
        """,
        // 34: AttributeRequirement
        """
        SELECT "Id", "AttributeId", "GameMapDefinitionId", "GameServerDefinitionId", "ItemDefinitionId", "MinimumItemLevel", "MinimumValue", "SkillId", "SkillId1" FROM config."AttributeRequirement"
        """,
        // 35: ItemSetGroup
        """
        SELECT "Id", "AlwaysApplies", "CountDistinct", "GameConfigurationId", "MinimumItemCount", "Name", "OptionsId", "SetLevel" FROM config."ItemSetGroup"
        """,
        // 36: ItemOfItemSet
        """
        SELECT "Id", "AncientSetDiscriminator", "BonusOptionId", "ItemDefinitionId", "ItemSetGroupId" FROM config."ItemOfItemSet"
        """,
        // 37: ItemSlotType
        """
        SELECT "Id", "Description", "GameConfigurationId", "RawItemSlots" FROM config."ItemSlotType"
        """,
        // 38: ItemStatProfile
        """
        SELECT "Id", "ExcellentLevelAdd", "GameConfigurationId", "LevelPerItemLevel", "Name", "StrengthPerOptionLevel" FROM config."ItemStatProfile"
        """,
        // 39: ItemRequirementFormula
        """
        SELECT "Id", "Add", "AttributeId", "ItemStatProfileId", "KeepBase", "LevelRequirementBasis", "LevelWeight", "Percent" FROM config."ItemRequirementFormula"
        """,
        // 40: ItemStatTerms
        """
        SELECT "Id", "AncientAdd", "AncientAfterLevelBonus", "AncientDropLevelDivisor", "AncientState", "AncientTimes", "AttributeId", "ExcellentAdd", "ExcellentDropLevelDivisor", "ExcellentState", "ExcellentTimes", "ItemStatProfileId", "PerLevelAfterHalving", "TableId", "TableState" FROM config."ItemStatTerms"
        """,
        // 41: JewelMix
        """
        SELECT "Id", "GameConfigurationId", "MixedJewelId", "Number", "SingleJewelId" FROM config."JewelMix"
        """,
        // 42: MagicEffectDefinition
        """
        SELECT "Id", "ChanceId", "ChancePvpId", "DurationDependsOnTargetLevel", "DurationId", "DurationPvpId", "GameConfigurationId", "InformObservers", "MonsterTargetLevelDivisor", "Name", "Number", "PlayerTargetLevelDivisor", "SendDuration", "StopByDeath", "SubType" FROM config."MagicEffectDefinition"
        """,
        // 43: GameMapDefinition
        """
        SELECT "Id", "BattleZoneId", "Discriminator", "ExpMultiplier", "GameConfigurationId", "IntroducedIn", "IsActive", "Name", "Number", "SafezoneMapId", "TerrainData" FROM config."GameMapDefinition"
        """,
        // 44: BattleZoneDefinition
        """
        SELECT "Id", "GroundId", "LeftGoalId", "LeftTeamSpawnPointX", "LeftTeamSpawnPointY", "RightGoalId", "RightTeamSpawnPointX", "RightTeamSpawnPointY", "Type" FROM config."BattleZoneDefinition"
        """,
        // 45: Rectangle
        """
        SELECT "Id", "X1", "X2", "Y1", "Y2" FROM config."Rectangle"
        """,
        // 46: EnterGate
        """
        SELECT "Id", "GameMapDefinitionId", "LevelRequirement", "Number", "TargetGateId", "X1", "X2", "Y1", "Y2" FROM config."EnterGate"
        """,
        // 47: ExitGate
        """
        SELECT "Id", "Direction", "IsSpawnGate", "MapId", "X1", "X2", "Y1", "Y2" FROM config."ExitGate"
        """,
        // 48: MonsterSpawnArea
        """
        SELECT "Id", "Direction", "GameMapId", "MaximumHealthOverride", "MonsterDefinitionId", "Quantity", "SpawnTrigger", "WaveNumber", "X1", "X2", "Y1", "Y2" FROM config."MonsterSpawnArea"
        """,
        // 49: GameMapTerrainVariant
        """
        SELECT "Id", "Description", "GameMapDefinitionId", "Number", "TerrainData" FROM config."GameMapTerrainVariant"
        """,
        // 50: MasterSkillRoot
        """
        SELECT "Id", "GameConfigurationId", "Name" FROM config."MasterSkillRoot"
        """,
        // 51: MiniGameDefinition
        """
        SELECT "Id", "AllowParty", "ArePlayerKillersAllowedToEnter", "Description", "EnterDuration", "EntranceFee", "EntranceId", "ExitDuration", "FreeTicketItemId", "GameConfigurationId", "GameDuration", "GameLevel", "IntroducedIn", "IsActive", "MapCreationPolicy", "MaximumCharacterLevel", "MaximumPlayerCount", "MaximumSpecialCharacterLevel", "MinimumCharacterLevel", "MinimumPlayerCount", "MinimumSpecialCharacterLevel", "Name", "RequiresMasterClass", "SaveRankingStatistics", "TicketItemId", "TicketItemLevel", "Type" FROM config."MiniGameDefinition"
        """,
        // 52: MiniGameChangeEvent
        """
        SELECT "Id", "Description", "Index", "Message", "MiniGameDefinitionId", "MinimumTargetLevel", "MultiplyKillsByPlayers", "NumberOfKills", "SpawnAreaId", "Target", "TargetDefinitionId" FROM config."MiniGameChangeEvent"
        """,
        // 53: MiniGameTerrainChange
        """
        SELECT "Id", "EndX", "EndY", "IsClientUpdateRequired", "MiniGameChangeEventId", "SetTerrainAttribute", "StartX", "StartY", "TerrainAttribute" FROM config."MiniGameTerrainChange"
        """,
        // 54: MiniGameReward
        """
        SELECT "Id", "ItemRewardId", "MiniGameDefinitionId", "Rank", "RequiredKillId", "RequiredSuccess", "RewardAmount", "RewardType" FROM config."MiniGameReward"
        """,
        // 55: MiniGameSpawnWave
        """
        SELECT "Id", "Description", "EndTime", "Message", "MiniGameDefinitionId", "StartTime", "WaveNumber" FROM config."MiniGameSpawnWave"
        """,
        // 56: MonsterDefinition
        """
        SELECT "Id", "AttackDelay", "AttackRange", "AttackSkillId", "Attribute", "Designation", "GameConfigurationId", "IntelligenceTypeName", "IntroducedIn", "IsActive", "MerchantStoreId", "MoveDelay", "MoveRange", "NpcWindow", "Number", "NumberOfMaximumItemDrops", "ObjectKind", "RespawnDelay", "ViewRange" FROM config."MonsterDefinition"
        """,
        // 57: MonsterAttribute
        """
        SELECT "Id", "AttributeDefinitionId", "MonsterDefinitionId", "Value" FROM config."MonsterAttribute"
        """,
        // 58: Buff
        """
        SELECT "Id", "MagicEffectDefinitionId", "MaximumLevel", "MinimumLevel", "MonsterDefinitionId" FROM config."Buff"
        """,
        // 59: ItemCrafting
        """
        SELECT "Id", "ItemCraftingHandlerClassName", "MonsterDefinitionId", "Name", "Number", "SimpleCraftingSettingsId" FROM config."ItemCrafting"
        """,
        // 60: SimpleCraftingSettings
        """
        SELECT "Id", "MaximumSuccessPercent", "Money", "MoneyPerFinalSuccessPercentage", "MultipleAllowed", "NpcPriceDivisor", "ResultItemExcellentOptionChance", "ResultItemLuckOptionChance", "ResultItemMaxExcOptionCount", "ResultItemSelect", "ResultItemSkillChance", "SuccessPercent", "SuccessPercentageAdditionForAncientItem", "SuccessPercentageAdditionForExcellentItem", "SuccessPercentageAdditionForGuardianItem", "SuccessPercentageAdditionForLuck", "SuccessPercentageAdditionForSocketItem" FROM config."SimpleCraftingSettings"
        """,
        // 61: ItemCraftingRequiredItem
        """
        SELECT "Id", "AddPercentage", "FailResult", "MaximumAmount", "MaximumItemLevel", "MinimumAmount", "MinimumItemLevel", "NpcPriceDivisor", "Reference", "SimpleCraftingSettingsId", "SuccessResult" FROM config."ItemCraftingRequiredItem"
        """,
        // 62: ItemCraftingResultItem
        """
        SELECT "Id", "AddLevel", "Durability", "ItemDefinitionId", "RandomMaximumLevel", "RandomMinimumLevel", "Reference", "SimpleCraftingSettingsId" FROM config."ItemCraftingResultItem"
        """,
        // 63: ItemStorage
        """
        SELECT "Id", "Money" FROM data."ItemStorage" WHERE "Id" IN (SELECT "MerchantStoreId" FROM config."MonsterDefinition")
        """,
        // 64: Item
        """
        SELECT "Id", "DefinitionId", "Durability", "HasSkill", "ItemSlot", "ItemStorageId", "Level", "PentagramElement", "PentagramErrtels", "PetExperience", "Serial", "SocketCount", "StorePrice", "StorePriceCoinType", "StorePriceItemDefinitionId" FROM data."Item" WHERE "ItemStorageId" IN (SELECT "MerchantStoreId" FROM config."MonsterDefinition")
        """,
        // 65: ItemOptionLink
        """
        SELECT "Id", "Index", "ItemId", "ItemOptionId", "Level" FROM data."ItemOptionLink" WHERE "ItemId" IN (SELECT "Id" FROM data."Item" WHERE "ItemStorageId" IN (SELECT "MerchantStoreId" FROM config."MonsterDefinition"))
        """,
        // 66: QuestDefinition
        """
        SELECT "Id", "Group", "MaximumCharacterLevel", "MinimumCharacterLevel", "MonsterDefinitionId", "Name", "Number", "QualifiedCharacterId", "QuestGiverId", "RefuseNumber", "Repeatable", "RequiredStartMoney", "RequiresClientAction", "StartingNumber" FROM config."QuestDefinition"
        """,
        // 67: QuestItemRequirement
        """
        SELECT "Id", "DropItemGroupId", "ItemId", "MinimumNumber", "QuestDefinitionId" FROM config."QuestItemRequirement"
        """,
        // 68: QuestMonsterKillRequirement
        """
        SELECT "Id", "MinimumNumber", "MonsterId", "QuestDefinitionId" FROM config."QuestMonsterKillRequirement"
        """,
        // 69: QuestReward
        """
        SELECT "Id", "AttributeRewardId", "ItemRewardId", "QuestDefinitionId", "RewardType", "SkillRewardId", "Value" FROM config."QuestReward"
        """,
        // 70: PlugInConfiguration
        """
        SELECT "Id", "CustomConfiguration", "CustomPlugInSource", "ExternalAssemblyName", "GameConfigurationId", "IsActive", "TypeId" FROM config."PlugInConfiguration"
        """,
        // 71: Skill
        """
        SELECT "Id", "AreaSkillSettingsId", "AttackDamage", "DamageType", "ElementalModifierTargetId", "GameConfigurationId", "ImplicitTargetRange", "MagicEffectDefId", "MasterDefinitionId", "MovesTarget", "MovesToTarget", "Name", "Number", "NumberOfHitsPerAttack", "Range", "SkillType", "SkipElementalModifier", "Target", "TargetRestriction" FROM config."Skill"
        """,
        // 72: AreaSkillSettings
        """
        SELECT "Id", "DelayBetweenHits", "DelayPerOneDistance", "EffectRange", "FrustumDistance", "FrustumEndWidth", "FrustumStartWidth", "HitChancePerDistanceMultiplier", "MaximumNumberOfHitsPerAttack", "MaximumNumberOfHitsPerTarget", "MinimumNumberOfHitsPerAttack", "MinimumNumberOfHitsPerTarget", "ProjectileCount", "TargetAreaDiameter", "UseDeferredHits", "UseFrustumFilter", "UseTargetAreaFilter" FROM config."AreaSkillSettings"
        """,
        // 73: MasterSkillDefinition
        """
        SELECT "Id", "Aggregation", "DisplayValueFormula", "ExtendsDuration", "MaximumLevel", "MinimumLevel", "Rank", "ReplacedSkillId", "RootId", "TargetAttributeId", "ValueFormula" FROM config."MasterSkillDefinition"
        """,
        // 74: WarpInfo
        """
        SELECT "Id", "Costs", "GameConfigurationId", "GateId", "Index", "LevelRequirement", "Name" FROM config."WarpInfo"
        """,
        // 75: DropItemGroupItemDefinition
        """
        SELECT "DropItemGroupId", "ItemDefinitionId" FROM config."DropItemGroupItemDefinition"
        """,
        // 76: ItemDefinitionItemOptionDefinition
        """
        SELECT "ItemDefinitionId", "ItemOptionDefinitionId" FROM config."ItemDefinitionItemOptionDefinition"
        """,
        // 77: ItemDefinitionItemSetGroup
        """
        SELECT "ItemDefinitionId", "ItemSetGroupId" FROM config."ItemDefinitionItemSetGroup"
        """,
        // 78: ItemDefinitionCharacterClass
        """
        SELECT "ItemDefinitionId", "CharacterClassId" FROM config."ItemDefinitionCharacterClass"
        """,
        // 79: ItemDropItemGroupItemDefinition
        """
        SELECT "ItemDropItemGroupId", "ItemDefinitionId" FROM config."ItemDropItemGroupItemDefinition"
        """,
        // 80: GameMapDefinitionDropItemGroup
        """
        SELECT "GameMapDefinitionId", "DropItemGroupId" FROM config."GameMapDefinitionDropItemGroup"
        """,
        // 81: MonsterDefinitionDropItemGroup
        """
        SELECT "MonsterDefinitionId", "DropItemGroupId" FROM config."MonsterDefinitionDropItemGroup"
        """,
        // 82: ItemCraftingRequiredItemItemDefinition
        """
        SELECT "ItemCraftingRequiredItemId", "ItemDefinitionId" FROM config."ItemCraftingRequiredItemItemDefinition"
        """,
        // 83: ItemCraftingRequiredItemItemOptionType
        """
        SELECT "ItemCraftingRequiredItemId", "ItemOptionTypeId" FROM config."ItemCraftingRequiredItemItemOptionType"
        """,
        // 84: ItemItemOfItemSet
        """
        SELECT "ItemId", "ItemOfItemSetId" FROM data."ItemItemOfItemSet" WHERE "ItemId" IN (SELECT "Id" FROM data."Item" WHERE "ItemStorageId" IN (SELECT "MerchantStoreId" FROM config."MonsterDefinition"))
        """,
        // 85: SkillCharacterClass
        """
        SELECT "SkillId", "CharacterClassId" FROM config."SkillCharacterClass"
        """,
        // 86: MasterSkillDefinitionSkill
        """
        SELECT "MasterSkillDefinitionId", "SkillId" FROM config."MasterSkillDefinitionSkill"
        """,
    ];

    /// <summary>
    /// Reads the table <see cref="SkillComboDefinition" />; it has no foreign keys.
    /// </summary>
    private async ValueTask ReadSkillComboDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // Its ordinals follow statement 13: Id, MaximumCompletionTime, Name. ReadAsync returns
        // false once the set is used up, so an empty table adds nothing to either collection. The
        // method never calls NextResultAsync, so moving on to the following result set happens
        // outside it.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // A new entity is built for every row; nothing is reused across iterations.
            var entity = new SkillComboDefinition();
            // Ordinal 0 is the key. It is read without a NULL check and becomes the entity's key
            // in the map below.
            entity.Id = reader.GetGuid(0);
            // GetFieldValue<TimeSpan> needs the provider to hand the column back as a TimeSpan. If
            // the value cannot be turned into one, the read fails instead of being converted by
            // this code.
            entity.MaximumCompletionTime = reader.GetFieldValue<TimeSpan>(1);
            // A NULL name leaves the property at the default of LocalizedString. Any text that is
            // present is wrapped in a new LocalizedString.
            entity.Name = reader.IsDBNull(2) ? default : new LocalizedString(reader.GetString(2));
            // Stores the entity under its key in the map that belongs to the partial class.
            _SkillComboDefinition[entity.Id] = entity;
            // The table has no foreign keys, so the row list takes the bare entity instead of a
            // tuple of entity and key values, as most other readers here use.
            _SkillComboDefinitionRows.Add(entity);
        }
    }

    /// <summary>
    /// Reads the table <see cref="Skill" />. The row keeps the area skill settings, the elemental
    /// modifier target, the magic effect, the master definition and the owning game configuration.
    /// </summary>
    private async ValueTask ReadSkillAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // Its ordinals follow statement 71: Id, AreaSkillSettingsId, AttackDamage, DamageType,
        // ElementalModifierTargetId, GameConfigurationId, ImplicitTargetRange and on to
        // TargetRestriction at 18. Ordinal 5 is the game configuration key.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // One new Skill per row; its key properties are filled only from columns that are not
            // NULL.
            var entity = new Skill();
            // The key at ordinal 0 is read without a NULL check, like in every reader here.
            entity.Id = reader.GetGuid(0);
            // A nullable link is assigned only when its column has a value, so a NULL leaves the
            // property as the new entity starts it.
            if (!reader.IsDBNull(1))
                entity.AreaSkillSettingsId = reader.GetGuid(1);
            // AttackDamage is read as a 32-bit integer with no NULL check, so the column has to
            // hold a value.
            entity.AttackDamage = reader.GetInt32(2);
            // The stored number is cast straight to DamageType. C# does not check such a cast, so
            // a number with no named member still becomes a DamageType value.
            entity.DamageType = (RENVOLOR.DataModel.Configuration.DamageType)reader.GetInt32(3);
            if (!reader.IsDBNull(4))
                entity.ElementalModifierTargetId = reader.GetGuid(4);
            // Ordinal 5, the game configuration key, is skipped here. The entity gets no property
            // for it, and the key travels only in the row tuple below. ImplicitTargetRange comes
            // from ordinal 6 as a 16-bit value.
            entity.ImplicitTargetRange = reader.GetInt16(6);
            // The magic effect key sits at ordinal 7 and is set only when present.
            if (!reader.IsDBNull(7))
                entity.MagicEffectDefId = reader.GetGuid(7);
            // The master definition key at ordinal 8 follows the same NULL rule as the other
            // links.
            if (!reader.IsDBNull(8))
                entity.MasterDefinitionId = reader.GetGuid(8);
            // The booleans at ordinals 9 and 10 are read without NULL checks.
            entity.MovesTarget = reader.GetBoolean(9);
            entity.MovesToTarget = reader.GetBoolean(10);
            // The name at ordinal 11 keeps the default value on NULL, just as in the skill combo
            // reader.
            entity.Name = reader.IsDBNull(11) ? default : new LocalizedString(reader.GetString(11));
            // Number, NumberOfHitsPerAttack and Range (ordinals 12 to 14) are all 16-bit reads.
            entity.Number = reader.GetInt16(12);
            entity.NumberOfHitsPerAttack = reader.GetInt16(13);
            entity.Range = reader.GetInt16(14);
            // SkillType, Target and TargetRestriction at ordinals 15, 17 and 18 are unchecked enum
            // casts like DamageType. The boolean at ordinal 16 sits between them.
            entity.SkillType = (RENVOLOR.DataModel.Configuration.SkillType)reader.GetInt32(15);
            entity.SkipElementalModifier = reader.GetBoolean(16);
            // Ordinal 17 maps to SkillTarget. The column is named Target, which is why the ordinal
            // and the enum name differ.
            entity.Target = (RENVOLOR.DataModel.Configuration.SkillTarget)reader.GetInt32(17);
            entity.TargetRestriction = (RENVOLOR.DataModel.Configuration.SkillTargetRestriction)reader.GetInt32(18);
            // Stores the finished skill under its key in the shared map.
            _Skill[entity.Id] = entity;
            // The tuple holds, in this order, the area skill settings key (1), the elemental
            // modifier target key (4), the magic effect key (7), the master definition key (8) and
            // the game configuration key (5). Each key is read again from the reader, and a NULL
            // column gives null. For example, a skill with no area settings and no master
            // definition yields (entity, null, target, effect, null, configuration). The
            // configuration key comes last although its column comes before ImplicitTargetRange.
            _SkillRows.Add((entity, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(7) ? null : reader.GetGuid(7), reader.IsDBNull(8) ? null : reader.GetGuid(8), reader.IsDBNull(5) ? null : reader.GetGuid(5)));
        }
    }

    /// <summary>
    /// Reads the table <see cref="WarpInfo" />. The row keeps the gate and the owning game configuration.
    /// </summary>
    private async ValueTask ReadWarpInfoAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // Its ordinals follow statement 74: Id, Costs, GameConfigurationId, GateId, Index,
        // LevelRequirement, Name.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // One new WarpInfo per row.
            var entity = new WarpInfo();
            entity.Id = reader.GetGuid(0);
            // Costs at ordinal 1 is a 32-bit read without a NULL check.
            entity.Costs = reader.GetInt32(1);
            // Ordinal 3 is the gate key and is set only when the column has a value. Ordinal 2,
            // the game configuration key, is skipped on the entity.
            if (!reader.IsDBNull(3))
                entity.GateId = reader.GetGuid(3);
            // Index and LevelRequirement (ordinals 4 and 5) are 32-bit reads; both columns have to
            // hold values.
            entity.Index = reader.GetInt32(4);
            entity.LevelRequirement = reader.GetInt32(5);
            // A NULL name keeps the default value; otherwise the text is wrapped in a
            // LocalizedString.
            entity.Name = reader.IsDBNull(6) ? default : new LocalizedString(reader.GetString(6));
            // Stores the warp info under its key in the shared map.
            _WarpInfo[entity.Id] = entity;
            // The tuple order is the gate key (3) first, then the game configuration key (2),
            // which is the reverse of their column order. A NULL in either column gives null in
            // that position.
            _WarpInfoRows.Add((entity, reader.IsDBNull(3) ? null : reader.GetGuid(3), reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }
}
