using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class PowerUpDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<PowerUpDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("targetAttribute", typeof(AttributeDefinition), false),
        new ReferenceResolvingProperty("boost", typeof(PowerUpDefinitionValue), false),
    };

    public PowerUpDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, PowerUpDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 1:
                var targetAttribute = ReadValue<AttributeDefinition>(ref reader, options);
                if (targetAttribute is not null)
                {
                    target.RawTargetAttribute = targetAttribute;
                    return;
                }

                break;
            case 2:
                var boost = ReadValue<PowerUpDefinitionValue>(ref reader, options);
                if (boost is not null)
                {
                    target.RawBoost = boost;
                    return;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, PowerUpDefinition target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
