#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemLevelPriceReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemLevelPrice> {

    public ItemLevelPriceReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemLevelPrice target, JsonSerializerOptions options) {
        switch(index) {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);;
                target.Id = value_0;
                break;
            case 1:
                var value_1 = ReadValue<System.Int32>(ref reader, options);;
                target.Level = value_1;
                break;
            case 2:
                var value_2 = ReadValue<System.Int64>(ref reader, options);;
                target.Price = value_2;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemLevelPrice target, JsonSerializerOptions options) {
        switch(index) {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

     private static readonly ReferenceResolvingProperty[] PropertyDescriptions = [
         new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
         new ReferenceResolvingProperty("Level", typeof(System.Int32), false),
         new ReferenceResolvingProperty("Price", typeof(System.Int64), false),
     ];
}
