#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemOptionDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionDefinition> {

    public ItemOptionDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionDefinition target, JsonSerializerOptions options) {
        switch(index) {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);;
                target.Id = value_0;
                break;
            case 2:
                var value_1 = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);;
                target.Name = value_1;
                break;
            case 3:
                var value_2 = ReadValue<System.Boolean>(ref reader, options);;
                target.AddsRandomly = value_2;
                break;
            case 4:
                var value_3 = ReadValue<System.Single>(ref reader, options);;
                target.AddChance = value_3;
                break;
            case 5:
                var value_4 = ReadValue<System.Int32>(ref reader, options);;
                target.MaximumOptionsPerItem = value_4;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionDefinition target, JsonSerializerOptions options) {
        switch(index) {
            case 1:
                var value = ReadValue<IncreasableItemOption>(ref reader, options);;
                if (value != null) {
                    var collection = target.RawPossibleOptions;
                    if (!collection.Contains(value)) {
                        collection.Add(value);
                    }
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

     private static readonly ReferenceResolvingProperty[] PropertyDescriptions = [
         new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
         new ReferenceResolvingProperty("possibleOptions", typeof(IncreasableItemOption), true),
         new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
         new ReferenceResolvingProperty("AddsRandomly", typeof(System.Boolean), false),
         new ReferenceResolvingProperty("AddChance", typeof(System.Single), false),
         new ReferenceResolvingProperty("MaximumOptionsPerItem", typeof(System.Int32), false),
     ];
}
