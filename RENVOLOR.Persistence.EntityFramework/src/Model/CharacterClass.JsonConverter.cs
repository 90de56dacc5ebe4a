/*
 * Reads a CharacterClass from JSON by resolving each property name to its position in
 * PropertyDescriptions and dispatching on that position. Three positions (1–3) are collections and
 * are filled item by item in ReadCollectionItem. All other positions are assigned in
 * ReadPropertyValue. Nullable Guid keys and reference values are set only when non-null, so JSON
 * nulls keep existing values. Value types, and the Name and IntroducedIn values, are assigned as
 * read.
 */
#nullable disable

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// Produced by the persistence generator, like the other converters in this model namespace.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class CharacterClassReferenceResolvingConverter : ReferenceResolvingConverterBase<CharacterClass>
{
    /// <summary>
    /// The array index is the case number used by both read methods. For example, Id is at position
    /// 0 and is handled by case 0 of ReadPropertyValue, while RawStatAttributes at position 1 goes
    /// to ReadCollectionItem. Three references (next generation class, home map, combo definition)
    /// each occupy a key / Raw model / data-model triple.
    /// </summary>
    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new ReferenceResolvingProperty("Id", typeof(Guid), isCollection: false),
        new ReferenceResolvingProperty("RawStatAttributes", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.StatAttributeDefinition), isCollection: true),
        new ReferenceResolvingProperty("RawAttributeCombinations", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.AttributeRelationship), isCollection: true),
        new ReferenceResolvingProperty("RawBaseAttributeValues", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.ConstValueAttribute), isCollection: true),
        new ReferenceResolvingProperty("NextGenerationClassId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawNextGenerationClass", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.CharacterClass), isCollection: false),
        new ReferenceResolvingProperty("NextGenerationClass", typeof(global::RENVOLOR.DataModel.Configuration.CharacterClass), isCollection: false),
        new ReferenceResolvingProperty("HomeMapId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawHomeMap", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.GameMapDefinition), isCollection: false),
        new ReferenceResolvingProperty("HomeMap", typeof(global::RENVOLOR.DataModel.Configuration.GameMapDefinition), isCollection: false),
        new ReferenceResolvingProperty("ComboDefinitionId", typeof(Guid?), isCollection: false),
        new ReferenceResolvingProperty("RawComboDefinition", typeof(global::RENVOLOR.Persistence.EntityFramework.Model.SkillComboDefinition), isCollection: false),
        new ReferenceResolvingProperty("ComboDefinition", typeof(global::RENVOLOR.DataModel.Configuration.SkillComboDefinition), isCollection: false),
        new ReferenceResolvingProperty("Number", typeof(byte), isCollection: false),
        new ReferenceResolvingProperty("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), isCollection: false),
        new ReferenceResolvingProperty("IsActive", typeof(bool), isCollection: false),
        new ReferenceResolvingProperty("IntroducedIn", typeof(global::RENVOLOR.DataModel.Configuration.GameVersion), isCollection: false),
        new ReferenceResolvingProperty("CanGetCreated", typeof(bool), isCollection: false),
        new ReferenceResolvingProperty("LevelRequirementByCreation", typeof(short), isCollection: false),
        new ReferenceResolvingProperty("CreationAllowedFlag", typeof(byte), isCollection: false),
        new ReferenceResolvingProperty("IsMasterClass", typeof(bool), isCollection: false),
        new ReferenceResolvingProperty("LevelWarpRequirementReductionPercent", typeof(int), isCollection: false),
        new ReferenceResolvingProperty("FruitCalculation", typeof(global::RENVOLOR.DataModel.Configuration.FruitCalculationStrategy), isCollection: false)
    ];

    /// <summary>
    /// Hands the static descriptions and the ignoredTypes argument straight to the base
    /// constructor, without inspecting or copying the argument here.
    /// </summary>
    public CharacterClassReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {}

    /// <summary>
    /// Handles every non-collection position (0 and 4–22). Positions 1–3 are collections and reach
    /// the default throw if passed here.
    /// </summary>
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, CharacterClass target, JsonSerializerOptions options)
    {
        switch (index)
        {
            // The Guid Id is a value type and is written unconditionally.
            case 0:
            {
                Guid value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                return;
            }
            // A missing or null NextGenerationClassId leaves the key as it was, because only a
            // Guid with a value is stored.
            case 4:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.NextGenerationClassId = value;
                    return;
                }
                break;
            }
            // Unqualified CharacterClass is the entity-framework model type of this namespace, so
            // this fills the Raw property. Case 6 reads the data-model type into
            // NextGenerationClass.
            case 5:
            {
                CharacterClass value = ReadValue<CharacterClass>(ref reader, options);
                if (value is not null)
                {
                    target.RawNextGenerationClass = value;
                    return;
                }
                break;
            }
            case 6:
            {
                global::RENVOLOR.DataModel.Configuration.CharacterClass value = ReadValue<global::RENVOLOR.DataModel.Configuration.CharacterClass>(ref reader, options);
                if (value is not null)
                {
                    target.NextGenerationClass = value;
                    return;
                }
                break;
            }
            // Home map triple (positions 7–9) follows the same rule: each part is assigned only
            // when non-null, independently of the others.
            case 7:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.HomeMapId = value;
                    return;
                }
                break;
            }
            case 8:
            {
                GameMapDefinition value = ReadValue<GameMapDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawHomeMap = value;
                    return;
                }
                break;
            }
            case 9:
            {
                global::RENVOLOR.DataModel.Configuration.GameMapDefinition value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameMapDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.HomeMap = value;
                    return;
                }
                break;
            }
            // Combo definition triple (positions 10–12). SkillComboDefinition here is the model
            // type, while case 12 uses the data-model type.
            case 10:
            {
                Guid? value = ReadValue<Guid?>(ref reader, options);
                if (value.HasValue)
                {
                    target.ComboDefinitionId = value;
                    return;
                }
                break;
            }
            case 11:
            {
                SkillComboDefinition value = ReadValue<SkillComboDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.RawComboDefinition = value;
                    return;
                }
                break;
            }
            case 12:
            {
                global::RENVOLOR.DataModel.Configuration.SkillComboDefinition value = ReadValue<global::RENVOLOR.DataModel.Configuration.SkillComboDefinition>(ref reader, options);
                if (value is not null)
                {
                    target.ComboDefinition = value;
                    return;
                }
                break;
            }
            // Number is a byte, so it is assigned with no null check.
            case 13:
            {
                byte value = ReadValue<byte>(ref reader, options);
                target.Number = value;
                return;
            }
            // Name is assigned with no null check, unlike the guarded reference cases above.
            case 14:
            {
                global::RENVOLOR.Interfaces.LocalizedString value = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = value;
                return;
            }
            case 15:
            {
                bool value = ReadValue<bool>(ref reader, options);
                target.IsActive = value;
                return;
            }
            // IntroducedIn is likewise assigned directly without a null check.
            case 16:
            {
                global::RENVOLOR.DataModel.Configuration.GameVersion value = ReadValue<global::RENVOLOR.DataModel.Configuration.GameVersion>(ref reader, options);
                target.IntroducedIn = value;
                return;
            }
            case 17:
            {
                bool value = ReadValue<bool>(ref reader, options);
                target.CanGetCreated = value;
                return;
            }
            case 18:
            {
                short value = ReadValue<short>(ref reader, options);
                target.LevelRequirementByCreation = value;
                return;
            }
            case 19:
            {
                byte value = ReadValue<byte>(ref reader, options);
                target.CreationAllowedFlag = value;
                return;
            }
            case 20:
            {
                bool value = ReadValue<bool>(ref reader, options);
                target.IsMasterClass = value;
                return;
            }
            case 21:
            {
                int value = ReadValue<int>(ref reader, options);
                target.LevelWarpRequirementReductionPercent = value;
                return;
            }
            // Last position in PropertyDescriptions. An entry appended after it needs a new case
            // here or in ReadCollectionItem.
            case 22:
            {
                global::RENVOLOR.DataModel.Configuration.FruitCalculationStrategy value = ReadValue<global::RENVOLOR.DataModel.Configuration.FruitCalculationStrategy>(ref reader, options);
                target.FruitCalculation = value;
                return;
            }
            // Indices with no case, including 1–3, throw ArgumentOutOfRangeException.
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <summary>
    /// Appends one item to one of the three collection properties. Null items and items already
    /// reported as contained are skipped, so repeated JSON entries do not create duplicates.
    /// </summary>
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, CharacterClass target, JsonSerializerOptions options)
    {
        switch (index)
        {
            // The target's existing RawStatAttributes collection is used in place, so it must not
            // be null when reading starts.
            case 1:
            {
                StatAttributeDefinition item = ReadValue<StatAttributeDefinition>(ref reader, options);
                if (item is not null)
                {
                    ICollection<StatAttributeDefinition> items = target.RawStatAttributes;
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
                AttributeRelationship item = ReadValue<AttributeRelationship>(ref reader, options);
                if (item is not null)
                {
                    ICollection<AttributeRelationship> items = target.RawAttributeCombinations;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            // Base attribute values are de-duplicated by the collection's Contains, the same way
            // as the other two collections.
            case 3:
            {
                ConstValueAttribute item = ReadValue<ConstValueAttribute>(ref reader, options);
                if (item is not null)
                {
                    ICollection<ConstValueAttribute> items = target.RawBaseAttributeValues;
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                        return;
                    }
                }
                break;
            }
            // Any non-collection index reaching this method throws instead of being ignored.
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
