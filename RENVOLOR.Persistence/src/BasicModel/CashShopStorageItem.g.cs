#nullable enable
using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel
{
    [System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class CashShopStorageItemReferenceResolvingConverter : ReferenceResolvingConverterBase<CashShopStorageItem>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
        [
            new ReferenceResolvingProperty("Id", typeof(Guid), false),
            new ReferenceResolvingProperty("AccountId", typeof(Guid), false),
            new ReferenceResolvingProperty("ProductSequence", typeof(int), false),
            new ReferenceResolvingProperty("PriceSequence", typeof(int), false),
            new ReferenceResolvingProperty("IsGift", typeof(bool), false),
            new ReferenceResolvingProperty("GiftSenderName", typeof(string), false),
            new ReferenceResolvingProperty("GiftMessage", typeof(string), false),
            new ReferenceResolvingProperty("AddedAt", typeof(DateTime), false),
        ];

        public CashShopStorageItemReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) { }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CashShopStorageItem target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0: // Id (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.Id = value;
                        break;
                    }
                case 1: // AccountId (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<Guid>(ref reader, options);
                        target.AccountId = value;
                        break;
                    }
                case 2: // ProductSequence (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.ProductSequence = value;
                        break;
                    }
                case 3: // PriceSequence (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<int>(ref reader, options);
                        target.PriceSequence = value;
                        break;
                    }
                case 4: // IsGift (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<bool>(ref reader, options);
                        target.IsGift = value;
                        break;
                    }
                case 5: // GiftSenderName (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<string>(ref reader, options);
                        if (value is not null)
                        {
                            target.GiftSenderName = value;
                        }
                        break;
                    }
                case 6: // GiftMessage (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<string>(ref reader, options);
                        if (value is not null)
                        {
                            target.GiftMessage = value;
                        }
                        break;
                    }
                case 7: // AddedAt (declared in CashShopStorageItem)
                    {
                        var value = ReadValue<DateTime>(ref reader, options);
                        target.AddedAt = value;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CashShopStorageItem target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
