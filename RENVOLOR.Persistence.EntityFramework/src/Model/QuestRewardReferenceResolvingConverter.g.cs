#nullable enable

using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;
using Nito.AsyncEx;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class QuestRewardReferenceResolvingConverter : ReferenceResolvingConverterBase<QuestReward>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("ItemRewardId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawItemReward", typeof(Item), false),
            new ReferenceResolvingProperty("ItemReward", typeof(global::RENVOLOR.DataModel.Entities.Item), false),
            new ReferenceResolvingProperty("AttributeRewardId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawAttributeReward", typeof(AttributeDefinition), false),
            new ReferenceResolvingProperty("AttributeReward", typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition), false),
            new ReferenceResolvingProperty("SkillRewardId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawSkillReward", typeof(Skill), false),
            new ReferenceResolvingProperty("SkillReward", typeof(global::RENVOLOR.DataModel.Configuration.Skill), false),
            new ReferenceResolvingProperty("RewardType", typeof(global::RENVOLOR.DataModel.Configuration.Quests.QuestRewardType), false),
            new ReferenceResolvingProperty("Value", typeof(int), false)
        };

        public QuestRewardReferenceResolvingConverter(Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, QuestReward target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    var value = ReadValue<System.Guid>(ref reader, options);

                    target.Id = value;
                    return;
                }

                case 1:
                {
                    var value = ReadValue<System.Guid?>(ref reader, options);

                    if (value is not null)
                    {
                        target.ItemRewardId = value;
                        return;
                    }

                    break;
                }

                case 2:
                {
                    var value = ReadValue<Item>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawItemReward = value;
                        return;
                    }

                    break;
                }

                case 3:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Entities.Item>(ref reader, options);

                    if (value is not null)
                    {
                        target.ItemReward = value;
                        return;
                    }

                    break;
                }

                case 4:
                {
                    var value = ReadValue<System.Guid?>(ref reader, options);

                    if (value is not null)
                    {
                        target.AttributeRewardId = value;
                        return;
                    }

                    break;
                }

                case 5:
                {
                    var value = ReadValue<AttributeDefinition>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawAttributeReward = value;
                        return;
                    }

                    break;
                }

                case 6:
                {
                    var value = ReadValue<global::RENVOLOR.AttributeSystem.AttributeDefinition>(ref reader, options);

                    if (value is not null)
                    {
                        target.AttributeReward = value;
                        return;
                    }

                    break;
                }

                case 7:
                {
                    var value = ReadValue<System.Guid?>(ref reader, options);

                    if (value is not null)
                    {
                        target.SkillRewardId = value;
                        return;
                    }

                    break;
                }

                case 8:
                {
                    var value = ReadValue<Skill>(ref reader, options);

                    if (value is not null)
                    {
                        target.RawSkillReward = value;
                        return;
                    }

                    break;
                }

                case 9:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.Skill>(ref reader, options);

                    if (value is not null)
                    {
                        target.SkillReward = value;
                        return;
                    }

                    break;
                }

                case 10:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.Quests.QuestRewardType>(ref reader, options);

                    target.RewardType = value;
                    return;
                }

                case 11:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.Value = value;
                    return;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, QuestReward target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
