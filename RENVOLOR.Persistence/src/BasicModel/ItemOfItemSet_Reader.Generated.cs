#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemOfItemSetReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOfItemSet> {

    public ItemOfItemSetReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOfItemSet target, JsonSerializerOptions options) {
        switch(index) {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);;
                target.Id = value_0;
                break;
            case 1:
                var value_1 = ReadValue<ItemSetGroup>(ref reader, options);;
                if (value_1 != null) {
                    target.RawItemSetGroup = value_1;
                }

                break;
            case 2:
                var value_2 = ReadValue<ItemDefinition>(ref reader, options);;
                if (value_2 != null) {
                    target.RawItemDefinition = value_2;
                }

                break;
            case 3:
                var value_3 = ReadValue<IncreasableItemOption>(ref reader, options);;
                if (value_3 != null) {
                    target.RawBonusOption = value_3;
                }

                break;
            case 4:
                var value_4 = ReadValue<System.Int32>(ref reader, options);;
                target.AncientSetDiscriminator = value_4;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOfItemSet target, JsonSerializerOptions options) {
        switch(index) {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

     private static readonly ReferenceResolvingProperty[] PropertyDescriptions = [
         new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
         new ReferenceResolvingProperty("itemSetGroup", typeof(ItemSetGroup), false),
         new ReferenceResolvingProperty("itemDefinition", typeof(ItemDefinition), false),
         new ReferenceResolvingProperty("bonusOption", typeof(IncreasableItemOption), false),
         new ReferenceResolvingProperty("AncientSetDiscriminator", typeof(System.Int32), false),
     ];
}
