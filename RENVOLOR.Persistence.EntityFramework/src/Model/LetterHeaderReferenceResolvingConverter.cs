#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class LetterHeaderReferenceResolvingConverter : ReferenceResolvingConverterBase<LetterHeader>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Receiver", typeof(RENVOLOR.Persistence.EntityFramework.Model.Character), false),
        new("ReceiverId", typeof(System.Guid), false),
        new("Id", typeof(System.Guid), false),
        new("SenderName", typeof(string), false),
        new("ReceiverName", typeof(string), false),
        new("Subject", typeof(string), false),
        new("LetterDate", typeof(System.DateTime), false),
        new("ReadFlag", typeof(bool), false)
    };

    public LetterHeaderReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        LetterHeader target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value0 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.Character?>(ref reader, options);
                if (value0 is not null) { target.Receiver = value0; }
                return;
            case 1:
                var value1 = ReadValue<global::System.Guid>(ref reader, options);
                target.ReceiverId = value1;
                return;
            case 2:
                var value2 = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value2;
                return;
            case 3:
                var value3 = ReadValue<global::System.String?>(ref reader, options);
                if (value3 is not null) { target.SenderName = value3; }
                return;
            case 4:
                var value4 = ReadValue<global::System.String?>(ref reader, options);
                if (value4 is not null) { target.ReceiverName = value4; }
                return;
            case 5:
                var value5 = ReadValue<global::System.String?>(ref reader, options);
                if (value5 is not null) { target.Subject = value5; }
                return;
            case 6:
                var value6 = ReadValue<global::System.DateTime>(ref reader, options);
                target.LetterDate = value6;
                return;
            case 7:
                var value7 = ReadValue<global::System.Boolean>(ref reader, options);
                target.ReadFlag = value7;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        LetterHeader target,
        JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

}
