using System;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MonsterDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<MonsterDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("itemCraftings", typeof(ItemCrafting), true),
        new ReferenceResolvingProperty("dropItemGroups", typeof(DropItemGroup), true),
        new ReferenceResolvingProperty("attributes", typeof(MonsterAttribute), true),
        new ReferenceResolvingProperty("quests", typeof(QuestDefinition), true),
        new ReferenceResolvingProperty("buffs", typeof(Buff), true),
        new ReferenceResolvingProperty("attackSkill", typeof(Skill), false),
        new ReferenceResolvingProperty("merchantStore", typeof(ItemStorage), false),
        new ReferenceResolvingProperty("Number", typeof(short), false),
        new ReferenceResolvingProperty("Designation", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new ReferenceResolvingProperty("IsActive", typeof(bool), false),
        new ReferenceResolvingProperty("IntroducedIn", typeof(RENVOLOR.DataModel.Configuration.GameVersion), false),
        new ReferenceResolvingProperty("MoveRange", typeof(byte), false),
        new ReferenceResolvingProperty("AttackRange", typeof(byte), false),
        new ReferenceResolvingProperty("ViewRange", typeof(short), false),
        new ReferenceResolvingProperty("MoveDelay", typeof(TimeSpan), false),
        new ReferenceResolvingProperty("AttackDelay", typeof(TimeSpan), false),
        new ReferenceResolvingProperty("RespawnDelay", typeof(TimeSpan), false),
        new ReferenceResolvingProperty("Attribute", typeof(byte), false),
        new ReferenceResolvingProperty("NumberOfMaximumItemDrops", typeof(int), false),
        new ReferenceResolvingProperty("NpcWindow", typeof(RENVOLOR.DataModel.Configuration.NpcWindow), false),
        new ReferenceResolvingProperty("ObjectKind", typeof(RENVOLOR.DataModel.Configuration.NpcObjectKind), false),
        new ReferenceResolvingProperty("IntelligenceTypeName", typeof(string), false),
    };

    public MonsterDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MonsterDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 6:
                var attackSkill = ReadValue<Skill>(ref reader, options);
                if (attackSkill is not null)
                {
                    target.RawAttackSkill = attackSkill;
                    return;
                }

                break;
            case 7:
                var merchantStore = ReadValue<ItemStorage>(ref reader, options);
                if (merchantStore is not null)
                {
                    target.RawMerchantStore = merchantStore;
                    return;
                }

                break;
            case 8:
                var number = ReadValue<short>(ref reader, options);
                target.Number = number;
                return;
            case 9:
                var designation = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Designation = designation;
                return;
            case 10:
                var isActive = ReadValue<bool>(ref reader, options);
                target.IsActive = isActive;
                return;
            case 11:
                var introducedIn = ReadValue<RENVOLOR.DataModel.Configuration.GameVersion>(ref reader, options);
                target.IntroducedIn = introducedIn;
                return;
            case 12:
                var moveRange = ReadValue<byte>(ref reader, options);
                target.MoveRange = moveRange;
                return;
            case 13:
                var attackRange = ReadValue<byte>(ref reader, options);
                target.AttackRange = attackRange;
                return;
            case 14:
                var viewRange = ReadValue<short>(ref reader, options);
                target.ViewRange = viewRange;
                return;
            case 15:
                var moveDelay = ReadValue<TimeSpan>(ref reader, options);
                target.MoveDelay = moveDelay;
                return;
            case 16:
                var attackDelay = ReadValue<TimeSpan>(ref reader, options);
                target.AttackDelay = attackDelay;
                return;
            case 17:
                var respawnDelay = ReadValue<TimeSpan>(ref reader, options);
                target.RespawnDelay = respawnDelay;
                return;
            case 18:
                var attribute = ReadValue<byte>(ref reader, options);
                target.Attribute = attribute;
                return;
            case 19:
                var numberOfMaximumItemDrops = ReadValue<int>(ref reader, options);
                target.NumberOfMaximumItemDrops = numberOfMaximumItemDrops;
                return;
            case 20:
                var npcWindow = ReadValue<RENVOLOR.DataModel.Configuration.NpcWindow>(ref reader, options);
                target.NpcWindow = npcWindow;
                return;
            case 21:
                var objectKind = ReadValue<RENVOLOR.DataModel.Configuration.NpcObjectKind>(ref reader, options);
                target.ObjectKind = objectKind;
                return;
            case 22:
                var intelligenceTypeName = ReadValue<string>(ref reader, options);
                if (intelligenceTypeName is not null)
                {
                    target.IntelligenceTypeName = intelligenceTypeName;
                    return;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MonsterDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var itemCrafting = ReadValue<ItemCrafting>(ref reader, options);
                if (itemCrafting is not null)
                {
                    ICollection<ItemCrafting> collection = target.RawItemCraftings;
                    if (!collection.Contains(itemCrafting))
                    {
                        collection.Add(itemCrafting);
                        return;
                    }
                }

                break;
            }
            case 2:
            {
                var dropItemGroup = ReadValue<DropItemGroup>(ref reader, options);
                if (dropItemGroup is not null)
                {
                    ICollection<DropItemGroup> collection = target.RawDropItemGroups;
                    if (!collection.Contains(dropItemGroup))
                    {
                        collection.Add(dropItemGroup);
                        return;
                    }
                }

                break;
            }
            case 3:
            {
                var attribute = ReadValue<MonsterAttribute>(ref reader, options);
                if (attribute is not null)
                {
                    ICollection<MonsterAttribute> collection = target.RawAttributes;
                    if (!collection.Contains(attribute))
                    {
                        collection.Add(attribute);
                        return;
                    }
                }

                break;
            }
            case 4:
            {
                var quest = ReadValue<QuestDefinition>(ref reader, options);
                if (quest is not null)
                {
                    ICollection<QuestDefinition> collection = target.RawQuests;
                    if (!collection.Contains(quest))
                    {
                        collection.Add(quest);
                        return;
                    }
                }

                break;
            }
            case 5:
            {
                var buff = ReadValue<Buff>(ref reader, options);
                if (buff is not null)
                {
                    ICollection<Buff> collection = target.RawBuffs;
                    if (!collection.Contains(buff))
                    {
                        collection.Add(buff);
                        return;
                    }
                }

                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
