#nullable enable

using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

/// <summary>
/// Generated reference-resolving converter for <see cref="CastleSiegeStateScheduleEntry"/>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CastleSiegeStateScheduleEntryReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.CastleSiegeStateScheduleEntry>
{
    private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
    {
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("State", typeof(global::RENVOLOR.DataModel.Configuration.CastleSiegeState), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("DayOfWeek", typeof(global::System.DayOfWeek), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Hour", typeof(byte), isCollection: false),
        new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Minute", typeof(byte), isCollection: false),
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CastleSiegeStateScheduleEntryReferenceResolvingConverter"/> class.
    /// </summary>
    /// <param name="ignoredTypes">Types ignored during reference identification.</param>
    public CastleSiegeStateScheduleEntryReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeStateScheduleEntry target, JsonSerializerOptions options)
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
                    var value = (global::RENVOLOR.DataModel.Configuration.CastleSiegeState)ReadValue<global::RENVOLOR.DataModel.Configuration.CastleSiegeState>(ref reader, options);
                    target.State = value;
                    break;
                }
            case 2:
                {
                    var value = (global::System.DayOfWeek)ReadValue<global::System.DayOfWeek>(ref reader, options);
                    target.DayOfWeek = value;
                    break;
                }
            case 3:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.Hour = value;
                    break;
                }
            case 4:
                {
                    var value = (byte)ReadValue<byte>(ref reader, options);
                    target.Minute = value;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, global::RENVOLOR.Persistence.BasicModel.CastleSiegeStateScheduleEntry target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
