#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegePendingReward"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegePendingRewardReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegePendingReward>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("CharacterId", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("ItemDefinitionId", typeof(global::System.Guid), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegePendingRewardReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegePendingRewardReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegePendingReward target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                {
                    var value = (global::System.Guid)ReadValue<global::System.Guid>(ref reader, options);
                    target.Id = value;
                    break;
                }
            case 1:
                {
                    var value = (global::System.Guid)ReadValue<global::System.Guid>(ref reader, options);
                    target.CharacterId = value;
                    break;
                }
            case 2:
                {
                    var value = (global::System.Guid)ReadValue<global::System.Guid>(ref reader, options);
                    target.ItemDefinitionId = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegePendingReward target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
