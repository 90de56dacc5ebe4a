using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class GameMapDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<GameMapDefinition>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new ReferenceResolvingProperty("Id", typeof(Guid), false),
		new ReferenceResolvingProperty("terrainVariants", typeof(GameMapTerrainVariant), true),
		new ReferenceResolvingProperty("monsterSpawns", typeof(MonsterSpawnArea), true),
		new ReferenceResolvingProperty("enterGates", typeof(EnterGate), true),
		new ReferenceResolvingProperty("exitGates", typeof(ExitGate), true),
		new ReferenceResolvingProperty("dropItemGroups", typeof(DropItemGroup), true),
		new ReferenceResolvingProperty("mapRequirements", typeof(AttributeRequirement), true),
		new ReferenceResolvingProperty("characterPowerUpDefinitions", typeof(PowerUpDefinition), true),
		new ReferenceResolvingProperty("safezoneMap", typeof(GameMapDefinition), false),
		new ReferenceResolvingProperty("battleZone", typeof(BattleZoneDefinition), false),
		new ReferenceResolvingProperty("Number", typeof(short), false),
		new ReferenceResolvingProperty("Name", typeof(LocalizedString), false),
		new ReferenceResolvingProperty("IsActive", typeof(bool), false),
		new ReferenceResolvingProperty("IntroducedIn", typeof(GameVersion), false),
		new ReferenceResolvingProperty("TerrainData", typeof(byte[]), false),
		new ReferenceResolvingProperty("ExpMultiplier", typeof(double), false),
		new ReferenceResolvingProperty("Discriminator", typeof(int), false)
	];
	public GameMapDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, GameMapDefinition target, JsonSerializerOptions options) {
		switch (index) {
			case 0:
				Guid id = ReadValue<Guid>(ref reader, options);
				target.Id = id;
				break;
			case 8: {
					GameMapDefinition safezoneMap = ReadValue<GameMapDefinition>(ref reader, options);
					if (safezoneMap is not null)
					{
						target.RawSafezoneMap = safezoneMap;
					}
					break;
				}
			case 9: {
					BattleZoneDefinition battleZone = ReadValue<BattleZoneDefinition>(ref reader, options);
					if (battleZone is not null)
					{
						target.RawBattleZone = battleZone;
					}
					break;
				}
			case 10: {
					short number = ReadValue<short>(ref reader, options);
					target.Number = number;
					break;
				}
			case 11: {
					LocalizedString name = ReadValue<LocalizedString>(ref reader, options);
					target.Name = name;
					break;
				}
			case 12: {
					bool isActive = ReadValue<bool>(ref reader, options);
					target.IsActive = isActive;
					break;
				}
			case 13: {
					GameVersion introducedIn = ReadValue<GameVersion>(ref reader, options);
					target.IntroducedIn = introducedIn;
					break;
				}
			case 14: {
					byte[] terrainData = ReadValue<byte[]>(ref reader, options);
					if (terrainData is not null)
					{
						target.TerrainData = terrainData;
					}
					break;
				}
			case 15: {
					double expMultiplier = ReadValue<double>(ref reader, options);
					target.ExpMultiplier = expMultiplier;
					break;
				}
			case 16: {
					int discriminator = ReadValue<int>(ref reader, options);
					target.Discriminator = discriminator;
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, GameMapDefinition target, JsonSerializerOptions options) {
		switch (index) {
			case 1: {
					GameMapTerrainVariant item = ReadValue<GameMapTerrainVariant>(ref reader, options);
					if (item is not null)
					{
						ICollection<GameMapTerrainVariant> col = target.RawTerrainVariants;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 2: {
					MonsterSpawnArea item = ReadValue<MonsterSpawnArea>(ref reader, options);
					if (item is not null)
					{
						ICollection<MonsterSpawnArea> col = target.RawMonsterSpawns;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 3: {
					EnterGate item = ReadValue<EnterGate>(ref reader, options);
					if (item is not null)
					{
						ICollection<EnterGate> col = target.RawEnterGates;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 4: {
					ExitGate item = ReadValue<ExitGate>(ref reader, options);
					if (item is not null)
					{
						ICollection<ExitGate> col = target.RawExitGates;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 5: {
					DropItemGroup item = ReadValue<DropItemGroup>(ref reader, options);
					if (item is not null)
					{
						ICollection<DropItemGroup> col = target.RawDropItemGroups;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 6: {
					AttributeRequirement item = ReadValue<AttributeRequirement>(ref reader, options);
					if (item is not null)
					{
						ICollection<AttributeRequirement> col = target.RawMapRequirements;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			case 7: {
					PowerUpDefinition item = ReadValue<PowerUpDefinition>(ref reader, options);
					if (item is not null)
					{
						ICollection<PowerUpDefinition> col = target.RawCharacterPowerUpDefinitions;
						if (!col.Contains(item)) col.Add(item);
					}
					break;
				}
			default: throw new ArgumentOutOfRangeException(nameof(index), index, null);
		};
	}
}
