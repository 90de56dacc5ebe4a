using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class StatAttributeReferenceResolvingConverter : ReferenceResolvingConverterBase<StatAttribute>
{
    public StatAttributeReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("definition", typeof(AttributeDefinition), false),
        new("Value", typeof(float), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, StatAttribute target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 1:
            {
                if (ReadValue<AttributeDefinition>(ref reader, options) is { } value)
                {
                    target.RawDefinition = value;
                }
                break;
            }
            case 2:
            {
                var value = ReadValue<float>(ref reader, options);
                target.Value = value;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, StatAttribute target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
