namespace RENVOLOR.Persistence.EntityFramework.Model;

using System;
using System.Text.Json;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CashShopProductReferenceResolvingConverter : ReferenceResolvingConverterBase<CashShopProduct>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("ItemDefinitionId", typeof(System.Guid?), false),
            new ReferenceResolvingProperty("RawItemDefinition", typeof(Model.ItemDefinition), false),
            new ReferenceResolvingProperty("ItemDefinition", typeof(RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false),
            new ReferenceResolvingProperty("ProductSequence", typeof(int), false),
            new ReferenceResolvingProperty("PriceSequence", typeof(int), false),
            new ReferenceResolvingProperty("Price", typeof(int), false),
            new ReferenceResolvingProperty("ItemLevel", typeof(byte), false),
            new ReferenceResolvingProperty("Quantity", typeof(int), false),
            new ReferenceResolvingProperty("Duration", typeof(System.TimeSpan), false),
        ];

    public CashShopProductReferenceResolvingConverter(System.Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        CashShopProduct target,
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

            case 1:
                {
                    var value = ReadValue<System.Guid?>(ref reader, options);
                    if (value is not null)
                    {
                        target.ItemDefinitionId = value;
                    }

                    break;
                }

            case 2:
                {
                    var value = ReadValue<Model.ItemDefinition>(ref reader, options);
                    if (value is not null)
                    {
                        target.RawItemDefinition = value;
                    }

                    break;
                }

            case 3:
                {
                    var value = ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemDefinition>(ref reader, options);
                    if (value is not null)
                    {
                        target.ItemDefinition = value;
                    }

                    break;
                }

            case 4:
                {
                    var value = ReadValue<int>(ref reader, options);
                    target.ProductSequence = value;
                    break;
                }

            case 5:
                {
                    var value = ReadValue<int>(ref reader, options);
                    target.PriceSequence = value;
                    break;
                }

            case 6:
                {
                    var value = ReadValue<int>(ref reader, options);
                    target.Price = value;
                    break;
                }

            case 7:
                {
                    var value = ReadValue<byte>(ref reader, options);
                    target.ItemLevel = value;
                    break;
                }

            case 8:
                {
                    var value = ReadValue<int>(ref reader, options);
                    target.Quantity = value;
                    break;
                }

            case 9:
                {
                    var value = ReadValue<System.TimeSpan>(ref reader, options);
                    target.Duration = value;
                    break;
                }

            default:
                throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        CashShopProduct target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
