/*
 * Reads rows from a DbDataReader into configuration entities: item option links, quest item and
 * monster-kill requirements, quest rewards, plug-in configurations, area skill settings and master
 * skill definitions. Each reader loops until ReadAsync returns false and takes columns by fixed
 * ordinal position, so its ordinals must match the column order of the query that produced the
 * reader. Every entity goes into a dictionary keyed by Id and into a row list; the row lists
 * (except area skill settings) also keep nullable Guids read straight from the reader, including
 * some columns never assigned to the entity.
 */
using RENVOLOR.DataModel.Configuration.Quests;
using System;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.Persistence.EntityFramework.Loading
{
	using RENVOLOR.Persistence.EntityFramework.Model;
	internal sealed partial class GameConfigurationLoader
	{
		/// <summary>
		/// Column 2 never reaches the entity; it survives only as the last tuple element, while
		/// column 3 is stored both on the entity and in the tuple.
		/// </summary>
		private async ValueTask ReadItemOptionLinkAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new ItemOptionLink();
				row.Id = reader.GetGuid(0);
				row.Index = reader.GetInt32(1);
				if (!reader.IsDBNull(3))
					row.ItemOptionId = reader.GetGuid(3);
				row.Level = reader.GetInt32(4);
				// The indexer overwrites an earlier entry with the same Id, but the row list below
				// still receives both rows, so the two collections can differ in count.
				_ItemOptionLink[row.Id] = row;
				_ItemOptionLinkRows.Add((row, reader.IsDBNull(3) ? null : reader.GetGuid(3), reader.IsDBNull(2) ? null : reader.GetGuid(2)));
			}
		}
		private async ValueTask ReadQuestItemRequirementAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new QuestItemRequirement();
				row.Id = reader.GetGuid(0);
				if (!reader.IsDBNull(1))
					row.DropItemGroupId = reader.GetGuid(1);
				if (!reader.IsDBNull(2))
					row.ItemId = reader.GetGuid(2);
				// A NULL in this column makes GetInt32 throw, unlike the guarded Guid columns
				// above.
				row.MinimumNumber = reader.GetInt32(3);
				_QuestItemRequirement[row.Id] = row;
				// Tuple elements follow columns 1, 2 and 4; column 4 is kept only here and never
				// set on the entity.
				_QuestItemRequirementRows.Add((row, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(2) ? null : reader.GetGuid(2), reader.IsDBNull(4) ? null : reader.GetGuid(4)));
			}
		}
		private async ValueTask ReadQuestMonsterKillRequirementAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new QuestMonsterKillRequirement();
				row.Id = reader.GetGuid(0);
				row.MinimumNumber = reader.GetInt32(1);
				if (!reader.IsDBNull(2))
					row.MonsterId = reader.GetGuid(2);
				_QuestMonsterKillRequirement[row.Id] = row;
				// Column 3 is read only into the tuple, after the monster key from column 2.
				_QuestMonsterKillRequirementRows.Add((row, reader.IsDBNull(2) ? null : reader.GetGuid(2), reader.IsDBNull(3) ? null : reader.GetGuid(3)));
			}
		}
		private async ValueTask ReadQuestRewardAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new QuestReward();
				row.Id = reader.GetGuid(0);
				if (!reader.IsDBNull(1))
					row.AttributeRewardId = reader.GetGuid(1);
				if (!reader.IsDBNull(2))
					row.ItemRewardId = reader.GetGuid(2);
				// The integer is cast to the enum without a range check, so a value with no named
				// member is stored as is.
				row.RewardType = (QuestRewardType)reader.GetInt32(4);
				if (!reader.IsDBNull(5))
					row.SkillRewardId = reader.GetGuid(5);
				row.Value = reader.GetInt32(6);
				_QuestReward[row.Id] = row;
				// The tuple order is columns 1, 2, 5 and then 3, not the column order; column 3
				// appears nowhere on the entity.
				_QuestRewardRows.Add((row, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(2) ? null : reader.GetGuid(2), reader.IsDBNull(5) ? null : reader.GetGuid(5), reader.IsDBNull(3) ? null : reader.GetGuid(3)));
			}
		}
		private async ValueTask ReadPlugInConfigurationAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new PlugInConfiguration();
				row.Id = reader.GetGuid(0);
				if (!reader.IsDBNull(1))
					row.CustomConfiguration = reader.GetString(1);
				if (!reader.IsDBNull(2))
					row.CustomPlugInSource = reader.GetString(2);
				if (!reader.IsDBNull(3))
					row.ExternalAssemblyName = reader.GetString(3);
				// Column 4 is skipped here and read only into the tuple below.
				row.IsActive = reader.GetBoolean(5);
				row.TypeId = reader.GetGuid(6);
				_PlugInConfiguration[row.Id] = row;
				_PlugInConfigurationRows.Add((row, reader.IsDBNull(4) ? null : reader.GetGuid(4)));
			}
		}
		private async ValueTask ReadAreaSkillSettingsAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new AreaSkillSettings();
				row.Id = reader.GetGuid(0);
				// GetFieldValue<TimeSpan> relies on the provider mapping these columns to
				// TimeSpan; otherwise the call throws.
				row.DelayBetweenHits = reader.GetFieldValue<TimeSpan>(1);
				row.DelayPerOneDistance = reader.GetFieldValue<TimeSpan>(2);
				row.EffectRange = reader.GetInt32(3);
				row.FrustumDistance = reader.GetFloat(4);
				row.FrustumEndWidth = reader.GetFloat(5);
				row.FrustumStartWidth = reader.GetFloat(6);
				row.HitChancePerDistanceMultiplier = reader.GetFloat(7);
				row.MaximumNumberOfHitsPerAttack = reader.GetInt32(8);
				row.MaximumNumberOfHitsPerTarget = reader.GetInt32(9);
				row.MinimumNumberOfHitsPerAttack = reader.GetInt32(10);
				row.MinimumNumberOfHitsPerTarget = reader.GetInt32(11);
				row.ProjectileCount = reader.GetInt32(12);
				row.TargetAreaDiameter = reader.GetFloat(13);
				row.UseDeferredHits = reader.GetBoolean(14);
				row.UseFrustumFilter = reader.GetBoolean(15);
				row.UseTargetAreaFilter = reader.GetBoolean(16);
				_AreaSkillSettings[row.Id] = row;
				// No foreign-key columns are read for this table, so the list holds the entity
				// alone rather than a tuple.
				_AreaSkillSettingsRows.Add(row);
			}
		}
		private async ValueTask ReadMasterSkillDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
		{
			while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
			{
				var row = new MasterSkillDefinition();
				row.Id = reader.GetGuid(0);
				row.Aggregation = (AttributeSystem.AggregateType)reader.GetInt32(1);
				row.DisplayValueFormula = reader.GetString(2);
				row.ExtendsDuration = reader.GetBoolean(3);
				// Each small integer is narrowed to byte; in an unchecked context a stored 300
				// becomes 44.
				row.MaximumLevel = (byte)reader.GetInt16(4);
				row.MinimumLevel = (byte)reader.GetInt16(5);
				row.Rank = (byte)reader.GetInt16(6);
				if (!reader.IsDBNull(7))
					row.ReplacedSkillId = reader.GetGuid(7);
				if (!reader.IsDBNull(8))
					row.RootId = reader.GetGuid(8);
				if (!reader.IsDBNull(9))
					row.TargetAttributeId = reader.GetGuid(9);
				row.ValueFormula = reader.GetString(10);
				_MasterSkillDefinition[row.Id] = row;
				// The tuple repeats columns 7, 8 and 9 as nullable Guids in that order, matching
				// the optional keys set above.
				_MasterSkillDefinitionRows.Add((row, reader.IsDBNull(7) ? null : reader.GetGuid(7), reader.IsDBNull(8) ? null : reader.GetGuid(8), reader.IsDBNull(9) ? null : reader.GetGuid(9)));
			}
		}
	}
}
