using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class RectangleReferenceResolvingConverter
    : ReferenceResolvingConverterBase<Rectangle>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("X1", typeof(byte), false),
        new("Y1", typeof(byte), false),
        new("X2", typeof(byte), false),
        new("Y2", typeof(byte), false),
    ];

    public RectangleReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        Rectangle target,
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
                byte object1 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.X1 = object1;

                break;
            }
            case 2:
            {
                byte object2 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.Y1 = object2;

                break;
            }
            case 3:
            {
                byte object3 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.X2 = object3;

                break;
            }
            case 4:
            {
                byte object4 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.Y2 = object4;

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
        Rectangle target,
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
