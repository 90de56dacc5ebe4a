using RENVOLOR.AttributeSystem;
using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class MonsterAttributeReferenceResolvingConverter : ReferenceResolvingConverterBase<MonsterAttribute>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty(@"Id", typeof(Guid), false),
            new ReferenceResolvingProperty(@"AttributeDefinitionId", typeof(Guid?), false),
            new ReferenceResolvingProperty(@"RawAttributeDefinition", typeof(AttributeDefinition), false),
            new ReferenceResolvingProperty(@"AttributeDefinition", typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition), false),
            new ReferenceResolvingProperty(@"Value", typeof(float), false),
        };

        public MonsterAttributeReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MonsterAttribute target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    Guid value = ReadValue<Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 1:
                {
                    Guid? value = ReadValue<Guid?>(ref reader, options);
                    if (value.HasValue)
                    {
                        target.AttributeDefinitionId = value.Value;
                    }
                    return;
                }
                case 2:
                {
                    AttributeDefinition value = ReadValue<AttributeDefinition>(ref reader, options);
                    if (value != null)
                    {
                        target.RawAttributeDefinition = value;
                    }
                    return;
                }
                case 3:
                {
                    global::RENVOLOR.AttributeSystem.AttributeDefinition value = ReadValue<global::RENVOLOR.AttributeSystem.AttributeDefinition>(ref reader, options);
                    if (value != null)
                    {
                        target.AttributeDefinition = value;
                    }
                    return;
                }
                case 4:
                {
                    float value = ReadValue<float>(ref reader, options);
                    target.Value = value;
                    return;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MonsterAttribute target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
