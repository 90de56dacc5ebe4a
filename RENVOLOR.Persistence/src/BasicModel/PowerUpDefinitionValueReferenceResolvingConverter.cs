using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class PowerUpDefinitionValueReferenceResolvingConverter : ReferenceResolvingConverterBase<PowerUpDefinitionValue>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Value", typeof(float), false),
        new ReferenceResolvingProperty("AggregateType", typeof(RENVOLOR.AttributeSystem.AggregateType), false),
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("relatedValues", typeof(AttributeRelationship), true),
        new ReferenceResolvingProperty("ConstantValue", typeof(RENVOLOR.AttributeSystem.SimpleElement), false),
        new ReferenceResolvingProperty("MaximumValue", typeof(float?), false),
    };

    public PowerUpDefinitionValueReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_ConstantValue")]
    private static extern void Access4(RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue target, RENVOLOR.AttributeSystem.SimpleElement value);

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, PowerUpDefinitionValue target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value = ReadValue<float>(ref reader, options);
                target.Value = value;
                return;
            case 1:
                var aggregateType = ReadValue<RENVOLOR.AttributeSystem.AggregateType>(ref reader, options);
                target.AggregateType = aggregateType;
                return;
            case 2:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 4:
                var constantValue = ReadValue<RENVOLOR.AttributeSystem.SimpleElement>(ref reader, options);
                if (constantValue is not null)
                {
                    Access4(target, constantValue);
                    return;
                }

                break;
            case 5:
                var maximumValue = ReadValue<float?>(ref reader, options);
                if (maximumValue.HasValue)
                {
                    target.MaximumValue = maximumValue;
                    return;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, PowerUpDefinitionValue target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 3:
            {
                var relatedValue = ReadValue<AttributeRelationship>(ref reader, options);
                if (relatedValue is not null)
                {
                    ICollection<AttributeRelationship> collection = target.RawRelatedValues;
                    if (!collection.Contains(relatedValue))
                    {
                        collection.Add(relatedValue);
                        return;
                    }
                }

                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
