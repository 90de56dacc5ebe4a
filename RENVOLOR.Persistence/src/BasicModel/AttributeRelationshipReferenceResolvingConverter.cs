using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;


namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class AttributeRelationshipReferenceResolvingConverter
    : ReferenceResolvingConverterBase<AttributeRelationship>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(System.Guid), false),
        new("targetAttribute", typeof(AttributeDefinition), false),
        new("inputAttribute", typeof(AttributeDefinition), false),
        new("operandAttribute", typeof(AttributeDefinition), false),
        new("InputOperator", typeof(RENVOLOR.AttributeSystem.InputOperator), false),
        new("InputOperand", typeof(float), false),
        new("AggregateType", typeof(RENVOLOR.AttributeSystem.AggregateType), false),
    ];

    public AttributeRelationshipReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, AttributeRelationship target,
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
                        target.RawTargetAttribute = value_1;
                    break;
                }
            case 2:
                {
                    var value_2 = ReadValue<AttributeDefinition>(ref reader, options);
                    if (value_2 is not null)
                        target.RawInputAttribute = value_2;
                    break;
                }
            case 3:
                {
                    var value_3 = ReadValue<AttributeDefinition>(ref reader, options);
                    if (value_3 is not null)
                        target.RawOperandAttribute = value_3;
                    break;
                }
            case 4:
                {
                    var value_4 = ReadValue<RENVOLOR.AttributeSystem.InputOperator>(ref reader, options);
                    target.InputOperator = value_4;
                    break;
                }
            case 5:
                {
                    var value_5 = ReadValue<float>(ref reader, options);
                    target.InputOperand = value_5;
                    break;
                }
            case 6:
                {
                    var value_6 = ReadValue<RENVOLOR.AttributeSystem.AggregateType>(ref reader, options);
                    target.AggregateType = value_6;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
    protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, AttributeRelationship target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
