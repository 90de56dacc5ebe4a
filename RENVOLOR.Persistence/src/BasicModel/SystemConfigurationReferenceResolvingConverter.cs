using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SystemConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<SystemConfiguration>
{
    public SystemConfigurationReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("IpResolver", typeof(RENVOLOR.Network.IpResolverType), false),
        new("IpResolverParameter", typeof(string), false),
        new("AutoStart", typeof(bool), false),
        new("AutoUpdateSchema", typeof(bool), false),
        new("ReadConsoleInput", typeof(bool), false),
        new("TimeZoneId", typeof(string), false),
        new("NetworkAnalyzerLiveBufferSize", typeof(int), false),
        new("NetworkObservationArchivePath", typeof(string), false),
        new("NetworkObservationMaxSessionSizeMb", typeof(int), false),
        new("NetworkObservationMaxTotalSizeMb", typeof(int), false),
        new("NetworkObservationRetentionDays", typeof(int), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, SystemConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 1:
            {
                var value = ReadValue<RENVOLOR.Network.IpResolverType>(ref reader, options);
                target.IpResolver = value;
                break;
            }
            case 2:
            {
                if (ReadValue<string>(ref reader, options) is { } value)
                {
                    target.IpResolverParameter = value;
                }
                break;
            }
            case 3:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.AutoStart = value;
                break;
            }
            case 4:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.AutoUpdateSchema = value;
                break;
            }
            case 5:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.ReadConsoleInput = value;
                break;
            }
            case 6:
            {
                if (ReadValue<string>(ref reader, options) is { } value)
                {
                    target.TimeZoneId = value;
                }
                break;
            }
            case 7:
            {
                var value = ReadValue<int>(ref reader, options);
                target.NetworkAnalyzerLiveBufferSize = value;
                break;
            }
            case 8:
            {
                if (ReadValue<string>(ref reader, options) is { } value)
                {
                    target.NetworkObservationArchivePath = value;
                }
                break;
            }
            case 9:
            {
                var value = ReadValue<int>(ref reader, options);
                target.NetworkObservationMaxSessionSizeMb = value;
                break;
            }
            case 10:
            {
                var value = ReadValue<int>(ref reader, options);
                target.NetworkObservationMaxTotalSizeMb = value;
                break;
            }
            case 11:
            {
                var value = ReadValue<int>(ref reader, options);
                target.NetworkObservationRetentionDays = value;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, SystemConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
