using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class FriendReferenceResolvingConverter
    : ReferenceResolvingConverterBase<Friend>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
new ReferenceResolvingProperty("CharacterId", typeof(System.Guid), false),
new ReferenceResolvingProperty("FriendId", typeof(System.Guid), false),
new ReferenceResolvingProperty("Accepted", typeof(bool), false),
new ReferenceResolvingProperty("RequestOpen", typeof(bool), false)
    };

    public FriendReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, Friend target, JsonSerializerOptions options)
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
                var value_CharacterId = ReadValue<System.Guid>(ref reader, options);
                target.CharacterId = value_CharacterId;
                break;
            }
            case 2:
            {
                var value_FriendId = ReadValue<System.Guid>(ref reader, options);
                target.FriendId = value_FriendId;
                break;
            }
            case 3:
            {
                var value_Accepted = ReadValue<bool>(ref reader, options);
                target.Accepted = value_Accepted;
                break;
            }
            case 4:
            {
                var value_RequestOpen = ReadValue<bool>(ref reader, options);
                target.RequestOpen = value_RequestOpen;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, Friend target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
