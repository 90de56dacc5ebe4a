#nullable disable
using System;
using System.Linq;
using System.Text.Json;
using System.CodeDom.Compiler;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameDefinition>
{
	public MiniGameDefinitionReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
	{
		new(nameof(MiniGameDefinition.Id), typeof(Guid), false), // Index 0
		new(nameof(MiniGameDefinition.RawRewards), typeof(MiniGameReward), /*collection:*/ true), // Index 1
		new(nameof(MiniGameDefinition.RawSpawnWaves), typeof(MiniGameSpawnWave), /*collection:*/ true), // Index 2
		new(nameof(MiniGameDefinition.RawChangeEvents), typeof(MiniGameChangeEvent), /*collection:*/ true), // Index 3
		new(nameof(MiniGameDefinition.EntranceId), typeof(Guid?), false), // Index 4
		new(nameof(MiniGameDefinition.RawEntrance), typeof(ExitGate), false), // Index 5
		new(nameof(MiniGameDefinition.Entrance), typeof(RENVOLOR.DataModel.Configuration.ExitGate), false), // Index 6
		new(nameof(MiniGameDefinition.TicketItemId), typeof(Guid?), false), // Index 7
		new(nameof(MiniGameDefinition.RawTicketItem), typeof(ItemDefinition), false), // Index 8
		new(nameof(MiniGameDefinition.TicketItem), typeof(RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false), // Index 9
		new(nameof(MiniGameDefinition.FreeTicketItemId), typeof(Guid?), false), // Index 10
		new(nameof(MiniGameDefinition.RawFreeTicketItem), typeof(ItemDefinition), false), // Index 11
		new(nameof(MiniGameDefinition.FreeTicketItem), typeof(RENVOLOR.DataModel.Configuration.Items.ItemDefinition), false), // Index 12
		new(nameof(MiniGameDefinition.Type), typeof(RENVOLOR.DataModel.Configuration.MiniGameType), false), // Index 13
		new(nameof(MiniGameDefinition.Name), typeof(RENVOLOR.Interfaces.LocalizedString), false), // Index 14
		new(nameof(MiniGameDefinition.IsActive), typeof(bool), false), // Index 15
		new(nameof(MiniGameDefinition.IntroducedIn), typeof(RENVOLOR.DataModel.Configuration.GameVersion), false), // Index 16
		new(nameof(MiniGameDefinition.Description), typeof(RENVOLOR.Interfaces.LocalizedString), false), // Index 17
		new(nameof(MiniGameDefinition.GameLevel), typeof(byte), false), // Index 18
		new(nameof(MiniGameDefinition.MapCreationPolicy), typeof(RENVOLOR.DataModel.Configuration.MiniGameMapCreationPolicy), false), // Index 19
		new(nameof(MiniGameDefinition.EnterDuration), typeof(TimeSpan), false), // Index 20
		new(nameof(MiniGameDefinition.GameDuration), typeof(TimeSpan), false), // Index 21
		new(nameof(MiniGameDefinition.ExitDuration), typeof(TimeSpan), false), // Index 22
		new(nameof(MiniGameDefinition.MaximumPlayerCount), typeof(int), false), // Index 23
		new(nameof(MiniGameDefinition.MinimumPlayerCount), typeof(int), false), // Index 24
		new(nameof(MiniGameDefinition.SaveRankingStatistics), typeof(bool), false), // Index 25
		new(nameof(MiniGameDefinition.RequiresMasterClass), typeof(bool), false), // Index 26
		new(nameof(MiniGameDefinition.MinimumCharacterLevel), typeof(int), false), // Index 27
		new(nameof(MiniGameDefinition.MaximumCharacterLevel), typeof(int), false), // Index 28
		new(nameof(MiniGameDefinition.MinimumSpecialCharacterLevel), typeof(int), false), // Index 29
		new(nameof(MiniGameDefinition.MaximumSpecialCharacterLevel), typeof(int), false), // Index 30
		new(nameof(MiniGameDefinition.TicketItemLevel), typeof(int), false), // Index 31
		new(nameof(MiniGameDefinition.EntranceFee), typeof(int), false), // Index 32
		new(nameof(MiniGameDefinition.ArePlayerKillersAllowedToEnter), typeof(bool), false), // Index 33
		new(nameof(MiniGameDefinition.AllowParty), typeof(bool), false), // Index 34
	};

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameDefinition target, JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0: // Id
				var idValue = ReadValue<Guid>(ref reader, options);
				target.Id = idValue;
				break;
			case 1: // RawRewards
				ReadCollectionItem(1, ref reader, target, options);
				break;
			case 2: // RawSpawnWaves
				ReadCollectionItem(2, ref reader, target, options);
				break;
			case 3: // RawChangeEvents
				ReadCollectionItem(3, ref reader, target, options);
				break;
			case 4: // EntranceId
				if (ReadValue<Guid?>(ref reader, options) is { } entranceIdValue)
					target.EntranceId = entranceIdValue;
				break;
			case 5: // RawEntrance
				if (ReadValue<ExitGate>(ref reader, options) is { } rawEntranceValue)
					target.RawEntrance = rawEntranceValue;
				break;
			case 6: // Entrance
				if (ReadValue<RENVOLOR.DataModel.Configuration.ExitGate>(ref reader, options) is { } entranceValue)
					target.Entrance = entranceValue;
				break;
			case 7: // TicketItemId
				if (ReadValue<Guid?>(ref reader, options) is { } ticketItemIdValue)
					target.TicketItemId = ticketItemIdValue;
				break;
			case 8: // RawTicketItem
				if (ReadValue<ItemDefinition>(ref reader, options) is { } rawTicketItemValue)
					target.RawTicketItem = rawTicketItemValue;
				break;
			case 9: // TicketItem
				if (ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemDefinition>(ref reader, options) is { } ticketItemValue)
					target.TicketItem = ticketItemValue;
				break;
			case 10: // FreeTicketItemId
				if (ReadValue<Guid?>(ref reader, options) is { } freeTicketItemIdValue)
					target.FreeTicketItemId = freeTicketItemIdValue;
				break;
			case 11: // RawFreeTicketItem
				if (ReadValue<ItemDefinition>(ref reader, options) is { } rawFreeTicketItemValue)
					target.RawFreeTicketItem = rawFreeTicketItemValue;
				break;
			case 12: // FreeTicketItem
				if (ReadValue<RENVOLOR.DataModel.Configuration.Items.ItemDefinition>(ref reader, options) is { } freeTicketItemValue)
					target.FreeTicketItem = freeTicketItemValue;
				break;
			case 13: // Type
				var typeValue = ReadValue<RENVOLOR.DataModel.Configuration.MiniGameType>(ref reader, options);
				target.Type = typeValue;
				break;
			case 14: // Name
				var nameValue = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Name = nameValue;
				break;
			case 15: // IsActive
				var isActiveValue = ReadValue<bool>(ref reader, options);
				target.IsActive = isActiveValue;
				break;
			case 16: // IntroducedIn
				var introducedInValue = ReadValue<RENVOLOR.DataModel.Configuration.GameVersion>(ref reader, options);
				target.IntroducedIn = introducedInValue;
				break;
			case 17: // Description
				var descriptionValue = ReadValue<RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
				target.Description = descriptionValue;
				break;
			case 18: // GameLevel
				var gameLevelValue = ReadValue<byte>(ref reader, options);
				target.GameLevel = gameLevelValue;
				break;
			case 19: // MapCreationPolicy
				var mapCreationPolicyValue = ReadValue<RENVOLOR.DataModel.Configuration.MiniGameMapCreationPolicy>(ref reader, options);
				target.MapCreationPolicy = mapCreationPolicyValue;
				break;
			case 20: // EnterDuration
				var enterDurationValue = ReadValue<TimeSpan>(ref reader, options);
				target.EnterDuration = enterDurationValue;
				break;
			case 21: // GameDuration
				var gameDurationValue = ReadValue<TimeSpan>(ref reader, options);
				target.GameDuration = gameDurationValue;
				break;
			case 22: // ExitDuration
				var exitDurationValue = ReadValue<TimeSpan>(ref reader, options);
				target.ExitDuration = exitDurationValue;
				break;
			case 23: // MaximumPlayerCount
				var maximumPlayerCountValue = ReadValue<int>(ref reader, options);
				target.MaximumPlayerCount = maximumPlayerCountValue;
				break;
			case 24: // MinimumPlayerCount
				var minimumPlayerCountValue = ReadValue<int>(ref reader, options);
				target.MinimumPlayerCount = minimumPlayerCountValue;
				break;
			case 25: // SaveRankingStatistics
				var saveRankingStatisticsValue = ReadValue<bool>(ref reader, options);
				target.SaveRankingStatistics = saveRankingStatisticsValue;
				break;
			case 26: // RequiresMasterClass
				var requiresMasterClassValue = ReadValue<bool>(ref reader, options);
				target.RequiresMasterClass = requiresMasterClassValue;
				break;
			case 27: // MinimumCharacterLevel
				var minimumCharacterLevelValue = ReadValue<int>(ref reader, options);
				target.MinimumCharacterLevel = minimumCharacterLevelValue;
				break;
			case 28: // MaximumCharacterLevel
				var maximumCharacterLevelValue = ReadValue<int>(ref reader, options);
				target.MaximumCharacterLevel = maximumCharacterLevelValue;
				break;
			case 29: // MinimumSpecialCharacterLevel
				var minimumSpecialCharacterLevelValue = ReadValue<int>(ref reader, options);
				target.MinimumSpecialCharacterLevel = minimumSpecialCharacterLevelValue;
				break;
			case 30: // MaximumSpecialCharacterLevel
				var maximumSpecialCharacterLevelValue = ReadValue<int>(ref reader, options);
				target.MaximumSpecialCharacterLevel = maximumSpecialCharacterLevelValue;
				break;
			case 31: // TicketItemLevel
				var ticketItemLevelValue = ReadValue<int>(ref reader, options);
				target.TicketItemLevel = ticketItemLevelValue;
				break;
			case 32: // EntranceFee
				var entranceFeeValue = ReadValue<int>(ref reader, options);
				target.EntranceFee = entranceFeeValue;
				break;
			case 33: // ArePlayerKillersAllowedToEnter
				var arePlayerKillersAllowedToEnterValue = ReadValue<bool>(ref reader, options);
				target.ArePlayerKillersAllowedToEnter = arePlayerKillersAllowedToEnterValue;
				break;
			case 34: // AllowParty
				var allowPartyValue = ReadValue<bool>(ref reader, options);
				target.AllowParty = allowPartyValue;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameDefinition target, JsonSerializerOptions options)
	{
		switch (index)
		{
			case 1: // RawRewards
				if (ReadValue<MiniGameReward>(ref reader, options) is { } rewardsValue
					&& target.RawRewards is { } rewardsCollection
					&& !rewardsCollection.Contains(rewardsValue))
				{
					rewardsCollection.Add(rewardsValue);
				}
				break;
			case 2: // RawSpawnWaves
				if (ReadValue<MiniGameSpawnWave>(ref reader, options) is { } spawnWavesValue
					&& target.RawSpawnWaves is { } spawnWavesCollection
					&& !spawnWavesCollection.Contains(spawnWavesValue))
				{
					spawnWavesCollection.Add(spawnWavesValue);
				}
				break;
			case 3: // RawChangeEvents
				if (ReadValue<MiniGameChangeEvent>(ref reader, options) is { } changeEventsValue
					&& target.RawChangeEvents is { } changeEventsCollection
					&& !changeEventsCollection.Contains(changeEventsValue))
				{
					changeEventsCollection.Add(changeEventsValue);
				}
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

}
