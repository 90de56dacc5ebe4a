#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text.Json;
using RENVOLOR.Persistence.Json;






namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemStorageReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemStorage>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    {
        new("Id", typeof(System.Guid), false),
        new("RawItems", typeof(RENVOLOR.Persistence.EntityFramework.Model.Item), true),
        new("Money", typeof(int), false)
    };

    public ItemStorageReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        ItemStorage target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value0 = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value0;
                return;
            case 2:
                var value2 = ReadValue<global::System.Int32>(ref reader, options);
                target.Money = value2;
                return;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }


    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        ItemStorage target,
        JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var itemValue1 = ReadValue<global::RENVOLOR.Persistence.EntityFramework.Model.Item?>(ref reader, options);
                if (itemValue1 is not null)
                {
                    var collection1 = target.RawItems;
                    if (!collection1.Contains(itemValue1))
                    {
                        collection1.Add(itemValue1);
                    }
                }
                return;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

}
