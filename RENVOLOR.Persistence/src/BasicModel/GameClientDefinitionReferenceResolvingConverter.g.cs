using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Network.PlugIns;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameClientDefinitionReferenceResolvingConverter
    : ReferenceResolvingConverterBase<GameClientDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
new ReferenceResolvingProperty("Season", typeof(byte), false),
new ReferenceResolvingProperty("Episode", typeof(byte), false),
new ReferenceResolvingProperty("Language", typeof(ClientLanguage), false),
new ReferenceResolvingProperty("Version", typeof(byte[]), false),
new ReferenceResolvingProperty("Serial", typeof(byte[]), false),
new ReferenceResolvingProperty("Description", typeof(string), false)
    };

    public GameClientDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameClientDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value_Id = ReadValue<System.Guid>(ref reader, options);
                target.Id = value_Id;
                break;
            }
            case 1:
            {
                var value_Season = ReadValue<byte>(ref reader, options);
                target.Season = value_Season;
                break;
            }
            case 2:
            {
                var value_Episode = ReadValue<byte>(ref reader, options);
                target.Episode = value_Episode;
                break;
            }
            case 3:
            {
                var value_Language = ReadValue<ClientLanguage>(ref reader, options);
                target.Language = value_Language;
                break;
            }
            case 4:
            {
                var value_Version = ReadValue<byte[]>(ref reader, options);
                if (value_Version is not null)
                {
                    target.Version = value_Version;
                }
                break;
            }
            case 5:
            {
                var value_Serial = ReadValue<byte[]>(ref reader, options);
                if (value_Serial is not null)
                {
                    target.Serial = value_Serial;
                }
                break;
            }
            case 6:
            {
                var value_Description = ReadValue<string>(ref reader, options);
                if (value_Description is not null)
                {
                    target.Description = value_Description;
                }
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameClientDefinition target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
