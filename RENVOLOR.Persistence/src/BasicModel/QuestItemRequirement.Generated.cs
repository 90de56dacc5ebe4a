using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class QuestItemRequirementReferenceResolvingConverter
    : ReferenceResolvingConverterBase<QuestItemRequirement>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("item", typeof(ItemDefinition), false),
        new("dropItemGroup", typeof(DropItemGroup), false),
        new("MinimumNumber", typeof(int), false),
    ];

    public QuestItemRequirementReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        QuestItemRequirement target,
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
                ItemDefinition? object1 = ReadValue<ItemDefinition>(
                    ref reader,
                    options
                );

                if (object1 is not null)
                {
                    target.RawItem = object1;
                }

                break;
            }
            case 2:
            {
                DropItemGroup? object2 = ReadValue<DropItemGroup>(
                    ref reader,
                    options
                );

                if (object2 is not null)
                {
                    target.RawDropItemGroup = object2;
                }

                break;
            }
            case 3:
            {
                int object3 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.MinimumNumber = object3;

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
        QuestItemRequirement target,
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
