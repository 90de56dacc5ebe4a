#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegeZoneDefinition"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeZoneDefinitionReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegeZoneDefinition>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("X1", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Y1", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("X2", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Y2", typeof(byte), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeZoneDefinitionReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegeZoneDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeZoneDefinition target, JsonSerializerOptions options)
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
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.X1 = value;
                    break;
                }
            case 2:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.Y1 = value;
                    break;
                }
            case 3:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.X2 = value;
                    break;
                }
            case 4:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.Y2 = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeZoneDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
