#nullable enable
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConfigurationUpdateStateReferenceResolvingConverter : ReferenceResolvingConverterBase<ConfigurationUpdateState>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("InitializationKey", typeof(string), false)
    ];

    public ConfigurationUpdateStateReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConfigurationUpdateState target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 1:
                var InitializationKey = ReadValue<string>(ref reader, options);
                if (InitializationKey is not null)
                {
                  target.InitializationKey = InitializationKey;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConfigurationUpdateState target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
