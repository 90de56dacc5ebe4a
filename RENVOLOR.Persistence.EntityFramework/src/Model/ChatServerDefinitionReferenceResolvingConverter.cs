#nullable enable
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ChatServerDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ChatServerDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), false),
        new ReferenceResolvingProperty("RawEndpoints", typeof(ChatServerEndpoint), true),
        new ReferenceResolvingProperty("ServerId", typeof(byte), false),
        new ReferenceResolvingProperty("Description", typeof(string), false),
        new ReferenceResolvingProperty("MaximumConnections", typeof(int), false),
        new ReferenceResolvingProperty("ClientTimeout", typeof(TimeSpan), false),
        new ReferenceResolvingProperty("ClientCleanUpInterval", typeof(TimeSpan), false),
        new ReferenceResolvingProperty("RoomCleanUpInterval", typeof(TimeSpan), false)
    ];

    public ChatServerDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ChatServerDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var Id = ReadValue<Guid>(ref reader, options);
                target.Id = Id;
                break;
            case 2:
                var ServerId = ReadValue<byte>(ref reader, options);
                target.ServerId = ServerId;
                break;
            case 3:
                var Description = ReadValue<string>(ref reader, options);
                if (Description is not null)
                {
                  target.Description = Description;
                }
                break;
            case 4:
                var MaximumConnections = ReadValue<int>(ref reader, options);
                target.MaximumConnections = MaximumConnections;
                break;
            case 5:
                var ClientTimeout = ReadValue<TimeSpan>(ref reader, options);
                target.ClientTimeout = ClientTimeout;
                break;
            case 6:
                var ClientCleanUpInterval = ReadValue<TimeSpan>(ref reader, options);
                target.ClientCleanUpInterval = ClientCleanUpInterval;
                break;
            case 7:
                var RoomCleanUpInterval = ReadValue<TimeSpan>(ref reader, options);
                target.RoomCleanUpInterval = RoomCleanUpInterval;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ChatServerDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
                var RawEndpoints = ReadValue<ChatServerEndpoint>(ref reader, options);
                if (RawEndpoints is not null)
                {
                    var collection = target.RawEndpoints;
                    if (!collection.Contains(RawEndpoints))
                    {
                        collection.Add(RawEndpoints);
                    }
                }
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
