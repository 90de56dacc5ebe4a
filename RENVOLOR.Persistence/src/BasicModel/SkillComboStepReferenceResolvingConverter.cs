using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillComboStepReferenceResolvingConverter : ReferenceResolvingConverterBase<SkillComboStep>
{
    public SkillComboStepReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("skill", typeof(Skill), false),
        new("Order", typeof(int), false),
        new("IsFinalStep", typeof(bool), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, SkillComboStep target, JsonSerializerOptions options)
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
                target.Order = value;
                break;
            }
            case 3:
            {
                var value = ReadValue<bool>(ref reader, options);
                target.IsFinalStep = value;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, SkillComboStep target, JsonSerializerOptions options)
    {
        switch (index)
        {
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
