#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class LetterBodyReferenceResolvingConverter : ReferenceResolvingConverterBase<LetterBody>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("HeaderId", typeof(System.Guid?), false),
        new("RawHeader", typeof(RENVOLOR.Persistence.EntityFramework.Model.LetterHeader), false),
        new("Header", typeof(RENVOLOR.Interfaces.LetterHeader), false),
        new("SenderAppearanceId", typeof(System.Guid?), false),
        new("RawSenderAppearance", typeof(RENVOLOR.Persistence.EntityFramework.Model.AppearanceData), false),
        new("SenderAppearance", typeof(RENVOLOR.DataModel.Entities.AppearanceData), false),
        new("Id", typeof(System.Guid), false),
        new("Message", typeof(string), false),
        new("Rotation", typeof(byte), false),
        new("Animation", typeof(byte), false)
    };

    public LetterBodyReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        LetterBody target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value0 = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value0.HasValue) { target.HeaderId = value0; }
                return;
            case 1:
                var value1 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.LetterHeader?>(ref reader, options);
                if (value1 is not null) { target.RawHeader = value1; }
                return;
            case 2:
                var value2 = ReadValue<global::RENVOLOR.Interfaces.LetterHeader?>(ref reader, options);
                if (value2 is not null) { target.Header = value2; }
                return;
            case 3:
                var value3 = ReadValue<global::System.Nullable<global::System.Guid>>(ref reader, options);
                if (value3.HasValue) { target.SenderAppearanceId = value3; }
                return;
            case 4:
                var value4 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.AppearanceData?>(ref reader, options);
                if (value4 is not null) { target.RawSenderAppearance = value4; }
                return;
            case 5:
                var value5 = ReadValue<global::RENVOLOR.DataModel.Entities.AppearanceData?>(ref reader, options);
                if (value5 is not null) { target.SenderAppearance = value5; }
                return;
            case 6:
                var value6 = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value6;
                return;
            case 7:
                var value7 = ReadValue<global::System.String?>(ref reader, options);
                if (value7 is not null) { target.Message = value7; }
                return;
            case 8:
                var value8 = ReadValue<global::System.Byte>(ref reader, options);
                target.Rotation = value8;
                return;
            case 9:
                var value9 = ReadValue<global::System.Byte>(ref reader, options);
                target.Animation = value9;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        LetterBody target,
        JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

}
