namespace RENVOLOR.Persistence.BasicModel;

using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemCraftingResultItemReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemCraftingResultItem>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("itemDefinition", typeof(ItemDefinition), false),
        new ReferenceResolvingProperty("RandomMinimumLevel", typeof(byte), false),
        new ReferenceResolvingProperty("RandomMaximumLevel", typeof(byte), false),
        new ReferenceResolvingProperty("Durability", typeof(byte?), false),
        new ReferenceResolvingProperty("Reference", typeof(byte), false),
        new ReferenceResolvingProperty("AddLevel", typeof(byte), false),
    };

    public ItemCraftingResultItemReferenceResolvingConverter(Type[]? ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    { }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemCraftingResultItem target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 1:
            {
                var value = ReadValue<ItemDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawItemDefinition = value;
                }
                break;
            }
            case 2:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.RandomMinimumLevel = value;
                break;
            }
            case 3:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.RandomMaximumLevel = value;
                break;
            }
            case 4:
            {
                var value = ReadValue<byte?>(ref reader, options);
                if (value is not null)
                {
                    target.Durability = value;
                }
                break;
            }
            case 5:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.Reference = value;
                break;
            }
            case 6:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.AddLevel = value;
                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemCraftingResultItem target, JsonSerializerOptions options)
    {
        throw new ArgumentOutOfRangeException(nameof(index), index, null);
    }
}
