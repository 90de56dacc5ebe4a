/*
 * Turns a graph of data-model objects into the matching persistence basic-model objects, with one
 * converter instance per top-level call. The static generic entry point creates a fresh converter
 * and passes the root to a dispatcher, which picks a type-specific overload by pattern matching
 * and returns unmatched objects unchanged. Each overload first looks the source up in the shared
 * _converted map, then creates and registers its target before copying members. Every referenced
 * object and collection element goes back through the dispatcher, so an object reached several
 * times within one call maps to a single target. The extern accessors give the class direct,
 * name-bound calls to property setters on the listed types.
 */
using System.Runtime.CompilerServices;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.EntityFramework.Model;

internal sealed partial class BasicModelConverter
{
    /// <summary>
    /// With UnsafeAccessorKind.Method, the runtime binds this extern to the method named
    /// "set_Definition" on the first parameter's type, here the Definition property setter of
    /// BaseAttribute. The first parameter is the instance the setter runs on, and the second
    /// parameter is the value assigned. The name must match the setter's metadata name exactly, or
    /// binding fails when the accessor is first called.
    /// </summary>
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_Definition")]
    private static extern void SetBaseAttributeDefinition(AttributeSystem.BaseAttribute target, AttributeSystem.AttributeDefinition? value);

    /// <summary>
    /// Binds to the Letters property setter of Character, so the whole letter-header list can be
    /// assigned directly rather than filled one element at a time.
    /// </summary>
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_Letters")]
    private static extern void SetCharacterLetters(DataModel.Entities.Character target, IList<LetterHeader> value);

    /// <summary>
    /// Assigns AggregateType on a ConstValueAttribute through its setter, bound by name like the
    /// other accessors in this class.
    /// </summary>
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_AggregateType")]
    private static extern void SetConstValueAttributeAggregateType(AttributeSystem.ConstValueAttribute target, AttributeSystem.AggregateType value);

    /// <summary>
    /// Shares the setter name "set_Definition" with the BaseAttribute accessor but targets
    /// ConstValueAttribute, and it takes a non-nullable definition. The distinct method names are
    /// what keep these externs apart in C#, while the Name string selects the member on the target
    /// type.
    /// </summary>
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_Definition")]
    private static extern void SetConstValueAttributeDefinition(AttributeSystem.ConstValueAttribute target, AttributeSystem.AttributeDefinition value);

    /// <summary>
    /// Writes the float Value of a ConstValueAttribute through its setter.
    /// </summary>
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_Value")]
    private static extern void SetConstValueAttributeValue(AttributeSystem.ConstValueAttribute target, float value);

    /// <summary>
    /// Assigns the nullable ConstantValue of a PowerUpDefinitionValue through its setter, so null
    /// is an accepted argument.
    /// </summary>
    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_ConstantValue")]
    private static extern void SetPowerUpDefinitionValueConstantValue(DataModel.Attributes.PowerUpDefinitionValue target, AttributeSystem.SimpleElement? value);

    /// <summary>
    /// Entry point for converting one root object. Each call gets its own converter and therefore
    /// an empty _converted map, so no identity mapping carries over between calls. A null source
    /// comes back as null because the dispatcher's default branch returns it. If the object
    /// returned is not a TBasic, the explicit cast throws InvalidCastException.
    /// </summary>
    public static TBasic? Convert<TBasic>(object? source)
        where TBasic : class
    {
        return (TBasic?)new BasicModelConverter().ConvertObject(source);
    }

