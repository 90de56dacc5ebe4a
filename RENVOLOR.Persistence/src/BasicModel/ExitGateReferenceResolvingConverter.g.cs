using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ExitGateReferenceResolvingConverter
    : ReferenceResolvingConverterBase<ExitGate>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
new ReferenceResolvingProperty("map", typeof(GameMapDefinition), false),
new ReferenceResolvingProperty("Direction", typeof(Direction), false),
new ReferenceResolvingProperty("IsSpawnGate", typeof(bool), false),
new ReferenceResolvingProperty("X1", typeof(byte), false),
new ReferenceResolvingProperty("Y1", typeof(byte), false),
new ReferenceResolvingProperty("X2", typeof(byte), false),
new ReferenceResolvingProperty("Y2", typeof(byte), false)
    };

    public ExitGateReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ExitGate target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value_Id = ReadValue<System.Guid>(ref reader, options);
                target.Id = value_Id;
                break;
            }
            case 1:
            {
                var value_RawMap = ReadValue<GameMapDefinition>(ref reader, options);
                if (value_RawMap is not null)
                {
                    target.RawMap = value_RawMap;
                }
                break;
            }
            case 2:
            {
                var value_Direction = ReadValue<Direction>(ref reader, options);
                target.Direction = value_Direction;
                break;
            }
            case 3:
            {
                var value_IsSpawnGate = ReadValue<bool>(ref reader, options);
                target.IsSpawnGate = value_IsSpawnGate;
                break;
            }
            case 4:
            {
                var value_X1 = ReadValue<byte>(ref reader, options);
                target.X1 = value_X1;
                break;
            }
            case 5:
            {
                var value_Y1 = ReadValue<byte>(ref reader, options);
                target.Y1 = value_Y1;
                break;
            }
            case 6:
            {
                var value_X2 = ReadValue<byte>(ref reader, options);
                target.X2 = value_X2;
                break;
            }
            case 7:
            {
                var value_Y2 = ReadValue<byte>(ref reader, options);
                target.Y2 = value_Y2;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ExitGate target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
