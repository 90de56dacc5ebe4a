/*
 * Links the loaded configuration records into references and collections, using the Guid foreign
 * keys stored beside each record. A single reference is resolved in one of two ways: either
 * through a Get helper such as GetItemDefinition, or through TryGetValue on that type's
 * dictionary, which quietly skips unknown ids. Collection entries always find their owner with
 * TryGetValue, and the join-table blocks then resolve the listed object with a Get helper. The row
 * lists, dictionaries and Get helpers are members of this partial class; they are declared
 * elsewhere and only read here.
 */
using Microsoft.EntityFrameworkCore;

namespace RENVOLOR.Persistence.EntityFramework.Loading
{
    internal sealed partial class GameConfigurationLoader
    {
        /// <summary>
        /// Wires the records already held in the row lists and Guid-keyed dictionaries into one
        /// object graph. It creates no record and removes none. Each row tuple holds the created
        /// object in Item1 and the raw foreign-key Guids read with it in the later elements. The
        /// work runs in three phases. First, single references are set. Then each child is added to
        /// its parent's Raw list. Finally, the join-table rows fill the many-to-many collections.
        /// Every dictionary and row list must be filled before this runs, because each block only
        /// looks ids up. Since all objects exist beforehand, a row may point at a record that sits
        /// later in any list, or at its own record. A null foreign key leaves a property as it was;
        /// nothing here assigns null.
        /// </summary>
        private void Fixup()
        {
            // CashShopProduct rows: Item2 is the item definition the product refers to and is set
            // here. Item3 is read only in the parent-list phase.
            foreach (var tuple in _CashShopProductRows)
            {
                // Start of the single-reference phase. The `is { }` pattern matches only when the
                // nullable Guid has a value, so rows without this foreign key keep the property
                // untouched.
                if(tuple.Item2 is { } RawItemDefinition_RawItemDefinition)
                    tuple.Item1.RawItemDefinition = GetItemDefinition(RawItemDefinition_RawItemDefinition);
            }
            // GameConfiguration rows carry three optional references: the cash shop in Item2, the
            // castle siege in Item3 and the duel in Item4. Each is resolved from its own
            // dictionary in a separate loop, so an unknown id leaves only that part unset.
            foreach (var tuple in _GameConfigurationRows)
            {
                // This is the dictionary form of the lookup. An id with no entry in
                // _CashShopConfiguration skips the assignment silently, and no error is raised
                // here.
                if(tuple.Item2 is { } RawCashShopConfiguration_RawCashShopConfiguration && _CashShopConfiguration.TryGetValue(RawCashShopConfiguration_RawCashShopConfiguration, out var _opt_CashShopConfiguration))
                    tuple.Item1.RawCashShopConfiguration = _opt_CashShopConfiguration;
            }
            // CastleSiegeConfiguration rows carry six foreign keys, Item2 to Item7, each handled
            // in its own loop over the same list. Each loop writes only its own property.
            foreach (var tuple in _CastleSiegeConfigurationRows)
            {
                // Both respawn areas come from _CastleSiegeZoneDefinition. The same zone rows are
                // placed into the attack and defense machine lists in the parent-list phase, keyed
                // by their own columns.
                if(tuple.Item2 is { } RawAttackRespawnArea_RawAttackRespawnArea && _CastleSiegeZoneDefinition.TryGetValue(RawAttackRespawnArea_RawAttackRespawnArea, out var _opt_CastleSiegeZoneDefinition))
                    tuple.Item1.RawAttackRespawnArea = _opt_CastleSiegeZoneDefinition;
            }
            // Item3 is the castle siege map. It goes through GetGameMapDefinition, not the
            // _GameMapDefinition dictionary that the list phase uses, so how an unknown map id
            // behaves here depends on that helper.
            foreach (var tuple in _CastleSiegeConfigurationRows)
            {
                if(tuple.Item3 is { } RawCastleSiegeMapDefinition_RawCastleSiegeMapDefinition)
                    tuple.Item1.RawCastleSiegeMapDefinition = GetGameMapDefinition(RawCastleSiegeMapDefinition_RawCastleSiegeMapDefinition);
            }
            // The defense respawn area uses the same zone dictionary as the attack area but its
            // own column. An unknown id leaves only this property unset, and both columns may name
            // the same zone object.
            foreach (var tuple in _CastleSiegeConfigurationRows)
            {
                if(tuple.Item4 is { } RawDefenseRespawnArea_RawDefenseRespawnArea && _CastleSiegeZoneDefinition.TryGetValue(RawDefenseRespawnArea_RawDefenseRespawnArea, out var _opt_CastleSiegeZoneDefinition))
                    tuple.Item1.RawDefenseRespawnArea = _opt_CastleSiegeZoneDefinition;
            }
            // The land-of-trials map is a second map reference on the configuration row,
            // independent of Item3. Both go through GetGameMapDefinition, so they may name the
            // same map object.
            foreach (var tuple in _CastleSiegeConfigurationRows)
            {
                if(tuple.Item5 is { } RawLandOfTrialsMapDefinition_RawLandOfTrialsMapDefinition)
                    tuple.Item1.RawLandOfTrialsMapDefinition = GetGameMapDefinition(RawLandOfTrialsMapDefinition_RawLandOfTrialsMapDefinition);
            }
            // CastleSiegeNpcDefinition rows: Item2 is the monster and is set here. Item3 is the
            // configuration whose RawNpcDefinitions receives the row in the parent-list phase.
            foreach (var tuple in _CastleSiegeNpcDefinitionRows)
            {
                if(tuple.Item2 is { } RawMonsterDefinition_RawMonsterDefinition)
                    tuple.Item1.RawMonsterDefinition = GetMonsterDefinition(RawMonsterDefinition_RawMonsterDefinition);
            }
            // The reward item here and the sign-of-lord item in the next loop are two
            // ItemDefinition references, taken from Item6 and Item7. Each is set on its own, and
            // they may name the same definition.
            foreach (var tuple in _CastleSiegeConfigurationRows)
            {
                if(tuple.Item6 is { } RawRewardItemDefinition_RawRewardItemDefinition)
                    tuple.Item1.RawRewardItemDefinition = GetItemDefinition(RawRewardItemDefinition_RawRewardItemDefinition);
            }
            // The sign-of-lord item is the last castle siege reference set in this phase, resolved
            // with GetItemDefinition like the reward item.
            foreach (var tuple in _CastleSiegeConfigurationRows)
            {
                if(tuple.Item7 is { } RawSignOfLordItemDefinition_RawSignOfLordItemDefinition)
                    tuple.Item1.RawSignOfLordItemDefinition = GetItemDefinition(RawSignOfLordItemDefinition_RawSignOfLordItemDefinition);
            }
            // The castle siege object is linked into GameConfiguration from
            // _CastleSiegeConfiguration. That object's own references are set by the loops just
            // above, but the object linked here is the same one either way.
            foreach (var tuple in _GameConfigurationRows)
            {
                if(tuple.Item3 is { } RawCastleSiegeConfiguration_RawCastleSiegeConfiguration && _CastleSiegeConfiguration.TryGetValue(RawCastleSiegeConfiguration_RawCastleSiegeConfiguration, out var _opt_CastleSiegeConfiguration))
                    tuple.Item1.RawCastleSiegeConfiguration = _opt_CastleSiegeConfiguration;
            }
            // AttributeRelationship rows: Item2 to Item4 are the input, operand and target
            // attributes set here. Item5 to Item7 and Rest.Item1 are parent ids used in the list
            // phase, so one relationship can belong to a class, the global list, a power-up value
            // and a skill at once.
            foreach (var tuple in _AttributeRelationshipRows)
            {
                // Input, operand and target are three AttributeDefinition references, set one per
                // loop through GetAttributeDefinition. A relationship may name the same attribute
                // in more than one of them.
                if(tuple.Item2 is { } RawInputAttribute_RawInputAttribute)
                    tuple.Item1.RawInputAttribute = GetAttributeDefinition(RawInputAttribute_RawInputAttribute);
            }
            // Each attribute loop reads only its own element, so a missing operand does not stop
            // the input or target from being set.
            foreach (var tuple in _AttributeRelationshipRows)
            {
                if(tuple.Item3 is { } RawOperandAttribute_RawOperandAttribute)
                    tuple.Item1.RawOperandAttribute = GetAttributeDefinition(RawOperandAttribute_RawOperandAttribute);
            }
            // The target attribute is the last single reference of an AttributeRelationship. The
            // later elements are read only when lists are filled.
            foreach (var tuple in _AttributeRelationshipRows)
            {
                if(tuple.Item4 is { } RawTargetAttribute_RawTargetAttribute)
                    tuple.Item1.RawTargetAttribute = GetAttributeDefinition(RawTargetAttribute_RawTargetAttribute);
            }
            // ConstValueAttribute rows: Item2 is a character class, Item3 a game configuration and
            // Item4 an attribute definition.
            foreach (var tuple in _ConstValueAttributeRows)
            {
                // Item2 is read twice: here for the CharacterClass back-reference, and later to
                // add the row to that class's RawBaseAttributeValues. A row with both Item2 and
                // Item3 set ends up in a class list and in the global list.
                if(tuple.Item2 is { } CharacterClass_CharacterClass)
                    tuple.Item1.CharacterClass = GetCharacterClass(CharacterClass_CharacterClass);
            }
            foreach (var tuple in _ConstValueAttributeRows)
            {
                // The same third element feeds RawGlobalBaseAttributeValues further down, but
                // there it is looked up in the _GameConfiguration dictionary, not through
                // GetGameConfiguration. A row whose id is missing from that dictionary stays out
                // of the global list, whatever GetGameConfiguration does here.
                if(tuple.Item3 is { } GameConfiguration_GameConfiguration)
                    tuple.Item1.GameConfiguration = GetGameConfiguration(GameConfiguration_GameConfiguration);
            }
            // Like every single attribute reference in this method, the constant value's attribute
            // is resolved through GetAttributeDefinition and never through a dictionary.
            foreach (var tuple in _ConstValueAttributeRows)
            {
                if(tuple.Item4 is { } RawDefinition_RawDefinition)
                    tuple.Item1.RawDefinition = GetAttributeDefinition(RawDefinition_RawDefinition);
            }
            // SkillComboStep rows: Item2 is the step's skill and is set here. Item3 names the
            // combo definition whose RawSteps receives the step later.
            foreach (var tuple in _SkillComboStepRows)
            {
                if(tuple.Item2 is { } RawSkill_RawSkill)
                    tuple.Item1.RawSkill = GetSkill(RawSkill_RawSkill);
            }
            // The combo definition comes from the _SkillComboDefinition dictionary, so an unknown
            // id leaves RawComboDefinition unset. Home map and next class go through their Get
            // helpers instead.
            foreach (var tuple in _CharacterClassRows)
            {
                if(tuple.Item2 is { } RawComboDefinition_RawComboDefinition && _SkillComboDefinition.TryGetValue(RawComboDefinition_RawComboDefinition, out var _opt_SkillComboDefinition))
                    tuple.Item1.RawComboDefinition = _opt_SkillComboDefinition;
            }
            // The home map goes through GetGameMapDefinition. The class's owner id, Item5, is read
            // only in the parent-list phase.
            foreach (var tuple in _CharacterClassRows)
            {
                if(tuple.Item3 is { } RawHomeMap_RawHomeMap)
                    tuple.Item1.RawHomeMap = GetGameMapDefinition(RawHomeMap_RawHomeMap);
            }
            // The target is another record from the same set of character classes. It may be this
            // row's own class or one whose row comes later in the list.
            foreach (var tuple in _CharacterClassRows)
            {
                if(tuple.Item4 is { } RawNextGenerationClass_RawNextGenerationClass)
                    tuple.Item1.RawNextGenerationClass = GetCharacterClass(RawNextGenerationClass_RawNextGenerationClass);
            }
            // StatAttributeDefinition rows: Item2 is the attribute and is set here. Item3 is the
            // character class whose RawStatAttributes receives the row later.
            foreach (var tuple in _StatAttributeDefinitionRows)
            {
                if(tuple.Item2 is { } RawAttribute_RawAttribute)
                    tuple.Item1.RawAttribute = GetAttributeDefinition(RawAttribute_RawAttribute);
            }
            // DropItemGroup rows: Item2 is a monster reference and Item3 the owning
            // GameConfiguration. A group's PossibleItems are filled only from the join table at
            // the end.
            foreach (var tuple in _DropItemGroupRows)
            {
                if(tuple.Item2 is { } RawMonster_RawMonster)
                    tuple.Item1.RawMonster = GetMonsterDefinition(RawMonster_RawMonster);
            }
            // DuelArea rows hold three gate references, Item2 to Item4, each resolved with
            // GetExitGate. Item5 is the duel configuration that lists the area.
            foreach (var tuple in _DuelAreaRows)
            {
                if(tuple.Item2 is { } RawFirstPlayerGate_RawFirstPlayerGate)
                    tuple.Item1.RawFirstPlayerGate = GetExitGate(RawFirstPlayerGate_RawFirstPlayerGate);
            }
            // Nothing compares this gate with the first player's, so both may be the same ExitGate
            // object.
            foreach (var tuple in _DuelAreaRows)
            {
                if(tuple.Item3 is { } RawSecondPlayerGate_RawSecondPlayerGate)
                    tuple.Item1.RawSecondPlayerGate = GetExitGate(RawSecondPlayerGate_RawSecondPlayerGate);
            }
            // The spectators' gate is the third gate of the area and is resolved the same way.
            foreach (var tuple in _DuelAreaRows)
            {
                if(tuple.Item4 is { } RawSpectatorsGate_RawSpectatorsGate)
                    tuple.Item1.RawSpectatorsGate = GetExitGate(RawSpectatorsGate_RawSpectatorsGate);
            }
            // DuelConfiguration rows hold only the exit gate as a reference. The configuration's
            // areas come from the DuelArea rows' Item5, not from this row.
            foreach (var tuple in _DuelConfigurationRows)
            {
                if(tuple.Item2 is { } RawExit_RawExit)
                    tuple.Item1.RawExit = GetExitGate(RawExit_RawExit);
            }
            // The duel configuration is the last of the three GameConfiguration references, after
            // the cash shop and the castle siege. Each one was looked up in its own dictionary.
            foreach (var tuple in _GameConfigurationRows)
            {
                if(tuple.Item4 is { } RawDuelConfiguration_RawDuelConfiguration && _DuelConfiguration.TryGetValue(RawDuelConfiguration_RawDuelConfiguration, out var _opt_DuelConfiguration))
                    tuple.Item1.RawDuelConfiguration = _opt_DuelConfiguration;
            }
            // PowerUpDefinition rows carry two references of their own, Item2 and Item3. Item4 to
            // Item7 name up to four owners: a magic effect's normal list, its PvP list, a map, and
            // a master skill's passive list. Each owner list is filled independently.
            foreach (var tuple in _PowerUpDefinitionRows)
            {
                // An unknown boost id leaves RawBoost unset, while the target attribute in the
                // next loop still resolves.
                if(tuple.Item2 is { } RawBoost_RawBoost && _PowerUpDefinitionValue.TryGetValue(RawBoost_RawBoost, out var _opt_PowerUpDefinitionValue))
                    tuple.Item1.RawBoost = _opt_PowerUpDefinitionValue;
            }
            // The power-up's target attribute is set independently of its boost. Both may be set,
            // either, or neither.
            foreach (var tuple in _PowerUpDefinitionRows)
            {
                if(tuple.Item3 is { } RawTargetAttribute_RawTargetAttribute)
                    tuple.Item1.RawTargetAttribute = GetAttributeDefinition(RawTargetAttribute_RawTargetAttribute);
            }
            // The bonus comes from _PowerUpDefinition. The option-of-level and increasable-option
            // blocks below use the same dictionary, so all of them point into one set of power-up
            // definitions.
            foreach (var tuple in _ItemOptionCombinationBonusRows)
            {
                if(tuple.Item2 is { } RawBonus_RawBonus && _PowerUpDefinition.TryGetValue(RawBonus_RawBonus, out var _opt_PowerUpDefinition))
                    tuple.Item1.RawBonus = _opt_PowerUpDefinition;
            }
            // The option type a combination bonus requires goes through GetItemOptionType. The
            // same helper resolves increasable options' types and the option types required by
            // crafting items.
            foreach (var tuple in _CombinationBonusRequirementRows)
            {
                if(tuple.Item2 is { } RawOptionType_RawOptionType)
                    tuple.Item1.RawOptionType = GetItemOptionType(RawOptionType_RawOptionType);
            }
            // ItemOptionOfLevel rows: Item2 is a power-up definition taken from
            // _PowerUpDefinition, so an unknown id leaves it unset. Item3 names the increasable
            // option that lists the row.
            foreach (var tuple in _ItemOptionOfLevelRows)
            {
                if(tuple.Item2 is { } RawPowerUpDefinition_RawPowerUpDefinition && _PowerUpDefinition.TryGetValue(RawPowerUpDefinition_RawPowerUpDefinition, out var _opt_PowerUpDefinition2))
                    tuple.Item1.RawPowerUpDefinition = _opt_PowerUpDefinition2;
            }
            // IncreasableItemOption rows: Item2 is the option type, Item3 the power-up definition,
            // and Item4 the ItemOptionDefinition whose RawPossibleOptions lists the option.
            foreach (var tuple in _IncreasableItemOptionRows)
            {
                if(tuple.Item2 is { } RawOptionType_RawOptionType2)
                    tuple.Item1.RawOptionType = GetItemOptionType(RawOptionType_RawOptionType2);
            }
            // An unknown power-up id leaves only RawPowerUpDefinition unset. The option type set
            // in the loop above is not affected.
            foreach (var tuple in _IncreasableItemOptionRows)
            {
                if(tuple.Item3 is { } RawPowerUpDefinition_RawPowerUpDefinition2 && _PowerUpDefinition.TryGetValue(RawPowerUpDefinition_RawPowerUpDefinition2, out var _opt_PowerUpDefinition3))
                    tuple.Item1.RawPowerUpDefinition = _opt_PowerUpDefinition3;
            }
            // ItemBasePowerUpDefinition rows: Item2 is a level bonus table resolved with
            // GetItemLevelBonusTable, Item3 the target attribute, and Item4 the item definition
            // that lists the row.
            foreach (var tuple in _ItemBasePowerUpDefinitionRows)
            {
                if(tuple.Item2 is { } RawBonusPerLevelTable_RawBonusPerLevelTable)
                    tuple.Item1.RawBonusPerLevelTable = GetItemLevelBonusTable(RawBonusPerLevelTable_RawBonusPerLevelTable);
            }
            foreach (var tuple in _ItemBasePowerUpDefinitionRows)
            {
                if(tuple.Item3 is { } RawTargetAttribute_RawTargetAttribute2)
                    tuple.Item1.RawTargetAttribute = GetAttributeDefinition(RawTargetAttribute_RawTargetAttribute2);
            }
            // ItemDefinition rows: Item2 to Item6 are references set in this phase. Item7 is the
            // owning GameConfiguration id, used later for RawItems.
            foreach (var tuple in _ItemDefinitionRows)
            {
                if(tuple.Item2 is { } RawConsumeEffect_RawConsumeEffect)
                    tuple.Item1.RawConsumeEffect = GetMagicEffectDefinition(RawConsumeEffect_RawConsumeEffect);
            }
            // ItemDropItemGroup rows: Item2 is a monster, resolved through GetMonsterDefinition in
            // the same way as the monster of a DropItemGroup.
            foreach (var tuple in _ItemDropItemGroupRows)
            {
                if(tuple.Item2 is { } RawMonster_RawMonster2)
                    tuple.Item1.RawMonster = GetMonsterDefinition(RawMonster_RawMonster2);
            }
            // The item slot type goes through GetItemSlotType. The slot types themselves are
            // listed in RawItemSlotTypes in the parent-list phase.
            foreach (var tuple in _ItemDefinitionRows)
            {
                if(tuple.Item3 is { } RawItemSlot_RawItemSlot)
                    tuple.Item1.RawItemSlot = GetItemSlotType(RawItemSlot_RawItemSlot);
            }
            // The item's price definition gets its per-level prices appended later from
            // ItemLevelPrice rows. Setting it here does not depend on that.
            foreach (var tuple in _ItemDefinitionRows)
            {
                if(tuple.Item4 is { } RawPriceDefinition_RawPriceDefinition)
                    tuple.Item1.RawPriceDefinition = GetItemPriceDefinition(RawPriceDefinition_RawPriceDefinition);
            }
            // AttributeRequirement rows have only one single reference, the required attribute in
            // Item2. All other elements name owners in the list phase.
            foreach (var tuple in _AttributeRequirementRows)
            {
                if(tuple.Item2 is { } RawAttribute_RawAttribute2)
                    tuple.Item1.RawAttribute = GetAttributeDefinition(RawAttribute_RawAttribute2);
            }
            // The item's skill goes through GetSkill, as every single Skill reference in this
            // method does.
            foreach (var tuple in _ItemDefinitionRows)
            {
                if(tuple.Item5 is { } RawSkill_RawSkill2)
                    tuple.Item1.RawSkill = GetSkill(RawSkill_RawSkill2);
            }
            // The stat profile from Item6 is the object that later receives requirement formulas
            // and stat terms from their own rows.
            foreach (var tuple in _ItemDefinitionRows)
            {
                if(tuple.Item6 is { } RawStatProfile_RawStatProfile)
                    tuple.Item1.RawStatProfile = GetItemStatProfile(RawStatProfile_RawStatProfile);
            }
            // ItemOfItemSet rows: Item2 is the bonus option, an IncreasableItemOption resolved
            // through GetIncreasableItemOption. Item3 is the item definition and Item4 the item
            // set group.
            foreach (var tuple in _ItemOfItemSetRows)
            {
                if(tuple.Item2 is { } RawBonusOption_RawBonusOption)
                    tuple.Item1.RawBonusOption = GetIncreasableItemOption(RawBonusOption_RawBonusOption);
            }
            foreach (var tuple in _ItemOfItemSetRows)
            {
                if(tuple.Item3 is { } RawItemDefinition_RawItemDefinition2)
                    tuple.Item1.RawItemDefinition = GetItemDefinition(RawItemDefinition_RawItemDefinition2);
            }
            // The group is resolved through GetItemSetGroup here. When the same Item4 adds the row
            // to RawItems later, it is looked up in _ItemSetGroup instead.
            foreach (var tuple in _ItemOfItemSetRows)
            {
                if(tuple.Item4 is { } RawItemSetGroup_RawItemSetGroup)
                    tuple.Item1.RawItemSetGroup = GetItemSetGroup(RawItemSetGroup_RawItemSetGroup);
            }
            // ItemSetGroup rows: Item2 is an option definition resolved with
            // GetItemOptionDefinition, and Item3 the owning GameConfiguration.
            foreach (var tuple in _ItemSetGroupRows)
            {
                if(tuple.Item2 is { } RawOptions_RawOptions)
                    tuple.Item1.RawOptions = GetItemOptionDefinition(RawOptions_RawOptions);
            }
            // The requirement formula's attribute is its only single reference. Item3 names the
            // stat profile that lists the formula.
            foreach (var tuple in _ItemRequirementFormulaRows)
            {
                if(tuple.Item2 is { } RawAttribute_RawAttribute3)
                    tuple.Item1.RawAttribute = GetAttributeDefinition(RawAttribute_RawAttribute3);
            }
            // ItemStatTerms rows: Item2 is the attribute and Item3 a level bonus table. Each is
            // set in its own loop, so one can be set without the other.
            foreach (var tuple in _ItemStatTermsRows)
            {
                if(tuple.Item2 is { } RawAttribute_RawAttribute4)
                    tuple.Item1.RawAttribute = GetAttributeDefinition(RawAttribute_RawAttribute4);
            }
            foreach (var tuple in _ItemStatTermsRows)
            {
                if(tuple.Item3 is { } RawTable_RawTable)
                    tuple.Item1.RawTable = GetItemLevelBonusTable(RawTable_RawTable);
            }
            // JewelMix rows: Item2 and Item3 are two ItemDefinition references, the mixed and the
            // single jewel, which may be the same definition. Item4 is the owning
            // GameConfiguration.
            foreach (var tuple in _JewelMixRows)
            {
                if(tuple.Item2 is { } RawMixedJewel_RawMixedJewel)
                    tuple.Item1.RawMixedJewel = GetItemDefinition(RawMixedJewel_RawMixedJewel);
            }
            foreach (var tuple in _JewelMixRows)
            {
                if(tuple.Item3 is { } RawSingleJewel_RawSingleJewel)
                    tuple.Item1.RawSingleJewel = GetItemDefinition(RawSingleJewel_RawSingleJewel);
            }
            // The four chance and duration values each come from _PowerUpDefinitionValue through
            // their own element. An unknown id leaves only that value unset.
            foreach (var tuple in _MagicEffectDefinitionRows)
            {
                if(tuple.Item2 is { } RawChance_RawChance && _PowerUpDefinitionValue.TryGetValue(RawChance_RawChance, out var _opt_PowerUpDefinitionValue2))
                    tuple.Item1.RawChance = _opt_PowerUpDefinitionValue2;
            }
            // If two columns of a row carry the same id, the normal chance and the PvP chance end
            // up as the same PowerUpDefinitionValue object, since both come from one dictionary.
            foreach (var tuple in _MagicEffectDefinitionRows)
            {
                if(tuple.Item3 is { } RawChancePvp_RawChancePvp && _PowerUpDefinitionValue.TryGetValue(RawChancePvp_RawChancePvp, out var _opt_PowerUpDefinitionValue3))
                    tuple.Item1.RawChancePvp = _opt_PowerUpDefinitionValue3;
            }
            foreach (var tuple in _MagicEffectDefinitionRows)
            {
                if(tuple.Item4 is { } RawDuration_RawDuration && _PowerUpDefinitionValue.TryGetValue(RawDuration_RawDuration, out var _opt_PowerUpDefinitionValue4))
                    tuple.Item1.RawDuration = _opt_PowerUpDefinitionValue4;
            }
            // After these four value loops, Item6 is the only element of the effect rows left. It
            // is read in the list phase.
            foreach (var tuple in _MagicEffectDefinitionRows)
            {
                if(tuple.Item5 is { } RawDurationPvp_RawDurationPvp && _PowerUpDefinitionValue.TryGetValue(RawDurationPvp_RawDurationPvp, out var _opt_PowerUpDefinitionValue5))
                    tuple.Item1.RawDurationPvp = _opt_PowerUpDefinitionValue5;
            }
            // The ground and both goals come from _Rectangle by their own ids. An unknown id
            // leaves that rectangle unset while the others still resolve.
            foreach (var tuple in _BattleZoneDefinitionRows)
            {
                if(tuple.Item2 is { } RawGround_RawGround && _Rectangle.TryGetValue(RawGround_RawGround, out var _opt_Rectangle))
                    tuple.Item1.RawGround = _opt_Rectangle;
            }
            foreach (var tuple in _BattleZoneDefinitionRows)
            {
                if(tuple.Item3 is { } RawLeftGoal_RawLeftGoal && _Rectangle.TryGetValue(RawLeftGoal_RawLeftGoal, out var _opt_Rectangle2))
                    tuple.Item1.RawLeftGoal = _opt_Rectangle2;
            }
            foreach (var tuple in _BattleZoneDefinitionRows)
            {
                if(tuple.Item4 is { } RawRightGoal_RawRightGoal && _Rectangle.TryGetValue(RawRightGoal_RawRightGoal, out var _opt_Rectangle3))
                    tuple.Item1.RawRightGoal = _opt_Rectangle3;
            }
            // GameMapDefinition rows: Item2 is the battle zone, Item3 the safe-zone map, and Item4
            // the owning GameConfiguration used in the list phase.
            foreach (var tuple in _GameMapDefinitionRows)
            {
                if(tuple.Item2 is { } RawBattleZone_RawBattleZone && _BattleZoneDefinition.TryGetValue(RawBattleZone_RawBattleZone, out var _opt_BattleZoneDefinition))
                    tuple.Item1.RawBattleZone = _opt_BattleZoneDefinition;
            }
            // EnterGate rows: Item2 is the target ExitGate set here. Item3 names the map whose
            // RawEnterGates receives the gate later.
            foreach (var tuple in _EnterGateRows)
            {
                if(tuple.Item2 is { } RawTargetGate_RawTargetGate)
                    tuple.Item1.RawTargetGate = GetExitGate(RawTargetGate_RawTargetGate);
            }
            // An ExitGate's Item2 is used twice: here for RawMap, and later to add the gate to
            // RawExitGates of the map with that id. Both come from one column.
            foreach (var tuple in _ExitGateRows)
            {
                if(tuple.Item2 is { } RawMap_RawMap)
                    tuple.Item1.RawMap = GetGameMapDefinition(RawMap_RawMap);
            }
            // A MonsterSpawnArea's Item2 sets RawGameMap here. In the list phase the same id adds
            // the area to that map's RawMonsterSpawns. Item3 is the monster.
            foreach (var tuple in _MonsterSpawnAreaRows)
            {
                if(tuple.Item2 is { } RawGameMap_RawGameMap)
                    tuple.Item1.RawGameMap = GetGameMapDefinition(RawGameMap_RawGameMap);
            }
            // The spawn area's monster goes through GetMonsterDefinition. A mini game change event
            // can later name this area through _MonsterSpawnArea.
            foreach (var tuple in _MonsterSpawnAreaRows)
            {
                if(tuple.Item3 is { } RawMonsterDefinition_RawMonsterDefinition2)
                    tuple.Item1.RawMonsterDefinition = GetMonsterDefinition(RawMonsterDefinition_RawMonsterDefinition2);
            }
            // RawSafezoneMap points at another GameMapDefinition from the same set, which may be
            // this map itself.
            foreach (var tuple in _GameMapDefinitionRows)
            {
                if(tuple.Item3 is { } RawSafezoneMap_RawSafezoneMap)
                    tuple.Item1.RawSafezoneMap = GetGameMapDefinition(RawSafezoneMap_RawSafezoneMap);
            }
            // An id not found in _MonsterSpawnArea leaves RawSpawnArea unset for that change
            // event.
            foreach (var tuple in _MiniGameChangeEventRows)
            {
                if(tuple.Item2 is { } RawSpawnArea_RawSpawnArea && _MonsterSpawnArea.TryGetValue(RawSpawnArea_RawSpawnArea, out var _opt_MonsterSpawnArea))
                    tuple.Item1.RawSpawnArea = _opt_MonsterSpawnArea;
            }
            // A change event's target definition is a monster resolved with GetMonsterDefinition.
            // Item4 names the mini game whose RawChangeEvents lists the event.
            foreach (var tuple in _MiniGameChangeEventRows)
            {
                if(tuple.Item3 is { } RawTargetDefinition_RawTargetDefinition)
                    tuple.Item1.RawTargetDefinition = GetMonsterDefinition(RawTargetDefinition_RawTargetDefinition);
            }
            // MiniGameDefinition rows: Item2 to Item4 are the entrance and the two ticket items.
            // Item5 is the owning GameConfiguration, used in the list phase.
            foreach (var tuple in _MiniGameDefinitionRows)
            {
                if(tuple.Item2 is { } RawEntrance_RawEntrance)
                    tuple.Item1.RawEntrance = GetExitGate(RawEntrance_RawEntrance);
            }
            // The free ticket item is set here. The regular ticket item from Item4 follows after
            // the reward loops, and both are ItemDefinition references that may be equal.
            foreach (var tuple in _MiniGameDefinitionRows)
            {
                if(tuple.Item3 is { } RawFreeTicketItem_RawFreeTicketItem)
                    tuple.Item1.RawFreeTicketItem = GetItemDefinition(RawFreeTicketItem_RawFreeTicketItem);
            }
            // MiniGameReward rows: Item2 is the item reward as a DropItemGroup and Item3 the
            // required kill. Item4 names the mini game whose RawRewards receives the row.
            foreach (var tuple in _MiniGameRewardRows)
            {
                if(tuple.Item2 is { } RawItemReward_RawItemReward)
                    tuple.Item1.RawItemReward = GetDropItemGroup(RawItemReward_RawItemReward);
            }
            foreach (var tuple in _MiniGameRewardRows)
            {
                if(tuple.Item3 is { } RawRequiredKill_RawRequiredKill)
                    tuple.Item1.RawRequiredKill = GetMonsterDefinition(RawRequiredKill_RawRequiredKill);
            }
            // The ticket item is resolved after the reward loops. The lookup reads only objects
            // that already exist, so this position does not change which definition is found.
            foreach (var tuple in _MiniGameDefinitionRows)
            {
                if(tuple.Item4 is { } RawTicketItem_RawTicketItem)
                    tuple.Item1.RawTicketItem = GetItemDefinition(RawTicketItem_RawTicketItem);
            }
            // MonsterDefinition rows: Item2 is the attack skill, Item3 the merchant store and
            // Item4 the owning GameConfiguration.
            foreach (var tuple in _MonsterDefinitionRows)
            {
                if(tuple.Item2 is { } RawAttackSkill_RawAttackSkill)
                    tuple.Item1.RawAttackSkill = GetSkill(RawAttackSkill_RawAttackSkill);
            }
            // MonsterAttribute rows: Item2 is the attribute definition and Item3 the monster whose
            // RawAttributes lists the row.
            foreach (var tuple in _MonsterAttributeRows)
            {
                if(tuple.Item2 is { } RawAttributeDefinition_RawAttributeDefinition)
                    tuple.Item1.RawAttributeDefinition = GetAttributeDefinition(RawAttributeDefinition_RawAttributeDefinition);
            }
            // The buff's effect comes from _MagicEffectDefinition. Item3 of the same row later
            // places the buff in a monster's RawBuffs.
            foreach (var tuple in _BuffRows)
            {
                if(tuple.Item2 is { } RawMagicEffectDefinition_RawMagicEffectDefinition && _MagicEffectDefinition.TryGetValue(RawMagicEffectDefinition_RawMagicEffectDefinition, out var _opt_MagicEffectDefinition))
                    tuple.Item1.RawMagicEffectDefinition = _opt_MagicEffectDefinition;
            }
            // ItemCraftingResultItem rows: Item2 is an item definition and Item3 the crafting
            // settings whose RawResultItems lists the row.
            foreach (var tuple in _ItemCraftingResultItemRows)
            {
                if(tuple.Item2 is { } RawItemDefinition_RawItemDefinition3)
                    tuple.Item1.RawItemDefinition = GetItemDefinition(RawItemDefinition_RawItemDefinition3);
            }
            // ItemCrafting rows: Item2 is the crafting settings, taken from the dictionary. Item3
            // names the monster whose RawItemCraftings receives the crafting later.
            foreach (var tuple in _ItemCraftingRows)
            {
                if(tuple.Item2 is { } RawSimpleCraftingSettings_RawSimpleCraftingSettings && _SimpleCraftingSettings.TryGetValue(RawSimpleCraftingSettings_RawSimpleCraftingSettings, out var _opt_SimpleCraftingSettings))
                    tuple.Item1.RawSimpleCraftingSettings = _opt_SimpleCraftingSettings;
            }
            // Item rows: Item2 is the definition, Item3 the storage (also used for that storage's
            // RawItems list) and Item4 the definition used as store price.
            foreach (var tuple in _ItemRows)
            {
                if(tuple.Item2 is { } RawDefinition_RawDefinition2)
                    tuple.Item1.RawDefinition = GetItemDefinition(RawDefinition_RawDefinition2);
            }
            // ItemOptionLink rows: Item2 is the increasable option, resolved through
            // GetIncreasableItemOption.
            foreach (var tuple in _ItemOptionLinkRows)
            {
                if(tuple.Item2 is { } RawItemOption_RawItemOption)
                    tuple.Item1.RawItemOption = GetIncreasableItemOption(RawItemOption_RawItemOption);
            }
            // Item3 also decides which storage's RawItems list takes the item in the parent-list
            // phase. That later step looks the id up in _ItemStorage, so an id missing there gets
            // no list entry, whatever GetItemStorage returns here.
            foreach (var tuple in _ItemRows)
            {
                if(tuple.Item3 is { } RawItemStorage_RawItemStorage)
                    tuple.Item1.RawItemStorage = GetItemStorage(RawItemStorage_RawItemStorage);
            }
            // The store price definition is a second ItemDefinition reference on an item, separate
            // from Item2. Both may name the same definition.
            foreach (var tuple in _ItemRows)
            {
                if(tuple.Item4 is { } RawStorePriceItemDefinition_RawStorePriceItemDefinition)
                    tuple.Item1.RawStorePriceItemDefinition = GetItemDefinition(RawStorePriceItemDefinition_RawStorePriceItemDefinition);
            }
            foreach (var tuple in _MonsterDefinitionRows)
            {
                // The merchant store comes from _ItemStorage, the dictionary the list phase also
                // uses to find the storage whose RawItems gets each item.
                if(tuple.Item3 is { } RawMerchantStore_RawMerchantStore && _ItemStorage.TryGetValue(RawMerchantStore_RawMerchantStore, out var _opt_ItemStorage))
                    tuple.Item1.RawMerchantStore = _opt_ItemStorage;
            }
            // QuestDefinition rows: Item2 is the qualified character class, Item3 the quest giver,
            // and Item4 a monster read only for lists.
            foreach (var tuple in _QuestDefinitionRows)
            {
                if(tuple.Item2 is { } RawQualifiedCharacter_RawQualifiedCharacter)
                    tuple.Item1.RawQualifiedCharacter = GetCharacterClass(RawQualifiedCharacter_RawQualifiedCharacter);
            }
            // The third element sets RawQuestGiver here. The RawQuests list filled in the
            // parent-list phase is keyed by the fourth element, not by this one.
            foreach (var tuple in _QuestDefinitionRows)
            {
                if(tuple.Item3 is { } RawQuestGiver_RawQuestGiver)
                    tuple.Item1.RawQuestGiver = GetMonsterDefinition(RawQuestGiver_RawQuestGiver);
            }
            // QuestItemRequirement rows: Item2 is a drop item group, Item3 the required item
            // definition, and Item4 the quest that lists the requirement.
            foreach (var tuple in _QuestItemRequirementRows)
            {
                if(tuple.Item2 is { } RawDropItemGroup_RawDropItemGroup)
                    tuple.Item1.RawDropItemGroup = GetDropItemGroup(RawDropItemGroup_RawDropItemGroup);
            }
            foreach (var tuple in _QuestItemRequirementRows)
            {
                if(tuple.Item3 is { } RawItem_RawItem)
                    tuple.Item1.RawItem = GetItemDefinition(RawItem_RawItem);
            }
            // The kill requirement's monster goes through GetMonsterDefinition. Item3 names the
            // quest that lists it.
            foreach (var tuple in _QuestMonsterKillRequirementRows)
            {
                if(tuple.Item2 is { } RawMonster_RawMonster3)
                    tuple.Item1.RawMonster = GetMonsterDefinition(RawMonster_RawMonster3);
            }
            // QuestReward rows: Item2 is an attribute, Item3 an item, Item4 a skill, and Item5 the
            // quest whose RawRewards receives the row.
            foreach (var tuple in _QuestRewardRows)
            {
                if(tuple.Item2 is { } RawAttributeReward_RawAttributeReward)
                    tuple.Item1.RawAttributeReward = GetAttributeDefinition(RawAttributeReward_RawAttributeReward);
            }
            foreach (var tuple in _QuestRewardRows)
            {
                // The item reward comes from _Item. That dictionary also serves as the owner
                // lookup when ItemOptionLink rows fill RawItemOptions.
                if(tuple.Item3 is { } RawItemReward_RawItemReward2 && _Item.TryGetValue(RawItemReward_RawItemReward2, out var _opt_Item))
                    tuple.Item1.RawItemReward = _opt_Item;
            }
            // Each quest reward reference is set in its own loop, so one reward row may carry an
            // attribute, an item and a skill at the same time.
            foreach (var tuple in _QuestRewardRows)
            {
                if(tuple.Item4 is { } RawSkillReward_RawSkillReward)
                    tuple.Item1.RawSkillReward = GetSkill(RawSkillReward_RawSkillReward);
            }
            // Skill rows: Item2 to Item5 are references set in this phase, and Item6 is the owning
            // GameConfiguration for RawSkills.
            foreach (var tuple in _SkillRows)
            {
                // Area skill settings come from their dictionary, so an unknown id leaves only
                // RawAreaSkillSettings unset.
                if(tuple.Item2 is { } RawAreaSkillSettings_RawAreaSkillSettings && _AreaSkillSettings.TryGetValue(RawAreaSkillSettings_RawAreaSkillSettings, out var _opt_AreaSkillSettings))
                    tuple.Item1.RawAreaSkillSettings = _opt_AreaSkillSettings;
            }
            foreach (var tuple in _SkillRows)
            {
                // The elemental modifier target is an attribute definition, resolved like every
                // other attribute reference here.
                if(tuple.Item3 is { } RawElementalModifierTarget_RawElementalModifierTarget)
                    tuple.Item1.RawElementalModifierTarget = GetAttributeDefinition(RawElementalModifierTarget_RawElementalModifierTarget);
            }
            foreach (var tuple in _SkillRows)
            {
                // The magic effect goes through GetMagicEffectDefinition, as an item's consume
                // effect does. A buff, by contrast, reads _MagicEffectDefinition directly.
                if(tuple.Item4 is { } RawMagicEffectDef_RawMagicEffectDef)
                    tuple.Item1.RawMagicEffectDef = GetMagicEffectDefinition(RawMagicEffectDef_RawMagicEffectDef);
            }
            // MasterSkillDefinition rows: replaced skill, root and target attribute. Its
            // RequiredMasterSkills are filled from the join table at the end, and its passive
            // power-ups come from PowerUpDefinition's Item7.
            foreach (var tuple in _MasterSkillDefinitionRows)
            {
                if(tuple.Item2 is { } RawReplacedSkill_RawReplacedSkill)
                    tuple.Item1.RawReplacedSkill = GetSkill(RawReplacedSkill_RawReplacedSkill);
            }
            foreach (var tuple in _MasterSkillDefinitionRows)
            {
                // The root goes through GetMasterSkillRoot. The roots themselves are listed in
                // RawMasterSkillRoots further down.
                if(tuple.Item3 is { } RawRoot_RawRoot)
                    tuple.Item1.RawRoot = GetMasterSkillRoot(RawRoot_RawRoot);
            }
            foreach (var tuple in _MasterSkillDefinitionRows)
            {
                if(tuple.Item4 is { } RawTargetAttribute_RawTargetAttribute3)
                    tuple.Item1.RawTargetAttribute = GetAttributeDefinition(RawTargetAttribute_RawTargetAttribute3);
            }
            // RawMasterDefinition comes from _MasterSkillDefinition, so a skill whose id is
            // missing there keeps no master definition.
            foreach (var tuple in _SkillRows)
            {
                if(tuple.Item5 is { } RawMasterDefinition_RawMasterDefinition && _MasterSkillDefinition.TryGetValue(RawMasterDefinition_RawMasterDefinition, out var _opt_MasterSkillDefinition))
                    tuple.Item1.RawMasterDefinition = _opt_MasterSkillDefinition;
            }
            // WarpInfo rows: Item2 is the gate set here. Item3 names the GameConfiguration whose
            // RawWarpList receives the entry.
            foreach (var tuple in _WarpInfoRows)
            {
                if(tuple.Item2 is { } RawGate_RawGate)
                    tuple.Item1.RawGate = GetExitGate(RawGate_RawGate);
            }
            // AttributeDefinition rows get no single reference in this method. Their only foreign
            // key read is the owning GameConfiguration in Item2.
            foreach (var tuple in _AttributeDefinitionRows)
            {
                // Start of the parent-list phase. Each block takes a child row's parent id, finds
                // the parent through its dictionary, and adds the child to the parent's Raw
                // collection. A parent id not found leaves the child in no list and raises no
                // error.
                if(tuple.Item2 is { } GameConfiguration_AttributeDefinition && _GameConfiguration.TryGetValue(GameConfiguration_AttributeDefinition, out var _ref_GameConfiguration))
                {
                    var _col_j_AttributeDefinitionGameConfiguration = _ref_GameConfiguration.RawAttributes;
                    var _elem_AttributeDefinitionGameConfiguration = tuple.Item1;
                    // The Contains check stops a child from appearing twice, for example when the
                    // list already held it before this ran. A repeat becomes a no-op at the cost
                    // of one lookup per row.
                    if (!_col_j_AttributeDefinitionGameConfiguration.Contains(_elem_AttributeDefinitionGameConfiguration))
                        _col_j_AttributeDefinitionGameConfiguration.Add(_elem_AttributeDefinitionGameConfiguration);
                }
            }
            // Item3 adds the product to its package's RawProducts. This is separate from the item
            // definition set earlier from Item2.
            foreach (var tuple in _CashShopProductRows)
            {
                if(tuple.Item3 is { } CashShopPackage_CashShopProduct && _CashShopPackage.TryGetValue(CashShopPackage_CashShopProduct, out var _ref_CashShopPackage))
                {
                    var _col_j_CashShopProductCashShopPackage = _ref_CashShopPackage.RawProducts;
                    var _elem_CashShopProductCashShopPackage = tuple.Item1;
                    if (!_col_j_CashShopProductCashShopPackage.Contains(_elem_CashShopProductCashShopPackage))
                        _col_j_CashShopProductCashShopPackage.Add(_elem_CashShopProductCashShopPackage);
                }
            }
            // Packages then go into the cash shop's RawPackages, completing the chain from
            // GameConfiguration to cash shop to package to product.
            foreach (var tuple in _CashShopPackageRows)
            {
                if(tuple.Item2 is { } CashShopConfiguration_CashShopPackage && _CashShopConfiguration.TryGetValue(CashShopConfiguration_CashShopPackage, out var _ref_CashShopConfiguration))
                {
                    var _col_j_CashShopPackageCashShopConfiguration = _ref_CashShopConfiguration.RawPackages;
                    var _elem_CashShopPackageCashShopConfiguration = tuple.Item1;
                    if (!_col_j_CashShopPackageCashShopConfiguration.Contains(_elem_CashShopPackageCashShopConfiguration))
                        _col_j_CashShopPackageCashShopConfiguration.Add(_elem_CashShopPackageCashShopConfiguration);
                }
            }
            // CastleSiegeZoneDefinition rows have two parent columns: Item2 for attack machine
            // zones and Item3 for the defense list filled next. Both are checked independently, so
            // one zone can sit in both lists, of the same configuration or of different ones.
            foreach (var tuple in _CastleSiegeZoneDefinitionRows)
            {
                if(tuple.Item2 is { } CastleSiegeConfiguration_CastleSiegeAttackMachineZones && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeAttackMachineZones, out var _ref_CastleSiegeConfiguration))
                {
                    var _col_j_CastleSiegeZoneDefinitionCastleSiegeConfigurationAttackMachineZones = _ref_CastleSiegeConfiguration.RawAttackMachineZones;
                    var _elem_CastleSiegeZoneDefinitionCastleSiegeConfigurationAttackMachineZones = tuple.Item1;
                    if (!_col_j_CastleSiegeZoneDefinitionCastleSiegeConfigurationAttackMachineZones.Contains(_elem_CastleSiegeZoneDefinitionCastleSiegeConfigurationAttackMachineZones))
                        _col_j_CastleSiegeZoneDefinitionCastleSiegeConfigurationAttackMachineZones.Add(_elem_CastleSiegeZoneDefinitionCastleSiegeConfigurationAttackMachineZones);
                }
            }
            // Item3 of a zone row adds it to RawDefenseMachineZones of the configuration it names.
            foreach (var tuple in _CastleSiegeZoneDefinitionRows)
            {
                if(tuple.Item3 is { } CastleSiegeConfiguration_CastleSiegeGuardTowerZones && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeGuardTowerZones, out var _ref_CastleSiegeConfiguration2))
                {
                    var _col_j_CastleSiegeZoneDefinitionCastleSiegeConfigurationGuardTowerZones = _ref_CastleSiegeConfiguration2.RawDefenseMachineZones;
                    var _elem_CastleSiegeZoneDefinitionCastleSiegeConfigurationGuardTowerZones = tuple.Item1;
                    if (!_col_j_CastleSiegeZoneDefinitionCastleSiegeConfigurationGuardTowerZones.Contains(_elem_CastleSiegeZoneDefinitionCastleSiegeConfigurationGuardTowerZones))
                        _col_j_CastleSiegeZoneDefinitionCastleSiegeConfigurationGuardTowerZones.Add(_elem_CastleSiegeZoneDefinitionCastleSiegeConfigurationGuardTowerZones);
                }
            }
            // Each upgrade row has five parent columns, Item2 to Item6, one per list: gate
            // defense, gate life, statue defense, statue life and statue regen. Each column is
            // checked on its own, so a row can be added to several of these lists.
            foreach (var tuple in _CastleSiegeUpgradeDefinitionRows)
            {
                if(tuple.Item2 is { } CastleSiegeConfiguration_CastleSiegeGateDefenseUpgradeConfiguration && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeGateDefenseUpgradeConfiguration, out var _ref_CastleSiegeConfiguration3))
                {
                    var _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateDefenseUpgradeConfiguration = _ref_CastleSiegeConfiguration3.RawGateDefenseUpgrades;
                    var _elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateDefenseUpgradeConfiguration = tuple.Item1;
                    if (!_col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateDefenseUpgradeConfiguration.Contains(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateDefenseUpgradeConfiguration))
                        _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateDefenseUpgradeConfiguration.Add(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateDefenseUpgradeConfiguration);
                }
            }
            // Gate life upgrades come from Item3, separately from the gate defense list filled
            // from Item2.
            foreach (var tuple in _CastleSiegeUpgradeDefinitionRows)
            {
                if(tuple.Item3 is { } CastleSiegeConfiguration_CastleSiegeGateLifeUpgradeConfiguration && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeGateLifeUpgradeConfiguration, out var _ref_CastleSiegeConfiguration4))
                {
                    var _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateLifeUpgradeConfiguration = _ref_CastleSiegeConfiguration4.RawGateLifeUpgrades;
                    var _elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateLifeUpgradeConfiguration = tuple.Item1;
                    if (!_col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateLifeUpgradeConfiguration.Contains(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateLifeUpgradeConfiguration))
                        _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateLifeUpgradeConfiguration.Add(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationGateLifeUpgradeConfiguration);
                }
            }
            // Item3 of CastleSiegeNpcDefinition rows adds the NPC definition to its configuration.
            // Item2 was the monster.
            foreach (var tuple in _CastleSiegeNpcDefinitionRows)
            {
                if(tuple.Item3 is { } CastleSiegeConfiguration_CastleSiegeNpcDefinitions && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeNpcDefinitions, out var _ref_CastleSiegeConfiguration5))
                {
                    var _col_j_CastleSiegeNpcDefinitionCastleSiegeConfigurationNpcDefinitions = _ref_CastleSiegeConfiguration5.RawNpcDefinitions;
                    var _elem_CastleSiegeNpcDefinitionCastleSiegeConfigurationNpcDefinitions = tuple.Item1;
                    if (!_col_j_CastleSiegeNpcDefinitionCastleSiegeConfigurationNpcDefinitions.Contains(_elem_CastleSiegeNpcDefinitionCastleSiegeConfigurationNpcDefinitions))
                        _col_j_CastleSiegeNpcDefinitionCastleSiegeConfigurationNpcDefinitions.Add(_elem_CastleSiegeNpcDefinitionCastleSiegeConfigurationNpcDefinitions);
                }
            }
            // Schedule entries land in RawStateSchedule in the order their rows appear in
            // _CastleSiegeStateScheduleEntryRows. Nothing here sorts them, so any ordering by time
            // must already be in the rows.
            foreach (var tuple in _CastleSiegeStateScheduleEntryRows)
            {
                if(tuple.Item2 is { } CastleSiegeConfiguration_StateSchedule && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_StateSchedule, out var _ref_CastleSiegeConfiguration6))
                {
                    var _col_j_CastleSiegeStateScheduleEntryCastleSiegeConfigurationStateSchedule = _ref_CastleSiegeConfiguration6.RawStateSchedule;
                    var _elem_CastleSiegeStateScheduleEntryCastleSiegeConfigurationStateSchedule = tuple.Item1;
                    if (!_col_j_CastleSiegeStateScheduleEntryCastleSiegeConfigurationStateSchedule.Contains(_elem_CastleSiegeStateScheduleEntryCastleSiegeConfigurationStateSchedule))
                        _col_j_CastleSiegeStateScheduleEntryCastleSiegeConfigurationStateSchedule.Add(_elem_CastleSiegeStateScheduleEntryCastleSiegeConfigurationStateSchedule);
                }
            }
            // The three statue lists use Item4 to Item6 of the upgrade rows, and each is looked up
            // in _CastleSiegeConfiguration on its own.
            foreach (var tuple in _CastleSiegeUpgradeDefinitionRows)
            {
                if(tuple.Item4 is { } CastleSiegeConfiguration_CastleSiegeStatueDefenseUpgradeConfiguration && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeStatueDefenseUpgradeConfiguration, out var _ref_CastleSiegeConfiguration7))
                {
                    var _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueDefenseUpgradeConfiguration = _ref_CastleSiegeConfiguration7.RawStatueDefenseUpgrades;
                    var _elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueDefenseUpgradeConfiguration = tuple.Item1;
                    if (!_col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueDefenseUpgradeConfiguration.Contains(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueDefenseUpgradeConfiguration))
                        _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueDefenseUpgradeConfiguration.Add(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueDefenseUpgradeConfiguration);
                }
            }
            foreach (var tuple in _CastleSiegeUpgradeDefinitionRows)
            {
                if(tuple.Item5 is { } CastleSiegeConfiguration_CastleSiegeStatueLifeUpgradeConfiguration && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeStatueLifeUpgradeConfiguration, out var _ref_CastleSiegeConfiguration8))
                {
                    var _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueLifeUpgradeConfiguration = _ref_CastleSiegeConfiguration8.RawStatueLifeUpgrades;
                    var _elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueLifeUpgradeConfiguration = tuple.Item1;
                    if (!_col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueLifeUpgradeConfiguration.Contains(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueLifeUpgradeConfiguration))
                        _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueLifeUpgradeConfiguration.Add(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueLifeUpgradeConfiguration);
                }
            }
            foreach (var tuple in _CastleSiegeUpgradeDefinitionRows)
            {
                if(tuple.Item6 is { } CastleSiegeConfiguration_CastleSiegeStatueRegenUpgradeConfiguration && _CastleSiegeConfiguration.TryGetValue(CastleSiegeConfiguration_CastleSiegeStatueRegenUpgradeConfiguration, out var _ref_CastleSiegeConfiguration9))
                {
                    var _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueRegenUpgradeConfiguration = _ref_CastleSiegeConfiguration9.RawStatueRegenUpgrades;
                    var _elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueRegenUpgradeConfiguration = tuple.Item1;
                    if (!_col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueRegenUpgradeConfiguration.Contains(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueRegenUpgradeConfiguration))
                        _col_j_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueRegenUpgradeConfiguration.Add(_elem_CastleSiegeUpgradeDefinitionCastleSiegeConfigurationStatueRegenUpgradeConfiguration);
                }
            }
            // Item5 puts the relationship into a class's RawAttributeCombinations. The global list
            // and the skill list use Item6 and Rest.Item1 further down.
            foreach (var tuple in _AttributeRelationshipRows)
            {
                if(tuple.Item5 is { } CharacterClass_AttributeCombinations && _CharacterClass.TryGetValue(CharacterClass_AttributeCombinations, out var _ref_CharacterClass))
                {
                    var _col_j_AttributeRelationshipCharacterClassAttributeCombinations = _ref_CharacterClass.RawAttributeCombinations;
                    var _elem_AttributeRelationshipCharacterClassAttributeCombinations = tuple.Item1;
                    if (!_col_j_AttributeRelationshipCharacterClassAttributeCombinations.Contains(_elem_AttributeRelationshipCharacterClassAttributeCombinations))
                        _col_j_AttributeRelationshipCharacterClassAttributeCombinations.Add(_elem_AttributeRelationshipCharacterClassAttributeCombinations);
                }
            }
            // This second use of Item2 looks the class up in _CharacterClass, while the
            // back-reference set earlier used GetCharacterClass. So a class id missing from the
            // dictionary gets no list entry.
            foreach (var tuple in _ConstValueAttributeRows)
            {
                if(tuple.Item2 is { } CharacterClass_BaseAttributeValues && _CharacterClass.TryGetValue(CharacterClass_BaseAttributeValues, out var _ref_CharacterClass2))
                {
                    var _col_j_ConstValueAttributeCharacterClassBaseAttributeValues = _ref_CharacterClass2.RawBaseAttributeValues;
                    var _elem_ConstValueAttributeCharacterClassBaseAttributeValues = tuple.Item1;
                    if (!_col_j_ConstValueAttributeCharacterClassBaseAttributeValues.Contains(_elem_ConstValueAttributeCharacterClassBaseAttributeValues))
                        _col_j_ConstValueAttributeCharacterClassBaseAttributeValues.Add(_elem_ConstValueAttributeCharacterClassBaseAttributeValues);
                }
            }
            // Combo steps are added to RawSteps in the order of _SkillComboStepRows. Nothing here
            // sorts them, so the step order comes only from how the rows were read.
            foreach (var tuple in _SkillComboStepRows)
            {
                if(tuple.Item3 is { } RawSteps_SkillComboDefinition && _SkillComboDefinition.TryGetValue(RawSteps_SkillComboDefinition, out var _ref_SkillComboDefinition))
                {
                    var _col_j_SkillComboStepSkillComboDefinitionRawSteps = _ref_SkillComboDefinition.RawSteps;
                    var _elem_SkillComboStepSkillComboDefinitionRawSteps = tuple.Item1;
                    if (!_col_j_SkillComboStepSkillComboDefinitionRawSteps.Contains(_elem_SkillComboStepSkillComboDefinitionRawSteps))
                        _col_j_SkillComboStepSkillComboDefinitionRawSteps.Add(_elem_SkillComboStepSkillComboDefinitionRawSteps);
                }
            }
            // Stat attributes are appended to the class named by Item3 in row order, without
            // sorting.
            foreach (var tuple in _StatAttributeDefinitionRows)
            {
                if(tuple.Item3 is { } CharacterClass_StatAttributes && _CharacterClass.TryGetValue(CharacterClass_StatAttributes, out var _ref_CharacterClass3))
                {
                    var _col_j_StatAttributeDefinitionCharacterClassStatAttributes = _ref_CharacterClass3.RawStatAttributes;
                    var _elem_StatAttributeDefinitionCharacterClassStatAttributes = tuple.Item1;
                    if (!_col_j_StatAttributeDefinitionCharacterClassStatAttributes.Contains(_elem_StatAttributeDefinitionCharacterClassStatAttributes))
                        _col_j_StatAttributeDefinitionCharacterClassStatAttributes.Add(_elem_StatAttributeDefinitionCharacterClassStatAttributes);
                }
            }
            // Item5 of CharacterClass rows is the owning GameConfiguration. Item2 to Item4 were
            // the references set above.
            foreach (var tuple in _CharacterClassRows)
            {
                if(tuple.Item5 is { } GameConfiguration_RawCharacterClasses && _GameConfiguration.TryGetValue(GameConfiguration_RawCharacterClasses, out var _ref_GameConfiguration2))
                {
                    var _col_j_CharacterClassGameConfigurationRawCharacterClasses = _ref_GameConfiguration2.RawCharacterClasses;
                    var _elem_CharacterClassGameConfigurationRawCharacterClasses = tuple.Item1;
                    if (!_col_j_CharacterClassGameConfigurationRawCharacterClasses.Contains(_elem_CharacterClassGameConfigurationRawCharacterClasses))
                        _col_j_CharacterClassGameConfigurationRawCharacterClasses.Add(_elem_CharacterClassGameConfigurationRawCharacterClasses);
                }
            }
            // Groups are listed under the configuration from Item3. The same group can also be
            // reached from maps and monsters through the join tables at the end.
            foreach (var tuple in _DropItemGroupRows)
            {
                if(tuple.Item3 is { } GameConfiguration_RawDropItemGroups && _GameConfiguration.TryGetValue(GameConfiguration_RawDropItemGroups, out var _ref_GameConfiguration3))
                {
                    var _col_j_DropItemGroupGameConfigurationRawDropItemGroups = _ref_GameConfiguration3.RawDropItemGroups;
                    var _elem_DropItemGroupGameConfigurationRawDropItemGroups = tuple.Item1;
                    if (!_col_j_DropItemGroupGameConfigurationRawDropItemGroups.Contains(_elem_DropItemGroupGameConfigurationRawDropItemGroups))
                        _col_j_DropItemGroupGameConfigurationRawDropItemGroups.Add(_elem_DropItemGroupGameConfigurationRawDropItemGroups);
                }
            }
            // Areas are appended to RawDuelAreas in row order, without sorting.
            foreach (var tuple in _DuelAreaRows)
            {
                if(tuple.Item5 is { } DuelConfiguration_Areas && _DuelConfiguration.TryGetValue(DuelConfiguration_Areas, out var _ref_DuelConfiguration))
                {
                    var _col_j_DuelAreaDuelConfigurationAreas = _ref_DuelConfiguration.RawDuelAreas;
                    var _elem_DuelAreaDuelConfigurationAreas = tuple.Item1;
                    if (!_col_j_DuelAreaDuelConfigurationAreas.Contains(_elem_DuelAreaDuelConfigurationAreas))
                        _col_j_DuelAreaDuelConfigurationAreas.Add(_elem_DuelAreaDuelConfigurationAreas);
                }
            }
            // Item6 adds the relationship to the global list, independent of the class list from
            // Item5. One relationship can therefore be both global and tied to a class.
            foreach (var tuple in _AttributeRelationshipRows)
            {
                if(tuple.Item6 is { } GameConfiguration_RawGlobalAttributeCombinations && _GameConfiguration.TryGetValue(GameConfiguration_RawGlobalAttributeCombinations, out var _ref_GameConfiguration4))
                {
                    var _col_j_AttributeRelationshipGameConfigurationRawGlobalAttributeCombinations = _ref_GameConfiguration4.RawGlobalAttributeCombinations;
                    var _elem_AttributeRelationshipGameConfigurationRawGlobalAttributeCombinations = tuple.Item1;
                    if (!_col_j_AttributeRelationshipGameConfigurationRawGlobalAttributeCombinations.Contains(_elem_AttributeRelationshipGameConfigurationRawGlobalAttributeCombinations))
                        _col_j_AttributeRelationshipGameConfigurationRawGlobalAttributeCombinations.Add(_elem_AttributeRelationshipGameConfigurationRawGlobalAttributeCombinations);
                }
            }
            foreach (var tuple in _ConstValueAttributeRows)
            {
                if(tuple.Item3 is { } GameConfiguration_RawGlobalBaseAttributeValues && _GameConfiguration.TryGetValue(GameConfiguration_RawGlobalBaseAttributeValues, out var _ref_GameConfiguration5))
                {
                    var _col_j_ConstValueAttributeGameConfigurationRawGlobalBaseAttributeValues = _ref_GameConfiguration5.RawGlobalBaseAttributeValues;
                    var _elem_ConstValueAttributeGameConfigurationRawGlobalBaseAttributeValues = tuple.Item1;
                    if (!_col_j_ConstValueAttributeGameConfigurationRawGlobalBaseAttributeValues.Contains(_elem_ConstValueAttributeGameConfigurationRawGlobalBaseAttributeValues))
                        _col_j_ConstValueAttributeGameConfigurationRawGlobalBaseAttributeValues.Add(_elem_ConstValueAttributeGameConfigurationRawGlobalBaseAttributeValues);
                }
            }
            // Level bonuses are appended to RawBonusPerLevel in row order. Nothing here matches or
            // sorts them by level number.
            foreach (var tuple in _LevelBonusRows)
            {
                if(tuple.Item2 is { } RawBonusPerLevel_ItemLevelBonusTable && _ItemLevelBonusTable.TryGetValue(RawBonusPerLevel_ItemLevelBonusTable, out var _ref_ItemLevelBonusTable))
                {
                    var _col_j_LevelBonusItemLevelBonusTableRawBonusPerLevel = _ref_ItemLevelBonusTable.RawBonusPerLevel;
                    var _elem_LevelBonusItemLevelBonusTableRawBonusPerLevel = tuple.Item1;
                    if (!_col_j_LevelBonusItemLevelBonusTableRawBonusPerLevel.Contains(_elem_LevelBonusItemLevelBonusTableRawBonusPerLevel))
                        _col_j_LevelBonusItemLevelBonusTableRawBonusPerLevel.Add(_elem_LevelBonusItemLevelBonusTableRawBonusPerLevel);
                }
            }
            // Tables are listed in the configuration from Item2. Their per-level entries were
            // appended from LevelBonus rows just above.
            foreach (var tuple in _ItemLevelBonusTableRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawItemLevelBonusTables && _GameConfiguration.TryGetValue(GameConfiguration_RawItemLevelBonusTables, out var _ref_GameConfiguration6))
                {
                    var _col_j_ItemLevelBonusTableGameConfigurationRawItemLevelBonusTables = _ref_GameConfiguration6.RawItemLevelBonusTables;
                    var _elem_ItemLevelBonusTableGameConfigurationRawItemLevelBonusTables = tuple.Item1;
                    if (!_col_j_ItemLevelBonusTableGameConfigurationRawItemLevelBonusTables.Contains(_elem_ItemLevelBonusTableGameConfigurationRawItemLevelBonusTables))
                        _col_j_ItemLevelBonusTableGameConfigurationRawItemLevelBonusTables.Add(_elem_ItemLevelBonusTableGameConfigurationRawItemLevelBonusTables);
                }
            }
            // Item7 places the relationship in a PowerUpDefinitionValue's RawRelatedValues. That
            // same value can be referenced elsewhere as a boost, chance or duration through
            // _PowerUpDefinitionValue.
            foreach (var tuple in _AttributeRelationshipRows)
            {
                if(tuple.Item7 is { } RawRelatedValues_PowerUpDefinitionValue && _PowerUpDefinitionValue.TryGetValue(RawRelatedValues_PowerUpDefinitionValue, out var _ref_PowerUpDefinitionValue))
                {
                    var _col_j_AttributeRelationshipPowerUpDefinitionValueRawRelatedValues = _ref_PowerUpDefinitionValue.RawRelatedValues;
                    var _elem_AttributeRelationshipPowerUpDefinitionValueRawRelatedValues = tuple.Item1;
                    if (!_col_j_AttributeRelationshipPowerUpDefinitionValueRawRelatedValues.Contains(_elem_AttributeRelationshipPowerUpDefinitionValueRawRelatedValues))
                        _col_j_AttributeRelationshipPowerUpDefinitionValueRawRelatedValues.Add(_elem_AttributeRelationshipPowerUpDefinitionValueRawRelatedValues);
                }
            }
            // CombinationBonusRequirement rows: Item2 was the option type. Item3 names the
            // combination bonus whose RawRequirements receives the row.
            foreach (var tuple in _CombinationBonusRequirementRows)
            {
                if(tuple.Item3 is { } RawRequirements_ItemOptionCombinationBonus && _ItemOptionCombinationBonus.TryGetValue(RawRequirements_ItemOptionCombinationBonus, out var _ref_ItemOptionCombinationBonus))
                {
                    var _col_j_CombinationBonusRequirementItemOptionCombinationBonusRawRequirements = _ref_ItemOptionCombinationBonus.RawRequirements;
                    var _elem_CombinationBonusRequirementItemOptionCombinationBonusRawRequirements = tuple.Item1;
                    if (!_col_j_CombinationBonusRequirementItemOptionCombinationBonusRawRequirements.Contains(_elem_CombinationBonusRequirementItemOptionCombinationBonusRawRequirements))
                        _col_j_CombinationBonusRequirementItemOptionCombinationBonusRawRequirements.Add(_elem_CombinationBonusRequirementItemOptionCombinationBonusRawRequirements);
                }
            }
            // Item3 lists the combination bonus in RawItemOptionCombinationBonuses. Its
            // requirements were attached just above from their own rows.
            foreach (var tuple in _ItemOptionCombinationBonusRows)
            {
                if(tuple.Item3 is { } GameConfiguration_RawItemOptionCombinationBonuses && _GameConfiguration.TryGetValue(GameConfiguration_RawItemOptionCombinationBonuses, out var _ref_GameConfiguration7))
                {
                    var _col_j_ItemOptionCombinationBonusGameConfigurationRawItemOptionCombinationBonuses = _ref_GameConfiguration7.RawItemOptionCombinationBonuses;
                    var _elem_ItemOptionCombinationBonusGameConfigurationRawItemOptionCombinationBonuses = tuple.Item1;
                    if (!_col_j_ItemOptionCombinationBonusGameConfigurationRawItemOptionCombinationBonuses.Contains(_elem_ItemOptionCombinationBonusGameConfigurationRawItemOptionCombinationBonuses))
                        _col_j_ItemOptionCombinationBonusGameConfigurationRawItemOptionCombinationBonuses.Add(_elem_ItemOptionCombinationBonusGameConfigurationRawItemOptionCombinationBonuses);
                }
            }
            // Item3 of ItemOptionOfLevel rows names the increasable option whose
            // RawLevelDependentOptions receives the row.
            foreach (var tuple in _ItemOptionOfLevelRows)
            {
                if(tuple.Item3 is { } RawLevelDependentOptions_IncreasableItemOption && _IncreasableItemOption.TryGetValue(RawLevelDependentOptions_IncreasableItemOption, out var _ref_IncreasableItemOption))
                {
                    var _col_j_ItemOptionOfLevelIncreasableItemOptionRawLevelDependentOptions = _ref_IncreasableItemOption.RawLevelDependentOptions;
                    var _elem_ItemOptionOfLevelIncreasableItemOptionRawLevelDependentOptions = tuple.Item1;
                    if (!_col_j_ItemOptionOfLevelIncreasableItemOptionRawLevelDependentOptions.Contains(_elem_ItemOptionOfLevelIncreasableItemOptionRawLevelDependentOptions))
                        _col_j_ItemOptionOfLevelIncreasableItemOptionRawLevelDependentOptions.Add(_elem_ItemOptionOfLevelIncreasableItemOptionRawLevelDependentOptions);
                }
            }
            // Item4 adds the option to an ItemOptionDefinition's RawPossibleOptions. That list is
            // filled only here, separately from ItemSetGroup.RawOptions set above.
            foreach (var tuple in _IncreasableItemOptionRows)
            {
                if(tuple.Item4 is { } PossibleOptions_ItemOptionDefinition && _ItemOptionDefinition.TryGetValue(PossibleOptions_ItemOptionDefinition, out var _ref_ItemOptionDefinition))
                {
                    var _col_j_IncreasableItemOptionItemOptionDefinitionPossibleOptions = _ref_ItemOptionDefinition.RawPossibleOptions;
                    var _elem_IncreasableItemOptionItemOptionDefinitionPossibleOptions = tuple.Item1;
                    if (!_col_j_IncreasableItemOptionItemOptionDefinitionPossibleOptions.Contains(_elem_IncreasableItemOptionItemOptionDefinitionPossibleOptions))
                        _col_j_IncreasableItemOptionItemOptionDefinitionPossibleOptions.Add(_elem_IncreasableItemOptionItemOptionDefinitionPossibleOptions);
                }
            }
            // Option definitions go into the configuration's RawItemOptions. Their possible
            // options were added above from IncreasableItemOption rows.
            foreach (var tuple in _ItemOptionDefinitionRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawItemOptions && _GameConfiguration.TryGetValue(GameConfiguration_RawItemOptions, out var _ref_GameConfiguration8))
                {
                    var _col_j_ItemOptionDefinitionGameConfigurationRawItemOptions = _ref_GameConfiguration8.RawItemOptions;
                    var _elem_ItemOptionDefinitionGameConfigurationRawItemOptions = tuple.Item1;
                    if (!_col_j_ItemOptionDefinitionGameConfigurationRawItemOptions.Contains(_elem_ItemOptionDefinitionGameConfigurationRawItemOptions))
                        _col_j_ItemOptionDefinitionGameConfigurationRawItemOptions.Add(_elem_ItemOptionDefinitionGameConfigurationRawItemOptions);
                }
            }
            // Option types are listed in RawItemOptionTypes by Item2. ItemOptionType rows have no
            // other foreign key read in this method.
            foreach (var tuple in _ItemOptionTypeRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawItemOptionTypes && _GameConfiguration.TryGetValue(GameConfiguration_RawItemOptionTypes, out var _ref_GameConfiguration9))
                {
                    var _col_j_ItemOptionTypeGameConfigurationRawItemOptionTypes = _ref_GameConfiguration9.RawItemOptionTypes;
                    var _elem_ItemOptionTypeGameConfigurationRawItemOptionTypes = tuple.Item1;
                    if (!_col_j_ItemOptionTypeGameConfigurationRawItemOptionTypes.Contains(_elem_ItemOptionTypeGameConfigurationRawItemOptionTypes))
                        _col_j_ItemOptionTypeGameConfigurationRawItemOptionTypes.Add(_elem_ItemOptionTypeGameConfigurationRawItemOptionTypes);
                }
            }
            // Prices are appended to RawPricePerLevel in row order, with no sorting or matching by
            // level here.
            foreach (var tuple in _ItemLevelPriceRows)
            {
                if(tuple.Item2 is { } RawPricePerLevel_ItemPriceDefinition && _ItemPriceDefinition.TryGetValue(RawPricePerLevel_ItemPriceDefinition, out var _ref_ItemPriceDefinition))
                {
                    var _col_j_ItemLevelPriceItemPriceDefinitionRawPricePerLevel = _ref_ItemPriceDefinition.RawPricePerLevel;
                    var _elem_ItemLevelPriceItemPriceDefinitionRawPricePerLevel = tuple.Item1;
                    if (!_col_j_ItemLevelPriceItemPriceDefinitionRawPricePerLevel.Contains(_elem_ItemLevelPriceItemPriceDefinitionRawPricePerLevel))
                        _col_j_ItemLevelPriceItemPriceDefinitionRawPricePerLevel.Add(_elem_ItemLevelPriceItemPriceDefinitionRawPricePerLevel);
                }
            }
            // Price definitions are listed in the configuration from Item2. Their per-level prices
            // were appended just above.
            foreach (var tuple in _ItemPriceDefinitionRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawItemPriceDefinitions && _GameConfiguration.TryGetValue(GameConfiguration_RawItemPriceDefinitions, out var _ref_GameConfiguration10))
                {
                    var _col_j_ItemPriceDefinitionGameConfigurationRawItemPriceDefinitions = _ref_GameConfiguration10.RawItemPriceDefinitions;
                    var _elem_ItemPriceDefinitionGameConfigurationRawItemPriceDefinitions = tuple.Item1;
                    if (!_col_j_ItemPriceDefinitionGameConfigurationRawItemPriceDefinitions.Contains(_elem_ItemPriceDefinitionGameConfigurationRawItemPriceDefinitions))
                        _col_j_ItemPriceDefinitionGameConfigurationRawItemPriceDefinitions.Add(_elem_ItemPriceDefinitionGameConfigurationRawItemPriceDefinitions);
                }
            }
            // Item4 names the ItemDefinition whose RawBasePowerUpAttributes receives the base
            // power-up. Item2 and Item3 were its own references.
            foreach (var tuple in _ItemBasePowerUpDefinitionRows)
            {
                if(tuple.Item4 is { } RawBasePowerUpAttributes_ItemDefinition && _ItemDefinition.TryGetValue(RawBasePowerUpAttributes_ItemDefinition, out var _ref_ItemDefinition))
                {
                    var _col_j_ItemBasePowerUpDefinitionItemDefinitionRawBasePowerUpAttributes = _ref_ItemDefinition.RawBasePowerUpAttributes;
                    var _elem_ItemBasePowerUpDefinitionItemDefinitionRawBasePowerUpAttributes = tuple.Item1;
                    if (!_col_j_ItemBasePowerUpDefinitionItemDefinitionRawBasePowerUpAttributes.Contains(_elem_ItemBasePowerUpDefinitionItemDefinitionRawBasePowerUpAttributes))
                        _col_j_ItemBasePowerUpDefinitionItemDefinitionRawBasePowerUpAttributes.Add(_elem_ItemBasePowerUpDefinitionItemDefinitionRawBasePowerUpAttributes);
                }
            }
            // Item3 adds the group to an ItemDefinition's RawDropItems. The group's own
            // PossibleItems are filled separately from the join table at the end.
            foreach (var tuple in _ItemDropItemGroupRows)
            {
                if(tuple.Item3 is { } PossibleItems_ItemDefinition && _ItemDefinition.TryGetValue(PossibleItems_ItemDefinition, out var _ref_ItemDefinition2))
                {
                    var _col_j_ItemDropItemGroupItemDefinitionPossibleItems = _ref_ItemDefinition2.RawDropItems;
                    var _elem_ItemDropItemGroupItemDefinitionPossibleItems = tuple.Item1;
                    if (!_col_j_ItemDropItemGroupItemDefinitionPossibleItems.Contains(_elem_ItemDropItemGroupItemDefinitionPossibleItems))
                        _col_j_ItemDropItemGroupItemDefinitionPossibleItems.Add(_elem_ItemDropItemGroupItemDefinitionPossibleItems);
                }
            }
            // AttributeRequirement rows can name up to four owners: an item in Item3, a map in
            // Item4, a skill's consume requirements in Item5 and a skill's requirements in Item6.
            // Each is filled independently of the others and of the attribute in Item2.
            foreach (var tuple in _AttributeRequirementRows)
            {
                if(tuple.Item3 is { } ItemDefinition_RawRequirements && _ItemDefinition.TryGetValue(ItemDefinition_RawRequirements, out var _ref_ItemDefinition3))
                {
                    var _col_j_AttributeRequirementItemDefinitionRawRequirements = _ref_ItemDefinition3.RawRequirements;
                    var _elem_AttributeRequirementItemDefinitionRawRequirements = tuple.Item1;
                    if (!_col_j_AttributeRequirementItemDefinitionRawRequirements.Contains(_elem_AttributeRequirementItemDefinitionRawRequirements))
                        _col_j_AttributeRequirementItemDefinitionRawRequirements.Add(_elem_AttributeRequirementItemDefinitionRawRequirements);
                }
            }
            foreach (var tuple in _ItemDefinitionRows)
            {
                if(tuple.Item7 is { } GameConfiguration_RawItems && _GameConfiguration.TryGetValue(GameConfiguration_RawItems, out var _ref_GameConfiguration11))
                {
                    var _col_j_ItemDefinitionGameConfigurationRawItems = _ref_GameConfiguration11.RawItems;
                    var _elem_ItemDefinitionGameConfigurationRawItems = tuple.Item1;
                    if (!_col_j_ItemDefinitionGameConfigurationRawItems.Contains(_elem_ItemDefinitionGameConfigurationRawItems))
                        _col_j_ItemDefinitionGameConfigurationRawItems.Add(_elem_ItemDefinitionGameConfigurationRawItems);
                }
            }
            // Item4 set RawItemSetGroup above and now adds the row to that group's RawItems. An
            // Item's ItemSetGroups come from a separate join table.
            foreach (var tuple in _ItemOfItemSetRows)
            {
                if(tuple.Item4 is { } RawItems_ItemSetGroup && _ItemSetGroup.TryGetValue(RawItems_ItemSetGroup, out var _ref_ItemSetGroup))
                {
                    var _col_j_ItemOfItemSetItemSetGroupRawItems = _ref_ItemSetGroup.RawItems;
                    var _elem_ItemOfItemSetItemSetGroupRawItems = tuple.Item1;
                    if (!_col_j_ItemOfItemSetItemSetGroupRawItems.Contains(_elem_ItemOfItemSetItemSetGroupRawItems))
                        _col_j_ItemOfItemSetItemSetGroupRawItems.Add(_elem_ItemOfItemSetItemSetGroupRawItems);
                }
            }
            // Item3 lists the set group in RawItemSetGroups. Item2 was its option definition.
            foreach (var tuple in _ItemSetGroupRows)
            {
                if(tuple.Item3 is { } GameConfiguration_RawItemSetGroups && _GameConfiguration.TryGetValue(GameConfiguration_RawItemSetGroups, out var _ref_GameConfiguration12))
                {
                    var _col_j_ItemSetGroupGameConfigurationRawItemSetGroups = _ref_GameConfiguration12.RawItemSetGroups;
                    var _elem_ItemSetGroupGameConfigurationRawItemSetGroups = tuple.Item1;
                    if (!_col_j_ItemSetGroupGameConfigurationRawItemSetGroups.Contains(_elem_ItemSetGroupGameConfigurationRawItemSetGroups))
                        _col_j_ItemSetGroupGameConfigurationRawItemSetGroups.Add(_elem_ItemSetGroupGameConfigurationRawItemSetGroups);
                }
            }
            // ItemSlotType rows are read only here, and their one foreign key, Item2, lists them
            // in RawItemSlotTypes.
            foreach (var tuple in _ItemSlotTypeRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawItemSlotTypes && _GameConfiguration.TryGetValue(GameConfiguration_RawItemSlotTypes, out var _ref_GameConfiguration13))
                {
                    var _col_j_ItemSlotTypeGameConfigurationRawItemSlotTypes = _ref_GameConfiguration13.RawItemSlotTypes;
                    var _elem_ItemSlotTypeGameConfigurationRawItemSlotTypes = tuple.Item1;
                    if (!_col_j_ItemSlotTypeGameConfigurationRawItemSlotTypes.Contains(_elem_ItemSlotTypeGameConfigurationRawItemSlotTypes))
                        _col_j_ItemSlotTypeGameConfigurationRawItemSlotTypes.Add(_elem_ItemSlotTypeGameConfigurationRawItemSlotTypes);
                }
            }
            // Requirement formulas are added to the profile named by Item3. Item2 was their
            // attribute.
            foreach (var tuple in _ItemRequirementFormulaRows)
            {
                if(tuple.Item3 is { } RawRequirementFormulas_ItemStatProfile && _ItemStatProfile.TryGetValue(RawRequirementFormulas_ItemStatProfile, out var _ref_ItemStatProfile))
                {
                    var _col_j_ItemRequirementFormulaItemStatProfileRawRequirementFormulas = _ref_ItemStatProfile.RawRequirementFormulas;
                    var _elem_ItemRequirementFormulaItemStatProfileRawRequirementFormulas = tuple.Item1;
                    if (!_col_j_ItemRequirementFormulaItemStatProfileRawRequirementFormulas.Contains(_elem_ItemRequirementFormulaItemStatProfileRawRequirementFormulas))
                        _col_j_ItemRequirementFormulaItemStatProfileRawRequirementFormulas.Add(_elem_ItemRequirementFormulaItemStatProfileRawRequirementFormulas);
                }
            }
            // Stat terms are added to the profile named by Item4. Item2 and Item3 were the
            // attribute and level table.
            foreach (var tuple in _ItemStatTermsRows)
            {
                if(tuple.Item4 is { } RawStatTerms_ItemStatProfile && _ItemStatProfile.TryGetValue(RawStatTerms_ItemStatProfile, out var _ref_ItemStatProfile2))
                {
                    var _col_j_ItemStatTermsItemStatProfileRawStatTerms = _ref_ItemStatProfile2.RawStatTerms;
                    var _elem_ItemStatTermsItemStatProfileRawStatTerms = tuple.Item1;
                    if (!_col_j_ItemStatTermsItemStatProfileRawStatTerms.Contains(_elem_ItemStatTermsItemStatProfileRawStatTerms))
                        _col_j_ItemStatTermsItemStatProfileRawStatTerms.Add(_elem_ItemStatTermsItemStatProfileRawStatTerms);
                }
            }
            // Profiles are listed in RawItemStatProfiles by Item2. Their formulas and terms were
            // attached above, and the list receives that same object.
            foreach (var tuple in _ItemStatProfileRows)
            {
                if(tuple.Item2 is { } RawItemStatProfiles_GameConfiguration && _GameConfiguration.TryGetValue(RawItemStatProfiles_GameConfiguration, out var _ref_GameConfiguration14))
                {
                    var _col_j_ItemStatProfileGameConfigurationRawItemStatProfiles = _ref_GameConfiguration14.RawItemStatProfiles;
                    var _elem_ItemStatProfileGameConfigurationRawItemStatProfiles = tuple.Item1;
                    if (!_col_j_ItemStatProfileGameConfigurationRawItemStatProfiles.Contains(_elem_ItemStatProfileGameConfigurationRawItemStatProfiles))
                        _col_j_ItemStatProfileGameConfigurationRawItemStatProfiles.Add(_elem_ItemStatProfileGameConfigurationRawItemStatProfiles);
                }
            }
            // Item4 lists the jewel mix in RawJewelMixes. The jewels themselves were Item2 and
            // Item3.
            foreach (var tuple in _JewelMixRows)
            {
                if(tuple.Item4 is { } GameConfiguration_RawJewelMixes && _GameConfiguration.TryGetValue(GameConfiguration_RawJewelMixes, out var _ref_GameConfiguration15))
                {
                    var _col_j_JewelMixGameConfigurationRawJewelMixes = _ref_GameConfiguration15.RawJewelMixes;
                    var _elem_JewelMixGameConfigurationRawJewelMixes = tuple.Item1;
                    if (!_col_j_JewelMixGameConfigurationRawJewelMixes.Contains(_elem_JewelMixGameConfigurationRawJewelMixes))
                        _col_j_JewelMixGameConfigurationRawJewelMixes.Add(_elem_JewelMixGameConfigurationRawJewelMixes);
                }
            }
            // Item4 and Item5, in the next block, are checked separately, so one power-up can be
            // in both the normal and the PvP list of an effect.
            foreach (var tuple in _PowerUpDefinitionRows)
            {
                if(tuple.Item4 is { } MagicEffectDefinition_RawBoostPowerUpDefinitions && _MagicEffectDefinition.TryGetValue(MagicEffectDefinition_RawBoostPowerUpDefinitions, out var _ref_MagicEffectDefinition))
                {
                    var _col_j_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitions = _ref_MagicEffectDefinition.RawPowerUpDefinitions;
                    var _elem_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitions = tuple.Item1;
                    if (!_col_j_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitions.Contains(_elem_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitions))
                        _col_j_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitions.Add(_elem_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitions);
                }
            }
            foreach (var tuple in _PowerUpDefinitionRows)
            {
                if(tuple.Item5 is { } MagicEffectDefinition_RawBoostPowerUpDefinitionsPvp && _MagicEffectDefinition.TryGetValue(MagicEffectDefinition_RawBoostPowerUpDefinitionsPvp, out var _ref_MagicEffectDefinition2))
                {
                    var _col_j_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitionsPvp = _ref_MagicEffectDefinition2.RawPowerUpDefinitionsPvp;
                    var _elem_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitionsPvp = tuple.Item1;
                    if (!_col_j_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitionsPvp.Contains(_elem_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitionsPvp))
                        _col_j_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitionsPvp.Add(_elem_PowerUpDefinitionMagicEffectDefinitionRawBoostPowerUpDefinitionsPvp);
                }
            }
            // Item6 adds the effect to a GameConfiguration's RawMagicEffects. Item2 to Item5 were
            // the chance and duration values.
            foreach (var tuple in _MagicEffectDefinitionRows)
            {
                if(tuple.Item6 is { } GameConfiguration_RawMagicEffects && _GameConfiguration.TryGetValue(GameConfiguration_RawMagicEffects, out var _ref_GameConfiguration16))
                {
                    var _col_j_MagicEffectDefinitionGameConfigurationRawMagicEffects = _ref_GameConfiguration16.RawMagicEffects;
                    var _elem_MagicEffectDefinitionGameConfigurationRawMagicEffects = tuple.Item1;
                    if (!_col_j_MagicEffectDefinitionGameConfigurationRawMagicEffects.Contains(_elem_MagicEffectDefinitionGameConfigurationRawMagicEffects))
                        _col_j_MagicEffectDefinitionGameConfigurationRawMagicEffects.Add(_elem_MagicEffectDefinitionGameConfigurationRawMagicEffects);
                }
            }
            // Item6 places the power-up in a map's RawCharacterPowerUpDefinitions, independent of
            // any magic effect it also belongs to.
            foreach (var tuple in _PowerUpDefinitionRows)
            {
                if(tuple.Item6 is { } GameMapDefinition_RawCharacterPowerUpDefinitions && _GameMapDefinition.TryGetValue(GameMapDefinition_RawCharacterPowerUpDefinitions, out var _ref_GameMapDefinition))
                {
                    var _col_j_PowerUpDefinitionGameMapDefinitionRawCharacterPowerUpDefinitions = _ref_GameMapDefinition.RawCharacterPowerUpDefinitions;
                    var _elem_PowerUpDefinitionGameMapDefinitionRawCharacterPowerUpDefinitions = tuple.Item1;
                    if (!_col_j_PowerUpDefinitionGameMapDefinitionRawCharacterPowerUpDefinitions.Contains(_elem_PowerUpDefinitionGameMapDefinitionRawCharacterPowerUpDefinitions))
                        _col_j_PowerUpDefinitionGameMapDefinitionRawCharacterPowerUpDefinitions.Add(_elem_PowerUpDefinitionGameMapDefinitionRawCharacterPowerUpDefinitions);
                }
            }
            // Item3 adds the enter gate to its map's RawEnterGates. Nothing checks that the
            // ExitGate target from Item2 belongs to the same map.
            foreach (var tuple in _EnterGateRows)
            {
                if(tuple.Item3 is { } RawEnterGates_GameMapDefinition && _GameMapDefinition.TryGetValue(RawEnterGates_GameMapDefinition, out var _ref_GameMapDefinition2))
                {
                    var _col_j_EnterGateGameMapDefinitionRawEnterGates = _ref_GameMapDefinition2.RawEnterGates;
                    var _elem_EnterGateGameMapDefinitionRawEnterGates = tuple.Item1;
                    if (!_col_j_EnterGateGameMapDefinitionRawEnterGates.Contains(_elem_EnterGateGameMapDefinitionRawEnterGates))
                        _col_j_EnterGateGameMapDefinitionRawEnterGates.Add(_elem_EnterGateGameMapDefinitionRawEnterGates);
                }
            }
            // Exit gates join RawExitGates through _GameMapDefinition, while RawMap came from
            // GetGameMapDefinition. An id that the dictionary lacks gets no list entry.
            foreach (var tuple in _ExitGateRows)
            {
                if(tuple.Item2 is { } RawExitGates_GameMapDefinition && _GameMapDefinition.TryGetValue(RawExitGates_GameMapDefinition, out var _ref_GameMapDefinition3))
                {
                    var _col_j_ExitGateGameMapDefinitionRawExitGates = _ref_GameMapDefinition3.RawExitGates;
                    var _elem_ExitGateGameMapDefinitionRawExitGates = tuple.Item1;
                    if (!_col_j_ExitGateGameMapDefinitionRawExitGates.Contains(_elem_ExitGateGameMapDefinitionRawExitGates))
                        _col_j_ExitGateGameMapDefinitionRawExitGates.Add(_elem_ExitGateGameMapDefinitionRawExitGates);
                }
            }
            // Item4 of AttributeRequirement rows lists the requirement under a map's
            // RawMapRequirements.
            foreach (var tuple in _AttributeRequirementRows)
            {
                if(tuple.Item4 is { } RawMapRequirements_GameMapDefinition && _GameMapDefinition.TryGetValue(RawMapRequirements_GameMapDefinition, out var _ref_GameMapDefinition4))
                {
                    var _col_j_AttributeRequirementGameMapDefinitionRawMapRequirements = _ref_GameMapDefinition4.RawMapRequirements;
                    var _elem_AttributeRequirementGameMapDefinitionRawMapRequirements = tuple.Item1;
                    if (!_col_j_AttributeRequirementGameMapDefinitionRawMapRequirements.Contains(_elem_AttributeRequirementGameMapDefinitionRawMapRequirements))
                        _col_j_AttributeRequirementGameMapDefinitionRawMapRequirements.Add(_elem_AttributeRequirementGameMapDefinitionRawMapRequirements);
                }
            }
            // The same Item2 that set RawGameMap is now looked up in _GameMapDefinition to append
            // the spawn area.
            foreach (var tuple in _MonsterSpawnAreaRows)
            {
                if(tuple.Item2 is { } RawMonsterSpawns_GameMapDefinition && _GameMapDefinition.TryGetValue(RawMonsterSpawns_GameMapDefinition, out var _ref_GameMapDefinition5))
                {
                    var _col_j_MonsterSpawnAreaGameMapDefinitionRawMonsterSpawns = _ref_GameMapDefinition5.RawMonsterSpawns;
                    var _elem_MonsterSpawnAreaGameMapDefinitionRawMonsterSpawns = tuple.Item1;
                    if (!_col_j_MonsterSpawnAreaGameMapDefinitionRawMonsterSpawns.Contains(_elem_MonsterSpawnAreaGameMapDefinitionRawMonsterSpawns))
                        _col_j_MonsterSpawnAreaGameMapDefinitionRawMonsterSpawns.Add(_elem_MonsterSpawnAreaGameMapDefinitionRawMonsterSpawns);
                }
            }
            // GameMapTerrainVariant rows are read only here. Item2 names the map whose
            // RawTerrainVariants lists the variant.
            foreach (var tuple in _GameMapTerrainVariantRows)
            {
                if(tuple.Item2 is { } RawTerrainVariants_GameMapDefinition && _GameMapDefinition.TryGetValue(RawTerrainVariants_GameMapDefinition, out var _ref_GameMapDefinition6))
                {
                    var _col_j_GameMapTerrainVariantGameMapDefinitionRawTerrainVariants = _ref_GameMapDefinition6.RawTerrainVariants;
                    var _elem_GameMapTerrainVariantGameMapDefinitionRawTerrainVariants = tuple.Item1;
                    if (!_col_j_GameMapTerrainVariantGameMapDefinitionRawTerrainVariants.Contains(_elem_GameMapTerrainVariantGameMapDefinitionRawTerrainVariants))
                        _col_j_GameMapTerrainVariantGameMapDefinitionRawTerrainVariants.Add(_elem_GameMapTerrainVariantGameMapDefinitionRawTerrainVariants);
                }
            }
            // Item4 lists the map in RawMaps. The safe-zone map from Item3 is never used to fill a
            // list.
            foreach (var tuple in _GameMapDefinitionRows)
            {
                if(tuple.Item4 is { } GameConfiguration_RawMaps && _GameConfiguration.TryGetValue(GameConfiguration_RawMaps, out var _ref_GameConfiguration17))
                {
                    var _col_j_GameMapDefinitionGameConfigurationRawMaps = _ref_GameConfiguration17.RawMaps;
                    var _elem_GameMapDefinitionGameConfigurationRawMaps = tuple.Item1;
                    if (!_col_j_GameMapDefinitionGameConfigurationRawMaps.Contains(_elem_GameMapDefinitionGameConfigurationRawMaps))
                        _col_j_GameMapDefinitionGameConfigurationRawMaps.Add(_elem_GameMapDefinitionGameConfigurationRawMaps);
                }
            }
            // MasterSkillRoot rows are read only here. Item2, their only foreign key read, lists
            // the root in RawMasterSkillRoots.
            foreach (var tuple in _MasterSkillRootRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawMasterSkillRoots && _GameConfiguration.TryGetValue(GameConfiguration_RawMasterSkillRoots, out var _ref_GameConfiguration18))
                {
                    var _col_j_MasterSkillRootGameConfigurationRawMasterSkillRoots = _ref_GameConfiguration18.RawMasterSkillRoots;
                    var _elem_MasterSkillRootGameConfigurationRawMasterSkillRoots = tuple.Item1;
                    if (!_col_j_MasterSkillRootGameConfigurationRawMasterSkillRoots.Contains(_elem_MasterSkillRootGameConfigurationRawMasterSkillRoots))
                        _col_j_MasterSkillRootGameConfigurationRawMasterSkillRoots.Add(_elem_MasterSkillRootGameConfigurationRawMasterSkillRoots);
                }
            }
            // MiniGameTerrainChange rows are read only here. Item2 names the change event whose
            // RawTerrainChanges receives the row.
            foreach (var tuple in _MiniGameTerrainChangeRows)
            {
                if(tuple.Item2 is { } RawTerrainChanges_MiniGameChangeEvent && _MiniGameChangeEvent.TryGetValue(RawTerrainChanges_MiniGameChangeEvent, out var _ref_MiniGameChangeEvent))
                {
                    var _col_j_MiniGameTerrainChangeMiniGameChangeEventRawTerrainChanges = _ref_MiniGameChangeEvent.RawTerrainChanges;
                    var _elem_MiniGameTerrainChangeMiniGameChangeEventRawTerrainChanges = tuple.Item1;
                    if (!_col_j_MiniGameTerrainChangeMiniGameChangeEventRawTerrainChanges.Contains(_elem_MiniGameTerrainChangeMiniGameChangeEventRawTerrainChanges))
                        _col_j_MiniGameTerrainChangeMiniGameChangeEventRawTerrainChanges.Add(_elem_MiniGameTerrainChangeMiniGameChangeEventRawTerrainChanges);
                }
            }
            // Item4 adds the event to its mini game's RawChangeEvents. Item2 and Item3 were its
            // spawn area and target.
            foreach (var tuple in _MiniGameChangeEventRows)
            {
                if(tuple.Item4 is { } RawChangeEvents_MiniGameDefinition && _MiniGameDefinition.TryGetValue(RawChangeEvents_MiniGameDefinition, out var _ref_MiniGameDefinition))
                {
                    var _col_j_MiniGameChangeEventMiniGameDefinitionRawChangeEvents = _ref_MiniGameDefinition.RawChangeEvents;
                    var _elem_MiniGameChangeEventMiniGameDefinitionRawChangeEvents = tuple.Item1;
                    if (!_col_j_MiniGameChangeEventMiniGameDefinitionRawChangeEvents.Contains(_elem_MiniGameChangeEventMiniGameDefinitionRawChangeEvents))
                        _col_j_MiniGameChangeEventMiniGameDefinitionRawChangeEvents.Add(_elem_MiniGameChangeEventMiniGameDefinitionRawChangeEvents);
                }
            }
            // Item4 appends the reward to its mini game's RawRewards in row order.
            foreach (var tuple in _MiniGameRewardRows)
            {
                if(tuple.Item4 is { } RawRewards_MiniGameDefinition && _MiniGameDefinition.TryGetValue(RawRewards_MiniGameDefinition, out var _ref_MiniGameDefinition2))
                {
                    var _col_j_MiniGameRewardMiniGameDefinitionRawRewards = _ref_MiniGameDefinition2.RawRewards;
                    var _elem_MiniGameRewardMiniGameDefinitionRawRewards = tuple.Item1;
                    if (!_col_j_MiniGameRewardMiniGameDefinitionRawRewards.Contains(_elem_MiniGameRewardMiniGameDefinitionRawRewards))
                        _col_j_MiniGameRewardMiniGameDefinitionRawRewards.Add(_elem_MiniGameRewardMiniGameDefinitionRawRewards);
                }
            }
            // Spawn waves are appended to RawSpawnWaves in row order. Nothing here sorts them.
            foreach (var tuple in _MiniGameSpawnWaveRows)
            {
                if(tuple.Item2 is { } RawSpawnWaves_MiniGameDefinition && _MiniGameDefinition.TryGetValue(RawSpawnWaves_MiniGameDefinition, out var _ref_MiniGameDefinition3))
                {
                    var _col_j_MiniGameSpawnWaveMiniGameDefinitionRawSpawnWaves = _ref_MiniGameDefinition3.RawSpawnWaves;
                    var _elem_MiniGameSpawnWaveMiniGameDefinitionRawSpawnWaves = tuple.Item1;
                    if (!_col_j_MiniGameSpawnWaveMiniGameDefinitionRawSpawnWaves.Contains(_elem_MiniGameSpawnWaveMiniGameDefinitionRawSpawnWaves))
                        _col_j_MiniGameSpawnWaveMiniGameDefinitionRawSpawnWaves.Add(_elem_MiniGameSpawnWaveMiniGameDefinitionRawSpawnWaves);
                }
            }
            // Item5 lists the mini game in RawMiniGameDefinitions. Its change events, rewards and
            // spawn waves were attached just above.
            foreach (var tuple in _MiniGameDefinitionRows)
            {
                if(tuple.Item5 is { } GameConfiguration_RawMiniGameDefinitions && _GameConfiguration.TryGetValue(GameConfiguration_RawMiniGameDefinitions, out var _ref_GameConfiguration19))
                {
                    var _col_j_MiniGameDefinitionGameConfigurationRawMiniGameDefinitions = _ref_GameConfiguration19.RawMiniGameDefinitions;
                    var _elem_MiniGameDefinitionGameConfigurationRawMiniGameDefinitions = tuple.Item1;
                    if (!_col_j_MiniGameDefinitionGameConfigurationRawMiniGameDefinitions.Contains(_elem_MiniGameDefinitionGameConfigurationRawMiniGameDefinitions))
                        _col_j_MiniGameDefinitionGameConfigurationRawMiniGameDefinitions.Add(_elem_MiniGameDefinitionGameConfigurationRawMiniGameDefinitions);
                }
            }
            // Item3 appends the attribute to its monster's RawAttributes.
            foreach (var tuple in _MonsterAttributeRows)
            {
                if(tuple.Item3 is { } RawAttributes_MonsterDefinition && _MonsterDefinition.TryGetValue(RawAttributes_MonsterDefinition, out var _ref_MonsterDefinition))
                {
                    var _col_j_MonsterAttributeMonsterDefinitionRawAttributes = _ref_MonsterDefinition.RawAttributes;
                    var _elem_MonsterAttributeMonsterDefinitionRawAttributes = tuple.Item1;
                    if (!_col_j_MonsterAttributeMonsterDefinitionRawAttributes.Contains(_elem_MonsterAttributeMonsterDefinitionRawAttributes))
                        _col_j_MonsterAttributeMonsterDefinitionRawAttributes.Add(_elem_MonsterAttributeMonsterDefinitionRawAttributes);
                }
            }
            // Item3 adds the buff to a monster's RawBuffs. The buff's effect was set from Item2
            // above.
            foreach (var tuple in _BuffRows)
            {
                if(tuple.Item3 is { } RawBuffs_MonsterDefinition && _MonsterDefinition.TryGetValue(RawBuffs_MonsterDefinition, out var _ref_MonsterDefinition2))
                {
                    var _col_j_BuffMonsterDefinitionRawBuffs = _ref_MonsterDefinition2.RawBuffs;
                    var _elem_BuffMonsterDefinitionRawBuffs = tuple.Item1;
                    if (!_col_j_BuffMonsterDefinitionRawBuffs.Contains(_elem_BuffMonsterDefinitionRawBuffs))
                        _col_j_BuffMonsterDefinitionRawBuffs.Add(_elem_BuffMonsterDefinitionRawBuffs);
                }
            }
            // Required items go to the crafting settings named by Item2. Their PossibleItems and
            // RequiredItemOptions come from two join tables at the end.
            foreach (var tuple in _ItemCraftingRequiredItemRows)
            {
                if(tuple.Item2 is { } RawRequiredItems_SimpleCraftingSettings && _SimpleCraftingSettings.TryGetValue(RawRequiredItems_SimpleCraftingSettings, out var _ref_SimpleCraftingSettings))
                {
                    var _col_j_ItemCraftingRequiredItemSimpleCraftingSettingsRawRequiredItems = _ref_SimpleCraftingSettings.RawRequiredItems;
                    var _elem_ItemCraftingRequiredItemSimpleCraftingSettingsRawRequiredItems = tuple.Item1;
                    if (!_col_j_ItemCraftingRequiredItemSimpleCraftingSettingsRawRequiredItems.Contains(_elem_ItemCraftingRequiredItemSimpleCraftingSettingsRawRequiredItems))
                        _col_j_ItemCraftingRequiredItemSimpleCraftingSettingsRawRequiredItems.Add(_elem_ItemCraftingRequiredItemSimpleCraftingSettingsRawRequiredItems);
                }
            }
            // Result items go to the settings named by Item3. Item2 was their item definition.
            foreach (var tuple in _ItemCraftingResultItemRows)
            {
                if(tuple.Item3 is { } RawResultItems_SimpleCraftingSettings && _SimpleCraftingSettings.TryGetValue(RawResultItems_SimpleCraftingSettings, out var _ref_SimpleCraftingSettings2))
                {
                    var _col_j_ItemCraftingResultItemSimpleCraftingSettingsRawResultItems = _ref_SimpleCraftingSettings2.RawResultItems;
                    var _elem_ItemCraftingResultItemSimpleCraftingSettingsRawResultItems = tuple.Item1;
                    if (!_col_j_ItemCraftingResultItemSimpleCraftingSettingsRawResultItems.Contains(_elem_ItemCraftingResultItemSimpleCraftingSettingsRawResultItems))
                        _col_j_ItemCraftingResultItemSimpleCraftingSettingsRawResultItems.Add(_elem_ItemCraftingResultItemSimpleCraftingSettingsRawResultItems);
                }
            }
            // Item3 places the crafting in a monster's RawItemCraftings. Item2 set its settings
            // above.
            foreach (var tuple in _ItemCraftingRows)
            {
                if(tuple.Item3 is { } RawItemCraftings_MonsterDefinition && _MonsterDefinition.TryGetValue(RawItemCraftings_MonsterDefinition, out var _ref_MonsterDefinition3))
                {
                    var _col_j_ItemCraftingMonsterDefinitionRawItemCraftings = _ref_MonsterDefinition3.RawItemCraftings;
                    var _elem_ItemCraftingMonsterDefinitionRawItemCraftings = tuple.Item1;
                    if (!_col_j_ItemCraftingMonsterDefinitionRawItemCraftings.Contains(_elem_ItemCraftingMonsterDefinitionRawItemCraftings))
                        _col_j_ItemCraftingMonsterDefinitionRawItemCraftings.Add(_elem_ItemCraftingMonsterDefinitionRawItemCraftings);
                }
            }
            // ItemOptionLink rows: Item2 was the option. Item3 names the Item whose RawItemOptions
            // receives the link.
            foreach (var tuple in _ItemOptionLinkRows)
            {
                if(tuple.Item3 is { } RawItemOptions_Item && _Item.TryGetValue(RawItemOptions_Item, out var _ref_Item))
                {
                    var _col_j_ItemOptionLinkItemRawItemOptions = _ref_Item.RawItemOptions;
                    var _elem_ItemOptionLinkItemRawItemOptions = tuple.Item1;
                    if (!_col_j_ItemOptionLinkItemRawItemOptions.Contains(_elem_ItemOptionLinkItemRawItemOptions))
                        _col_j_ItemOptionLinkItemRawItemOptions.Add(_elem_ItemOptionLinkItemRawItemOptions);
                }
            }
            // Uses the same third element that set RawItemStorage above, so an item is added only
            // to the RawItems of the storage id it carries.
            foreach (var tuple in _ItemRows)
            {
                if(tuple.Item3 is { } RawItems_ItemStorage && _ItemStorage.TryGetValue(RawItems_ItemStorage, out var _ref_ItemStorage))
                {
                    var _col_j_ItemItemStorageRawItems = _ref_ItemStorage.RawItems;
                    var _elem_ItemItemStorageRawItems = tuple.Item1;
                    if (!_col_j_ItemItemStorageRawItems.Contains(_elem_ItemItemStorageRawItems))
                        _col_j_ItemItemStorageRawItems.Add(_elem_ItemItemStorageRawItems);
                }
            }
            // Quest lists come from _QuestDefinition: item requirements by Item4, kill
            // requirements by Item3 in the next loop, and rewards by Item5 after that.
            foreach (var tuple in _QuestItemRequirementRows)
            {
                if(tuple.Item4 is { } RawRequiredItems_QuestDefinition && _QuestDefinition.TryGetValue(RawRequiredItems_QuestDefinition, out var _ref_QuestDefinition))
                {
                    var _col_j_QuestItemRequirementQuestDefinitionRawRequiredItems = _ref_QuestDefinition.RawRequiredItems;
                    var _elem_QuestItemRequirementQuestDefinitionRawRequiredItems = tuple.Item1;
                    if (!_col_j_QuestItemRequirementQuestDefinitionRawRequiredItems.Contains(_elem_QuestItemRequirementQuestDefinitionRawRequiredItems))
                        _col_j_QuestItemRequirementQuestDefinitionRawRequiredItems.Add(_elem_QuestItemRequirementQuestDefinitionRawRequiredItems);
                }
            }
            foreach (var tuple in _QuestMonsterKillRequirementRows)
            {
                if(tuple.Item3 is { } RawRequiredMonsterKills_QuestDefinition && _QuestDefinition.TryGetValue(RawRequiredMonsterKills_QuestDefinition, out var _ref_QuestDefinition2))
                {
                    var _col_j_QuestMonsterKillRequirementQuestDefinitionRawRequiredMonsterKills = _ref_QuestDefinition2.RawRequiredMonsterKills;
                    var _elem_QuestMonsterKillRequirementQuestDefinitionRawRequiredMonsterKills = tuple.Item1;
                    if (!_col_j_QuestMonsterKillRequirementQuestDefinitionRawRequiredMonsterKills.Contains(_elem_QuestMonsterKillRequirementQuestDefinitionRawRequiredMonsterKills))
                        _col_j_QuestMonsterKillRequirementQuestDefinitionRawRequiredMonsterKills.Add(_elem_QuestMonsterKillRequirementQuestDefinitionRawRequiredMonsterKills);
                }
            }
            foreach (var tuple in _QuestRewardRows)
            {
                if(tuple.Item5 is { } RawRewards_QuestDefinition && _QuestDefinition.TryGetValue(RawRewards_QuestDefinition, out var _ref_QuestDefinition3))
                {
                    var _col_j_QuestRewardQuestDefinitionRawRewards = _ref_QuestDefinition3.RawRewards;
                    var _elem_QuestRewardQuestDefinitionRawRewards = tuple.Item1;
                    if (!_col_j_QuestRewardQuestDefinitionRawRewards.Contains(_elem_QuestRewardQuestDefinitionRawRewards))
                        _col_j_QuestRewardQuestDefinitionRawRewards.Add(_elem_QuestRewardQuestDefinitionRawRewards);
                }
            }
            foreach (var tuple in _QuestDefinitionRows)
            {
                // This reads the fourth element, while RawQuestGiver above was set from the third.
                // The monster whose RawQuests list gets the quest follows this column alone and
                // need not be the monster named in RawQuestGiver.
                if(tuple.Item4 is { } QuestGiver_QuestDefinitions && _MonsterDefinition.TryGetValue(QuestGiver_QuestDefinitions, out var _ref_MonsterDefinition4))
                {
                    var _col_j_QuestDefinitionMonsterDefinitionQuestGiverQuestDefinitions = _ref_MonsterDefinition4.RawQuests;
                    var _elem_QuestDefinitionMonsterDefinitionQuestGiverQuestDefinitions = tuple.Item1;
                    if (!_col_j_QuestDefinitionMonsterDefinitionQuestGiverQuestDefinitions.Contains(_elem_QuestDefinitionMonsterDefinitionQuestGiverQuestDefinitions))
                        _col_j_QuestDefinitionMonsterDefinitionQuestGiverQuestDefinitions.Add(_elem_QuestDefinitionMonsterDefinitionQuestGiverQuestDefinitions);
                }
            }
            // Item4 lists the monster in RawMonsters. Item2 and Item3 were its attack skill and
            // merchant store.
            foreach (var tuple in _MonsterDefinitionRows)
            {
                if(tuple.Item4 is { } GameConfiguration_RawMonsters && _GameConfiguration.TryGetValue(GameConfiguration_RawMonsters, out var _ref_GameConfiguration20))
                {
                    var _col_j_MonsterDefinitionGameConfigurationRawMonsters = _ref_GameConfiguration20.RawMonsters;
                    var _elem_MonsterDefinitionGameConfigurationRawMonsters = tuple.Item1;
                    if (!_col_j_MonsterDefinitionGameConfigurationRawMonsters.Contains(_elem_MonsterDefinitionGameConfigurationRawMonsters))
                        _col_j_MonsterDefinitionGameConfigurationRawMonsters.Add(_elem_MonsterDefinitionGameConfigurationRawMonsters);
                }
            }
            // PlugInConfiguration rows are read only here, and Item2 is their only foreign key
            // read.
            foreach (var tuple in _PlugInConfigurationRows)
            {
                if(tuple.Item2 is { } GameConfiguration_RawPlugInConfigurations && _GameConfiguration.TryGetValue(GameConfiguration_RawPlugInConfigurations, out var _ref_GameConfiguration21))
                {
                    var _col_j_PlugInConfigurationGameConfigurationRawPlugInConfigurations = _ref_GameConfiguration21.RawPlugInConfigurations;
                    var _elem_PlugInConfigurationGameConfigurationRawPlugInConfigurations = tuple.Item1;
                    if (!_col_j_PlugInConfigurationGameConfigurationRawPlugInConfigurations.Contains(_elem_PlugInConfigurationGameConfigurationRawPlugInConfigurations))
                        _col_j_PlugInConfigurationGameConfigurationRawPlugInConfigurations.Add(_elem_PlugInConfigurationGameConfigurationRawPlugInConfigurations);
                }
            }
            foreach (var tuple in _AttributeRelationshipRows)
            {
                // AttributeRelationship rows carry eight elements, and a tuple nests every element
                // past the seventh under Rest, so the eighth one is Rest.Item1. If this column
                // moves, the Rest path and the tuple type change together.
                if(tuple.Rest.Item1 is { } RawAttributeRelationships_Skill && _Skill.TryGetValue(RawAttributeRelationships_Skill, out var _ref_Skill))
                {
                    var _col_j_AttributeRelationshipSkillRawAttributeRelationships = _ref_Skill.RawAttributeRelationships;
                    var _elem_AttributeRelationshipSkillRawAttributeRelationships = tuple.Item1;
                    if (!_col_j_AttributeRelationshipSkillRawAttributeRelationships.Contains(_elem_AttributeRelationshipSkillRawAttributeRelationships))
                        _col_j_AttributeRelationshipSkillRawAttributeRelationships.Add(_elem_AttributeRelationshipSkillRawAttributeRelationships);
                }
            }
            // Item5 here and Item6 two loops below put a requirement into a skill's consume list
            // and its plain requirement list. Both lists are found through _Skill.
            foreach (var tuple in _AttributeRequirementRows)
            {
                if(tuple.Item5 is { } RawConsumeRequirements_Skill && _Skill.TryGetValue(RawConsumeRequirements_Skill, out var _ref_Skill2))
                {
                    var _col_j_AttributeRequirementSkillRawConsumeRequirements = _ref_Skill2.RawConsumeRequirements;
                    var _elem_AttributeRequirementSkillRawConsumeRequirements = tuple.Item1;
                    if (!_col_j_AttributeRequirementSkillRawConsumeRequirements.Contains(_elem_AttributeRequirementSkillRawConsumeRequirements))
                        _col_j_AttributeRequirementSkillRawConsumeRequirements.Add(_elem_AttributeRequirementSkillRawConsumeRequirements);
                }
            }
            // Item7 places the power-up in a master skill's RawPassivePowerUps, independent of the
            // other three owner columns.
            foreach (var tuple in _PowerUpDefinitionRows)
            {
                if(tuple.Item7 is { } RawPassivePowerUps_MasterSkillDefinition && _MasterSkillDefinition.TryGetValue(RawPassivePowerUps_MasterSkillDefinition, out var _ref_MasterSkillDefinition))
                {
                    var _col_j_PowerUpDefinitionMasterSkillDefinitionRawPassivePowerUps = _ref_MasterSkillDefinition.RawPassivePowerUps;
                    var _elem_PowerUpDefinitionMasterSkillDefinitionRawPassivePowerUps = tuple.Item1;
                    if (!_col_j_PowerUpDefinitionMasterSkillDefinitionRawPassivePowerUps.Contains(_elem_PowerUpDefinitionMasterSkillDefinitionRawPassivePowerUps))
                        _col_j_PowerUpDefinitionMasterSkillDefinitionRawPassivePowerUps.Add(_elem_PowerUpDefinitionMasterSkillDefinitionRawPassivePowerUps);
                }
            }
            foreach (var tuple in _AttributeRequirementRows)
            {
                if(tuple.Item6 is { } RawRequirements_Skill && _Skill.TryGetValue(RawRequirements_Skill, out var _ref_Skill3))
                {
                    var _col_j_AttributeRequirementSkillRawRequirements = _ref_Skill3.RawRequirements;
                    var _elem_AttributeRequirementSkillRawRequirements = tuple.Item1;
                    if (!_col_j_AttributeRequirementSkillRawRequirements.Contains(_elem_AttributeRequirementSkillRawRequirements))
                        _col_j_AttributeRequirementSkillRawRequirements.Add(_elem_AttributeRequirementSkillRawRequirements);
                }
            }
            // Item6 lists the skill in RawSkills. Item2 to Item5 were its references.
            foreach (var tuple in _SkillRows)
            {
                if(tuple.Item6 is { } GameConfiguration_RawSkills && _GameConfiguration.TryGetValue(GameConfiguration_RawSkills, out var _ref_GameConfiguration22))
                {
                    var _col_j_SkillGameConfigurationRawSkills = _ref_GameConfiguration22.RawSkills;
                    var _elem_SkillGameConfigurationRawSkills = tuple.Item1;
                    if (!_col_j_SkillGameConfigurationRawSkills.Contains(_elem_SkillGameConfigurationRawSkills))
                        _col_j_SkillGameConfigurationRawSkills.Add(_elem_SkillGameConfigurationRawSkills);
                }
            }
            // Warp entries are appended to RawWarpList in row order, without sorting.
            foreach (var tuple in _WarpInfoRows)
            {
                if(tuple.Item3 is { } GameConfiguration_RawWarpList && _GameConfiguration.TryGetValue(GameConfiguration_RawWarpList, out var _ref_GameConfiguration23))
                {
                    var _col_j_WarpInfoGameConfigurationRawWarpList = _ref_GameConfiguration23.RawWarpList;
                    var _elem_WarpInfoGameConfigurationRawWarpList = tuple.Item1;
                    if (!_col_j_WarpInfoGameConfigurationRawWarpList.Contains(_elem_WarpInfoGameConfigurationRawWarpList))
                        _col_j_WarpInfoGameConfigurationRawWarpList.Add(_elem_WarpInfoGameConfigurationRawWarpList);
                }
            }
            // Join-table phase. Each tuple is one row of a many-to-many link: the owning
            // DropItemGroup id comes first and the listed ItemDefinition id second. These ids are
            // not nullable, so the only check is the owner lookup. The owner's collection here is
            // not a Raw list, which is why each block goes through an interface cast.
            foreach ((global::System.Guid DropItemGroupsDefinition, global::System.Guid dropItemGroupsDefinition_ItemDefinition) tup in _DropItemGroupItemDefinitionRows)
            {
                global::System.Guid RawPossibleItems_DropItemGroup = tup.DropItemGroupsDefinition;
                global::System.Guid DropItemGroupsDefinition_PossibleItems = tup.dropItemGroupsDefinition_ItemDefinition;
                // A join row whose owner id is not in _DropItemGroup is skipped before
                // GetItemDefinition is called, so the item id of such a row is never resolved.
                if (_DropItemGroup.TryGetValue(RawPossibleItems_DropItemGroup, out var _ref_DropItemGroup))
                {
                    // The listed item goes through GetItemDefinition, not a dictionary, so what
                    // happens with an unknown item id depends on that helper.
                    var _elem_DropItemGroupPossibleItems = GetItemDefinition(DropItemGroupsDefinition_PossibleItems);
                    // PossibleItems is reached through ICollection<ItemDefinition> to get Contains
                    // and Add. The object behind the property must implement that interface, or
                    // the cast throws InvalidCastException. Contains uses ItemDefinition's
                    // equality, so the duplicate check is by reference unless that type overrides
                    // Equals.
                    if (!_ref_DropItemGroup.PossibleItems.Contains(_elem_DropItemGroupPossibleItems))
                        _ref_DropItemGroup.PossibleItems.Add(_elem_DropItemGroupPossibleItems);
                }
            }
            // ItemDefinition to ItemOptionDefinition join: the first id is the item, the second
            // the option resolved with GetItemOptionDefinition.
            foreach ((global::System.Guid ItemDefinition, global::System.Guid itemDefinition_ItemOptionDefinition) tup in _ItemDefinitionItemOptionDefinitionRows)
            {
                // In each join table the first Guid names the object whose collection grows. Here
                // it is the item definition, while in the drop-group join above it was the group.
                global::System.Guid RawPossibleItemOptions_ItemDefinition = tup.ItemDefinition;
                global::System.Guid ItemDefinition_PossibleItemOptions = tup.itemDefinition_ItemOptionDefinition;
                if (_ItemDefinition.TryGetValue(RawPossibleItemOptions_ItemDefinition, out var _ref_ItemDefinition))
                {
                    var _elem_ItemDefinitionPossibleItemOptions = GetItemOptionDefinition(ItemDefinition_PossibleItemOptions);
                    // A repeated pair in the join rows adds the option only once, because Contains
                    // catches it before Add.
                    if (!_ref_ItemDefinition.PossibleItemOptions.Contains(_elem_ItemDefinitionPossibleItemOptions))
                        _ref_ItemDefinition.PossibleItemOptions.Add(_elem_ItemDefinitionPossibleItemOptions);
                }
            }
            // ItemDefinition to ItemSetGroup join: a row whose item id is missing from
            // _ItemDefinition is skipped before its group id is resolved.
            foreach ((global::System.Guid ItemDefinition, global::System.Guid itemDefinition_ItemSetGroup) tup in _ItemDefinitionItemSetGroupRows)
            {
                global::System.Guid RawPossibleItemSetGroups_ItemDefinition = tup.ItemDefinition;
                global::System.Guid ItemDefinition_PossibleItemSetGroups = tup.itemDefinition_ItemSetGroup;
                if (_ItemDefinition.TryGetValue(RawPossibleItemSetGroups_ItemDefinition, out var _ref_ItemDefinition2))
                {
                    var _elem_ItemDefinitionPossibleItemSetGroups = GetItemSetGroup(ItemDefinition_PossibleItemSetGroups);
                    if (!_ref_ItemDefinition2.PossibleItemSetGroups.Contains(_elem_ItemDefinitionPossibleItemSetGroups))
                        _ref_ItemDefinition2.PossibleItemSetGroups.Add(_elem_ItemDefinitionPossibleItemSetGroups);
                }
            }
            // Item qualified characters come from this join table. Skills use their own table
            // further down, so the two lists are filled independently.
            foreach ((global::System.Guid ItemDefinition, global::System.Guid itemDefinition_CharacterClass) tup in _ItemDefinitionCharacterClassRows)
            {
                global::System.Guid RawQualifiedCharacters_ItemDefinition = tup.ItemDefinition;
                global::System.Guid ItemDefinition_QualifiedCharacters = tup.itemDefinition_CharacterClass;
                if (_ItemDefinition.TryGetValue(RawQualifiedCharacters_ItemDefinition, out var _ref_ItemDefinition3))
                {
                    var _elem_ItemDefinitionQualifiedCharacters = GetCharacterClass(ItemDefinition_QualifiedCharacters);
                    if (!_ref_ItemDefinition3.QualifiedCharacters.Contains(_elem_ItemDefinitionQualifiedCharacters))
                        _ref_ItemDefinition3.QualifiedCharacters.Add(_elem_ItemDefinitionQualifiedCharacters);
                }
            }
            // ItemDropItemGroup to ItemDefinition join: the first id is the group, the second the
            // item.
            foreach ((global::System.Guid ItemDropItemGroup, global::System.Guid itemDropItemGroup_ItemDefinition) tup in _ItemDropItemGroupItemDefinitionRows)
            {
                global::System.Guid RawPossibleItems_ItemDropItemGroup = tup.ItemDropItemGroup;
                global::System.Guid ItemDropItemGroup_PossibleItems = tup.itemDropItemGroup_ItemDefinition;
                if (_ItemDropItemGroup.TryGetValue(RawPossibleItems_ItemDropItemGroup, out var _ref_ItemDropItemGroup))
                {
                    var _elem_ItemDropItemGroupPossibleItems = GetItemDefinition(ItemDropItemGroup_PossibleItems);
                    // The stored ItemDropItemGroup is cast to DropItemGroup before PossibleItems
                    // is read. Every value in _ItemDropItemGroup must therefore be a DropItemGroup
                    // or derive from it, or the cast throws InvalidCastException at run time.
                    if (!_ref_ItemDropItemGroup.PossibleItems.Contains(_elem_ItemDropItemGroupPossibleItems))
                        _ref_ItemDropItemGroup.PossibleItems.Add(_elem_ItemDropItemGroupPossibleItems);
                }
            }
            // Map drop groups come from this join table, separate from the monster drop groups
            // below. A group can be listed under several maps.
            foreach ((global::System.Guid GameMapDefinition, global::System.Guid gameMapDefinition_DropItemGroup) tup in _GameMapDefinitionDropItemGroupRows)
            {
                global::System.Guid RawDropItemGroups_GameMapDefinition = tup.GameMapDefinition;
                global::System.Guid GameMapDefinition_DropItemGroups = tup.gameMapDefinition_DropItemGroup;
                // Map and monster drop groups are both resolved with GetDropItemGroup, so the same
                // DropItemGroup object can sit in both kinds of list.
                if (_GameMapDefinition.TryGetValue(RawDropItemGroups_GameMapDefinition, out var _ref_GameMapDefinition))
                {
                    var _elem_GameMapDefinitionDropItemGroups = GetDropItemGroup(GameMapDefinition_DropItemGroups);
                    if (!_ref_GameMapDefinition.DropItemGroups.Contains(_elem_GameMapDefinitionDropItemGroups))
                        _ref_GameMapDefinition.DropItemGroups.Add(_elem_GameMapDefinitionDropItemGroups);
                }
            }
            // Monster drop groups come from their own join table. A group can be listed under
            // several monsters and maps at once.
            foreach ((global::System.Guid MonsterDefinition, global::System.Guid monsterDefinition_DropItemGroup) tup in _MonsterDefinitionDropItemGroupRows)
            {
                global::System.Guid RawDropItemGroups_MonsterDefinition = tup.MonsterDefinition;
                global::System.Guid MonsterDefinition_DropItemGroups = tup.monsterDefinition_DropItemGroup;
                if (_MonsterDefinition.TryGetValue(RawDropItemGroups_MonsterDefinition, out var _ref_MonsterDefinition))
                {
                    var _elem_MonsterDefinitionDropItemGroups = GetDropItemGroup(MonsterDefinition_DropItemGroups);
                    if (!_ref_MonsterDefinition.DropItemGroups.Contains(_elem_MonsterDefinitionDropItemGroups))
                        _ref_MonsterDefinition.DropItemGroups.Add(_elem_MonsterDefinitionDropItemGroups);
                }
            }
            // Each required item's possible definitions come from this join table, first id the
            // required item, second the definition.
            foreach ((global::System.Guid ItemCraftingRequiredItem, global::System.Guid itemCraftingRequiredItem_ItemDefinition) tup in _ItemCraftingRequiredItemItemDefinitionRows)
            {
                global::System.Guid RawPossibleItems_ItemCraftingRequiredItem = tup.ItemCraftingRequiredItem;
                global::System.Guid ItemCraftingRequiredItem_PossibleItems = tup.itemCraftingRequiredItem_ItemDefinition;
                // The owner is looked up in _ItemCraftingRequiredItem, the same dictionary the
                // next join uses for required item options.
                if (_ItemCraftingRequiredItem.TryGetValue(RawPossibleItems_ItemCraftingRequiredItem, out var _ref_ItemCraftingRequiredItem))
                {
                    var _elem_ItemCraftingRequiredItemPossibleItems = GetItemDefinition(ItemCraftingRequiredItem_PossibleItems);
                    if (!_ref_ItemCraftingRequiredItem.PossibleItems.Contains(_elem_ItemCraftingRequiredItemPossibleItems))
                        _ref_ItemCraftingRequiredItem.PossibleItems.Add(_elem_ItemCraftingRequiredItemPossibleItems);
                }
            }
            // Required item options are ItemOptionType objects, so the second id is resolved with
            // GetItemOptionType.
            foreach ((global::System.Guid ItemCraftingRequiredItem, global::System.Guid itemCraftingRequiredItem_ItemOptionType) tup in _ItemCraftingRequiredItemItemOptionTypeRows)
            {
                global::System.Guid RawRequiredItemOptions_ItemCraftingRequiredItem = tup.ItemCraftingRequiredItem;
                global::System.Guid ItemCraftingRequiredItem_RequiredItemOptions = tup.itemCraftingRequiredItem_ItemOptionType;
                if (_ItemCraftingRequiredItem.TryGetValue(RawRequiredItemOptions_ItemCraftingRequiredItem, out var _ref_ItemCraftingRequiredItem2))
                {
                    var _elem_ItemCraftingRequiredItemRequiredItemOptions = GetItemOptionType(ItemCraftingRequiredItem_RequiredItemOptions);
                    if (!_ref_ItemCraftingRequiredItem2.RequiredItemOptions.Contains(_elem_ItemCraftingRequiredItemRequiredItemOptions))
                        _ref_ItemCraftingRequiredItem2.RequiredItemOptions.Add(_elem_ItemCraftingRequiredItemRequiredItemOptions);
                }
            }
            // An Item's ItemSetGroups collection holds ItemOfItemSet objects, so the second id is
            // resolved with GetItemOfItemSet, not GetItemSetGroup.
            foreach ((global::System.Guid Item, global::System.Guid item_ItemOfItemSet) tup in _ItemItemOfItemSetRows)
            {
                global::System.Guid RawItemSetGroups_Item = tup.Item;
                global::System.Guid Item_ItemSetGroups = tup.item_ItemOfItemSet;
                if (_Item.TryGetValue(RawItemSetGroups_Item, out var _ref_Item))
                {
                    var _elem_ItemItemSetGroups = GetItemOfItemSet(Item_ItemSetGroups);
                    if (!_ref_Item.ItemSetGroups.Contains(_elem_ItemItemSetGroups))
                        _ref_Item.ItemSetGroups.Add(_elem_ItemItemSetGroups);
                }
            }
            // Skill qualified characters: the first id is the skill, the second the class,
            // resolved with GetCharacterClass.
            foreach ((global::System.Guid Skill, global::System.Guid skill_CharacterClass) tup in _SkillCharacterClassRows)
            {
                global::System.Guid RawQualifiedCharacters_Skill = tup.Skill;
                global::System.Guid Skill_QualifiedCharacters = tup.skill_CharacterClass;
                // Skill classes are resolved with GetCharacterClass, as item classes are, so a
                // skill and an item can list the same class object.
                if (_Skill.TryGetValue(RawQualifiedCharacters_Skill, out var _ref_Skill))
                {
                    var _elem_SkillQualifiedCharacters = GetCharacterClass(Skill_QualifiedCharacters);
                    if (!_ref_Skill.QualifiedCharacters.Contains(_elem_SkillQualifiedCharacters))
                        _ref_Skill.QualifiedCharacters.Add(_elem_SkillQualifiedCharacters);
                }
            }
            // RequiredMasterSkills holds Skill objects, so the second id of each row names a Skill
            // and is resolved with GetSkill. It does not name another MasterSkillDefinition.
            foreach ((global::System.Guid MasterSkillDefinition, global::System.Guid masterSkillDefinition_Skill) tup in _MasterSkillDefinitionSkillRows)
            {
                global::System.Guid RawRequiredMasterSkills_MasterSkillDefinition = tup.MasterSkillDefinition;
                global::System.Guid MasterSkillDefinition_RequiredMasterSkills = tup.masterSkillDefinition_Skill;
                if (_MasterSkillDefinition.TryGetValue(RawRequiredMasterSkills_MasterSkillDefinition, out var _ref_MasterSkillDefinition))
                {
                    var _elem_MasterSkillDefinitionRequiredMasterSkills = GetSkill(MasterSkillDefinition_RequiredMasterSkills);
                    // Duplicate rows for one master skill and required skill add the skill only
                    // once.
                    if (!_ref_MasterSkillDefinition.RequiredMasterSkills.Contains(_elem_MasterSkillDefinitionRequiredMasterSkills))
                        _ref_MasterSkillDefinition.RequiredMasterSkills.Add(_elem_MasterSkillDefinitionRequiredMasterSkills);
                }
            }
        }
    }
}
