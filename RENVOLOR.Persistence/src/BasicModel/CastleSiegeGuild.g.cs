#nullable enable
using System;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel
{
    [System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class CastleSiegeGuildReferenceResolvingConverter : ReferenceResolvingConverterBase<CastleSiegeGuild>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("Id", typeof(Guid), false),
            new ReferenceResolvingProperty("GuildId", typeof(Guid), false),
            new ReferenceResolvingProperty("GuildName", typeof(string), false),
            new ReferenceResolvingProperty("Side", typeof(CastleSiegeJoinSide), false),
            new ReferenceResolvingProperty("Score", typeof(int), false),
            new ReferenceResolvingProperty("IsAllianceMaster", typeof(bool), false),
        ];

        public CastleSiegeGuildReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) { }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CastleSiegeGuild target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0: // Id (declared in CastleSiegeGuild)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.Id = value;
                        break;
                    }
                case 1: // GuildId (declared in CastleSiegeGuild)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.GuildId = value;
                        break;
                    }
                case 2: // GuildName (declared in CastleSiegeGuild)
                    {
                        var value = ReadValue<string>(ref reader, options);
                        if (value is not null)
                        {
                            target.GuildName = value;
                        }
                        break;
                    }
                case 3: // Side (declared in CastleSiegeGuild)
                    {
                        var value = ReadValue<CastleSiegeJoinSide>(ref reader, options);
                        target.Side = value;
                        break;
                    }
                case 4: // Score (declared in CastleSiegeGuild)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.Score = value;
                        break;
                    }
                case 5: // IsAllianceMaster (declared in CastleSiegeGuild)
                    {
                        var value = ReadValue<bool>(ref reader, options);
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
}
