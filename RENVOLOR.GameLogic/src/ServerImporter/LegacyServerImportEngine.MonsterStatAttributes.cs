/*
 * Declares record shapes for legacy spawn and monster rows, and converts a legacy monster stat row
 * into attribute/value pairs. The conversion is an extension method on LegacyMonsterStats, so
 * callers can enumerate a row's stats as attribute definitions with float values.
 */
using System.Collections.Concurrent;
using System.Numerics;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Configuration.Map.Spawning;
using RENVOLOR.GameLogic.Attributes;
using System;
using RENVOLOR.DataModel.Serialization;
using RENVOLOR.GameLogic.Monster;
using RENVOLOR.GameLogic.Constants;
using RENVOLOR.GameLogic.AttributeModifiers.Modifiers;
using RENVOLOR.AttributeSystem;
using RENVOLOR.GameLogic.Characters;
using RENVOLOR.DataModel;

namespace RENVOLOR.GameLogic.ServerImporter;

public record BackupSpawnEntry(SpawnType SpawnType, Vector2 SpawnPosition, string MonsterSlotID, int SpawnInterval, int Duration, float Value);
public record BackupMonsterStats(uint Index, int Level, int x, int y, int Type, int agressivo);
public record LegacyMonsterStats(int Index, int MonsterId, int Level, int Health, int DamageMin, int DamageMax, int Defense, int AttackRate, int DefenseRate);

public static partial class LegacyServerImportEngine
{
	/// <summary>
	/// Lazy iterator that yields seven pairs on each enumeration; Index and MonsterId are not
	/// emitted. Each int widens to float, so Health 500 becomes (MaximumHealth, 500f).
	/// </summary>
	public static IEnumerable<(AttributeDefinition Attribute, float Value)> ToAttributes(this LegacyMonsterStats stats)
	{
		yield return (Stats.Level, stats.Level);
		yield return (Stats.MaximumHealth, stats.Health);
		yield return (Stats.MinimumPhysBaseDmg, stats.DamageMin);
		yield return (Stats.MaximumPhysBaseDmg, stats.DamageMax);
		yield return (Stats.DefenseBase, stats.Defense);
		// AttackRate and DefenseRate map only to the PvM rate attributes.
		yield return (Stats.AttackRatePvm, stats.AttackRate);
		yield return (Stats.DefenseRatePvm, stats.DefenseRate);
	}
}
