#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence.Json;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class StatAttributeDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<StatAttributeDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(global::System.Guid), isList: false),
        new("AttributeId", typeof(global::System.Nullable<global::System.Guid>), isList: false),
        new("RawAttribute", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition), isList: false),
        new("Attribute", typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition), isList: false),
        new("BaseValue", typeof(float), isList: false),
        new("IncreasableByPlayer", typeof(bool), isList: false)
    };

    public StatAttributeDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, StatAttributeDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                global::System.Guid resolvedId = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = resolvedId;
                break;
            case 1:
                global::System.Nullable<global::System.Guid> resolvedAttributeId = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (resolvedAttributeId is not null)
                {
                    target.AttributeId = resolvedAttributeId;
                }
                break;
            case 2:
                global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition resolvedRawAttribute = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.AttributeDefinition>(ref reader, options);
                if (resolvedRawAttribute is not null)
                {
                    target.RawAttribute = resolvedRawAttribute;
                }
                break;
            case 3:
                global::RENVOLOR.AttributeSystem.AttributeDefinition resolvedAttribute = ReadValue<global::RENVOLOR.AttributeSystem.AttributeDefinition>(ref reader, options);
                if (resolvedAttribute is not null)
                {
                    target.Attribute = resolvedAttribute;
                }
                break;
            case 4:
                float resolvedBaseValue = ReadValue<float>(ref reader, options);
                target.BaseValue = resolvedBaseValue;
                break;
            case 5:
                bool resolvedIncreasableByPlayer = ReadValue<bool>(ref reader, options);
                target.IncreasableByPlayer = resolvedIncreasableByPlayer;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, StatAttributeDefinition target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
