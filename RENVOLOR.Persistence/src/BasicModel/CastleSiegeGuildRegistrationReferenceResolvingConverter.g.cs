#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegeGuildRegistration"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeGuildRegistrationReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegeGuildRegistration>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("GuildId", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("GuildName", typeof(string), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Marks", typeof(int), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("RegistrationOrder", typeof(int), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeGuildRegistrationReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegeGuildRegistrationReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeGuildRegistration target, JsonSerializerOptions options)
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
                    target.GuildId = value;
                    break;
                }
            case 2:
                {
                    var value = (string?)ReadValue<string?>(ref reader, options);
                    if (value is not null)
                        target.GuildName = value;
                    break;
                }
            case 3:
                {
                    var value = (int)ReadValue<int>(ref reader, options);
                    target.Marks = value;
                    break;
                }
            case 4:
                {
                    var value = (int)ReadValue<int>(ref reader, options);
                    target.RegistrationOrder = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeGuildRegistration target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
