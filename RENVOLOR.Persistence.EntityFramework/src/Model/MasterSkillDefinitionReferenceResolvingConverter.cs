#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

/// <summary>
/// Generated reference-resolving converter for <c>MasterSkillDefinition</c>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MasterSkillDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<MasterSkillDefinition>
{
    /// <inheritdoc />
    public MasterSkillDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    /// <inheritdoc />
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MasterSkillDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);
                target.Id = value_0;
                break;
            case 2:
                var value_2 = ReadValue<Guid?>(ref reader, options);
                if (value_2 is { } resolved_2)
                {
                    target.RootId = resolved_2;
                }

                break;
            case 3:
                var value_3 = ReadValue<MasterSkillRoot>(ref reader, options);
                if (value_3 is not null)
                {
                    target.RawRoot = value_3;
                }

                break;
            case 4:
                var value_4 = ReadValue<global::RENVOLOR.DataModel.Configuration.MasterSkillRoot>(ref reader, options);
                if (value_4 is not null)
                {
                    target.Root = value_4;
                }

                break;
            case 5:
                var value_5 = ReadValue<Guid?>(ref reader, options);
                if (value_5 is { } resolved_5)
                {
                    target.TargetAttributeId = resolved_5;
                }

                break;
            case 6:
                var value_6 = ReadValue<AttributeDefinition>(ref reader, options);
                if (value_6 is not null)
                {
                    target.RawTargetAttribute = value_6;
                }

                break;
            case 7:
                var value_7 = ReadValue<global::RENVOLOR.AttributeSystem.AttributeDefinition>(ref reader, options);
                if (value_7 is not null)
                {
                    target.TargetAttribute = value_7;
                }

                break;
            case 8:
                var value_8 = ReadValue<Guid?>(ref reader, options);
                if (value_8 is { } resolved_8)
                {
                    target.ReplacedSkillId = resolved_8;
                }

                break;
            case 9:
                var value_9 = ReadValue<Skill>(ref reader, options);
                if (value_9 is not null)
                {
                    target.RawReplacedSkill = value_9;
                }

                break;
            case 10:
                var value_10 = ReadValue<global::RENVOLOR.DataModel.Configuration.Skill>(ref reader, options);
                if (value_10 is not null)
                {
                    target.ReplacedSkill = value_10;
                }

                break;
            case 12:
                var value_12 = ReadValue<Byte>(ref reader, options);
                target.Rank = value_12;
                break;
            case 13:
                var value_13 = ReadValue<Byte>(ref reader, options);
                target.MaximumLevel = value_13;
                break;
            case 14:
                var value_14 = ReadValue<Byte>(ref reader, options);
                target.MinimumLevel = value_14;
                break;
            case 15:
                var value_15 = ReadValue<String>(ref reader, options);
                if (value_15 is not null)
                {
                    target.ValueFormula = value_15;
                }

                break;
            case 16:
                var value_16 = ReadValue<String>(ref reader, options);
                if (value_16 is not null)
                {
                    target.DisplayValueFormula = value_16;
                }

                break;
            case 17:
                var value_17 = ReadValue<global::RENVOLOR.AttributeSystem.AggregateType>(ref reader, options);
                target.Aggregation = value_17;
                break;
            case 18:
                var value_18 = ReadValue<Boolean>(ref reader, options);
                target.ExtendsDuration = value_18;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <inheritdoc />
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MasterSkillDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
                var item_1 = ReadValue<PowerUpDefinition>(ref reader, options);
                if (item_1 is not null)
                {
                    var collection_1 = target.RawPassivePowerUps;
                    if (!collection_1.Contains(item_1))
                    {
                        collection_1.Add(item_1);
                    }
                }

                break;
            case 11:
                var item_11 = ReadValue<Skill>(ref reader, options);
                if (item_11 is not null)
                {
                    var collection_11 = target.RequiredMasterSkills;
                    if (!collection_11.Contains(item_11))
                    {
                        collection_11.Add(item_11);
                    }
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
    [
        new("Id", typeof(Guid), false),
        new("RawPassivePowerUps", typeof(PowerUpDefinition), true),
        new("RootId", typeof(Guid?), false),
        new("RawRoot", typeof(MasterSkillRoot), false),
        new("Root", typeof(global::RENVOLOR.DataModel.Configuration.MasterSkillRoot), false),
        new("TargetAttributeId", typeof(Guid?), false),
        new("RawTargetAttribute", typeof(AttributeDefinition), false),
        new("TargetAttribute", typeof(global::RENVOLOR.AttributeSystem.AttributeDefinition), false),
        new("ReplacedSkillId", typeof(Guid?), false),
        new("RawReplacedSkill", typeof(Skill), false),
        new("ReplacedSkill", typeof(global::RENVOLOR.DataModel.Configuration.Skill), false),
        new("RequiredMasterSkills", typeof(Skill), true),
        new("Rank", typeof(Byte), false),
        new("MaximumLevel", typeof(Byte), false),
        new("MinimumLevel", typeof(Byte), false),
        new("ValueFormula", typeof(String), false),
        new("DisplayValueFormula", typeof(String), false),
        new("Aggregation", typeof(global::RENVOLOR.AttributeSystem.AggregateType), false),
        new("ExtendsDuration", typeof(Boolean), false),
    ];
}
