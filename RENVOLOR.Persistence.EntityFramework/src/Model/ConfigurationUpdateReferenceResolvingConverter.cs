#nullable enable
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConfigurationUpdateReferenceResolvingConverter : ReferenceResolvingConverterBase<ConfigurationUpdate>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("Key", typeof(Guid), false),
        new ReferenceResolvingProperty("Version", typeof(int), false),
        new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new ReferenceResolvingProperty("Description", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new ReferenceResolvingProperty("CreatedAt", typeof(DateTime?), false),
        new ReferenceResolvingProperty("UpdatedAt", typeof(DateTime?), false),
        new ReferenceResolvingProperty("InstalledAt", typeof(DateTime?), false)
    ];

    public ConfigurationUpdateReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConfigurationUpdate target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 1:
                var Key = ReadValue<Guid>(ref reader, options);
                target.Key = Key;
                break;
            case 2:
                var Version = ReadValue<int>(ref reader, options);
                target.Version = Version;
                break;
            case 3:
                var Name = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = Name;
                break;
            case 4:
                var Description = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Description = Description;
                break;
            case 5:
                var CreatedAt = ReadValue<DateTime?>(ref reader, options);
                if (CreatedAt.HasValue)
                {
                  target.CreatedAt = CreatedAt.Value;
                }
                break;
            case 6:
                var UpdatedAt = ReadValue<DateTime?>(ref reader, options);
                if (UpdatedAt.HasValue)
                {
                  target.UpdatedAt = UpdatedAt.Value;
                }
                break;
            case 7:
                var InstalledAt = ReadValue<DateTime?>(ref reader, options);
                if (InstalledAt.HasValue)
                {
                  target.InstalledAt = InstalledAt.Value;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConfigurationUpdate target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