    /// <summary>
    /// Central dispatcher used both by the entry point and by every overload for nested references.
    /// It returns the converted counterpart for known types, and for anything else it returns the
    /// argument itself, null included.
    /// </summary>
    private object? ConvertObject(object? source)
    {
        // Cases are tested from top to bottom and the first match wins. An object whose runtime
        // type fits several case types is therefore converted by the earliest one. Reordering the
        // cases, or adding a case below a broader one, changes which overload runs.
        switch (source)
        {
            // Because this case comes first, any object that is a StatAttribute is handled here
            // before the later attribute-system cases such as ConstValueAttribute are considered.
            case AttributeSystem.StatAttribute statAttribute:
                return Convert(statAttribute);
            case DataModel.Configuration.ChatServerEndpoint chatServerEndpoint:
                return Convert(chatServerEndpoint);
            case DataModel.Configuration.EnterGate enterGate:
                return Convert(enterGate);
            case DataModel.Configuration.ExitGate exitGate:
                return Convert(exitGate);
            case DataModel.Configuration.GameServerEndpoint gameServerEndpoint:
                return Convert(gameServerEndpoint);
            case DataModel.Entities.Guild guild:
                return Convert(guild);
            case DataModel.Configuration.Items.IncreasableItemOption increasableItemOption:
                return Convert(increasableItemOption);
            case DataModel.Configuration.ItemDropItemGroup itemDropItemGroup:
                return Convert(itemDropItemGroup);
            case DataModel.Entities.Account account:
                return Convert(account);
            case DataModel.Entities.AccountAttributeGrant accountAttributeGrant:
                return Convert(accountAttributeGrant);
            case DataModel.Entities.AccountExternalLink accountExternalLink:
                return Convert(accountExternalLink);
            case DataModel.Entities.AppearanceData appearanceData:
                return Convert(appearanceData);
            case DataModel.Configuration.AreaSkillSettings areaSkillSettings:
                return Convert(areaSkillSettings);
            case DataModel.Entities.AssetOperation assetOperation:
                return Convert(assetOperation);
            // Converting definitions through this case lets many attributes and grants that share
            // one AttributeDefinition end up pointing at one converted instance, via the
            // _converted lookup in the overload.
            case AttributeSystem.AttributeDefinition attributeDefinition:
                return Convert(attributeDefinition);
            case AttributeSystem.AttributeRelationship attributeRelationship:
                return Convert(attributeRelationship);
            case DataModel.Configuration.Items.AttributeRequirement attributeRequirement:
                return Convert(attributeRequirement);
            case DataModel.Configuration.BattleZoneDefinition battleZoneDefinition:
                return Convert(battleZoneDefinition);
            case DataModel.Configuration.Buff buff:
                return Convert(buff);
            case DataModel.Entities.CashShopCoinGrant cashShopCoinGrant:
                return Convert(cashShopCoinGrant);
            case DataModel.Configuration.CashShopConfiguration cashShopConfiguration:
                return Convert(cashShopConfiguration);
            case DataModel.Configuration.CashShopPackage cashShopPackage:
                return Convert(cashShopPackage);
            case DataModel.Configuration.CashShopProduct cashShopProduct:
                return Convert(cashShopProduct);
            case DataModel.Entities.CashShopStorageItem cashShopStorageItem:
                return Convert(cashShopStorageItem);
            case DataModel.Configuration.CastleSiegeConfiguration castleSiegeConfiguration:
                return Convert(castleSiegeConfiguration);
            case DataModel.Entities.CastleSiegeData castleSiegeData:
                return Convert(castleSiegeData);
            case DataModel.Entities.CastleSiegeGuild castleSiegeGuild:
                return Convert(castleSiegeGuild);
            case DataModel.Entities.CastleSiegeGuildRegistration castleSiegeGuildRegistration:
                return Convert(castleSiegeGuildRegistration);
            case DataModel.Configuration.CastleSiegeNpcDefinition castleSiegeNpcDefinition:
                return Convert(castleSiegeNpcDefinition);
            case DataModel.Entities.CastleSiegeNpcState castleSiegeNpcState:
                return Convert(castleSiegeNpcState);
            case DataModel.Entities.CastleSiegePendingReward castleSiegePendingReward:
                return Convert(castleSiegePendingReward);
            case DataModel.Configuration.CastleSiegeStateScheduleEntry castleSiegeStateScheduleEntry:
                return Convert(castleSiegeStateScheduleEntry);
            case DataModel.Configuration.CastleSiegeUpgradeDefinition castleSiegeUpgradeDefinition:
                return Convert(castleSiegeUpgradeDefinition);
            case DataModel.Configuration.CastleSiegeZoneDefinition castleSiegeZoneDefinition:
                return Convert(castleSiegeZoneDefinition);
            case DataModel.Entities.Character character:
                return Convert(character);
            case DataModel.Configuration.CharacterClass characterClass:
                return Convert(characterClass);
            case DataModel.Entities.CharacterQuestState characterQuestState:
                return Convert(characterQuestState);
            case DataModel.Configuration.ChatServerDefinition chatServerDefinition:
                return Convert(chatServerDefinition);
            case DataModel.Configuration.Items.CombinationBonusRequirement combinationBonusRequirement:
                return Convert(combinationBonusRequirement);
            case DataModel.Configuration.ConfigurationUpdate configurationUpdate:
                return Convert(configurationUpdate);
            case DataModel.Configuration.ConfigurationUpdateState configurationUpdateState:
                return Convert(configurationUpdateState);
            case DataModel.Configuration.ConnectServerDefinition connectServerDefinition:
                return Convert(connectServerDefinition);
            case AttributeSystem.ConstValueAttribute constValueAttribute:
                return Convert(constValueAttribute);
            case DataModel.Entities.CrywolfData crywolfData:
                return Convert(crywolfData);
            case DataModel.Configuration.DropItemGroup dropItemGroup:
                return Convert(dropItemGroup);
            case DataModel.Configuration.DuelArea duelArea:
                return Convert(duelArea);
            case DataModel.Configuration.DuelConfiguration duelConfiguration:
                return Convert(duelConfiguration);
            // Friend is matched from the RENVOLOR.Interfaces namespace rather than DataModel, and
            // it is dispatched the same way as the data-model types.
            case RENVOLOR.Interfaces.Friend friend:
                return Convert(friend);
            case DataModel.Configuration.GameClientDefinition gameClientDefinition:
                return Convert(gameClientDefinition);
            case DataModel.Configuration.GameConfiguration gameConfiguration:
                return Convert(gameConfiguration);
            case DataModel.Configuration.GameMapDefinition gameMapDefinition:
                return Convert(gameMapDefinition);
            case DataModel.Configuration.GameMapTerrainVariant gameMapTerrainVariant:
                return Convert(gameMapTerrainVariant);
            case DataModel.Configuration.GameServerConfiguration gameServerConfiguration:
                return Convert(gameServerConfiguration);
            case DataModel.Configuration.GameServerDefinition gameServerDefinition:
                return Convert(gameServerDefinition);
            // The EnterGate and ExitGate cases sit above this Gate case. If either type matches
            // Gate as well, it still reaches its own overload first.
            case DataModel.Configuration.Gate gate:
                return Convert(gate);
            case DataModel.Entities.GensAbuse gensAbuse:
                return Convert(gensAbuse);
            case DataModel.Entities.GensMember gensMember:
                return Convert(gensMember);
            case DataModel.Entities.GuildChatBinding guildChatBinding:
                return Convert(guildChatBinding);
            case DataModel.Entities.GuildMember guildMember:
                return Convert(guildMember);
            case DataModel.Entities.Item item:
                return Convert(item);
            case DataModel.Entities.ItemAppearance itemAppearance:
                return Convert(itemAppearance);
            case DataModel.Configuration.Items.ItemBasePowerUpDefinition itemBasePowerUpDefinition:
                return Convert(itemBasePowerUpDefinition);
            case DataModel.Configuration.ItemCrafting.ItemCrafting itemCrafting:
                return Convert(itemCrafting);
            case DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem itemCraftingRequiredItem:
                return Convert(itemCraftingRequiredItem);
            case DataModel.Configuration.ItemCrafting.ItemCraftingResultItem itemCraftingResultItem:
                return Convert(itemCraftingResultItem);
            case DataModel.Configuration.Items.ItemDefinition itemDefinition:
                return Convert(itemDefinition);
            case DataModel.Configuration.Items.ItemLevelBonusTable itemLevelBonusTable:
                return Convert(itemLevelBonusTable);
            case DataModel.Configuration.Items.ItemLevelPrice itemLevelPrice:
                return Convert(itemLevelPrice);
            case DataModel.Configuration.Items.ItemOfItemSet itemOfItemSet:
                return Convert(itemOfItemSet);
            case DataModel.Configuration.Items.ItemOption itemOption:
                return Convert(itemOption);
            case DataModel.Configuration.Items.ItemOptionCombinationBonus itemOptionCombinationBonus:
                return Convert(itemOptionCombinationBonus);
            case DataModel.Configuration.Items.ItemOptionDefinition itemOptionDefinition:
                return Convert(itemOptionDefinition);
            case DataModel.Entities.ItemOptionLink itemOptionLink:
                return Convert(itemOptionLink);
            case DataModel.Configuration.Items.ItemOptionOfLevel itemOptionOfLevel:
                return Convert(itemOptionOfLevel);
            case DataModel.Configuration.Items.ItemOptionType itemOptionType:
                return Convert(itemOptionType);
            case DataModel.Configuration.Items.ItemPriceDefinition itemPriceDefinition:
                return Convert(itemPriceDefinition);
            case DataModel.Configuration.Items.ItemRequirementFormula itemRequirementFormula:
                return Convert(itemRequirementFormula);
            case DataModel.Configuration.Items.ItemSetGroup itemSetGroup:
                return Convert(itemSetGroup);
            case DataModel.Configuration.Items.ItemSlotType itemSlotType:
                return Convert(itemSlotType);
            case DataModel.Configuration.Items.ItemStatProfile itemStatProfile:
                return Convert(itemStatProfile);
            case DataModel.Configuration.Items.ItemStatTerms itemStatTerms:
                return Convert(itemStatTerms);
            case DataModel.Entities.ItemStorage itemStorage:
                return Convert(itemStorage);
            case DataModel.Entities.JewelBankBalance jewelBankBalance:
                return Convert(jewelBankBalance);
            case DataModel.Configuration.JewelMix jewelMix:
                return Convert(jewelMix);
            case DataModel.Entities.LetterBody letterBody:
                return Convert(letterBody);
            // LetterHeader is matched without a namespace qualifier, so it resolves through the
            // using directive for RENVOLOR.Interfaces or the enclosing namespaces.
            case LetterHeader letterHeader:
                return Convert(letterHeader);
            case DataModel.Configuration.Items.LevelBonus levelBonus:
                return Convert(levelBonus);
            case DataModel.Configuration.Items.LevelDependentDamage levelDependentDamage:
                return Convert(levelDependentDamage);
            case DataModel.Configuration.MagicEffectDefinition magicEffectDefinition:
                return Convert(magicEffectDefinition);
            case DataModel.Configuration.MasterSkillDefinition masterSkillDefinition:
                return Convert(masterSkillDefinition);
            case DataModel.Configuration.MasterSkillRoot masterSkillRoot:
                return Convert(masterSkillRoot);
            case DataModel.Configuration.MiniGameChangeEvent miniGameChangeEvent:
                return Convert(miniGameChangeEvent);
            case DataModel.Configuration.MiniGameDefinition miniGameDefinition:
                return Convert(miniGameDefinition);
            case DataModel.Statistics.MiniGameRankingEntry miniGameRankingEntry:
                return Convert(miniGameRankingEntry);
            case DataModel.Configuration.MiniGameReward miniGameReward:
                return Convert(miniGameReward);
            case DataModel.Configuration.MiniGameSpawnWave miniGameSpawnWave:
                return Convert(miniGameSpawnWave);
            case DataModel.Configuration.MiniGameTerrainChange miniGameTerrainChange:
                return Convert(miniGameTerrainChange);
            case DataModel.Configuration.MonsterAttribute monsterAttribute:
                return Convert(monsterAttribute);
            case DataModel.Configuration.MonsterDefinition monsterDefinition:
                return Convert(monsterDefinition);
            case DataModel.Configuration.MonsterSpawnArea monsterSpawnArea:
                return Convert(monsterSpawnArea);
            // PlugInConfiguration comes from the PlugIns namespace, so the dispatcher also
            // converts objects outside the DataModel tree.
            case PlugIns.PlugInConfiguration plugInConfiguration:
                return Convert(plugInConfiguration);
            case DataModel.Attributes.PowerUpDefinition powerUpDefinition:
                return Convert(powerUpDefinition);
            case DataModel.Attributes.PowerUpDefinitionValue powerUpDefinitionValue:
                return Convert(powerUpDefinitionValue);
            case DataModel.Configuration.Quests.QuestDefinition questDefinition:
                return Convert(questDefinition);
            case DataModel.Configuration.Quests.QuestItemRequirement questItemRequirement:
                return Convert(questItemRequirement);
            case DataModel.Configuration.Quests.QuestMonsterKillRequirement questMonsterKillRequirement:
                return Convert(questMonsterKillRequirement);
            case DataModel.Entities.QuestMonsterKillRequirementState questMonsterKillRequirementState:
                return Convert(questMonsterKillRequirementState);
            case DataModel.Configuration.Quests.QuestReward questReward:
                return Convert(questReward);
            case DataModel.Configuration.Rectangle rectangle:
                return Convert(rectangle);
            case DataModel.Configuration.ItemCrafting.SimpleCraftingSettings simpleCraftingSettings:
                return Convert(simpleCraftingSettings);
            case DataModel.Configuration.Skill skill:
                return Convert(skill);
            case DataModel.Configuration.SkillComboDefinition skillComboDefinition:
                return Convert(skillComboDefinition);
            case DataModel.Configuration.SkillComboStep skillComboStep:
                return Convert(skillComboStep);
            case DataModel.Entities.SkillEntry skillEntry:
                return Convert(skillEntry);
            case DataModel.Configuration.StatAttributeDefinition statAttributeDefinition:
                return Convert(statAttributeDefinition);
            case DataModel.Configuration.SystemConfiguration systemConfiguration:
                return Convert(systemConfiguration);
            case DataModel.Configuration.WarpInfo warpInfo:
                return Convert(warpInfo);
            // Unmatched types, such as strings or value types boxed as object, are returned
            // unchanged, so they are shared rather than copied into the new graph.
            default:
                return source;
        }
    }

