using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;


namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CashShopCoinGrantReferenceResolvingConverter
    : ReferenceResolvingConverterBase<CashShopCoinGrant>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(System.Guid), false),
        new("AccountId", typeof(System.Guid), false),
        new("CoinType", typeof(RENVOLOR.DataModel.Configuration.CashShopCoinType), false),
        new("Amount", typeof(int), false),
        new("Reason", typeof(string), false),
        new("GrantedBy", typeof(string), false),
        new("Reference", typeof(string), false),
        new("CreatedAt", typeof(System.DateTime), false),
        new("AppliedAt", typeof(System.DateTime?), false),
    ];

    public CashShopCoinGrantReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, CashShopCoinGrant target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                {
                    var value_0 = ReadValue<System.Guid>(ref reader, options);
                    target.Id = value_0;
                    break;
                }
            case 1:
                {
                    var value_1 = ReadValue<System.Guid>(ref reader, options);
                    target.AccountId = value_1;
                    break;
                }
            case 2:
                {
                    var value_2 = ReadValue<RENVOLOR.DataModel.Configuration.CashShopCoinType>(ref reader, options);
                    target.CoinType = value_2;
                    break;
                }
            case 3:
                {
                    var value_3 = ReadValue<int>(ref reader, options);
                    target.Amount = value_3;
                    break;
                }
            case 4:
                {
                    var value_4 = ReadValue<string>(ref reader, options);
                    if (value_4 is not null)
                        target.Reason = value_4;
                    break;
                }
            case 5:
                {
                    var value_5 = ReadValue<string>(ref reader, options);
                    if (value_5 is not null)
                        target.GrantedBy = value_5;
                    break;
                }
            case 6:
                {
                    var value_6 = ReadValue<string>(ref reader, options);
                    if (value_6 is not null)
                        target.Reference = value_6;
                    break;
                }
            case 7:
                {
                    var value_7 = ReadValue<System.DateTime>(ref reader, options);
                    target.CreatedAt = value_7;
                    break;
                }
            case 8:
                {
                    var value_8 = ReadValue<System.DateTime?>(ref reader, options);
                    if (value_8 is not null)
                        target.AppliedAt = value_8;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
    protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, CashShopCoinGrant target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
