#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemOptionLinkReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionLink> {

    public ItemOptionLinkReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionLink target, JsonSerializerOptions options) {
        switch(index) {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);;
                target.Id = value_0;
                break;
            case 1:
                var value_1 = ReadValue<IncreasableItemOption>(ref reader, options);;
                if (value_1 != null) {
                    target.RawItemOption = value_1;
                }

                break;
            case 2:
                var value_2 = ReadValue<System.Int32>(ref reader, options);;
                target.Level = value_2;
                break;
            case 3:
                var value_3 = ReadValue<System.Int32>(ref reader, options);;
                target.Index = value_3;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionLink target, JsonSerializerOptions options) {
        switch(index) {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

     private static readonly ReferenceResolvingProperty[] PropertyDescriptions = [
         new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
         new ReferenceResolvingProperty("itemOption", typeof(IncreasableItemOption), false),
         new ReferenceResolvingProperty("Level", typeof(System.Int32), false),
         new ReferenceResolvingProperty("Index", typeof(System.Int32), false),
     ];
}
