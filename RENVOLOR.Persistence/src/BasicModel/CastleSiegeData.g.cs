#nullable enable
using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel
{
    [System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class CastleSiegeDataReferenceResolvingConverter : ReferenceResolvingConverterBase<CastleSiegeData>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("npcStates", typeof(CastleSiegeNpcState), true),
            new ReferenceResolvingProperty("guilds", typeof(CastleSiegeGuild), true),
            new ReferenceResolvingProperty("Id", typeof(Guid), false),
            new ReferenceResolvingProperty("OwnerGuildId", typeof(Guid?), false),
            new ReferenceResolvingProperty("IsOccupied", typeof(bool), false),
            new ReferenceResolvingProperty("TaxChaos", typeof(byte), false),
            new ReferenceResolvingProperty("TaxStore", typeof(byte), false),
            new ReferenceResolvingProperty("TaxHunt", typeof(int), false),
            new ReferenceResolvingProperty("IsHuntZoneEnabled", typeof(bool), false),
            new ReferenceResolvingProperty("TributeMoney", typeof(long), false),
        ];

        public CastleSiegeDataReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) { }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CastleSiegeData target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 2: // Id (declared in CastleSiegeData)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.Id = value;
                        break;
                    }
                case 3: // OwnerGuildId (declared in CastleSiegeData)
                    {
                        var value = ReadValue<Guid?>(ref reader, options);
                        if (value is not null)
                        {
                            target.OwnerGuildId = value;
                        }
                        break;
                    }
                case 4: // IsOccupied (declared in CastleSiegeData)
                    {
                        var value = ReadValue<bool>(ref reader, options);
                        target.IsOccupied = value;
                        break;
                    }
                case 5: // TaxChaos (declared in CastleSiegeData)
                    {
                        var value = ReadValue<byte>(ref reader, options);
                        target.TaxChaos = value;
                        break;
                    }
                case 6: // TaxStore (declared in CastleSiegeData)
                    {
                        var value = ReadValue<byte>(ref reader, options);
                        target.TaxStore = value;
                        break;
                    }
                case 7: // TaxHunt (declared in CastleSiegeData)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.TaxHunt = value;
                        break;
                    }
                case 8: // IsHuntZoneEnabled (declared in CastleSiegeData)
                    {
                        var value = ReadValue<bool>(ref reader, options);
                        target.IsHuntZoneEnabled = value;
                        break;
                    }
                case 9: // TributeMoney (declared in CastleSiegeData)
                    {
                        var value = ReadValue<long>(ref reader, options);
                        target.TributeMoney = value;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CastleSiegeData target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0: // npcStates (declared in CastleSiegeData)
                    {
                        var value = ReadValue<CastleSiegeNpcState>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawNpcStates;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                case 1: // guilds (declared in CastleSiegeData)
                    {
                        var value = ReadValue<CastleSiegeGuild>(ref reader, options);
                        if (value is not null)
                        {
                            var collection = target.RawGuilds;
                            if (!collection.Contains(value))
                            {
                                collection.Add(value);
                            }
                        }
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}
