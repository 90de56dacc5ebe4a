#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class JewelBankBalanceReferenceResolvingConverter : ReferenceResolvingConverterBase<JewelBankBalance>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(System.Guid), false),
        new("AccountId", typeof(System.Guid), false),
        new("JewelKey", typeof(string), false),
        new("Count", typeof(int), false)
    };

    public JewelBankBalanceReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        JewelBankBalance target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value0 = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value0;
                return;
            case 1:
                var value1 = ReadValue<global::System.Guid>(ref reader, options);
                target.AccountId = value1;
                return;
            case 2:
                var value2 = ReadValue<global::System.String?>(ref reader, options);
                if (value2 is not null) { target.JewelKey = value2; }
                return;
            case 3:
                var value3 = ReadValue<global::System.Int32>(ref reader, options);
                target.Count = value3;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        JewelBankBalance target,
        JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }

}
