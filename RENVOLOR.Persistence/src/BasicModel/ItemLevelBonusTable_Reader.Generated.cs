#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemLevelBonusTableReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemLevelBonusTable> {

    public ItemLevelBonusTableReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemLevelBonusTable target, JsonSerializerOptions options) {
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
                var value_2 = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);;
                target.Description = value_2;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemLevelBonusTable target, JsonSerializerOptions options) {
        switch(index) {
            case 1:
                var value = ReadValue<LevelBonus>(ref reader, options);;
                if (value != null) {
                    var collection = target.RawBonusPerLevel;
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
         new ReferenceResolvingProperty("bonusPerLevel", typeof(LevelBonus), true),
         new ReferenceResolvingProperty("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
         new ReferenceResolvingProperty("Description", typeof(RENVOLOR.Interfaces.LocalizedString), false),
     ];
}
