using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class StatAttributeDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<StatAttributeDefinition>
{
    public StatAttributeDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("attribute", typeof(AttributeDefinition), false),
        new("BaseValue", typeof(float), false),
        new("IncreasableByPlayer", typeof(bool), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, StatAttributeDefinition target, JsonSerializerOptions options)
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
                    target.RawAttribute = value;
                }
                break;
            }
            case 2:
            {
                var value = ReadValue<float>(ref reader, options);
                target.BaseValue = value;
                break;
            }
            case 3:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IncreasableByPlayer = value;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, StatAttributeDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
