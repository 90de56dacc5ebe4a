/*
 * Reads a Character from JSON by matching each property to its position in PropertyDescriptions
 * and handing that position to one of two override methods. Entries marked as collections
 * (positions 0–3 and 13) are read one item at a time by ReadCollectionItem, which appends to the
 * target's existing collection. All other positions go through ReadPropertyValue, which assigns a
 * single value. A JSON null for a reference, string, array or nullable Guid leaves the target's
 * current value in place. Value-type properties are always overwritten.
 */
#nullable disable

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// Marked as generated by the persistence generator, so changes made by hand here are only safe if
/// the generator produces the same output.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CharacterReferenceResolvingConverter : ReferenceResolvingConverterBase<Character>
{
    /// <summary>
    /// The position of each entry is the index that ReadPropertyValue and ReadCollectionItem switch
    /// on. For example, "CharacterClassId" sits at position 4, so it is handled by case 4.
    /// Inserting or reordering an entry shifts every later index and breaks the switches unless
    /// they are updated to match. For most references there are three entries: a nullable Guid key,
    /// a "Raw" entity-framework model object, and the data-model object.
    /// </summary>
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("RawAttributes", typeof(StatAttribute), isCollection: true),
        new ReferenceResolvingProperty("RawLetters", typeof(LetterHeader), isCollection: true),
        new ReferenceResolvingProperty("RawLearnedSkills", typeof(SkillEntry), isCollection: true),
        new ReferenceResolvingProperty("RawQuestStates", typeof(CharacterQuestState), isCollection: true),
        new ReferenceResolvingProperty("CharacterClassId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawCharacterClass", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterClass), isCollection: false),
        new ReferenceResolvingProperty("CharacterClass", typeof(global::RENVOLOR.DataModel.Configuration.CharacterClass), isCollection: false),
        new ReferenceResolvingProperty("CurrentMapId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawCurrentMap", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition), isCollection: false),
        new ReferenceResolvingProperty("CurrentMap", typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition), isCollection: false),
        new ReferenceResolvingProperty("InventoryId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawInventory", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ItemStorage), isCollection: false),
        new ReferenceResolvingProperty("Inventory", typeof(global::RENVOLOR.DataModel.Entities.ItemStorage), isCollection: false),
        new ReferenceResolvingProperty("DropItemGroups", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.DropItemGroup), isCollection: true),
        new ReferenceResolvingProperty("Id", typeof(Guid), isCollection: false),
        new ReferenceResolvingProperty("Name", typeof(string), isCollection: false),
        new ReferenceResolvingProperty("CharacterSlot", typeof(byte), isCollection: false),
        new ReferenceResolvingProperty("CreateDate", typeof(DateTime), isCollection: false),
        new ReferenceResolvingProperty("Experience", typeof(long), isCollection: false),
        new ReferenceResolvingProperty("MasterExperience", typeof(long), isCollection: false),
        new ReferenceResolvingProperty("LevelUpPoints", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("MasterLevelUpPoints", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("PositionX", typeof(byte), isCollection: false),
        new ReferenceResolvingProperty("PositionY", typeof(byte), isCollection: false),
        new ReferenceResolvingProperty("PlayerKillCount", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("StateRemainingSeconds", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("State", typeof(global::RENVOLOR.DataModel.Entities.HeroState), isCollection: false),
        new ReferenceResolvingProperty("CharacterStatus", typeof(global::RENVOLOR.DataModel.Entities.CharacterStatus), isCollection: false),
        new ReferenceResolvingProperty("Pose", typeof(global::RENVOLOR.DataModel.Entities.CharacterPose), isCollection: false),
        new ReferenceResolvingProperty("UsedFruitPoints", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("UsedNegFruitPoints", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("InventoryExtensions", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("KeyConfiguration", typeof(byte[]), isCollection: false),
        new ReferenceResolvingProperty("MuHelperConfiguration", typeof(byte[]), isCollection: false),
        new ReferenceResolvingProperty("StoreName", typeof(string), isCollection: false),
        new ReferenceResolvingProperty("IsStoreOpened", typeof(bool), isCollection: false)
    ];

    /// <summary>
    /// Passes the shared static description array and the caller's ignoredTypes unchanged to the
    /// base class. This class keeps no state of its own, so one instance holds no per-read data.
    /// </summary>
    public CharacterReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {}

    /// <summary>
    /// Assigns one scalar or reference property from the current JSON value. The index must be a
    /// non-collection position in PropertyDescriptions. Collection positions such as 0 or 13 have
    /// no case here and reach the default throw.
    /// </summary>
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, Character target, JsonSerializerOptions options)
    {
        switch (index)
        {
            // A nullable Guid key is assigned only when it has a value. A JSON null therefore
            // leaves any previously set CharacterClassId untouched, rather than clearing it.
            case 4:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.CharacterClassId = value;
                    return;
                }
                break;
            }
            // The unqualified CharacterClass resolves to the entity-framework model type in this
            // namespace. Case 6 reads the data-model CharacterClass into a separate property.
            case 5:
            {
                CharacterClass value = ReadValue<CharacterClass>(ref reader, options);
                if (value is not null)
                {
                    target.RawCharacterClass = value;
                    return;
                }
                break;
            }
            // Reads the data-model CharacterClass through its fully qualified name. As with the
            // Raw variant, a null result falls through to break and assigns nothing.
            case 6:
            {
                global::RENVOLOR.DataModel.Configuration.CharacterClass value = ReadValue<global::RENVOLOR.DataModel.Configuration.CharacterClass>(ref reader, options);
                if (value is not null)
                {
                    target.CharacterClass = value;
                    return;
                }
                break;
            }
            case 7:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.CurrentMapId = value;
                    return;
                }
                break;
            }
            // Same key / Raw model / data-model trio as cases 4–6, here for the current map. Each
            // of the three is assigned independently, so JSON may set any subset of them.
            case 8:
            {
                GameMapDefinition value = ReadValue<GameMapDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawCurrentMap = value;
                    return;
                }
                break;
            }
            case 9:
            {
                global::RENVOLOR.DataModel.Configuration.GameMapDefinition value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameMapDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.CurrentMap = value;
                    return;
                }
                break;
            }
            // Same trio for the inventory. ItemStorage here is the entity-framework model type,
            // while case 12 reads the data-model ItemStorage.
            case 10:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.InventoryId = value;
                    return;
                }
                break;
            }
            case 11:
            {
                ItemStorage value = ReadValue<ItemStorage>(ref reader, options);
                if (value is not null)
                {
                    target.RawInventory = value;
                    return;
                }
                break;
            }
            case 12:
            {
                global::RENVOLOR.DataModel.Entities.ItemStorage value = ReadValue<global::RENVOLOR.DataModel.Entities.ItemStorage>(ref reader, options);
                if (value is not null)
                {
                    target.Inventory = value;
                    return;
                }
                break;
            }
            // Guid is a non-nullable value type, so Id is assigned unconditionally with whatever
            // ReadValue returns.
            case 14:
            {
                Guid value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                return;
            }
            // Strings are guarded like references: a null Name leaves the existing value instead
            // of overwriting it with null.
            case 15:
            {
                string value = ReadValue<string>(ref reader, options);
                if (value is not null)
                {
                    target.Name = value;
                    return;
                }
                break;
            }
            // From here on, value-type properties are assigned directly with no null check. There
            // is no path for these cases that leaves the target unchanged.
            case 16:
            {
                byte value = ReadValue<byte>(ref reader, options);
                target.CharacterSlot = value;
                return;
            }
            case 17:
            {
                DateTime value = ReadValue<DateTime>(ref reader, options);
                target.CreateDate = value;
                return;
            }
            case 18:
            {
                long value = ReadValue<long>(ref reader, options);
                target.Experience = value;
                return;
            }
            case 19:
            {
                long value = ReadValue<long>(ref reader, options);
                target.MasterExperience = value;
                return;
            }
            case 20:
            {
                int value = ReadValue<int>(ref reader, options);
                target.LevelUpPoints = value;
                return;
            }
            case 21:
            {
                int value = ReadValue<int>(ref reader, options);
                target.MasterLevelUpPoints = value;
                return;
            }
            case 22:
            {
                byte value = ReadValue<byte>(ref reader, options);
                target.PositionX = value;
                return;
            }
            case 23:
            {
                byte value = ReadValue<byte>(ref reader, options);
                target.PositionY = value;
                return;
            }
            case 24:
            {
                int value = ReadValue<int>(ref reader, options);
                target.PlayerKillCount = value;
                return;
            }
            case 25:
            {
                int value = ReadValue<int>(ref reader, options);
                target.StateRemainingSeconds = value;
                return;
            }
            // Enum-typed properties follow the same value-type pattern and are assigned without
            // any check.
            case 26:
            {
                global::RENVOLOR.DataModel.Entities.HeroState value = ReadValue<global::RENVOLOR.DataModel.Entities.HeroState>(ref reader, options);
                target.State = value;
                return;
            }
            case 27:
            {
                global::RENVOLOR.DataModel.Entities.CharacterStatus value = ReadValue<global::RENVOLOR.DataModel.Entities.CharacterStatus>(ref reader, options);
                target.CharacterStatus = value;
                return;
            }
            case 28:
            {
                global::RENVOLOR.DataModel.Entities.CharacterPose value = ReadValue<global::RENVOLOR.DataModel.Entities.CharacterPose>(ref reader, options);
                target.Pose = value;
                return;
            }
            case 29:
            {
                int value = ReadValue<int>(ref reader, options);
                target.UsedFruitPoints = value;
                return;
            }
            case 30:
            {
                int value = ReadValue<int>(ref reader, options);
                target.UsedNegFruitPoints = value;
                return;
            }
            case 31:
            {
                int value = ReadValue<int>(ref reader, options);
                target.InventoryExtensions = value;
                return;
            }
            // Byte arrays are reference types, so a null KeyConfiguration is skipped. The array
            // returned by ReadValue is stored as is.
            case 32:
            {
                byte[] value = ReadValue<byte[]>(ref reader, options);
                if (value is not null)
                {
                    target.KeyConfiguration = value;
                    return;
                }
                break;
            }
            case 33:
            {
                byte[] value = ReadValue<byte[]>(ref reader, options);
                if (value is not null)
                {
                    target.MuHelperConfiguration = value;
                    return;
                }
                break;
            }
            // A null StoreName is skipped in the same way as Name in case 15.
            case 34:
            {
                string value = ReadValue<string>(ref reader, options);
                if (value is not null)
                {
                    target.StoreName = value;
                    return;
                }
                break;
            }
            // IsStoreOpened is a bool, so it is assigned directly like the other value types.
            case 35:
            {
                bool value = ReadValue<bool>(ref reader, options);
                target.IsStoreOpened = value;
                return;
            }
            // Any index without a case, including the collection positions, raises
            // ArgumentOutOfRangeException carrying the offending index.
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <summary>
    /// Adds one deserialized element to a collection property, using the position of a collection
    /// entry in PropertyDescriptions. The target's collection is used in place and is never
    /// replaced, so it must already exist on the target.
    /// </summary>
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, Character target, JsonSerializerOptions options)
    {
        switch (index)
        {
            // Each collection case reads one item, skips null, and skips items the collection
            // already reports as contained. An item is added only once even if it appears twice in
            // the JSON, with equality decided by the collection's Contains.
            case 0:
            {
                StatAttribute item = ReadValue<StatAttribute>(ref reader, options);
                if (item is not null)
                {
                    ICollection<StatAttribute> items = target.RawAttributes;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            case 1:
            {
                LetterHeader item = ReadValue<LetterHeader>(ref reader, options);
                if (item is not null)
                {
                    ICollection<LetterHeader> items = target.RawLetters;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            case 2:
            {
                SkillEntry item = ReadValue<SkillEntry>(ref reader, options);
                if (item is not null)
                {
                    ICollection<SkillEntry> items = target.RawLearnedSkills;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            case 3:
            {
                CharacterQuestState item = ReadValue<CharacterQuestState>(ref reader, options);
                if (item is not null)
                {
                    ICollection<CharacterQuestState> items = target.RawQuestStates;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            // The item is read as the entity-framework DropItemGroup but added to a collection
            // typed with the data-model DropItemGroup. This compiles only because the model type
            // is assignable to that type.
            case 13:
            {
                DropItemGroup item = ReadValue<DropItemGroup>(ref reader, options);
                if (item is not null)
                {
                    ICollection<global::RENVOLOR.DataModel.Configuration.DropItemGroup> items = target.DropItemGroups;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            // Non-collection indices such as 4 land here and throw, keeping the two switches
            // disjoint.
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
