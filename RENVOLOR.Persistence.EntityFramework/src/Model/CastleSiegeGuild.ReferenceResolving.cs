using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeGuildReferenceResolvingConverter : ReferenceResolvingConverterBase<CastleSiegeGuild>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("GuildId", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("GuildName", typeof(string), false),
        new ReferenceResolvingProperty("Side", typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide), false),
        new ReferenceResolvingProperty("Score", typeof(int), false),
        new ReferenceResolvingProperty("IsAllianceMaster", typeof(bool), false),
    };

    public CastleSiegeGuildReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CastleSiegeGuild target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value;
                break;
            }

            case 1:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.GuildId = value;
                break;
            }

            case 2:
            {
                var value = ReadValue<string>(ref reader, options);
                if (value != null)
                {
                    target.GuildName = value;
                    return;
                }

                break;
            }

            case 3:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide>(ref reader, options);
                target.Side = value;
                break;
            }

            case 4:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.Score = value;
                break;
            }

            case 5:
            {
                var value = ReadValue<global::System.Boolean>(ref reader, options);
                target.IsAllianceMaster = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CastleSiegeGuild target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
