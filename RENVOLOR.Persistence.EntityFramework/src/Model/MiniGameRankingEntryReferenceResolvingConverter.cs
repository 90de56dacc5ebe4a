#nullable disable
using System;
using System.Text.Json;
using System.CodeDom.Compiler;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
internal sealed class MiniGameRankingEntryReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameRankingEntry>
{
	public MiniGameRankingEntryReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
	{
	}

	private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
	{
		new(nameof(MiniGameRankingEntry.Id), typeof(Guid), false), // Index 0
		new(nameof(MiniGameRankingEntry.CharacterId), typeof(Guid?), false), // Index 1
		new(nameof(MiniGameRankingEntry.RawCharacter), typeof(Character), false), // Index 2
		new(nameof(MiniGameRankingEntry.Character), typeof(RENVOLOR.DataModel.Entities.Character), false), // Index 3
		new(nameof(MiniGameRankingEntry.MiniGameId), typeof(Guid?), false), // Index 4
		new(nameof(MiniGameRankingEntry.RawMiniGame), typeof(MiniGameDefinition), false), // Index 5
		new(nameof(MiniGameRankingEntry.MiniGame), typeof(RENVOLOR.DataModel.Configuration.MiniGameDefinition), false), // Index 6
		new(nameof(MiniGameRankingEntry.GameInstanceId), typeof(Guid), false), // Index 7
		new(nameof(MiniGameRankingEntry.Timestamp), typeof(DateTime?), false), // Index 8
		new(nameof(MiniGameRankingEntry.Score), typeof(int), false), // Index 9
		new(nameof(MiniGameRankingEntry.Rank), typeof(int), false), // Index 10
	};

	protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameRankingEntry target, JsonSerializerOptions options)
	{
		switch (index)
		{
			case 0: // Id
				var idValue = ReadValue<Guid>(ref reader, options);
				target.Id = idValue;
				break;
			case 1: // CharacterId
				if (ReadValue<Guid?>(ref reader, options) is { } characterIdValue)
					target.CharacterId = characterIdValue;
				break;
			case 2: // RawCharacter
				if (ReadValue<Character>(ref reader, options) is { } rawCharacterValue)
					target.RawCharacter = rawCharacterValue;
				break;
			case 3: // Character
				if (ReadValue<RENVOLOR.DataModel.Entities.Character>(ref reader, options) is { } characterValue)
					target.Character = characterValue;
				break;
			case 4: // MiniGameId
				if (ReadValue<Guid?>(ref reader, options) is { } miniGameIdValue)
					target.MiniGameId = miniGameIdValue;
				break;
			case 5: // RawMiniGame
				if (ReadValue<MiniGameDefinition>(ref reader, options) is { } rawMiniGameValue)
					target.RawMiniGame = rawMiniGameValue;
				break;
			case 6: // MiniGame
				if (ReadValue<RENVOLOR.DataModel.Configuration.MiniGameDefinition>(ref reader, options) is { } miniGameValue)
					target.MiniGame = miniGameValue;
				break;
			case 7: // GameInstanceId
				var gameInstanceIdValue = ReadValue<Guid>(ref reader, options);
				target.GameInstanceId = gameInstanceIdValue;
				break;
			case 8: // Timestamp
				if (ReadValue<DateTime?>(ref reader, options) is { } timestampValue)
					target.Timestamp = timestampValue;
				break;
			case 9: // Score
				var scoreValue = ReadValue<int>(ref reader, options);
				target.Score = scoreValue;
				break;
			case 10: // Rank
				var rankValue = ReadValue<int>(ref reader, options);
				target.Rank = rankValue;
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(index), index, null);
		}
	}

	protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameRankingEntry target, JsonSerializerOptions options)
	{
		throw new ArgumentOutOfRangeException(nameof(index), index, null);
	}

}
