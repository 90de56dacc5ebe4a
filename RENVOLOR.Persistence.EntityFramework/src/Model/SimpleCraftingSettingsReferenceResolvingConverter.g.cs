#nullable enable

using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.Json;
using Nito.AsyncEx;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class SimpleCraftingSettingsReferenceResolvingConverter : ReferenceResolvingConverterBase<SimpleCraftingSettings>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty("Id", typeof(System.Guid), false),
            new ReferenceResolvingProperty("RawRequiredItems", typeof(ItemCraftingRequiredItem), true),
            new ReferenceResolvingProperty("RawResultItems", typeof(ItemCraftingResultItem), true),
            new ReferenceResolvingProperty("Money", typeof(int), false),
            new ReferenceResolvingProperty("MoneyPerFinalSuccessPercentage", typeof(int), false),
            new ReferenceResolvingProperty("NpcPriceDivisor", typeof(int), false),
            new ReferenceResolvingProperty("SuccessPercent", typeof(byte), false),
            new ReferenceResolvingProperty("MaximumSuccessPercent", typeof(byte), false),
            new ReferenceResolvingProperty("MultipleAllowed", typeof(bool), false),
            new ReferenceResolvingProperty("ResultItemSelect", typeof(global::RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection), false),
            new ReferenceResolvingProperty("SuccessPercentageAdditionForLuck", typeof(int), false),
            new ReferenceResolvingProperty("SuccessPercentageAdditionForExcellentItem", typeof(int), false),
            new ReferenceResolvingProperty("SuccessPercentageAdditionForAncientItem", typeof(int), false),
            new ReferenceResolvingProperty("SuccessPercentageAdditionForGuardianItem", typeof(int), false),
            new ReferenceResolvingProperty("SuccessPercentageAdditionForSocketItem", typeof(int), false),
            new ReferenceResolvingProperty("ResultItemLuckOptionChance", typeof(byte), false),
            new ReferenceResolvingProperty("ResultItemSkillChance", typeof(byte), false),
            new ReferenceResolvingProperty("ResultItemExcellentOptionChance", typeof(byte), false),
            new ReferenceResolvingProperty("ResultItemMaxExcOptionCount", typeof(byte), false)
        };

        public SimpleCraftingSettingsReferenceResolvingConverter(Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, SimpleCraftingSettings target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    var value = ReadValue<System.Guid>(ref reader, options);

                    target.Id = value;
                    return;
                }

                case 3:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.Money = value;
                    return;
                }

                case 4:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.MoneyPerFinalSuccessPercentage = value;
                    return;
                }

                case 5:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.NpcPriceDivisor = value;
                    return;
                }

                case 6:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.SuccessPercent = value;
                    return;
                }

                case 7:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.MaximumSuccessPercent = value;
                    return;
                }

                case 8:
                {
                    var value = ReadValue<bool>(ref reader, options);

                    target.MultipleAllowed = value;
                    return;
                }

                case 9:
                {
                    var value = ReadValue<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection>(ref reader, options);

                    target.ResultItemSelect = value;
                    return;
                }

                case 10:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.SuccessPercentageAdditionForLuck = value;
                    return;
                }

                case 11:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.SuccessPercentageAdditionForExcellentItem = value;
                    return;
                }

                case 12:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.SuccessPercentageAdditionForAncientItem = value;
                    return;
                }

                case 13:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.SuccessPercentageAdditionForGuardianItem = value;
                    return;
                }

                case 14:
                {
                    var value = ReadValue<int>(ref reader, options);

                    target.SuccessPercentageAdditionForSocketItem = value;
                    return;
                }

                case 15:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.ResultItemLuckOptionChance = value;
                    return;
                }

                case 16:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.ResultItemSkillChance = value;
                    return;
                }

                case 17:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.ResultItemExcellentOptionChance = value;
                    return;
                }

                case 18:
                {
                    var value = ReadValue<byte>(ref reader, options);

                    target.ResultItemMaxExcOptionCount = value;
                    return;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, SimpleCraftingSettings target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 1:
                {
                    var value = ReadValue<ItemCraftingRequiredItem>(ref reader, options);

                    if (value is not null)
                    {
                        var collection = target.RawRequiredItems;

                        if (!collection.Contains(value))
                        {
                            collection.Add(value);
                        }
                        return;
                    }

                    break;
                }

                case 2:
                {
                    var value = ReadValue<ItemCraftingResultItem>(ref reader, options);

                    if (value is not null)
                    {
                        var collection = target.RawResultItems;

                        if (!collection.Contains(value))
                        {
                            collection.Add(value);
                        }
                        return;
                    }

                    break;
                }

                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}
