#nullable enable
using RENVOLOR.Persistence.Json;
using System;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemDropItemGroupReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemDropItemGroup> {

    public ItemDropItemGroupReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes) {}

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemDropItemGroup target, JsonSerializerOptions options) {
        switch(index) {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);;
                target.Id = value_0;
                break;
            case 2:
                var value_1 = ReadValue<MonsterDefinition>(ref reader, options);;
                if (value_1 != null) {
                    target.RawMonster = value_1;
                }

                break;
            case 3:
                var value_2 = ReadValue<byte>(ref reader, options);;
                target.SourceItemLevel = value_2;
                break;
            case 4:
                var value_3 = ReadValue<int>(ref reader, options);;
                target.MoneyAmount = value_3;
                break;
            case 5:
                var value_4 = ReadValue<byte>(ref reader, options);;
                target.MinimumLevel = value_4;
                break;
            case 6:
                var value_5 = ReadValue<byte>(ref reader, options);;
                target.MaximumLevel = value_5;
                break;
            case 7:
                var value_6 = ReadValue<short>(ref reader, options);;
                target.RequiredCharacterLevel = value_6;
                break;
            case 8:
                var value_7 = ReadValue<RENVOLOR.DataModel.Configuration.ItemDropEffect>(ref reader, options);;
                target.DropEffect = value_7;
                break;
            case 9:
                var value_8 = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);;
                target.Description = value_8;
                break;
            case 10:
                var value_9 = ReadValue<double>(ref reader, options);;
                target.Chance = value_9;
                break;
            case 11:
                var value_10 = ReadValue<byte?>(ref reader, options);;
                if (value_10.HasValue == true) {
                    target.MinimumMonsterLevel = value_10;
                }

                break;
            case 12:
                var value_11 = ReadValue<byte?>(ref reader, options);;
                if (value_11.HasValue == true) {
                    target.MaximumMonsterLevel = value_11;
                }

                break;
            case 13:
                var value_12 = ReadValue<byte?>(ref reader, options);;
                if (value_12.HasValue == true) {
                    target.ItemLevel = value_12;
                }

                break;
            case 14:
                var value_13 = ReadValue<RENVOLOR.DataModel.Configuration.SpecialItemType>(ref reader, options);;
                target.ItemType = value_13;
                break;
            case 15:
                var value_14 = ReadValue<float?>(ref reader, options);;
                if (value_14.HasValue == true) {
                    target.ExcellentOptionsAddChance = value_14;
                }

                break;
            case 16:
                var value_15 = ReadValue<int?>(ref reader, options);;
                if (value_15.HasValue == true) {
                    target.ExcellentOptionsMaximumOptionsPerItem = value_15;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemDropItemGroup target, JsonSerializerOptions options) {
        switch(index) {
            case 1:
                var value = ReadValue<ItemDefinition>(ref reader, options);;
                if (value != null) {
                    var collection = target.RawPossibleItems;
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
         new ReferenceResolvingProperty("possibleItems", typeof(ItemDefinition), true),
         new ReferenceResolvingProperty("monster", typeof(MonsterDefinition), false),
         new ReferenceResolvingProperty("SourceItemLevel", typeof(System.Byte), false),
         new ReferenceResolvingProperty("MoneyAmount", typeof(System.Int32), false),
         new ReferenceResolvingProperty("MinimumLevel", typeof(System.Byte), false),
         new ReferenceResolvingProperty("MaximumLevel", typeof(System.Byte), false),
         new ReferenceResolvingProperty("RequiredCharacterLevel", typeof(System.Int16), false),
         new ReferenceResolvingProperty("DropEffect", typeof(RENVOLOR.DataModel.Configuration.ItemDropEffect), false),
         new ReferenceResolvingProperty("Description", typeof(RENVOLOR.Interfaces.LocalizedString), false),
         new ReferenceResolvingProperty("Chance", typeof(System.Double), false),
         new ReferenceResolvingProperty("MinimumMonsterLevel", typeof(System.Byte?), false),
         new ReferenceResolvingProperty("MaximumMonsterLevel", typeof(System.Byte?), false),
         new ReferenceResolvingProperty("ItemLevel", typeof(System.Byte?), false),
         new ReferenceResolvingProperty("ItemType", typeof(RENVOLOR.DataModel.Configuration.SpecialItemType), false),
         new ReferenceResolvingProperty("ExcellentOptionsAddChance", typeof(System.Single?), false),
         new ReferenceResolvingProperty("ExcellentOptionsMaximumOptionsPerItem", typeof(System.Int32?), false),
     ];
}
