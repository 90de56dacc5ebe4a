using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillReferenceResolvingConverter : ReferenceResolvingConverterBase<Skill>
{
    public SkillReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("requirements", typeof(AttributeRequirement), true),
        new("consumeRequirements", typeof(AttributeRequirement), true),
        new("attributeRelationships", typeof(AttributeRelationship), true),
        new("qualifiedCharacters", typeof(CharacterClass), true),
        new("elementalModifierTarget", typeof(AttributeDefinition), false),
        new("magicEffectDef", typeof(MagicEffectDefinition), false),
        new("masterDefinition", typeof(MasterSkillDefinition), false),
        new("areaSkillSettings", typeof(AreaSkillSettings), false),
        new("Number", typeof(short), false),
        new("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new("AttackDamage", typeof(int), false),
        new("Range", typeof(short), false),
        new("DamageType", typeof(RENVOLOR.DataModel.Configuration.DamageType), false),
        new("SkillType", typeof(RENVOLOR.DataModel.Configuration.SkillType), false),
        new("Target", typeof(RENVOLOR.DataModel.Configuration.SkillTarget), false),
        new("ImplicitTargetRange", typeof(short), false),
        new("TargetRestriction", typeof(RENVOLOR.DataModel.Configuration.SkillTargetRestriction), false),
        new("MovesToTarget", typeof(bool), false),
        new("MovesTarget", typeof(bool), false),
        new("SkipElementalModifier", typeof(bool), false),
        new("NumberOfHitsPerAttack", typeof(short), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, Skill target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 5:
            {
                if (ReadValue<AttributeDefinition>(ref reader, options) is { } value)
                {
                    target.RawElementalModifierTarget = value;
                }
                break;
            }
            case 6:
            {
                if (ReadValue<MagicEffectDefinition>(ref reader, options) is { } value)
                {
                    target.RawMagicEffectDef = value;
                }
                break;
            }
            case 7:
            {
                if (ReadValue<MasterSkillDefinition>(ref reader, options) is { } value)
                {
                    target.RawMasterDefinition = value;
                }
                break;
            }
            case 8:
            {
                if (ReadValue<AreaSkillSettings>(ref reader, options) is { } value)
                {
                    target.RawAreaSkillSettings = value;
                }
                break;
            }
            case 9:
            {
                var value = ReadValue<short>(ref reader, options);
                target.Number = value;
                break;
            }
            case 10:
            {
                var value = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = value;
                break;
            }
            case 11:
            {
                var value = ReadValue<int>(ref reader, options);
                target.AttackDamage = value;
                break;
            }
            case 12:
            {
                var value = ReadValue<short>(ref reader, options);
                target.Range = value;
                break;
            }
            case 13:
            {
                var value = ReadValue<RENVOLOR.DataModel.Configuration.DamageType>(ref reader, options);
                target.DamageType = value;
                break;
            }
            case 14:
            {
                var value = ReadValue<RENVOLOR.DataModel.Configuration.SkillType>(ref reader, options);
                target.SkillType = value;
                break;
            }
            case 15:
            {
                var value = ReadValue<RENVOLOR.DataModel.Configuration.SkillTarget>(ref reader, options);
                target.Target = value;
                break;
            }
            case 16:
            {
                var value = ReadValue<short>(ref reader, options);
                target.ImplicitTargetRange = value;
                break;
            }
            case 17:
            {
                var value = ReadValue<RENVOLOR.DataModel.Configuration.SkillTargetRestriction>(ref reader, options);
                target.TargetRestriction = value;
                break;
            }
            case 18:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.MovesToTarget = value;
                break;
            }
            case 19:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.MovesTarget = value;
                break;
            }
            case 20:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.SkipElementalModifier = value;
                break;
            }
            case 21:
            {
                var value = ReadValue<short>(ref reader, options);
                target.NumberOfHitsPerAttack = value;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, Skill target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                if (ReadValue<AttributeRequirement>(ref reader, options) is { } value)
                {
                    ICollection<AttributeRequirement> collection = target.RawRequirements;
                    if (!collection.Contains(value))
                    {
                        collection.Add(value);
                    }
                }
                break;
            }
            case 2:
            {
                if (ReadValue<AttributeRequirement>(ref reader, options) is { } value)
                {
                    ICollection<AttributeRequirement> collection = target.RawConsumeRequirements;
                    if (!collection.Contains(value))
                    {
                        collection.Add(value);
                    }
                }
                break;
            }
            case 3:
            {
                if (ReadValue<AttributeRelationship>(ref reader, options) is { } value)
                {
                    ICollection<AttributeRelationship> collection = target.RawAttributeRelationships;
                    if (!collection.Contains(value))
                    {
                        collection.Add(value);
                    }
                }
                break;
            }
            case 4:
            {
                if (ReadValue<CharacterClass>(ref reader, options) is { } value)
                {
                    ICollection<CharacterClass> collection = target.RawQualifiedCharacters;
                    if (!collection.Contains(value))
                    {
                        collection.Add(value);
                    }
                }
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
