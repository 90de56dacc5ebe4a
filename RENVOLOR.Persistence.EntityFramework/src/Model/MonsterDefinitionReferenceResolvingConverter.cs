using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class MonsterDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<MonsterDefinition>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty(@"Id", typeof(Guid), false),
            new ReferenceResolvingProperty(@"RawItemCraftings", typeof(ItemCrafting), true),
            new ReferenceResolvingProperty(@"RawAttributes", typeof(MonsterAttribute), true),
            new ReferenceResolvingProperty(@"RawQuests", typeof(QuestDefinition), true),
            new ReferenceResolvingProperty(@"RawBuffs", typeof(Buff), true),
            new ReferenceResolvingProperty(@"AttackSkillId", typeof(Guid?), false),
            new ReferenceResolvingProperty(@"RawAttackSkill", typeof(Skill), false),
            new ReferenceResolvingProperty(@"AttackSkill", typeof(global::RENVOLOR.DataModel.Configuration.Skill), false),
            new ReferenceResolvingProperty(@"MerchantStoreId", typeof(Guid?), false),
            new ReferenceResolvingProperty(@"RawMerchantStore", typeof(ItemStorage), false),
            new ReferenceResolvingProperty(@"MerchantStore", typeof(global::RENVOLOR.DataModel.Entities.ItemStorage), false),
            new ReferenceResolvingProperty(@"DropItemGroups", typeof(DropItemGroup), true),
            new ReferenceResolvingProperty(@"Number", typeof(short), false),
            new ReferenceResolvingProperty(@"Designation", typeof(LocalizedString), false),
            new ReferenceResolvingProperty(@"IsActive", typeof(bool), false),
            new ReferenceResolvingProperty(@"IntroducedIn", typeof(GameVersion), false),
            new ReferenceResolvingProperty(@"MoveRange", typeof(byte), false),
            new ReferenceResolvingProperty(@"AttackRange", typeof(byte), false),
            new ReferenceResolvingProperty(@"ViewRange", typeof(short), false),
            new ReferenceResolvingProperty(@"MoveDelay", typeof(TimeSpan), false),
            new ReferenceResolvingProperty(@"AttackDelay", typeof(TimeSpan), false),
            new ReferenceResolvingProperty(@"RespawnDelay", typeof(TimeSpan), false),
            new ReferenceResolvingProperty(@"Attribute", typeof(byte), false),
            new ReferenceResolvingProperty(@"NumberOfMaximumItemDrops", typeof(int), false),
            new ReferenceResolvingProperty(@"NpcWindow", typeof(global::RENVOLOR.DataModel.Configuration.NpcWindow), false),
            new ReferenceResolvingProperty(@"ObjectKind", typeof(NpcObjectKind), false),
            new ReferenceResolvingProperty(@"IntelligenceTypeName", typeof(string), false),
        };

        public MonsterDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MonsterDefinition target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    Guid value = ReadValue<Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 5:
                {
                    Guid? value = ReadValue<Guid?>(ref reader, options);
                    if (value.HasValue)
                    {
                        target.AttackSkillId = value.Value;
                    }
                    return;
                }
                case 6:
                {
                    Skill value = ReadValue<Skill>(ref reader, options);
                    if (value != null)
                    {
                        target.RawAttackSkill = value;
                    }
                    return;
                }
                case 7:
                {
                    global::RENVOLOR.DataModel.Configuration.Skill value = ReadValue<global::RENVOLOR.DataModel.Configuration.Skill>(ref reader, options);
                    if (value != null)
                    {
                        target.AttackSkill = value;
                    }
                    return;
                }
                case 8:
                {
                    Guid? value = ReadValue<Guid?>(ref reader, options);
                    if (value.HasValue)
                    {
                        target.MerchantStoreId = value.Value;
                    }
                    return;
                }
                case 9:
                {
                    ItemStorage value = ReadValue<ItemStorage>(ref reader, options);
                    if (value != null)
                    {
                        target.RawMerchantStore = value;
                    }
                    return;
                }
                case 10:
                {
                    global::RENVOLOR.DataModel.Entities.ItemStorage value = ReadValue<global::RENVOLOR.DataModel.Entities.ItemStorage>(ref reader, options);
                    if (value != null)
                    {
                        target.MerchantStore = value;
                    }
                    return;
                }
                case 12:
                {
                    short value = ReadValue<short>(ref reader, options);
                    target.Number = value;
                    return;
                }
                case 13:
                {
                    LocalizedString value = ReadValue<LocalizedString>(ref reader, options);
                    target.Designation = value;
                    return;
                }
                case 14:
                {
                    bool value = ReadValue<bool>(ref reader, options);
                    target.IsActive = value;
                    return;
                }
                case 15:
                {
                    GameVersion value = ReadValue<GameVersion>(ref reader, options);
                    target.IntroducedIn = value;
                    return;
                }
                case 16:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.MoveRange = value;
                    return;
                }
                case 17:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.AttackRange = value;
                    return;
                }
                case 18:
                {
                    short value = ReadValue<short>(ref reader, options);
                    target.ViewRange = value;
                    return;
                }
                case 19:
                {
                    TimeSpan value = ReadValue<TimeSpan>(ref reader, options);
                    target.MoveDelay = value;
                    return;
                }
                case 20:
                {
                    TimeSpan value = ReadValue<TimeSpan>(ref reader, options);
                    target.AttackDelay = value;
                    return;
                }
                case 21:
                {
                    TimeSpan value = ReadValue<TimeSpan>(ref reader, options);
                    target.RespawnDelay = value;
                    return;
                }
                case 22:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.Attribute = value;
                    return;
                }
                case 23:
                {
                    int value = ReadValue<int>(ref reader, options);
                    target.NumberOfMaximumItemDrops = value;
                    return;
                }
                case 24:
                {
                    global::RENVOLOR.DataModel.Configuration.NpcWindow value = ReadValue<global::RENVOLOR.DataModel.Configuration.NpcWindow>(ref reader, options);
                    target.NpcWindow = value;
                    return;
                }
                case 25:
                {
                    NpcObjectKind value = ReadValue<NpcObjectKind>(ref reader, options);
                    target.ObjectKind = value;
                    return;
                }
                case 26:
                {
                    string value = ReadValue<string>(ref reader, options);
                    if (value != null)
                    {
                        target.IntelligenceTypeName = value;
                    }
                    return;
                }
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
                    ItemCrafting item = ReadValue<ItemCrafting>(ref reader, options);
                    if (item != null)
                    {
                        ICollection<ItemCrafting> collection = target.RawItemCraftings;
                        if (!collection.Contains(item))
                        {
                            collection.Add(item);
                        }
                    }
                    return;
                }
                case 2:
                {
                    MonsterAttribute item = ReadValue<MonsterAttribute>(ref reader, options);
                    if (item != null)
                    {
                        ICollection<MonsterAttribute> collection = target.RawAttributes;
                        if (!collection.Contains(item))
                        {
                            collection.Add(item);
                        }
                    }
                    return;
                }
                case 3:
                {
                    QuestDefinition item = ReadValue<QuestDefinition>(ref reader, options);
                    if (item != null)
                    {
                        ICollection<QuestDefinition> collection = target.RawQuests;
                        if (!collection.Contains(item))
                        {
                            collection.Add(item);
                        }
                    }
                    return;
                }
                case 4:
                {
                    Buff item = ReadValue<Buff>(ref reader, options);
                    if (item != null)
                    {
                        ICollection<Buff> collection = target.RawBuffs;
                        if (!collection.Contains(item))
                        {
                            collection.Add(item);
                        }
                    }
                    return;
                }
                case 11:
                {
                    DropItemGroup item = ReadValue<DropItemGroup>(ref reader, options);
                    if (item != null)
                    {
                        ICollection<global::RENVOLOR.DataModel.Configuration.DropItemGroup> collection = target.DropItemGroups;
                        if (!collection.Contains(item))
                        {
                            collection.Add(item);
                        }
                    }
                    return;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}
