#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegeNpcState"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeNpcStateReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegeNpcState>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("MonsterNumber", typeof(short), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("InstanceId", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DefenseLevel", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RegenLevel", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("LifeLevel", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("CurrentHp", typeof(int), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeNpcStateReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegeNpcStateReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeNpcState target, JsonSerializerOptions options)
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
                    var value = (short)ReadValue<short>(ref reader, options);
                    target.MonsterNumber = value;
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
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.DefenseLevel = value;
                    break;
                }
            case 4:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.RegenLevel = value;
                    break;
                }
            case 5:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.LifeLevel = value;
                    break;
                }
            case 6:
                {
                    var value = (int)ReadValue<int>(ref reader, options);
                    target.CurrentHp = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeNpcState target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