    /// <summary>
    /// Builds the basic-model Account by copying scalar values directly and sending the unlocked
    /// classes, the vault, the characters, the attributes and the grants through the dispatcher.
    /// </summary>
    private Persistence.BasicModel.Account Convert(DataModel.Entities.Account source)
    {
        // If this account was already reached earlier in the same conversion, the target made then
        // is returned. This keeps one target per source object.
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.Account)converted;
        }

        Persistence.BasicModel.Account target = new Persistence.BasicModel.Account();
        // The target is registered before any nested conversion runs. If a character or other
        // nested object refers back to this account, the lookup above then returns this partly
        // filled target instead of recursing without end. For example, when account A is converted
        // to T, the pair A→T is stored first, and a later request for A during the character loop
        // gets T.
        _converted.Add(source, target);
        // The Id comes from the GetId call on the source, not from a property on it, and is stored
        // on the target.
        target.Id = source.GetId();
        target.LoginName = source.LoginName;
        target.PasswordHash = source.PasswordHash;
        target.SecurityCode = source.SecurityCode;
        target.EMail = source.EMail;
        target.LanguageIsoCode = source.LanguageIsoCode;
        target.ChatBanUntil = source.ChatBanUntil;
        // A null source collection is skipped, which leaves the target collection as it was after
        // construction. The target collections are used without a null check, so the Account
        // constructor must leave them non-null.
        if (source.UnlockedCharacterClasses != null)
        {
            foreach (DataModel.Configuration.CharacterClass x in source.UnlockedCharacterClasses)
            {
                // Each element goes through ConvertObject and is cast back to the data-model type,
                // because that is the element type of the target collection. The null-forgiving
                // operator only silences the compiler, so a null element would be added as null.
                target.UnlockedCharacterClasses.Add((DataModel.Configuration.CharacterClass)ConvertObject(x)!);
            }
        }

        target.RegistrationDate = source.RegistrationDate;
        target.State = source.State;
        target.TimeZone = source.TimeZone;
        target.VaultPassword = source.VaultPassword;
        // A null vault stays null, since ConvertObject returns null for it and the cast is to a
        // nullable type. A non-null vault is converted by the ItemStorage case.
        target.Vault = (DataModel.Entities.ItemStorage?)ConvertObject(source.Vault);
        target.IsVaultExtended = source.IsVaultExtended;
        target.WCoinC = source.WCoinC;
        target.WCoinP = source.WCoinP;
        target.GoblinPoints = source.GoblinPoints;
        target.IsTemplate = source.IsTemplate;
        target.IsBot = source.IsBot;
        target.IsNetworkObservationActive = source.IsNetworkObservationActive;
        // Characters are converted after the scalar members, but the account is already in
        // _converted by this point. So any back-reference from a character resolves to this
        // target.
        if (source.Characters != null)
        {
            foreach (DataModel.Entities.Character x in source.Characters)
            {
                target.Characters.Add((DataModel.Entities.Character)ConvertObject(x)!);
            }
        }

        // Attributes go through the StatAttribute case of the dispatcher, so each one is converted
        // rather than shared with the source account.
        if (source.Attributes != null)
        {
            foreach (AttributeSystem.StatAttribute x in source.Attributes)
            {
                target.Attributes.Add((AttributeSystem.StatAttribute)ConvertObject(x)!);
            }
        }

        // Grants are converted by the AccountAttributeGrant overload below, which in turn converts
        // each grant's attribute definition.
        if (source.AttributeGrants != null)
        {
            foreach (DataModel.Entities.AccountAttributeGrant x in source.AttributeGrants)
            {
                target.AttributeGrants.Add((DataModel.Entities.AccountAttributeGrant)ConvertObject(x)!);
            }
        }

        // The returned target is also the value stored in _converted for this source, so later
        // lookups in this call get this same instance.
        return target;
    }

    /// <summary>
    /// Converts a single grant: the Id and the scalar values are copied, and the referenced
    /// attribute definition is converted through the dispatcher.
    /// </summary>
    private Persistence.BasicModel.AccountAttributeGrant Convert(DataModel.Entities.AccountAttributeGrant source)
    {
        // Same cache check as the account overload, so a grant reached through several paths
        // yields one target.
        if (_converted.TryGetValue(source, out var converted))
        {
            return (Persistence.BasicModel.AccountAttributeGrant)converted;
        }

        Persistence.BasicModel.AccountAttributeGrant target = new Persistence.BasicModel.AccountAttributeGrant();
        // Registered before the attribute is converted, for the same back-reference reason as in
        // the account overload.
        _converted.Add(source, target);
        target.Id = source.GetId();
        // The definition goes through the AttributeDefinition case, so grants that share a
        // definition share its converted instance. The cast is non-nullable, yet a null Attribute
        // would still be assigned as null, because the operator only suppresses the warning.
        target.Attribute = (AttributeSystem.AttributeDefinition)ConvertObject(source.Attribute)!;
        // Value and ValidUntil are copied as they are, so any nullability of ValidUntil carries
        // over unchanged.
        target.Value = source.Value;
        target.ValidUntil = source.ValidUntil;
        return target;
    }
}
