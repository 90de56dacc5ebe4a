using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;


namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CashShopPackageReferenceResolvingConverter
    : ReferenceResolvingConverterBase<CashShopPackage>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(System.Guid), false),
        new("products", typeof(CashShopProduct), true),
        new("PackageSequence", typeof(int), false),
        new("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new("Price", typeof(int), false),
        new("CoinType", typeof(RENVOLOR.DataModel.Configuration.CashShopCoinType), false),
        new("IsForSale", typeof(bool), false),
        new("IsGiftable", typeof(bool), false),
        new("IsBundle", typeof(bool), false),
    ];

    public CashShopPackageReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(int index, ref System.Text.Json.Utf8JsonReader reader, CashShopPackage target,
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
            case 2:
                {
                    var value_2 = ReadValue<int>(ref reader, options);
                    target.PackageSequence = value_2;
                    break;
                }
            case 3:
                {
                    var value_3 = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                    target.Name = value_3;
                    break;
                }
            case 4:
                {
                    var value_4 = ReadValue<int>(ref reader, options);
                    target.Price = value_4;
                    break;
                }
            case 5:
                {
                    var value_5 = ReadValue<RENVOLOR.DataModel.Configuration.CashShopCoinType>(ref reader, options);
                    target.CoinType = value_5;
                    break;
                }
            case 6:
                {
                    var value_6 = ReadValue<bool>(ref reader, options);
                    target.IsForSale = value_6;
                    break;
                }
            case 7:
                {
                    var value_7 = ReadValue<bool>(ref reader, options);
                    target.IsGiftable = value_7;
                    break;
                }
            case 8:
                {
                    var value_8 = ReadValue<bool>(ref reader, options);
                    target.IsBundle = value_8;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
    protected override void ReadCollectionItem(int index, ref System.Text.Json.Utf8JsonReader reader, CashShopPackage target,
        System.Text.Json.JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
                {
                    var value_1 = ReadValue<CashShopProduct>(ref reader, options);
                    if (value_1 is null)
                        break;
                    var targetCollection_0 = target.RawProducts;
                    if (targetCollection_0.Contains(value_1))
                        break;
                    targetCollection_0.Add(value_1);
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
