using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class QuestRewardReferenceResolvingConverter
    : ReferenceResolvingConverterBase<QuestReward>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("itemReward", typeof(Item), false),
        new("attributeReward", typeof(AttributeDefinition), false),
        new("skillReward", typeof(Skill), false),
        new("RewardType", typeof(RENVOLOR.DataModel.Configuration.Quests.QuestRewardType), false),
        new("Value", typeof(int), false),
    ];

    public QuestRewardReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        QuestReward target,
        JsonSerializerOptions options
    )
    {
        switch (index)
        {
            case 0:
            {
                Guid object0 = ReadValue<Guid>(
                    ref reader,
                    options
                );

                target.Id = object0;

                break;
            }
            case 1:
            {
                Item? object1 = ReadValue<Item>(
                    ref reader,
                    options
                );

                if (object1 is not null)
                {
                    target.RawItemReward = object1;
                }

                break;
            }
            case 2:
            {
                AttributeDefinition? object2 = ReadValue<AttributeDefinition>(
                    ref reader,
                    options
                );

                if (object2 is not null)
                {
                    target.RawAttributeReward = object2;
                }

                break;
            }
            case 3:
            {
                Skill? object3 = ReadValue<Skill>(
                    ref reader,
                    options
                );

                if (object3 is not null)
                {
                    target.RawSkillReward = object3;
                }

                break;
            }
            case 4:
            {
                RENVOLOR.DataModel.Configuration.Quests.QuestRewardType object4 = ReadValue<RENVOLOR.DataModel.Configuration.Quests.QuestRewardType>(
                    ref reader,
                    options
                );

                target.RewardType = object4;

                break;
            }
            case 5:
            {
                int object5 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.Value = object5;

                break;
            }
            default:
                throw new ArgumentOutOfRangeException(
                    nameof(index),
                    index,
                    null
                );
        }
    }

    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        QuestReward target,
        JsonSerializerOptions options
    )
    {
        throw new ArgumentOutOfRangeException(
            nameof(index),
            index,
            null
        );
    }
}
