using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Persistence.Json;
using RENVOLOR.PlugIns;
using System.Buffers;
using System.Text.Json;

namespace RENVOLOR.Persistence.BasicModel;

[System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SimpleCraftingSettingsReferenceResolvingConverter
    : ReferenceResolvingConverterBase<SimpleCraftingSettings>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("requiredItems", typeof(ItemCraftingRequiredItem), true),
        new("resultItems", typeof(ItemCraftingResultItem), true),
        new("Money", typeof(int), false),
        new("MoneyPerFinalSuccessPercentage", typeof(int), false),
        new("NpcPriceDivisor", typeof(int), false),
        new("SuccessPercent", typeof(byte), false),
        new("MaximumSuccessPercent", typeof(byte), false),
        new("MultipleAllowed", typeof(bool), false),
        new("ResultItemSelect", typeof(RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection), false),
        new("SuccessPercentageAdditionForLuck", typeof(int), false),
        new("SuccessPercentageAdditionForExcellentItem", typeof(int), false),
        new("SuccessPercentageAdditionForAncientItem", typeof(int), false),
        new("SuccessPercentageAdditionForGuardianItem", typeof(int), false),
        new("SuccessPercentageAdditionForSocketItem", typeof(int), false),
        new("ResultItemLuckOptionChance", typeof(byte), false),
        new("ResultItemSkillChance", typeof(byte), false),
        new("ResultItemExcellentOptionChance", typeof(byte), false),
        new("ResultItemMaxExcOptionCount", typeof(byte), false),
    ];

    public SimpleCraftingSettingsReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
{
    }

    protected override void ReadPropertyValue(
        int index,
        ref Utf8JsonReader reader,
        SimpleCraftingSettings target,
        JsonSerializerOptions options
    )
    {
        switch (index)
        {
            case 0:
            {
                Guid object0 = ReadValue<Guid>(
                    ref reader,
                    options
                );

                target.Id = object0;

                break;
            }
            case 3:
            {
                int object3 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.Money = object3;

                break;
            }
            case 4:
            {
                int object4 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.MoneyPerFinalSuccessPercentage = object4;

                break;
            }
            case 5:
            {
                int object5 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.NpcPriceDivisor = object5;

                break;
            }
            case 6:
            {
                byte object6 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.SuccessPercent = object6;

                break;
            }
            case 7:
            {
                byte object7 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.MaximumSuccessPercent = object7;

                break;
            }
            case 8:
            {
                bool object8 = ReadValue<bool>(
                    ref reader,
                    options
                );

                target.MultipleAllowed = object8;

                break;
            }
            case 9:
            {
                RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection object9 = ReadValue<RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection>(
                    ref reader,
                    options
                );

                target.ResultItemSelect = object9;

                break;
            }
            case 10:
            {
                int object10 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.SuccessPercentageAdditionForLuck = object10;

                break;
            }
            case 11:
            {
                int object11 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.SuccessPercentageAdditionForExcellentItem = object11;

                break;
            }
            case 12:
            {
                int object12 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.SuccessPercentageAdditionForAncientItem = object12;

                break;
            }
            case 13:
            {
                int object13 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.SuccessPercentageAdditionForGuardianItem = object13;

                break;
            }
            case 14:
            {
                int object14 = ReadValue<int>(
                    ref reader,
                    options
                );

                target.SuccessPercentageAdditionForSocketItem = object14;

                break;
            }
            case 15:
            {
                byte object15 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.ResultItemLuckOptionChance = object15;

                break;
            }
            case 16:
            {
                byte object16 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.ResultItemSkillChance = object16;

                break;
            }
            case 17:
            {
                byte object17 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.ResultItemExcellentOptionChance = object17;

                break;
            }
            case 18:
            {
                byte object18 = ReadValue<byte>(
                    ref reader,
                    options
                );

                target.ResultItemMaxExcOptionCount = object18;

                break;
            }
            default:
                throw new ArgumentOutOfRangeException(
                    nameof(index),
                    index,
                    null
                );
        }
    }

    protected override void ReadCollectionItem(
        int index,
        ref Utf8JsonReader reader,
        SimpleCraftingSettings target,
        JsonSerializerOptions options
    )
    {
        switch (index)
        {
            case 1:
            {
                ItemCraftingRequiredItem? object1 = ReadValue<ItemCraftingRequiredItem>(
                    ref reader,
                    options
                );

                if (object1 is not null)
                {
                    ICollection<ItemCraftingRequiredItem> collection = target.RawRequiredItems;

                    if (!collection.Contains(object1))
                    {
                        collection.Add(object1);
                    }
                }

                break;
            }
            case 2:
            {
                ItemCraftingResultItem? object2 = ReadValue<ItemCraftingResultItem>(
                    ref reader,
                    options
                );

                if (object2 is not null)
                {
                    ICollection<ItemCraftingResultItem> collection = target.RawResultItems;

                    if (!collection.Contains(object2))
                    {
                        collection.Add(object2);
                    }
                }

                break;
            }
            default:
                throw new ArgumentOutOfRangeException(
                    nameof(index),
                    index,
                    null
                );
        }
    }
}
