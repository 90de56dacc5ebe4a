using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class PlugInConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<PlugInConfiguration>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("TypeId", typeof(Guid), false),
        new ReferenceResolvingProperty("IsActive", typeof(bool), false),
        new ReferenceResolvingProperty("CustomPlugInSource", typeof(string), false),
        new ReferenceResolvingProperty("ExternalAssemblyName", typeof(string), false),
        new ReferenceResolvingProperty("CustomConfiguration", typeof(string), false),
    };

    public PlugInConfigurationReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, PlugInConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var id = ReadValue<Guid>(ref reader, options);
                target.Id = id;
                return;
            case 1:
                var typeId = ReadValue<Guid>(ref reader, options);
                target.TypeId = typeId;
                return;
            case 2:
                var isActive = ReadValue<bool>(ref reader, options);
                target.IsActive = isActive;
                return;
            case 3:
                var customPlugInSource = ReadValue<string>(ref reader, options);
                if (customPlugInSource is not null)
                {
                    target.CustomPlugInSource = customPlugInSource;
                    return;
                }

                break;
            case 4:
                var externalAssemblyName = ReadValue<string>(ref reader, options);
                if (externalAssemblyName is not null)
                {
                    target.ExternalAssemblyName = externalAssemblyName;
                    return;
                }

                break;
            case 5:
                var customConfiguration = ReadValue<string>(ref reader, options);
                if (customConfiguration is not null)
                {
                    target.CustomConfiguration = customConfiguration;
                    return;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, PlugInConfiguration target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
