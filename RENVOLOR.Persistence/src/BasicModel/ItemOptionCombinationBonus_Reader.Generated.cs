#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemOptionCombinationBonusReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemOptionCombinationBonus> {

    public ItemOptionCombinationBonusReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemOptionCombinationBonus target, JsonSerializerOptions options) {
        switch(index) {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);;
                target.Id = value_0;
                break;
            case 2:
                var value_1 = ReadValue<PowerUpDefinition>(ref reader, options);;
                if (value_1 != null) {
                    target.RawBonus = value_1;
                }

                break;
            case 3:
                var value_2 = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);;
                target.Description = value_2;
                break;
            case 4:
                var value_3 = ReadValue<System.Int32>(ref reader, options);;
                target.Number = value_3;
                break;
            case 5:
                var value_4 = ReadValue<System.Boolean>(ref reader, options);;
                target.AppliesMultipleTimes = value_4;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemOptionCombinationBonus target, JsonSerializerOptions options) {
        switch(index) {
            case 1:
                var value = ReadValue<CombinationBonusRequirement>(ref reader, options);;
                if (value != null) {
                    var collection = target.RawRequirements;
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
         new ReferenceResolvingProperty("requirements", typeof(CombinationBonusRequirement), true),
         new ReferenceResolvingProperty("bonus", typeof(PowerUpDefinition), false),
         new ReferenceResolvingProperty("Description", typeof(RENVOLOR.Interfaces.LocalizedString), false),
         new ReferenceResolvingProperty("Number", typeof(System.Int32), false),
         new ReferenceResolvingProperty("AppliesMultipleTimes", typeof(System.Boolean), false),
     ];
}
