using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;


namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class AttributeRequirementReferenceResolvingConverter
    : ReferenceResolvingConverterBase<AttributeRequirement>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(System.Guid), false),
        new("attribute", typeof(AttributeDefinition), false),
        new("MinimumValue", typeof(int), false),
        new("MinimumItemLevel", typeof(byte?), false),
    ];

    public AttributeRequirementReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, AttributeRequirement target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                {
                    var value_0 = ReadValue<System.Guid>(ref reader, options);
                    target.Id = value_0;
                    break;
                }
            case 1:
                {
                    var value_1 = ReadValue<AttributeDefinition>(ref reader, options);
                    if (value_1 is not null)
                        target.RawAttribute = value_1;
                    break;
                }
            case 2:
                {
                    var value_2 = ReadValue<int>(ref reader, options);
                    target.MinimumValue = value_2;
                    break;
                }
            case 3:
                {
                    var value_3 = ReadValue<byte?>(ref reader, options);
                    if (value_3 is not null)
                        target.MinimumItemLevel = value_3;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
    protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, AttributeRequirement target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
