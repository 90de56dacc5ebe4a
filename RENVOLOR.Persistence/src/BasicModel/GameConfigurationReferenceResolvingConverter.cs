using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Reads a <see cref="GameConfiguration"/> during reference-resolving JSON deserialization.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<GameConfiguration>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(global::System.Guid), false),
        new("AncientDropLevelBonus", typeof(byte), false),
        new("AreaSkillHitsPlayer", typeof(bool), false),
        new("cashShopConfiguration", typeof(CashShopConfiguration), false),
        new("castleSiegeConfiguration", typeof(CastleSiegeConfiguration), false),
        new("CharacterNameRegex", typeof(string), false),
        new("ClampMoneyOnPickup", typeof(bool), false),
        new("DamagePerOneItemDurability", typeof(double), false),
        new("DamagePerOnePetDurability", typeof(double), false),
        new("duelConfiguration", typeof(DuelConfiguration), false),
        new("ExcellentDropLevelBonus", typeof(byte), false),
        new("ExcellentItemDropLevelDelta", typeof(byte), false),
        new("ExperienceFormula", typeof(string), false),
        new("ExperienceRate", typeof(float), false),
        new("HitsPerOneItemDurability", typeof(double), false),
        new("InfoRange", typeof(byte), false),
        new("ItemDropDuration", typeof(TimeSpan), false),
        new("LetterSendPrice", typeof(int), false),
        new("MasterExperienceFormula", typeof(string), false),
        new("MasterExperienceRate", typeof(float), false),
        new("MaximumCharactersPerAccount", typeof(byte), false),
        new("MaximumInventoryMoney", typeof(int), false),
        new("MaximumItemOptionLevelDrop", typeof(byte), false),
        new("MaximumLetters", typeof(int), false),
        new("MaximumLevel", typeof(short), false),
        new("MaximumMasterLevel", typeof(short), false),
        new("MaximumPartySize", typeof(byte), false),
        new("MaximumPasswordLength", typeof(int), false),
        new("MaximumVaultMoney", typeof(int), false),
        new("MinimumMonsterLevelForMasterExperience", typeof(byte), false),
        new("MoneyDropDuration", typeof(TimeSpan), false),
        new("PreventExperienceOverflow", typeof(bool), false),
        new("RecoveryInterval", typeof(int), false),
        new("ShouldDropMoney", typeof(bool), false),
        new("attributes", typeof(AttributeDefinition), true),
        new("characterClasses", typeof(CharacterClass), true),
        new("dropItemGroups", typeof(DropItemGroup), true),
        new("globalAttributeCombinations", typeof(AttributeRelationship), true),
        new("globalBaseAttributeValues", typeof(ConstValueAttribute), true),
        new("itemLevelBonusTables", typeof(ItemLevelBonusTable), true),
        new("itemOptionCombinationBonuses", typeof(ItemOptionCombinationBonus), true),
        new("itemOptionTypes", typeof(ItemOptionType), true),
        new("itemOptions", typeof(ItemOptionDefinition), true),
        new("itemPriceDefinitions", typeof(ItemPriceDefinition), true),
        new("itemSetGroups", typeof(ItemSetGroup), true),
        new("itemSlotTypes", typeof(ItemSlotType), true),
        new("itemStatProfiles", typeof(ItemStatProfile), true),
        new("items", typeof(ItemDefinition), true),
        new("jewelMixes", typeof(JewelMix), true),
        new("magicEffects", typeof(MagicEffectDefinition), true),
        new("maps", typeof(GameMapDefinition), true),
        new("masterSkillRoots", typeof(MasterSkillRoot), true),
        new("miniGameDefinitions", typeof(MiniGameDefinition), true),
        new("monsters", typeof(MonsterDefinition), true),
        new("plugInConfigurations", typeof(PlugInConfiguration), true),
        new("skills", typeof(Skill), true),
        new("warpList", typeof(WarpInfo), true),
    ];

    /// <summary>Initializes the converter with its property descriptions and ignored types.</summary>
    public GameConfigurationReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    /// <inheritdoc />
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0: { var value = ReadValue<global::System.Guid>(ref reader, options); target.Id = value; break; }
            case 1: { var value = ReadValue<byte>(ref reader, options); target.AncientDropLevelBonus = value; break; }
            case 2: { var value = ReadValue<bool>(ref reader, options); target.AreaSkillHitsPlayer = value; break; }
            case 3: { var value = ReadValue<CashShopConfiguration>(ref reader, options); if (value is not null) { target.RawCashShopConfiguration = value; } break; }
            case 4: { var value = ReadValue<CastleSiegeConfiguration>(ref reader, options); if (value is not null) { target.RawCastleSiegeConfiguration = value; } break; }
            case 5: { var value = ReadValue<string>(ref reader, options); if (value is not null) { target.CharacterNameRegex = value; } break; }
            case 6: { var value = ReadValue<bool>(ref reader, options); target.ClampMoneyOnPickup = value; break; }
            case 7: { var value = ReadValue<double>(ref reader, options); target.DamagePerOneItemDurability = value; break; }
            case 8: { var value = ReadValue<double>(ref reader, options); target.DamagePerOnePetDurability = value; break; }
            case 9: { var value = ReadValue<DuelConfiguration>(ref reader, options); if (value is not null) { target.RawDuelConfiguration = value; } break; }
            case 10: { var value = ReadValue<byte>(ref reader, options); target.ExcellentDropLevelBonus = value; break; }
            case 11: { var value = ReadValue<byte>(ref reader, options); target.ExcellentItemDropLevelDelta = value; break; }
            case 12: { var value = ReadValue<string>(ref reader, options); if (value is not null) { target.ExperienceFormula = value; } break; }
            case 13: { var value = ReadValue<float>(ref reader, options); target.ExperienceRate = value; break; }
            case 14: { var value = ReadValue<double>(ref reader, options); target.HitsPerOneItemDurability = value; break; }
            case 15: { var value = ReadValue<byte>(ref reader, options); target.InfoRange = value; break; }
            case 16: { var value = ReadValue<TimeSpan>(ref reader, options); target.ItemDropDuration = value; break; }
            case 17: { var value = ReadValue<int>(ref reader, options); target.LetterSendPrice = value; break; }
            case 18: { var value = ReadValue<string>(ref reader, options); if (value is not null) { target.MasterExperienceFormula = value; } break; }
            case 19: { var value = ReadValue<float>(ref reader, options); target.MasterExperienceRate = value; break; }
            case 20: { var value = ReadValue<byte>(ref reader, options); target.MaximumCharactersPerAccount = value; break; }
            case 21: { var value = ReadValue<int>(ref reader, options); target.MaximumInventoryMoney = value; break; }
            case 22: { var value = ReadValue<byte>(ref reader, options); target.MaximumItemOptionLevelDrop = value; break; }
            case 23: { var value = ReadValue<int>(ref reader, options); target.MaximumLetters = value; break; }
            case 24: { var value = ReadValue<short>(ref reader, options); target.MaximumLevel = value; break; }
            case 25: { var value = ReadValue<short>(ref reader, options); target.MaximumMasterLevel = value; break; }
            case 26: { var value = ReadValue<byte>(ref reader, options); target.MaximumPartySize = value; break; }
            case 27: { var value = ReadValue<int>(ref reader, options); target.MaximumPasswordLength = value; break; }
            case 28: { var value = ReadValue<int>(ref reader, options); target.MaximumVaultMoney = value; break; }
            case 29: { var value = ReadValue<byte>(ref reader, options); target.MinimumMonsterLevelForMasterExperience = value; break; }
            case 30: { var value = ReadValue<TimeSpan>(ref reader, options); target.MoneyDropDuration = value; break; }
            case 31: { var value = ReadValue<bool>(ref reader, options); target.PreventExperienceOverflow = value; break; }
            case 32: { var value = ReadValue<int>(ref reader, options); target.RecoveryInterval = value; break; }
            case 33: { var value = ReadValue<bool>(ref reader, options); target.ShouldDropMoney = value; break; }
            default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <inheritdoc />
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 34: { var item = ReadValue<AttributeDefinition>(ref reader, options); if (item is not null && !target.RawAttributes.Contains(item)) { target.RawAttributes.Add(item); } break; }
            case 35: { var item = ReadValue<CharacterClass>(ref reader, options); if (item is not null && !target.RawCharacterClasses.Contains(item)) { target.RawCharacterClasses.Add(item); } break; }
            case 36: { var item = ReadValue<DropItemGroup>(ref reader, options); if (item is not null && !target.RawDropItemGroups.Contains(item)) { target.RawDropItemGroups.Add(item); } break; }
            case 37: { var item = ReadValue<AttributeRelationship>(ref reader, options); if (item is not null && !target.RawGlobalAttributeCombinations.Contains(item)) { target.RawGlobalAttributeCombinations.Add(item); } break; }
            case 38: { var item = ReadValue<ConstValueAttribute>(ref reader, options); if (item is not null && !target.RawGlobalBaseAttributeValues.Contains(item)) { target.RawGlobalBaseAttributeValues.Add(item); } break; }
            case 39: { var item = ReadValue<ItemLevelBonusTable>(ref reader, options); if (item is not null && !target.RawItemLevelBonusTables.Contains(item)) { target.RawItemLevelBonusTables.Add(item); } break; }
            case 40: { var item = ReadValue<ItemOptionCombinationBonus>(ref reader, options); if (item is not null && !target.RawItemOptionCombinationBonuses.Contains(item)) { target.RawItemOptionCombinationBonuses.Add(item); } break; }
            case 41: { var item = ReadValue<ItemOptionType>(ref reader, options); if (item is not null && !target.RawItemOptionTypes.Contains(item)) { target.RawItemOptionTypes.Add(item); } break; }
            case 42: { var item = ReadValue<ItemOptionDefinition>(ref reader, options); if (item is not null && !target.RawItemOptions.Contains(item)) { target.RawItemOptions.Add(item); } break; }
            case 43: { var item = ReadValue<ItemPriceDefinition>(ref reader, options); if (item is not null && !target.RawItemPriceDefinitions.Contains(item)) { target.RawItemPriceDefinitions.Add(item); } break; }
            case 44: { var item = ReadValue<ItemSetGroup>(ref reader, options); if (item is not null && !target.RawItemSetGroups.Contains(item)) { target.RawItemSetGroups.Add(item); } break; }
            case 45: { var item = ReadValue<ItemSlotType>(ref reader, options); if (item is not null && !target.RawItemSlotTypes.Contains(item)) { target.RawItemSlotTypes.Add(item); } break; }
            case 46: { var item = ReadValue<ItemStatProfile>(ref reader, options); if (item is not null && !target.RawItemStatProfiles.Contains(item)) { target.RawItemStatProfiles.Add(item); } break; }
            case 47: { var item = ReadValue<ItemDefinition>(ref reader, options); if (item is not null && !target.RawItems.Contains(item)) { target.RawItems.Add(item); } break; }
            case 48: { var item = ReadValue<JewelMix>(ref reader, options); if (item is not null && !target.RawJewelMixes.Contains(item)) { target.RawJewelMixes.Add(item); } break; }
            case 49: { var item = ReadValue<MagicEffectDefinition>(ref reader, options); if (item is not null && !target.RawMagicEffects.Contains(item)) { target.RawMagicEffects.Add(item); } break; }
            case 50: { var item = ReadValue<GameMapDefinition>(ref reader, options); if (item is not null && !target.RawMaps.Contains(item)) { target.RawMaps.Add(item); } break; }
            case 51: { var item = ReadValue<MasterSkillRoot>(ref reader, options); if (item is not null && !target.RawMasterSkillRoots.Contains(item)) { target.RawMasterSkillRoots.Add(item); } break; }
            case 52: { var item = ReadValue<MiniGameDefinition>(ref reader, options); if (item is not null && !target.RawMiniGameDefinitions.Contains(item)) { target.RawMiniGameDefinitions.Add(item); } break; }
            case 53: { var item = ReadValue<MonsterDefinition>(ref reader, options); if (item is not null && !target.RawMonsters.Contains(item)) { target.RawMonsters.Add(item); } break; }
            case 54: { var item = ReadValue<PlugInConfiguration>(ref reader, options); if (item is not null && !target.RawPlugInConfigurations.Contains(item)) { target.RawPlugInConfigurations.Add(item); } break; }
            case 55: { var item = ReadValue<Skill>(ref reader, options); if (item is not null && !target.RawSkills.Contains(item)) { target.RawSkills.Add(item); } break; }
            case 56: { var item = ReadValue<WarpInfo>(ref reader, options); if (item is not null && !target.RawWarpList.Contains(item)) { target.RawWarpList.Add(item); } break; }
            default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
