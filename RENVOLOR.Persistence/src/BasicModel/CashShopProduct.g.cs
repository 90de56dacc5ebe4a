#nullable enable
using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel
{
    [System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class CashShopProductReferenceResolvingConverter : ReferenceResolvingConverterBase<CashShopProduct>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("Id", typeof(Guid), false),
            new ReferenceResolvingProperty("itemDefinition", typeof(ItemDefinition), false),
            new ReferenceResolvingProperty("ProductSequence", typeof(int), false),
            new ReferenceResolvingProperty("PriceSequence", typeof(int), false),
            new ReferenceResolvingProperty("Price", typeof(int), false),
            new ReferenceResolvingProperty("ItemLevel", typeof(byte), false),
            new ReferenceResolvingProperty("Quantity", typeof(int), false),
            new ReferenceResolvingProperty("Duration", typeof(TimeSpan), false),
        ];

        public CashShopProductReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) { }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CashShopProduct target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0: // Id (declared in CashShopProduct)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.Id = value;
                        break;
                    }
                case 1: // itemDefinition (declared in CashShopProduct)
                    {
                        var value = ReadValue<ItemDefinition>(ref reader, options);
                        if (value is not null)
                        {
                            target.RawItemDefinition = value;
                        }
                        break;
                    }
                case 2: // ProductSequence (declared in CashShopProduct)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.ProductSequence = value;
                        break;
                    }
                case 3: // PriceSequence (declared in CashShopProduct)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.PriceSequence = value;
                        break;
                    }
                case 4: // Price (declared in CashShopProduct)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.Price = value;
                        break;
                    }
                case 5: // ItemLevel (declared in CashShopProduct)
                    {
                        var value = ReadValue<byte>(ref reader, options);
                        target.ItemLevel = value;
                        break;
                    }
                case 6: // Quantity (declared in CashShopProduct)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.Quantity = value;
                        break;
                    }
                case 7: // Duration (declared in CashShopProduct)
                    {
                        var value = ReadValue<TimeSpan>(ref reader, options);
                        target.Duration = value;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CashShopProduct target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
