using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeDataReferenceResolvingConverter : ReferenceResolvingConverterBase<CastleSiegeData>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("RawNpcStates", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState), true),
        new ReferenceResolvingProperty("RawGuilds", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuild), true),
        new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("OwnerGuildId", typeof(global::System.Guid?), false),
        new ReferenceResolvingProperty("IsOccupied", typeof(bool), false),
        new ReferenceResolvingProperty("TaxChaos", typeof(byte), false),
        new ReferenceResolvingProperty("TaxStore", typeof(byte), false),
        new ReferenceResolvingProperty("TaxHunt", typeof(int), false),
        new ReferenceResolvingProperty("IsHuntZoneEnabled", typeof(bool), false),
        new ReferenceResolvingProperty("TributeMoney", typeof(long), false),
    };

    public CastleSiegeDataReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CastleSiegeData target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 2:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value;
                break;
            }

            case 3:
            {
                var value = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value.HasValue)
                {
                    target.OwnerGuildId = value;
                    return;
                }

                break;
            }

            case 4:
            {
                var value = ReadValue<global::System.Boolean>(ref reader, options);
                target.IsOccupied = value;
                break;
            }

            case 5:
            {
                var value = ReadValue<global::System.Byte>(ref reader, options);
                target.TaxChaos = value;
                break;
            }

            case 6:
            {
                var value = ReadValue<global::System.Byte>(ref reader, options);
                target.TaxStore = value;
                break;
            }

            case 7:
            {
                var value = ReadValue<global::System.Int32>(ref reader, options);
                target.TaxHunt = value;
                break;
            }

            case 8:
            {
                var value = ReadValue<global::System.Boolean>(ref reader, options);
                target.IsHuntZoneEnabled = value;
                break;
            }

            case 9:
            {
                var value = ReadValue<global::System.Int64>(ref reader, options);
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
            case 0:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeNpcState>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawNpcStates;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            case 1:
            {
                var item = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.CastleSiegeGuild>(ref reader, options);
                if (item != null)
                {
                    var collection = target.RawGuilds;
                    if (!collection.Contains(item))
                    {
                        collection.Add(item);
                    }
                }

                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
