#nullable disable
namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;

/// <summary>
/// Generated reference-resolving converter for <c>MagicEffectDefinition</c>.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MagicEffectDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<MagicEffectDefinition>
{
    /// <inheritdoc />
    public MagicEffectDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
        : base(PropertyDescriptions, ignoredTypes)
    {
    }

    /// <inheritdoc />
    protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MagicEffectDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 0:
                var value_0 = ReadValue<Guid>(ref reader, options);
                target.Id = value_0;
                break;
            case 3:
                var value_3 = ReadValue<Guid?>(ref reader, options);
                if (value_3 is { } resolved_3)
                {
                    target.ChanceId = resolved_3;
                }

                break;
            case 4:
                var value_4 = ReadValue<PowerUpDefinitionValue>(ref reader, options);
                if (value_4 is not null)
                {
                    target.RawChance = value_4;
                }

                break;
            case 5:
                var value_5 = ReadValue<global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue>(ref reader, options);
                if (value_5 is not null)
                {
                    target.Chance = value_5;
                }

                break;
            case 6:
                var value_6 = ReadValue<Guid?>(ref reader, options);
                if (value_6 is { } resolved_6)
                {
                    target.ChancePvpId = resolved_6;
                }

                break;
            case 7:
                var value_7 = ReadValue<PowerUpDefinitionValue>(ref reader, options);
                if (value_7 is not null)
                {
                    target.RawChancePvp = value_7;
                }

                break;
            case 8:
                var value_8 = ReadValue<global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue>(ref reader, options);
                if (value_8 is not null)
                {
                    target.ChancePvp = value_8;
                }

                break;
            case 9:
                var value_9 = ReadValue<Guid?>(ref reader, options);
                if (value_9 is { } resolved_9)
                {
                    target.DurationId = resolved_9;
                }

                break;
            case 10:
                var value_10 = ReadValue<PowerUpDefinitionValue>(ref reader, options);
                if (value_10 is not null)
                {
                    target.RawDuration = value_10;
                }

                break;
            case 11:
                var value_11 = ReadValue<global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue>(ref reader, options);
                if (value_11 is not null)
                {
                    target.Duration = value_11;
                }

                break;
            case 12:
                var value_12 = ReadValue<Guid?>(ref reader, options);
                if (value_12 is { } resolved_12)
                {
                    target.DurationPvpId = resolved_12;
                }

                break;
            case 13:
                var value_13 = ReadValue<PowerUpDefinitionValue>(ref reader, options);
                if (value_13 is not null)
                {
                    target.RawDurationPvp = value_13;
                }

                break;
            case 14:
                var value_14 = ReadValue<global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue>(ref reader, options);
                if (value_14 is not null)
                {
                    target.DurationPvp = value_14;
                }

                break;
            case 15:
                var value_15 = ReadValue<Int16>(ref reader, options);
                target.Number = value_15;
                break;
            case 16:
                var value_16 = ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                target.Name = value_16;
                break;
            case 17:
                var value_17 = ReadValue<Byte>(ref reader, options);
                target.SubType = value_17;
                break;
            case 18:
                var value_18 = ReadValue<Boolean>(ref reader, options);
                target.InformObservers = value_18;
                break;
            case 19:
                var value_19 = ReadValue<Boolean>(ref reader, options);
                target.StopByDeath = value_19;
                break;
            case 20:
                var value_20 = ReadValue<Boolean>(ref reader, options);
                target.SendDuration = value_20;
                break;
            case 21:
                var value_21 = ReadValue<Boolean>(ref reader, options);
                target.DurationDependsOnTargetLevel = value_21;
                break;
            case 22:
                var value_22 = ReadValue<Single>(ref reader, options);
                target.MonsterTargetLevelDivisor = value_22;
                break;
            case 23:
                var value_23 = ReadValue<Single>(ref reader, options);
                target.PlayerTargetLevelDivisor = value_23;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

    /// <inheritdoc />
    protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MagicEffectDefinition target, JsonSerializerOptions options)
    {
        switch (index)
        {
            case 1:
                var item_1 = ReadValue<PowerUpDefinition>(ref reader, options);
                if (item_1 is not null)
                {
                    var collection_1 = target.RawPowerUpDefinitions;
                    if (!collection_1.Contains(item_1))
                    {
                        collection_1.Add(item_1);
                    }
                }

                break;
            case 2:
                var item_2 = ReadValue<PowerUpDefinition>(ref reader, options);
                if (item_2 is not null)
                {
                    var collection_2 = target.RawPowerUpDefinitionsPvp;
                    if (!collection_2.Contains(item_2))
                    {
                        collection_2.Add(item_2);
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
        new("RawPowerUpDefinitions", typeof(PowerUpDefinition), true),
        new("RawPowerUpDefinitionsPvp", typeof(PowerUpDefinition), true),
        new("ChanceId", typeof(Guid?), false),
        new("RawChance", typeof(PowerUpDefinitionValue), false),
        new("Chance", typeof(global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue), false),
        new("ChancePvpId", typeof(Guid?), false),
        new("RawChancePvp", typeof(PowerUpDefinitionValue), false),
        new("ChancePvp", typeof(global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue), false),
        new("DurationId", typeof(Guid?), false),
        new("RawDuration", typeof(PowerUpDefinitionValue), false),
        new("Duration", typeof(global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue), false),
        new("DurationPvpId", typeof(Guid?), false),
        new("RawDurationPvp", typeof(PowerUpDefinitionValue), false),
        new("DurationPvp", typeof(global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue), false),
        new("Number", typeof(Int16), false),
        new("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
        new("SubType", typeof(Byte), false),
        new("InformObservers", typeof(Boolean), false),
        new("StopByDeath", typeof(Boolean), false),
        new("SendDuration", typeof(Boolean), false),
        new("DurationDependsOnTargetLevel", typeof(Boolean), false),
        new("MonsterTargetLevelDivisor", typeof(Single), false),
        new("PlayerTargetLevelDivisor", typeof(Single), false),
    ];
}
