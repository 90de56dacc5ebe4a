using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class EnterGateReferenceResolvingConverter
    : ReferenceResolvingConverterBase<EnterGate>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
new ReferenceResolvingProperty("targetGate", typeof(ExitGate), false),
new ReferenceResolvingProperty("LevelRequirement", typeof(short), false),
new ReferenceResolvingProperty("Number", typeof(short), false),
new ReferenceResolvingProperty("X1", typeof(byte), false),
new ReferenceResolvingProperty("Y1", typeof(byte), false),
new ReferenceResolvingProperty("X2", typeof(byte), false),
new ReferenceResolvingProperty("Y2", typeof(byte), false)
    };

    public EnterGateReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, EnterGate target, JsonSerializerOptions options)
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
                var value_RawTargetGate = ReadValue<ExitGate>(ref reader, options);
                if (value_RawTargetGate is not null)
                {
                    target.RawTargetGate = value_RawTargetGate;
                }
                break;
            }
            case 2:
            {
                var value_LevelRequirement = ReadValue<short>(ref reader, options);
                target.LevelRequirement = value_LevelRequirement;
                break;
            }
            case 3:
            {
                var value_Number = ReadValue<short>(ref reader, options);
                target.Number = value_Number;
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

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, EnterGate target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
