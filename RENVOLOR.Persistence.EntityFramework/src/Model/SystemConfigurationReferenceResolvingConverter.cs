#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Text.Json;
using RENVOLOR.Network;
using RENVOLOR.Persistence.Json;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SystemConfigurationReferenceResolvingConverter : ReferenceResolvingConverterBase<SystemConfiguration>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(global::System.Guid), isList: false),
        new("IpResolver", typeof(global::RENVOLOR.Network.IpResolverType), isList: false),
        new("IpResolverParameter", typeof(string), isList: false),
        new("AutoStart", typeof(bool), isList: false),
        new("AutoUpdateSchema", typeof(bool), isList: false),
        new("ReadConsoleInput", typeof(bool), isList: false),
        new("TimeZoneId", typeof(string), isList: false),
        new("NetworkAnalyzerLiveBufferSize", typeof(int), isList: false),
        new("NetworkObservationArchivePath", typeof(string), isList: false),
        new("NetworkObservationMaxSessionSizeMb", typeof(int), isList: false),
        new("NetworkObservationMaxTotalSizeMb", typeof(int), isList: false),
        new("NetworkObservationRetentionDays", typeof(int), isList: false)
    };

    public SystemConfigurationReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, SystemConfiguration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                global::System.Guid resolvedId = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = resolvedId;
                break;
            case 1:
                global::RENVOLOR.Network.IpResolverType resolvedIpResolver = ReadValue<global::RENVOLOR.Network.IpResolverType>(ref reader, options);
                target.IpResolver = resolvedIpResolver;
                break;
            case 2:
                string resolvedIpResolverParameter = ReadValue<string>(ref reader, options);
                if (resolvedIpResolverParameter is not null)
                {
                    target.IpResolverParameter = resolvedIpResolverParameter;
                }
                break;
            case 3:
                bool resolvedAutoStart = ReadValue<bool>(ref reader, options);
                target.AutoStart = resolvedAutoStart;
                break;
            case 4:
                bool resolvedAutoUpdateSchema = ReadValue<bool>(ref reader, options);
                target.AutoUpdateSchema = resolvedAutoUpdateSchema;
                break;
            case 5:
                bool resolvedReadConsoleInput = ReadValue<bool>(ref reader, options);
                target.ReadConsoleInput = resolvedReadConsoleInput;
                break;
            case 6:
                string resolvedTimeZoneId = ReadValue<string>(ref reader, options);
                if (resolvedTimeZoneId is not null)
                {
                    target.TimeZoneId = resolvedTimeZoneId;
                }
                break;
            case 7:
                int resolvedNetworkAnalyzerLiveBufferSize = ReadValue<int>(ref reader, options);
                target.NetworkAnalyzerLiveBufferSize = resolvedNetworkAnalyzerLiveBufferSize;
                break;
            case 8:
                string resolvedNetworkObservationArchivePath = ReadValue<string>(ref reader, options);
                if (resolvedNetworkObservationArchivePath is not null)
                {
                    target.NetworkObservationArchivePath = resolvedNetworkObservationArchivePath;
                }
                break;
            case 9:
                int resolvedNetworkObservationMaxSessionSizeMb = ReadValue<int>(ref reader, options);
                target.NetworkObservationMaxSessionSizeMb = resolvedNetworkObservationMaxSessionSizeMb;
                break;
            case 10:
                int resolvedNetworkObservationMaxTotSizeMb = ReadValue<int>(ref reader, options);
                target.NetworkObservationMaxTotalSizeMb = resolvedNetworkObservationMaxTotSizeMb;
                break;
            case 11:
                int resolvedNetworkObservationRetentionDays = ReadValue<int>(ref reader, options);
                target.NetworkObservationRetentionDays = resolvedNetworkObservationRetentionDays;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, SystemConfiguration target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
