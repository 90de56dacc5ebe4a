namespace RENVOLOR.Persistence.BasicModel;

using System;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class ItemDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<ItemDefinition>
{
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
    {
        new ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
        new ReferenceResolvingProperty("qualifiedCharacters", typeof(CharacterClass), true),
        new ReferenceResolvingProperty("possibleItemSetGroups", typeof(ItemSetGroup), true),
        new ReferenceResolvingProperty("possibleItemOptions", typeof(ItemOptionDefinition), true),
        new ReferenceResolvingProperty("requirements", typeof(AttributeRequirement), true),
        new ReferenceResolvingProperty("basePowerUpAttributes", typeof(ItemBasePowerUpDefinition), true),
        new ReferenceResolvingProperty("dropItems", typeof(ItemDropItemGroup), true),
        new ReferenceResolvingProperty("itemSlot", typeof(ItemSlotType), false),
        new ReferenceResolvingProperty("statProfile", typeof(ItemStatProfile), false),
        new ReferenceResolvingProperty("priceDefinition", typeof(ItemPriceDefinition), false),
        new ReferenceResolvingProperty("consumeEffect", typeof(MagicEffectDefinition), false),
        new ReferenceResolvingProperty("skill", typeof(Skill), false),
        new ReferenceResolvingProperty("Number", typeof(short), false),
        new ReferenceResolvingProperty("ExcellentBonus", typeof(byte), false),
        new ReferenceResolvingProperty("ExcellentRaisesLevel", typeof(bool), false),
        new ReferenceResolvingProperty("Width", typeof(byte), false),
        new ReferenceResolvingProperty("Height", typeof(byte), false),
        new ReferenceResolvingProperty("DropsFromMonsters", typeof(bool), false),
        new ReferenceResolvingProperty("IsAmmunition", typeof(bool), false),
        new ReferenceResolvingProperty("IsBoundToCharacter", typeof(bool), false),
        new ReferenceResolvingProperty("IsQuestItem", typeof(bool), false),
        new ReferenceResolvingProperty("StorageLimitPerCharacter", typeof(int), false),
        new ReferenceResolvingProperty("IsTradable", typeof(bool), false),
        new ReferenceResolvingProperty("IsDroppable", typeof(bool), false),
        new ReferenceResolvingProperty("IsStorable", typeof(bool), false),
        new ReferenceResolvingProperty("IsSellableToNpc", typeof(bool), false),
        new ReferenceResolvingProperty("IsPersonalStoreSellable", typeof(bool), false),
        new ReferenceResolvingProperty("IsRepairable", typeof(bool), false),
        new ReferenceResolvingProperty("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
        new ReferenceResolvingProperty("IsActive", typeof(bool), false),
        new ReferenceResolvingProperty("IntroducedIn", typeof(global::RENVOLOR.DataModel.Configuration.GameVersion), false),
        new ReferenceResolvingProperty("DropLevel", typeof(byte), false),
        new ReferenceResolvingProperty("MaximumDropLevel", typeof(byte?), false),
        new ReferenceResolvingProperty("MaximumItemLevel", typeof(byte), false),
        new ReferenceResolvingProperty("Durability", typeof(byte), false),
        new ReferenceResolvingProperty("Group", typeof(byte), false),
        new ReferenceResolvingProperty("Value", typeof(int), false),
        new ReferenceResolvingProperty("PetExperienceFormula", typeof(string), false),
        new ReferenceResolvingProperty("MaximumSockets", typeof(int), false),
    };

    public ItemDefinitionReferenceResolvingConverter(Type[]? ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    { }

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, ItemDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<global::System.Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 7:
            {
                var value = ReadValue<ItemSlotType>(ref reader, options);
                if (value is not null)
                {
                    target.RawItemSlot = value;
                }
                break;
            }
            case 8:
            {
                var value = ReadValue<ItemStatProfile>(ref reader, options);
                if (value is not null)
                {
                    target.RawStatProfile = value;
                }
                break;
            }
            case 9:
            {
                var value = ReadValue<ItemPriceDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawPriceDefinition = value;
                }
                break;
            }
            case 10:
            {
                var value = ReadValue<MagicEffectDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawConsumeEffect = value;
                }
                break;
            }
            case 11:
            {
                var value = ReadValue<Skill>(ref reader, options);
                if (value is not null)
                {
                    target.RawSkill = value;
                }
                break;
            }
            case 12:
            {
                var value = ReadValue<short>(ref reader, options);
                target.Number = value;
                break;
            }
            case 13:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.ExcellentBonus = value;
                break;
            }
            case 14:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.ExcellentRaisesLevel = value;
                break;
            }
            case 15:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.Width = value;
                break;
            }
            case 16:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.Height = value;
                break;
            }
            case 17:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.DropsFromMonsters = value;
                break;
            }
            case 18:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsAmmunition = value;
                break;
            }
            case 19:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsBoundToCharacter = value;
                break;
            }
            case 20:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsQuestItem = value;
                break;
            }
            case 21:
            {
                var value = ReadValue<int>(ref reader, options);
                target.StorageLimitPerCharacter = value;
                break;
            }
            case 22:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsTradable = value;
                break;
            }
            case 23:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsDroppable = value;
                break;
            }
            case 24:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsStorable = value;
                break;
            }
            case 25:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsSellableToNpc = value;
                break;
            }
            case 26:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsPersonalStoreSellable = value;
                break;
            }
            case 27:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsRepairable = value;
                break;
            }
            case 28:
            {
                var value = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = value;
                break;
            }
            case 29:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsActive = value;
                break;
            }
            case 30:
            {
                var value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameVersion>(ref reader, options);
                target.IntroducedIn = value;
                break;
            }
            case 31:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.DropLevel = value;
                break;
            }
            case 32:
            {
                var value = ReadValue<byte?>(ref reader, options);
                if (value is not null)
                {
                    target.MaximumDropLevel = value;
                }
                break;
            }
            case 33:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.MaximumItemLevel = value;
                break;
            }
            case 34:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.Durability = value;
                break;
            }
            case 35:
            {
                var value = ReadValue<byte>(ref reader, options);
                target.Group = value;
                break;
            }
            case 36:
            {
                var value = ReadValue<int>(ref reader, options);
                target.Value = value;
                break;
            }
            case 37:
            {
                var value = ReadValue<string>(ref reader, options);
                if (value is not null)
                {
                    target.PetExperienceFormula = value;
                }
                break;
            }
            case 38:
            {
                var value = ReadValue<int>(ref reader, options);
                target.MaximumSockets = value;
                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, ItemDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                var item = ReadValue<CharacterClass>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawQualifiedCharacters;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            case 2:
            {
                var item = ReadValue<ItemSetGroup>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawPossibleItemSetGroups;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            case 3:
            {
                var item = ReadValue<ItemOptionDefinition>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawPossibleItemOptions;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            case 4:
            {
                var item = ReadValue<AttributeRequirement>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawRequirements;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            case 5:
            {
                var item = ReadValue<ItemBasePowerUpDefinition>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawBasePowerUpAttributes;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            case 6:
            {
                var item = ReadValue<ItemDropItemGroup>(ref reader, options);

                if (item is not null)
                {
                    var collection = target.RawDropItems;
                    if (collection.Contains(item) is false)
                    {
                        collection.Add(item);
                    }
                }

                break;
            }
            default:
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }
    }
}
