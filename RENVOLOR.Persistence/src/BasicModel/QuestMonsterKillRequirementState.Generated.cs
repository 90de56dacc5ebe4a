using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class QuestMonsterKillRequirementStateReferenceResolvingConverter
    : ReferenceResolvingConverterBase<QuestMonsterKillRequirementState>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("requirement", typeof(QuestMonsterKillRequirement), false),
        new("KillCount", typeof(int), false),
    ];

    public QuestMonsterKillRequirementStateReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        QuestMonsterKillRequirementState target,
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
                QuestMonsterKillRequirement? object1 = ReadValue<QuestMonsterKillRequirement>(
                    ref reader,
                    options
                );

                if (object1 is not null)
                {
                    target.RawRequirement = object1;
                }

                break;
            }
            case 2:
            {
                int object2 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.KillCount = object2;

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
        QuestMonsterKillRequirementState target,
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
