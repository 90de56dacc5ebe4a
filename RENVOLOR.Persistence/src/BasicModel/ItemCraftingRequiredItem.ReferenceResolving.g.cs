namespace RENVOLOR.Persistence.BasicModel;

using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemCraftingRequiredItemReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemCraftingRequiredItem>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("possibleItems", typeof(ItemDefinition), true),
        new ReferenceResolvingProperty("requiredItemOptions", typeof(ItemOptionType), true),
        new ReferenceResolvingProperty("MinimumItemLevel", typeof(byte), false),
        new ReferenceResolvingProperty("MaximumItemLevel", typeof(byte), false),
        new ReferenceResolvingProperty("MinimumAmount", typeof(byte), false),
        new ReferenceResolvingProperty("MaximumAmount", typeof(byte), false),
        new ReferenceResolvingProperty("SuccessResult", typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult), false),
        new ReferenceResolvingProperty("FailResult", typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult), false),
        new ReferenceResolvingProperty("NpcPriceDivisor", typeof(int), false),
        new ReferenceResolvingProperty("AddPercentage", typeof(byte), false),
        new ReferenceResolvingProperty("Reference", typeof(byte), false),
    };

    public ItemCraftingRequiredItemReferenceResolvingConverter(Type[]? ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    { }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemCraftingRequiredItem target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 3:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.MinimumItemLevel = value;
                break;
            }
            case 4:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.MaximumItemLevel = value;
                break;
            }
            case 5:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.MinimumAmount = value;
                break;
            }
            case 6:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.MaximumAmount = value;
                break;
            }
            case 7:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult>(ref reader, options);
                target.SuccessResult = value;
                break;
            }
            case 8:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult>(ref reader, options);
                target.FailResult = value;
                break;
            }
            case 9:
            {
                var value = ReadValue<int>(ref reader, options);
                target.NpcPriceDivisor = value;
                break;
            }
            case 10:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.AddPercentage = value;
                break;
            }
            case 11:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.Reference = value;
                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemCraftingRequiredItem target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var item = ReadValue<ItemDefinition>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawPossibleItems;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            case 2:
            {
                var item = ReadValue<ItemOptionType>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawRequiredItemOptions;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}
