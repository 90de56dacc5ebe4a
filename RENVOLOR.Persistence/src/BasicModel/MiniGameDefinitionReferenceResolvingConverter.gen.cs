namespace RENVOLOR.Persistence.BasicModel;

using System.CodeDom.Compiler;
using System.Text.Json;
using RENVOLOR.Persistence.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

/// <summary>
/// High-performance System.Text.Json converter for <see cref="MiniGameDefinition"/> using Utf8JsonReader directly.
/// </summary>
[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameDefinitionReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameDefinition>
{
	private static readonly ReferenceResolvingProperty[] PropertyDescriptions =
	[
		new("Id", typeof(Guid), false),
		new("rewards", typeof(MiniGameReward), true),
		new("spawnWaves", typeof(MiniGameSpawnWave), true),
		new("changeEvents", typeof(MiniGameChangeEvent), true),
		new("entrance", typeof(ExitGate), false),
		new("ticketItem", typeof(ItemDefinition), false),
		new("freeTicketItem", typeof(ItemDefinition), false),
		new("Type", typeof(MiniGameType), false),
		new("Name", typeof(LocalizedString), false),
		new("IsActive", typeof(bool), false),
		new("IntroducedIn", typeof(GameVersion), false),
		new("Description", typeof(LocalizedString), false),
		new("GameLevel", typeof(byte), false),
		new("MapCreationPolicy", typeof(MiniGameMapCreationPolicy), false),
		new("EnterDuration", typeof(TimeSpan), false),
		new("GameDuration", typeof(TimeSpan), false),
		new("ExitDuration", typeof(TimeSpan), false),
		new("MaximumPlayerCount", typeof(int), false),
		new("MinimumPlayerCount", typeof(int), false),
		new("SaveRankingStatistics", typeof(bool), false),
		new("RequiresMasterClass", typeof(bool), false),
		new("MinimumCharacterLevel", typeof(int), false),
		new("MaximumCharacterLevel", typeof(int), false),
		new("MinimumSpecialCharacterLevel", typeof(int), false),
		new("MaximumSpecialCharacterLevel", typeof(int), false),
		new("TicketItemLevel", typeof(int), false),
		new("EntranceFee", typeof(int), false),
		new("ArePlayerKillersAllowedToEnter", typeof(bool), false),
		new("AllowParty", typeof(bool), false)
	];

	public MiniGameDefinitionReferenceResolvingConverter(Type[] ignoredTypes)
		: base(PropertyDescriptions, ignoredTypes)
	{
	}

	protected override void ReadPropertyValue(
		int index,
		ref Utf8JsonReader reader,
		MiniGameDefinition target,
		JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0:
			{
				var value = ReadValue<Guid>(ref reader, options);
				target.Id = value;
                break;
            }

			case 4:
				{
					var value = ReadValue<ExitGate>(ref reader, options);
					if (value is not null)
						target.RawEntrance = value;
                    break;
                }

			case 5:
				{
					var value = ReadValue<ItemDefinition>(ref reader, options);
					if (value is not null)
						target.RawTicketItem = value;
                    break;
                }

			case 6:
				{
					var value = ReadValue<ItemDefinition>(ref reader, options);
					if (value is not null)
						target.RawFreeTicketItem = value;
                    break;
                }

			case 7:
			{
				var value = ReadValue<MiniGameType>(ref reader, options);
				target.Type = value;
                break;
            }

			case 8:
			{
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Name = value;
                break;
            }

			case 9:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.IsActive = value;
                break;
            }

			case 10:
			{
				var value = ReadValue<GameVersion>(ref reader, options);
				target.IntroducedIn = value;
                break;
            }

			case 11:
			{
				var value = ReadValue<LocalizedString>(ref reader, options);
				target.Description = value;
                break;
            }

			case 12:
			{
				var value = ReadValue<byte>(ref reader, options);
				target.GameLevel = value;
                break;
            }

			case 13:
			{
				var value = ReadValue<MiniGameMapCreationPolicy>(ref reader, options);
				target.MapCreationPolicy = value;
                break;
            }

			case 14:
			{
				var value = ReadValue<TimeSpan>(ref reader, options);
				target.EnterDuration = value;
                break;
            }

			case 15:
			{
				var value = ReadValue<TimeSpan>(ref reader, options);
				target.GameDuration = value;
                break;
            }

			case 16:
			{
				var value = ReadValue<TimeSpan>(ref reader, options);
				target.ExitDuration = value;
                break;
            }

			case 17:
			{
				var value = ReadValue<int>(ref reader, options);
				target.MaximumPlayerCount = value;
                break;
            }

			case 18:
			{
				var value = ReadValue<int>(ref reader, options);
				target.MinimumPlayerCount = value;
                break;
            }

			case 19:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.SaveRankingStatistics = value;
                break;
            }

			case 20:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.RequiresMasterClass = value;
                break;
            }

			case 21:
			{
				var value = ReadValue<int>(ref reader, options);
				target.MinimumCharacterLevel = value;
                break;
            }

			case 22:
			{
				var value = ReadValue<int>(ref reader, options);
				target.MaximumCharacterLevel = value;
                break;
            }

			case 23:
			{
				var value = ReadValue<int>(ref reader, options);
				target.MinimumSpecialCharacterLevel = value;
                break;
            }

			case 24:
			{
				var value = ReadValue<int>(ref reader, options);
				target.MaximumSpecialCharacterLevel = value;
                break;
            }

			case 25:
			{
				var value = ReadValue<int>(ref reader, options);
				target.TicketItemLevel = value;
                break;
            }

			case 26:
			{
				var value = ReadValue<int>(ref reader, options);
				target.EntranceFee = value;
                break;
            }

			case 27:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.ArePlayerKillersAllowedToEnter = value;
                break;
            }

			case 28:
			{
				var value = ReadValue<bool>(ref reader, options);
				target.AllowParty = value;
                break;
            }

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }

	protected override void ReadCollectionItem(
		int index,
		ref Utf8JsonReader reader,
		MiniGameDefinition target,
		JsonSerializerOptions options)
	{
		switch (index)
		{
			case 1:
				{
					var item = ReadValue<MiniGameReward>(ref reader, options);
					if (item is null) break;

					var target_collection = target.RawRewards;
					if (!target_collection.Contains(item))
						target_collection.Add(item);
					break;
				}
			case 2:
				{
					var item = ReadValue<MiniGameSpawnWave>(ref reader, options);
					if (item is null) break;

					var target_collection = target.RawSpawnWaves;
					if (!target_collection.Contains(item))
						target_collection.Add(item);
					break;
				}
			case 3:
				{
					var item = ReadValue<MiniGameChangeEvent>(ref reader, options);
					if (item is null) break;

					var target_collection = target.RawChangeEvents;
					if (!target_collection.Contains(item))
						target_collection.Add(item);
					break;
				}

            default:
                throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}
