#nullable enable
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConstValueAttributeReferenceResolvingConverter : ReferenceResolvingConverterBase<ConstValueAttribute>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("DefinitionId", typeof(Guid?), false),
        new ReferenceResolvingProperty("RawDefinition", typeof(AttributeDefinition), false),
        new ReferenceResolvingProperty("Definition", typeof(AttributeSystem.AttributeDefinition), false),
        new ReferenceResolvingProperty("CharacterClassId", typeof(Guid?), false),
        new ReferenceResolvingProperty("CharacterClass", typeof(CharacterClass), false),
        new ReferenceResolvingProperty("GameConfigurationId", typeof(Guid?), false),
        new ReferenceResolvingProperty("GameConfiguration", typeof(GameConfiguration), false),
        new ReferenceResolvingProperty("Value", typeof(float), false),
        new ReferenceResolvingProperty("AggregateType", typeof(AttributeSystem.AggregateType), false)
    ];

    public ConstValueAttributeReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConstValueAttribute target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 1:
                var DefinitionId = ReadValue<Guid?>(ref reader, options);
                if (DefinitionId.HasValue)
                {
                  target.DefinitionId = DefinitionId.Value;
                }
                break;
            case 2:
                var RawDefinition = ReadValue<AttributeDefinition>(ref reader, options);
                if (RawDefinition is not null)
                {
                  target.RawDefinition = RawDefinition;
                }
                break;
            case 3:
                var Definition = ReadValue<AttributeSystem.AttributeDefinition>(ref reader, options);
                if (Definition is not null)
                {
                  Access3(target, Definition);
                }
                break;
            case 4:
                var CharacterClassId = ReadValue<Guid?>(ref reader, options);
                if (CharacterClassId.HasValue)
                {
                  target.CharacterClassId = CharacterClassId.Value;
                }
                break;
            case 5:
                var CharacterClass = ReadValue<CharacterClass>(ref reader, options);
                if (CharacterClass is not null)
                {
                  target.CharacterClass = CharacterClass;
                }
                break;
            case 6:
                var GameConfigurationId = ReadValue<Guid?>(ref reader, options);
                if (GameConfigurationId.HasValue)
                {
                  target.GameConfigurationId = GameConfigurationId.Value;
                }
                break;
            case 7:
                var GameConfiguration = ReadValue<GameConfiguration>(ref reader, options);
                if (GameConfiguration is not null)
                {
                  target.GameConfiguration = GameConfiguration;
                }
                break;
            case 8:
                var Value = ReadValue<float>(ref reader, options);
                target.Value = Value;
                break;
            case 9:
                var AggregateType = ReadValue<AttributeSystem.AggregateType>(ref reader, options);
                target.AggregateType = AggregateType;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConstValueAttribute target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "set_Definition")]
    private static extern void Access3(ConstValueAttribute target, AttributeSystem.AttributeDefinition value);
}
