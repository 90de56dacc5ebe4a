using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class SkillComboDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<SkillComboDefinition>
{
    public SkillComboDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
    {
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("steps", typeof(SkillComboStep), true),
        new("Name", typeof(RENVOLOR.Interfaces.LocalizedString), false),
        new("MaximumCompletionTime", typeof(TimeSpan), false)
    ];

    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, SkillComboDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
            {
                var value = ReadValue<Guid>(ref reader, options);
                target.Id = value;
                break;
            }
            case 2:
            {
                var value = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = value;
                break;
            }
            case 3:
            {
                var value = ReadValue<TimeSpan>(ref reader, options);
                target.MaximumCompletionTime = value;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, SkillComboDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
            {
                if (ReadValue<SkillComboStep>(ref reader, options) is { } value)
                {
                    ICollection<SkillComboStep> collection = target.RawSteps;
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
