#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegeUpgradeDefinition"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeUpgradeDefinitionReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegeUpgradeDefinition>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Level", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RequiredJewelOfGuardianCount", typeof(int), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RequiredZen", typeof(int), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Value", typeof(int), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeUpgradeDefinitionReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegeUpgradeDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeUpgradeDefinition target, JsonSerializerOptions options)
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
                    target.Level = value;
                    break;
                }
            case 2:
                {
                    var value = (int)ReadValue<int>(ref reader, options);
                    target.RequiredJewelOfGuardianCount = value;
                    break;
                }
            case 3:
                {
                    var value = (int)ReadValue<int>(ref reader, options);
                    target.RequiredZen = value;
                    break;
                }
            case 4:
                {
                    var value = (int)ReadValue<int>(ref reader, options);
                    target.Value = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeUpgradeDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
