using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MonsterAttributeReferenceResolvingConverter : ReferenceResolvingConverterBase<MonsterAttribute>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("attributeDefinition", typeof(AttributeDefinition), false),
        new ReferenceResolvingProperty("Value", typeof(float), false),
    };

    public MonsterAttributeReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MonsterAttribute target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 1:
                var attributeDefinition = ReadValue<AttributeDefinition>(ref reader, options);
                if (attributeDefinition is not null)
                {
                    target.RawAttributeDefinition = attributeDefinition;
                    return;
                }

                break;
            case 2:
                var value = ReadValue<float>(ref reader, options);
                target.Value = value;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MonsterAttribute target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
