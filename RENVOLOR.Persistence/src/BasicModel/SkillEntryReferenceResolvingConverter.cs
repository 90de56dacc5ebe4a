using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillEntryReferenceResolvingConverter : ReferenceResolvingConverterBase<SkillEntry>
{
    public SkillEntryReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("skill", typeof(Skill), false),
        new("Level", typeof(int), false),
        new("PowerUps", typeof((RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]), false),
        new("PowerUpsPvp", typeof((RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]), false),
        new("PowerUpDuration", typeof(RENVOLOR.AttributeSystem.IElement), false),
        new("PowerUpDurationPvp", typeof(RENVOLOR.AttributeSystem.IElement), false),
        new("PowerUpChance", typeof(RENVOLOR.AttributeSystem.IElement), false),
        new("PowerUpChancePvp", typeof(RENVOLOR.AttributeSystem.IElement), false),
        new("Attributes", typeof(RENVOLOR.AttributeSystem.IAttributeSystem), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, SkillEntry target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 1:
            {
                if (ReadValue<Skill>(ref reader, options) is { } value)
                {
                    target.RawSkill = value;
                }
                break;
            }
            case 2:
            {
                var value = ReadValue<int>(ref reader, options);
                target.Level = value;
                break;
            }
            case 3:
            {
                if (ReadValue<(RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]>(ref reader, options) is { } value)
                {
                    target.PowerUps = value;
                }
                break;
            }
            case 4:
            {
                if (ReadValue<(RENVOLOR.AttributeSystem.AttributeDefinition, RENVOLOR.AttributeSystem.IElement)[]>(ref reader, options) is { } value)
                {
                    target.PowerUpsPvp = value;
                }
                break;
            }
            case 5:
            {
                if (ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options) is { } value)
                {
                    target.PowerUpDuration = value;
                }
                break;
            }
            case 6:
            {
                if (ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options) is { } value)
                {
                    target.PowerUpDurationPvp = value;
                }
                break;
            }
            case 7:
            {
                if (ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options) is { } value)
                {
                    target.PowerUpChance = value;
                }
                break;
            }
            case 8:
            {
                if (ReadValue<RENVOLOR.AttributeSystem.IElement>(ref reader, options) is { } value)
                {
                    target.PowerUpChancePvp = value;
                }
                break;
            }
            case 9:
            {
                if (ReadValue<RENVOLOR.AttributeSystem.IAttributeSystem>(ref reader, options) is { } value)
                {
                    target.Attributes = value;
                }
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, SkillEntry target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
