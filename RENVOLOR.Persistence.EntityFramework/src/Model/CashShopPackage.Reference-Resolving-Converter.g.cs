namespace RENVOLOR.Persistence.EntityFramework.Model;

using System;
using System.Text.Json;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CashShopPackageReferenceResolvingConverter : ReferenceResolvingConverterBase<CashShopPackage>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("RawProducts", typeof(Model.CashShopProduct), true),
            new ReferenceResolvingProperty("PackageSequence", typeof(int), false),
            new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
            new ReferenceResolvingProperty("Price", typeof(int), false),
            new ReferenceResolvingProperty("CoinType", typeof(RENVOLOR.DataModel.Configuration.CashShopCoinType), false),
            new ReferenceResolvingProperty("IsForSale", typeof(bool), false),
            new ReferenceResolvingProperty("IsGiftable", typeof(bool), false),
            new ReferenceResolvingProperty("IsBundle", typeof(bool), false),
        ];

    public CashShopPackageReferenceResolvingConverter(System.Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        CashShopPackage target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                {
                    var value = ReadValue<System.Guid>(ref reader, options);
                    target.Id = value;
                    break;
                }

            case 2:
                {
                    var value = ReadValue<int>(ref reader, options);
                    target.PackageSequence = value;
                    break;
                }

            case 3:
                {
                    var value = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                    target.Name = value;
                    break;
                }

            case 4:
                {
                    var value = ReadValue<int>(ref reader, options);
                    target.Price = value;
                    break;
                }

            case 5:
                {
                    var value = ReadValue<RENVOLOR.DataModel.Configuration.CashShopCoinType>(ref reader, options);
                    target.CoinType = value;
                    break;
                }

            case 6:
                {
                    var value = ReadValue<bool>(ref reader, options);
                    target.IsForSale = value;
                    break;
                }

            case 7:
                {
                    var value = ReadValue<bool>(ref reader, options);
                    target.IsGiftable = value;
                    break;
                }

            case 8:
                {
                    var value = ReadValue<bool>(ref reader, options);
                    target.IsBundle = value;
                    break;
                }

            default:
                throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        CashShopPackage target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
                {
                    var value = ReadValue<Model.CashShopProduct>(ref reader, options);
                    if (value is not null)
                    {
                        var collection = target.RawProducts;
                        if (!collection.Contains(value))
                        {
                            collection.Add(value);
                        }
                    }

                    break;
                }

            default:
                throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
