#nullable enable
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ConnectServerDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ConnectServerDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("ClientId", typeof(Guid?), false),
        new ReferenceResolvingProperty("RawClient", typeof(GameClientDefinition), false),
        new ReferenceResolvingProperty("Client", typeof(DataModel.Configuration.GameClientDefinition), false),
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("ServerId", typeof(byte), false),
        new ReferenceResolvingProperty("Description", typeof(string), false),
        new ReferenceResolvingProperty("DisconnectOnUnknownPacket", typeof(bool), false),
        new ReferenceResolvingProperty("MaximumReceiveSize", typeof(byte), false),
        new ReferenceResolvingProperty("ClientListenerPort", typeof(int), false),
        new ReferenceResolvingProperty("Timeout", typeof(TimeSpan), false),
        new ReferenceResolvingProperty("CurrentPatchVersion", typeof(byte[]), false),
        new ReferenceResolvingProperty("PatchAddress", typeof(string), false),
        new ReferenceResolvingProperty("MaxConnectionsPerAddress", typeof(int), false),
        new ReferenceResolvingProperty("CheckMaxConnectionsPerAddress", typeof(bool), false),
        new ReferenceResolvingProperty("MaxConnections", typeof(int), false),
        new ReferenceResolvingProperty("ListenerBacklog", typeof(int), false),
        new ReferenceResolvingProperty("MaxFtpRequests", typeof(int), false),
        new ReferenceResolvingProperty("MaxIpRequests", typeof(int), false),
        new ReferenceResolvingProperty("MaxServerListRequests", typeof(int), false)
    ];

    public ConnectServerDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ConnectServerDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var ClientId = ReadValue<Guid?>(ref reader, options);
                if (ClientId.HasValue)
                {
                  target.ClientId = ClientId.Value;
                }
                break;
            case 1:
                var RawClient = ReadValue<GameClientDefinition>(ref reader, options);
                if (RawClient is not null)
                {
                  target.RawClient = RawClient;
                }
                break;
            case 2:
                var Client = ReadValue<DataModel.Configuration.GameClientDefinition>(ref reader, options);
                if (Client is not null)
                {
                  target.Client = Client;
                }
                break;
            case 3:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 4:
                var ServerId = ReadValue<byte>(ref reader, options);
                target.ServerId = ServerId;
                break;
            case 5:
                var Description = ReadValue<string>(ref reader, options);
                if (Description is not null)
                {
                  target.Description = Description;
                }
                break;
            case 6:
                var DisconnectOnUnknownPacket = ReadValue<bool>(ref reader, options);
                target.DisconnectOnUnknownPacket = DisconnectOnUnknownPacket;
                break;
            case 7:
                var MaximumReceiveSize = ReadValue<byte>(ref reader, options);
                target.MaximumReceiveSize = MaximumReceiveSize;
                break;
            case 8:
                var ClientListenerPort = ReadValue<int>(ref reader, options);
                target.ClientListenerPort = ClientListenerPort;
                break;
            case 9:
                var Timeout = ReadValue<TimeSpan>(ref reader, options);
                target.Timeout = Timeout;
                break;
            case 10:
                var CurrentPatchVersion = ReadValue<byte[]>(ref reader, options);
                if (CurrentPatchVersion is not null)
                {
                  target.CurrentPatchVersion = CurrentPatchVersion;
                }
                break;
            case 11:
                var PatchAddress = ReadValue<string>(ref reader, options);
                if (PatchAddress is not null)
                {
                  target.PatchAddress = PatchAddress;
                }
                break;
            case 12:
                var MaxConnectionsPerAddress = ReadValue<int>(ref reader, options);
                target.MaxConnectionsPerAddress = MaxConnectionsPerAddress;
                break;
            case 13:
                var CheckMaxConnectionsPerAddress = ReadValue<bool>(ref reader, options);
                target.CheckMaxConnectionsPerAddress = CheckMaxConnectionsPerAddress;
                break;
            case 14:
                var MaxConnections = ReadValue<int>(ref reader, options);
                target.MaxConnections = MaxConnections;
                break;
            case 15:
                var ListenerBacklog = ReadValue<int>(ref reader, options);
                target.ListenerBacklog = ListenerBacklog;
                break;
            case 16:
                var MaxFtpRequests = ReadValue<int>(ref reader, options);
                target.MaxFtpRequests = MaxFtpRequests;
                break;
            case 17:
                var MaxIpRequests = ReadValue<int>(ref reader, options);
                target.MaxIpRequests = MaxIpRequests;
                break;
            case 18:
                var MaxServerListRequests = ReadValue<int>(ref reader, options);
                target.MaxServerListRequests = MaxServerListRequests;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ConnectServerDefinition target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
