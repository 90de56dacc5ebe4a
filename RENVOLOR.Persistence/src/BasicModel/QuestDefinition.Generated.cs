using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class QuestDefinitionReferenceResolvingConverter
    : ReferenceResolvingConverterBase<QuestDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("requiredMonsterKills", typeof(QuestMonsterKillRequirement), true),
        new("requiredItems", typeof(QuestItemRequirement), true),
        new("rewards", typeof(QuestReward), true),
        new("questGiver", typeof(MonsterDefinition), false),
        new("qualifiedCharacter", typeof(CharacterClass), false),
        new("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new("Group", typeof(short), false),
        new("Number", typeof(short), false),
        new("StartingNumber", typeof(short), false),
        new("RefuseNumber", typeof(short), false),
        new("Repeatable", typeof(bool), false),
        new("RequiresClientAction", typeof(bool), false),
        new("RequiredStartMoney", typeof(int), false),
        new("MinimumCharacterLevel", typeof(int), false),
        new("MaximumCharacterLevel", typeof(int), false),
    ];

    public QuestDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        QuestDefinition target,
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
            case 4:
            {
                MonsterDefinition? object4 = ReadValue<MonsterDefinition>(
                    ref reader,
                    options
                );

                if (object4 is not null)
                {
                    target.RawQuestGiver = object4;
                }

                break;
            }
            case 5:
            {
                CharacterClass? object5 = ReadValue<CharacterClass>(
                    ref reader,
                    options
                );

                if (object5 is not null)
                {
                    target.RawQualifiedCharacter = object5;
                }

                break;
            }
            case 6:
            {
                RENVOLOR.Interfaces.LocalizedString object6 = ReadValue<RENVOLOR.Interfaces.LocalizedString>(
                    ref reader,
                    options
                );

                target.Name = object6;

                break;
            }
            case 7:
            {
                short object7 = ReadValue<short>(
                    ref reader,
                    options
                );

                target.Group = object7;

                break;
            }
            case 8:
            {
                short object8 = ReadValue<short>(
                    ref reader,
                    options
                );

                target.Number = object8;

                break;
            }
            case 9:
            {
                short object9 = ReadValue<short>(
                    ref reader,
                    options
                );

                target.StartingNumber = object9;

                break;
            }
            case 10:
            {
                short object10 = ReadValue<short>(
                    ref reader,
                    options
                );

                target.RefuseNumber = object10;

                break;
            }
            case 11:
            {
                bool object11 = ReadValue<bool>(
                    ref reader,
                    options
                );

                target.Repeatable = object11;

                break;
            }
            case 12:
            {
                bool object12 = ReadValue<bool>(
                    ref reader,
                    options
                );

                target.RequiresClientAction = object12;

                break;
            }
            case 13:
            {
                int object13 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.RequiredStartMoney = object13;

                break;
            }
            case 14:
            {
                int object14 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.MinimumCharacterLevel = object14;

                break;
            }
            case 15:
            {
                int object15 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.MaximumCharacterLevel = object15;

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
        QuestDefinition target,
        JsonSerializerOptions options
    )
    {
        switch (index)
        {
            case 1:
            {
                QuestMonsterKillRequirement? object1 = ReadValue<QuestMonsterKillRequirement>(
                    ref reader,
                    options
                );

                if (object1 is not null)
                {
                    ICollection<QuestMonsterKillRequirement> collection = target.RawRequiredMonsterKills;

                    if (!collection.Contains(object1))
                    {
                        collection.Add(object1);
                    }
                }

                break;
            }
            case 2:
            {
                QuestItemRequirement? object2 = ReadValue<QuestItemRequirement>(
                    ref reader,
                    options
                );

                if (object2 is not null)
                {
                    ICollection<QuestItemRequirement> collection = target.RawRequiredItems;

                    if (!collection.Contains(object2))
                    {
                        collection.Add(object2);
                    }
                }

                break;
            }
            case 3:
            {
                QuestReward? object3 = ReadValue<QuestReward>(
                    ref reader,
                    options
                );

                if (object3 is not null)
                {
                    ICollection<QuestReward> collection = target.RawRewards;

                    if (!collection.Contains(object3))
                    {
                        collection.Add(object3);
                    }
                }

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
}
