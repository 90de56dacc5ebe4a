#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegeNpcDefinition"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeNpcDefinitionReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegeNpcDefinition>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("monsterDefinition", typeof(global::RENVOLOR.Persistence.BasicModel.MonsterDefinition), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("InstanceId", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("IsPersistedToDatabase", typeof(bool), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DefaultSide", typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SpawnX", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("SpawnY", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Direction", typeof(global::RENVOLOR.DataModel.Configuration.Direction), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeNpcDefinitionReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegeNpcDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeNpcDefinition target, JsonSerializerOptions options)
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
                    var value = (global::RENVOLOR.Persistence.BasicModel.MonsterDefinition?)ReadValue<global::RENVOLOR.Persistence.BasicModel.MonsterDefinition?>(ref reader, options);
                    if (value is not null)
                        target.RawMonsterDefinition = value;
                    break;
                }
            case 2:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.InstanceId = value;
                    break;
                }
            case 3:
                {
                    var value = (bool)ReadValue<bool>(ref reader, options);
                    target.IsPersistedToDatabase = value;
                    break;
                }
            case 4:
                {
                    var value = (global::RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide)ReadValue<global::RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide>(ref reader, options);
                    target.DefaultSide = value;
                    break;
                }
            case 5:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.SpawnX = value;
                    break;
                }
            case 6:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.SpawnY = value;
                    break;
                }
            case 7:
                {
                    var value = (global::RENVOLOR.DataModel.Configuration.Direction)ReadValue<global::RENVOLOR.DataModel.Configuration.Direction>(ref reader, options);
                    target.Direction = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeNpcDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
