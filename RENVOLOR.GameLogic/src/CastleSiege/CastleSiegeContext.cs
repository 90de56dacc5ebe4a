/*
 * Tracks how long each guild-affiliated character spends on the castle siege map while a siege is
 * running, and hands out rewards afterwards. The periodic TrackAsync pass and the map enter and
 * exit hooks all funnel into TrackPlayerLocation. It keeps one CastleSiegeParticipant per
 * character in the context's shared ParticipantTracking dictionary and adds elapsed time whenever
 * a timing window was open. AwardRewardsAsync reads those totals, queues the reward item for
 * qualifying characters through the server, and raises guild scores for the guilds on the castle
 * owner's side. CastleSiegeNpcRuntime only bundles an NPC definition with its persisted state,
 * spawned instance and alive flag.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Properties;
using Microsoft.Extensions.Logging;
using RENVOLOR.GameLogic.PlugIns;
using static System.FormattableString;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Represents a runtime NPC candidate with persisted and spawned state.
/// </summary>
public class CastleSiegeNpcRuntime
{
	/// <summary>
	/// Gets or sets the configured NPC definition.
	/// </summary>
	public CastleSiegeNpcDefinition? Definition { get; set; }

	/// <summary>
	/// Gets or sets the persisted runtime state for the candidate.
	/// </summary>
	public CastleSiegeNpcState? PersistedState { get; set; }

	/// <summary>
	/// Gets or sets the spawned instance owned by the runtime layer.
	/// </summary>
	public ILocateable? SpawnedInstance { get; set; }

	/// <summary>
	/// Gets or sets a value indicating whether the spawned NPC is alive.
	/// </summary>
	public bool IsAlive { get; set; }
}

/// <summary>
/// Accumulated siege time for one character; tracking updates replace the stored instance with a
/// new one instead of mutating it.
/// </summary>
public class CastleSiegeParticipant
{
	/// <summary>
	/// Gets or sets the participating character identifier.
	/// </summary>
	public Guid CharacterId { get; set; }

	/// <summary>
	/// Gets or sets the participating character name.
	/// </summary>
	public string CharacterName { get; set; } = string.Empty;

	/// <summary>
	/// Gets or sets the participating guild identifier.
	/// </summary>
	public uint GuildId { get; set; }

	/// <summary>
	/// Gets or sets the accumulated participation time.
	/// </summary>
	public TimeSpan ParticipationTime { get; set; }

	/// <summary>
	/// Start of the currently open timing window, reset to the update time on every tracking
	/// update.
	/// </summary>
	internal DateTime EffectiveStartTimeUtc { get; set; }

	/// <summary>
	/// Whether the time since EffectiveStartTimeUtc counts towards ParticipationTime on the next
	/// update; map exit sets it to false.
	/// </summary>
	internal bool ParticipatesInCastleSiege { get; set; }
}

public static class CastleSiegeParticipantTracker
{
	/// <summary>
	/// Re-tracking every player closes each participant's running window and opens a new one, so
	/// totals grow without map changes; players off the siege map return early inside
	/// TrackPlayerLocation.
	/// </summary>
	public static async ValueTask TrackAsync(CastleSiegeContext context, DateTime utcNow)
	{
		if (context.CurrentState == CastleSiegeState.Running && context.Configuration.CastleSiegeMapDefinition != null)
		{
			var activePlayers = context.GetPlayers();
			foreach (var player in activePlayers)
			{
				TrackPlayerLocation(context, player, utcNow, true, false);
			}
		}
	}

	public static async ValueTask AwardRewardsAsync(CastleSiegeContext context)
	{
		// With ParticipantRewardMinSeconds at 300, a total of 300 seconds qualifies and 299
		// seconds does not.
		var eligibleParticipants = context.ParticipantTracking.Values
			.Where(p => p.ParticipationTime.TotalSeconds >= context.Configuration.ParticipantRewardMinSeconds)
			.ToList();

		var allPlayers = await context.Server.GetPlayersAsync().ConfigureAwait(false);
		// Grouping by character id keeps only the first player when a character appears twice, so
		// ToDictionary cannot throw on duplicate keys.
		var activePlayersByCharacter = allPlayers
			.Where(p => p.SelectedCharacter != null)
			.GroupBy(p => p.SelectedCharacter!.Id)
			.ToDictionary(g => g.Key, g => g.First());

		if (context.Configuration.RewardItemDefinition != null)
		{
			var pendingCharacterIds = new List<Guid>();

			foreach (var participant in eligibleParticipants)
			{
				// A qualifying character is skipped here only when it is online and can receive
				// the reward item; every other one is collected for the pending batch.
				if (activePlayersByCharacter.TryGetValue(participant.CharacterId, out var activePlayer) && await activePlayer.CanReceiveItemAsync(context.Configuration.RewardItemDefinition).ConfigureAwait(false))
					continue;

				pendingCharacterIds.Add(participant.CharacterId);
			}

			if (pendingCharacterIds.Count > 0)
			{
				await context.Server.AddPendingRewardsAsync(pendingCharacterIds, context.Configuration.RewardItemDefinition).ConfigureAwait(false);
			}
		}

		if (context.Server is IGameServerContext serverContext)
		{
			var ownerGuildEntry = context.GetOwnerGuildEntry();
			if (ownerGuildEntry != null)
			{
				// Award guild score to the guilds on the castle owner's side
				foreach (var guildEntry in context.FinalGuildList.Values.Where(entry => entry.Side == ownerGuildEntry.Side))
				{
					// The owner guild itself gets GuildScoreCastleSiege, other guilds on the same
					// side get GuildScoreCastleSiegeMembers; a score of zero or less skips the
					// guild.
					var participantGuildScore = guildEntry.PersistentGuildId == ownerGuildEntry.PersistentGuildId
						? context.Configuration.GuildScoreCastleSiege
						: context.Configuration.GuildScoreCastleSiegeMembers;

					if (participantGuildScore <= 0)
						continue;

					var guildId = await serverContext.GuildServer.GetGuildIdAsync(guildEntry.PersistentGuildId).ConfigureAwait(false);
					// A zero id is treated as an unresolved guild, and no score is added.
					if (guildId != 0)
					{
						await serverContext.GuildServer.IncreaseGuildScoreAsync(guildId, participantGuildScore).ConfigureAwait(false);
					}
				}
			}
		}
	}

	internal static void EnterMapSide(CastleSiegeContext context, Player player, DateTime utcNow)
	{
		if (context.CurrentState != CastleSiegeState.Running)
			return;

		// Entering checks the real map and opens a counting window.
		TrackPlayerLocation(context, player, utcNow, true, false);
	}

	internal static void ExitMapSide(CastleSiegeContext context, Player player, DateTime utcNow)
	{
		if (context.CurrentState != CastleSiegeState.Running)
			return;

		// Exit bypasses the map check, since the player may already be off the map, and closes the
		// window by clearing ParticipatesInCastleSiege.
		TrackPlayerLocation(context, player, utcNow, false, true);
	}

	private static void TrackPlayerLocation(CastleSiegeContext context, Player player, DateTime utcNow, bool overrideIsOnCastleSiegeMap, bool assumeOnMap)
	{
		var isInMap = assumeOnMap || player.CurrentMap?.Definition.Number == context.Configuration.CastleSiegeMapDefinition?.Number;
		var character = player.SelectedCharacter;
		var member = player.GuildStatus;

		// Characters without a guild status, or not on the siege map, are never tracked.
		if (!isInMap || character == null || member == null)
		{
			return;
		}

		// Exits resolve the side through GetRuntimeJoinSide, while the other paths use
		// GetPlayerJoinSide; a side of None adds no entry.
		var side = assumeOnMap ? context.GetRuntimeJoinSide(player) : context.GetPlayerJoinSide(player);
		if (side == CastleSiegeJoinSide.None)
		{
			return;
		}

		context.ParticipantTracking.AddOrUpdate(
			character.Id,
			_ => new CastleSiegeParticipant
			{
				CharacterId = character.Id,
				CharacterName = character.Name,
				GuildId = member.GuildId,
				EffectiveStartTimeUtc = utcNow,
				ParticipatesInCastleSiege = overrideIsOnCastleSiegeMap
			},
			(_, existing) =>
			{
				var participationTime = existing.ParticipationTime;
				// Example: 60 s stored, window opened at 100 s, update at 160 s gives 120 s; a
				// non-advancing clock adds nothing.
				if (existing.ParticipatesInCastleSiege && utcNow > existing.EffectiveStartTimeUtc)
				{
					participationTime += utcNow - existing.EffectiveStartTimeUtc;
				}
				return new CastleSiegeParticipant
				{
					CharacterId = character.Id,
					CharacterName = character.Name,
					GuildId = member.GuildId,
					ParticipationTime = participationTime,
					EffectiveStartTimeUtc = utcNow,
					ParticipatesInCastleSiege = overrideIsOnCastleSiegeMap
				};
			});
	}
}
