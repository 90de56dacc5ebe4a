using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class QuestMonsterKillRequirementReferenceResolvingConverter
    : ReferenceResolvingConverterBase<QuestMonsterKillRequirement>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("monster", typeof(MonsterDefinition), false),
        new("MinimumNumber", typeof(int), false),
    ];

    public QuestMonsterKillRequirementReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        QuestMonsterKillRequirement target,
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
                MonsterDefinition? object1 = ReadValue<MonsterDefinition>(
                    ref reader,
                    options
                );

                if (object1 is not null)
                {
                    target.RawMonster = object1;
                }

                break;
            }
            case 2:
            {
                int object2 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.MinimumNumber = object2;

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
        QuestMonsterKillRequirement target,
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
