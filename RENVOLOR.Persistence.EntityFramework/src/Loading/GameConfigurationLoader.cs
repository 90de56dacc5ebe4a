/*
 * Reads further result sets of the same batch. Each reader copies the scalar columns of a row into
 * a new entity, writes only the foreign keys that the entity exposes as Id properties, and stores
 * the entity in its keyed map. It then appends a tuple of the entity and nullable key values read
 * straight from the columns. Keys without a property on the entity, such as parent or owning
 * configuration keys, exist only in that tuple. Tuple positions are chosen per reader and often
 * differ from column order, so anything reading a row tuple goes by the positions set here.
 */
using System;
using System.Buffers;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using RENVOLOR.AttributeSystem;

using Microsoft.EntityFrameworkCore;

namespace RENVOLOR.Persistence.EntityFramework.Loading;
using RENVOLOR.Persistence.EntityFramework.Model;
#nullable enable
internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    ///     Reads the table <see cref="CastleSiegeUpgradeDefinition" /> using the specified <see cref="
    ///     DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadCastleSiegeUpgradeDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // Its ordinals follow statement 7. Ordinals 1 to 5 are the five configuration keys,
        // CastleSiegeConfigurationId through CastleSiegeConfigurationId4, and none of them is set
        // on the entity.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new CastleSiegeUpgradeDefinition();
            entity.Id = reader.GetGuid(0);
            // Level is read as a 16-bit value and narrowed to byte. In an unchecked context,
            // values above 255 wrap around, so 300 would become 44.
            entity.Level = (byte)reader.GetInt16(6);
            entity.RequiredJewelOfGuardianCount = reader.GetInt32(7);
            entity.RequiredZen = reader.GetInt32(8);
            entity.Value = reader.GetInt32(9);
            _CastleSiegeUpgradeDefinition[entity.Id] = entity;
            // The five configuration keys go into the tuple in column order, 1 to 5, each null
            // when its column is NULL.
            _CastleSiegeUpgradeDefinitionRows.Add(new ValueTuple<CastleSiegeUpgradeDefinition,
                Guid?, Guid?, Guid?, Guid?,
                Guid?>(entity, reader.IsDBNull(1) ? null : reader.GetGuid(1),
                reader.IsDBNull(2) ? null : reader.GetGuid(2), reader.IsDBNull(3) ? null : reader.GetGuid(3), reader.IsDBNull(4) ? null : reader.GetGuid(4), reader.IsDBNull(5) ? null : reader.GetGuid(5)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="AttributeRelationship" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadAttributeRelationshipAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 11. The character class (2), game configuration (3), power
        // up definition value (8) and skill (9) keys never reach the entity and appear only in the
        // tuple.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new AttributeRelationship();
            entity.Id = reader.GetGuid(0);
            // AggregateType and InputOperator are unchecked casts of the stored integers.
            entity.AggregateType = (AggregateType)reader.GetInt32(1);
            if (!reader.IsDBNull(4))
                entity.InputAttributeId = reader.GetGuid(4);
            // InputOperand is read as a 32-bit float without a NULL check.
            entity.InputOperand = reader.GetFloat(5);
            entity.InputOperator = (InputOperator)reader.GetInt32(6);
            if (!reader.IsDBNull(7))
                entity.OperandAttributeId = reader.GetGuid(7);
            if (!reader.IsDBNull(10))
                entity.TargetAttributeId = reader.GetGuid(10);
            _AttributeRelationship[entity.Id] = entity;
            // An entity plus seven keys makes eight elements, one more than a flat ValueTuple
            // takes. The last key, the skill key from ordinal 9, therefore sits in a nested
            // ValueTuple<Guid?> as the rest element and is still reachable as Item8. The order is
            // input attribute (4), operand attribute (7), target attribute (10), character class
            // (2), game configuration (3), power up definition value (8), skill (9).
            _AttributeRelationshipRows.Add(new ValueTuple<AttributeRelationship,
                Guid?, Guid?, Guid?, Guid?,
                Guid?, Guid?, ValueTuple<Guid?>>(entity, reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(7) ? null : reader.GetGuid(7), reader.IsDBNull(10)
                    ? null : reader.GetGuid(10), reader.IsDBNull(2)
                        ? null : reader.GetGuid(2), reader.IsDBNull(3)
                            ? null : reader.GetGuid(3), reader.IsDBNull(8)
                                ? null : reader.GetGuid(8), new ValueTuple<Guid?>(reader.IsDBNull(9)
                                    ? null : reader.GetGuid(9))));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="ConstValueAttribute" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadConstValueAttributeAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 12: Id, AggregateType, CharacterClassId, DefinitionId,
        // GameConfigurationId, Value.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new ConstValueAttribute();
            entity.Id = reader.GetGuid(0);
            entity.AggregateType = (AggregateType)reader.GetInt32(1);
            if (!reader.IsDBNull(2))
                entity.CharacterClassId = reader.GetGuid(2);
            if (!reader.IsDBNull(3))
                entity.DefinitionId = reader.GetGuid(3);
            // Unlike most readers here, all three foreign keys are also written to the entity,
            // including the game configuration key.
            if (!reader.IsDBNull(4))
                entity.GameConfigurationId = reader.GetGuid(4);
            entity.Value = reader.GetFloat(5);
            _ConstValueAttribute[entity.Id] = entity;
            // The tuple order is character class (2), game configuration (4), then definition (3),
            // not column order.
            _ConstValueAttributeRows.Add(new ValueTuple<ConstValueAttribute,
                Guid?, Guid?, Guid?>(entity,
                reader.IsDBNull(2) ? null : reader.GetGuid(2), reader.IsDBNull(4) ? null
                    : reader.GetGuid(4), reader.IsDBNull(3) ? null
                        : reader.GetGuid(3)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="SkillComboStep" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadSkillComboStepAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 14. The skill key (4) is set on the entity. The combo
        // definition key (3) is only in the tuple, after the skill key.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new SkillComboStep();
            entity.Id = reader.GetGuid(0);
            entity.IsFinalStep = reader.GetBoolean(1);
            entity.Order = reader.GetInt32(2);
            if (!reader.IsDBNull(4))
                entity.SkillId = reader.GetGuid(4);
            _SkillComboStep[entity.Id] = entity;
            _SkillComboStepRows.Add(new ValueTuple<SkillComboStep,
                Guid?, Guid?>(entity, reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(3) ? null : reader.GetGuid(3)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="StatAttributeDefinition" /> using the specified
    ///     <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadStatAttributeDefinitionAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 15. The attribute key (1) is set on the entity, while the
        // character class key (3) is only in the tuple. IncreasableByPlayer is at ordinal 4.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new StatAttributeDefinition();
            entity.Id = reader.GetGuid(0);
            if (!reader.IsDBNull(1))
                entity.AttributeId = reader.GetGuid(1);
            entity.BaseValue = reader.GetFloat(2);
            entity.IncreasableByPlayer = reader.GetBoolean(4);
            _StatAttributeDefinition[entity.Id] = entity;
            _StatAttributeDefinitionRows.Add(new ValueTuple<StatAttributeDefinition,
                Guid?, Guid?>(entity, reader.IsDBNull(1) ? null
                : reader.GetGuid(1), reader.IsDBNull(3) ? null
                    : reader.GetGuid(3)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="DuelConfiguration" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadDuelConfigurationAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 17. The exit gate key (2) is the only link, and it is both
        // set on the entity and kept in the tuple.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new DuelConfiguration();
            entity.Id = reader.GetGuid(0);
            entity.EntranceFee = reader.GetInt32(1);
            if (!reader.IsDBNull(2))
                entity.ExitId = reader.GetGuid(2);
            entity.MaximumScore = reader.GetInt32(3);
            entity.MaximumSpectatorsPerDuelRoom = reader.GetInt32(4);
            entity.MinimumCharacterLevel = reader.GetInt32(5);
            _DuelConfiguration[entity.Id] = entity;
            _DuelConfigurationRows.Add(new ValueTuple<DuelConfiguration,
                Guid?>(entity, reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="DuelArea" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadDuelAreaAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // Its ordinals follow statement 18. The three gate keys (2, 4, 5) are set on the entity.
        // The duel configuration key (1) is only in the tuple, placed last.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new DuelArea();
            entity.Id = reader.GetGuid(0);
            if (!reader.IsDBNull(2))
                entity.FirstPlayerGateId = reader.GetGuid(2);
            // Index at ordinal 3 is read as a 16-bit value.
            entity.Index = reader.GetInt16(3);
            if (!reader.IsDBNull(4))
                entity.SecondPlayerGateId = reader.GetGuid(4);
            if (!reader.IsDBNull(5))
                entity.SpectatorsGateId = reader.GetGuid(5);
            _DuelArea[entity.Id] = entity;
            _DuelAreaRows.Add(new ValueTuple<DuelArea,
                Guid?, Guid?, Guid?, Guid?>
            (entity, reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(4) ? null : reader.GetGuid(4), reader.IsDBNull(5)
                    ? null : reader.GetGuid(5), reader.IsDBNull(1)
                        ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="LevelBonus" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadLevelBonusAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // Its ordinals follow statement 20. The bonus table key (2) never reaches the entity, and
        // Level comes from ordinal 3.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new LevelBonus();
            entity.Id = reader.GetGuid(0);
            entity.AdditionalValue = reader.GetFloat(1);
            entity.Level = reader.GetInt32(3);
            _LevelBonus[entity.Id] = entity;
            _LevelBonusRows.Add(new ValueTuple<LevelBonus,
                Guid?>(entity, reader.IsDBNull(2)
                ? null : reader.GetGuid(2)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="PowerUpDefinition" /> using the specified <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadPowerUpDefinitionAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 22. Only the boost (1) and target attribute (6) keys are
        // set on the entity. The tuple order is boost (1), target attribute (6), the two magic
        // effect keys (3, 4), game map (2), master skill (5).
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new PowerUpDefinition();
            entity.Id = reader.GetGuid(0);
            if (!reader.IsDBNull(1))
                entity.BoostId = reader.GetGuid(1);
            if (!reader.IsDBNull(6))
                entity.TargetAttributeId = reader.GetGuid(6);
            _PowerUpDefinition[entity.Id] = entity;
            _PowerUpDefinitionRows.Add(new ValueTuple<PowerUpDefinition,
                Guid?, Guid?, Guid?, Guid?, Guid?, Guid?>(entity, reader.IsDBNull(1)
                ? null : reader.GetGuid(1), reader.IsDBNull(6) ? null : reader.GetGuid(6
                ), reader.IsDBNull(3) ? null : reader.GetGuid(3), reader.IsDBNull(4)
                    ? null : reader.GetGuid(4), reader.IsDBNull(2)
                        ? null : reader.GetGuid(2), reader.IsDBNull(5)
                            ? null : reader.GetGuid(5)));
        }
    }

    /// <summary>
    ///     Reads the table <see cref="PowerUpDefinitionValue" /> using the specified
    ///     <see cref="DbDataReader" />.
    /// </summary>
    /// <param name="reader">The data reader.</param>
    private async ValueTask ReadPowerUpDefinitionValueAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        // Its ordinals follow statement 23: Id, AggregateType, MaximumValue, Value.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new PowerUpDefinitionValue();
            entity.Id = reader.GetGuid(0);
            entity.AggregateType = (AggregateType)reader.GetInt32(1);
            // MaximumValue is assigned only when not NULL, so a NULL column leaves the property as
            // the new entity starts it.
            if (!reader.IsDBNull(2))
                entity.MaximumValue = reader.GetFloat(2);
            entity.Value = reader.GetFloat(3);
            _PowerUpDefinitionValue[entity.Id] = entity;
            // With no foreign keys, the bare entity goes to the row list.
            _PowerUpDefinitionValueRows.Add(entity);
        }
    }

    /// <summary>
    /// Reads the columns of statement 24. The option type key (3) is set on the entity and placed
    /// first in the tuple. The combination bonus key (1) follows it and lives only in the tuple.
    /// MinimumCount and SubOptionType are 32-bit reads without NULL checks.
    /// </summary>
    private async ValueTask ReadCombinationBonusRequirementAsync(DbDataReader reader, CancellationToken
        cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new CombinationBonusRequirement();
            entity.Id = reader.GetGuid(0);
            entity.MinimumCount = reader.GetInt32(2);
            if (!reader.IsDBNull(3))
                entity.OptionTypeId = reader.GetGuid(3);
            entity.SubOptionType = reader.GetInt32(4);
            _CombinationBonusRequirement[entity.Id] = entity;
            _CombinationBonusRequirementRows.Add(new ValueTuple<CombinationBonusRequirement,
                Guid?, Guid?>(entity,
                reader.IsDBNull(3) ? null : reader.GetGuid(3), reader.IsDBNull(1) ? null
                    : reader.GetGuid(1)));
        }
    }
}
