#nullable enable
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ChatServerEndpointReferenceResolvingConverter : ReferenceResolvingConverterBase<ChatServerEndpoint>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("ClientId", typeof(Guid?), false),
        new ReferenceResolvingProperty("RawClient", typeof(GameClientDefinition), false),
        new ReferenceResolvingProperty("Client", typeof(DataModel.Configuration.GameClientDefinition), false),
        new ReferenceResolvingProperty("NetworkPort", typeof(int), false)
    ];

    public ChatServerEndpointReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ChatServerEndpoint target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 1:
                var ClientId = ReadValue<Guid?>(ref reader, options);
                if (ClientId.HasValue)
                {
                  target.ClientId = ClientId.Value;
                }
                break;
            case 2:
                var RawClient = ReadValue<GameClientDefinition>(ref reader, options);
                if (RawClient is not null)
                {
                  target.RawClient = RawClient;
                }
                break;
            case 3:
                var Client = ReadValue<DataModel.Configuration.GameClientDefinition>(ref reader, options);
                if (Client is not null)
                {
                  ((DataModel.Configuration.ServerEndpoint)target).Client = Client;
                }
                break;
            case 4:
                var NetworkPort = ReadValue<int>(ref reader, options);
                ((DataModel.Configuration.ServerEndpoint)target).NetworkPort = NetworkPort;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ChatServerEndpoint target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
