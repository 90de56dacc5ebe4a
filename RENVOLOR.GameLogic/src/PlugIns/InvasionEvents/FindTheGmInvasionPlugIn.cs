using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.Timetable;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.ObjectPool;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// "Find the GM" event (monster ID 378 — GameMaster NPC). Periodically spawns a hidden GameMaster
/// NPC on a map (announced like the invasion events). Players who find and talk to it win a coin +
/// zen reward and a server-wide message; each spawned instance can be won up to
/// <see cref="FindTheGmConfiguration.MaxWinners"/> times. The NPC despawns when the event ends or the
/// winners limit is reached. Disabled by default — turn it on in the plug-in settings.
/// </summary>
[PlugIn]
[Display(Name = "Find the GM Event",
    Description = "Spawns a hidden GameMaster NPC on a map on a schedule; finding and talking to it awards coins and zen (OFF by default).")]
[Guid("F18C42A9-65E1-4B3D-A790-8E2D61C4F902")]
public sealed class FindTheGmInvasionPlugIn : BaseInvasionPlugIn<FindTheGmConfiguration>, ISupportDefaultCustomConfiguration, IPlayerTalkToNpcPlugIn, IDisabledByDefault
{
    /// <summary>
    /// Holds at most one active run per game context; a later spawn in the same context replaces
    /// the entry.
    /// </summary>
    private readonly ConcurrentDictionary<IGameContext, FindGmRun> _runs = new();

    public object CreateDefaultConfig() => new FindTheGmConfiguration();

    /// <summary>Talking to the spawned GameMaster NPC during an active run = a win attempt.</summary>
    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        if (!_runs.TryGetValue(player.GameContext, out var run))
            return;

        // The run is checked and the talk claimed under the lock, so a run that finishes
        // concurrently is not half-handled.
        lock (run.Gate)
        {
            if (run.Finished || !run.Npcs.Contains(npc))
                return;
            eventArgs.HasBeenHandled = true; // the talk is handled by this event
        }

        var config = Configuration ?? new FindTheGmConfiguration();
        // This fallback chain is the winner key, so the same login cannot win twice with different
        // characters.
        var playerName = player.Account?.LoginName ?? player.SelectedCharacter?.Name ?? player.Id.ToString();

        // The name/map the GM is shown on when a win is announced — the spawn map this run, in 2 languages.
        var characterName = player.SelectedCharacter?.Name ?? playerName;
        // Falls back to "Town" when the NPC is no longer on a map; the Vietnamese name falls back
        // to the English one.
        var mapNameEn = npc.CurrentMap?.Definition.Name.GetTranslation(CultureInfo.GetCultureInfo("en"), true) ?? "Town";
        var mapNameVi = npc.CurrentMap?.Definition.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true) ?? mapNameEn;

        // Zero means no win. The state is re-checked under a second lock because another player
        // may have won since the first check.
        var placement = 0;
        lock (run.Gate)
        {
            // Math.Max(1, ...) lets a MaxWinners of zero or less still allow one winner. With
            // MaxWinners 3, the third winner gets placement 3 and closes the run.
            if (!run.Finished
                && run.WinnerKeys.Count < Math.Max(1, config.MaxWinners)
                && run.WinnerKeys.Add(playerName))
            {
                placement = run.WinnerKeys.Count;
                if (run.WinnerKeys.Count >= Math.Max(1, config.MaxWinners))
                    run.Finished = true;
            }
        }

        // Zero covers a repeat winner, a full winners list, and a run that has already finished.
        if (placement == 0)
        {
            // Already won, or the winners limit was reached — tell the player and stop.
            var alreadyMsg = player.Culture.TwoLetterISOLanguageName == "vi"
                ? "Sự kiện Truy tìm GM đã có người chiến thắng rồi!"
                : "You already claimed or the winners limit has been reached!";
            await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(alreadyMsg, MessageType.Warning)).ConfigureAwait(false);
            return;
        }

        // Coin reward (only when configured).
        if (config.RewardCoins > 0)
        {
            // The grant key combines run, placement and name, so each win produces a distinct key.
            await MissionCoinGranter.GrantRewardAsync(player.GameContext, new CoinGrant(
                playerName,
                config.RewardCoinType,
                config.RewardCoins,
                "Find the GM",
                $"findgm:{run.RunId}:{placement}:{playerName}"), "RENVOLOR Find the GM").ConfigureAwait(false);
        }

        // Zen (the in-game money) reward.
        if (config.RewardZen > 0)
            player.TryAddMoney(config.RewardZen);

        // Persist the winner.
        TimetableStore.Open(config.FileName)
            .RecordFindGmWinner(characterName, mapNameEn, config.RewardCoins, config.RewardCoinType.ToString(), config.RewardZen, DateTime.UtcNow);

        // Server-wide congratulation.
        var characterNameForMessage = characterName;
        var mapNameEnForMessage = mapNameEn;
        var mapNameViForMessage = mapNameVi;
        // Each recipient gets the text in their own culture, not the winner's.
        await player.GameContext.ForEachPlayerAsync(async online =>
        {
            var msg = online.Culture.TwoLetterISOLanguageName == "vi"
                ? $"[Truy tìm GM] {characterNameForMessage} đã tìm thấy GM tại {mapNameViForMessage} và nhận thưởng!"
                : $"[Find the GM] {characterNameForMessage} found the GM in {mapNameEnForMessage} and won the reward!";
            await online.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(msg, MessageType.Welcome)).ConfigureAwait(false);
        }).ConfigureAwait(false);

        // Winners limit reached? Remove the NPC now.
        if (run.Finished)
            await DisposeRunNpcsAsync(run).ConfigureAwait(false);
    }

    protected override async ValueTask SpawnMobsOnMapsAsync(InvasionGameServerState state)
    {
        // Only the first announced map is used, falling back to map 0 when none is announced.
        var mapId = state.AnnouncedMapIds.Count > 0 ? state.AnnouncedMapIds[0] : (ushort)0;
        var map = await state.Context.GetMapAsync(mapId, true).ConfigureAwait(false);
        if (map == null)
            return;

        var definition = ResolveMonsterDefinition(state.Context, 378); // GameMaster NPC
        if (definition == null)
            return;
        var coordinate = map.Terrain.RandomWalkableCoordinate;
        if (coordinate == null)
            return;

        // Both corners are set to the same coordinate, so the single NPC appears exactly there.
        var mobDefinition = new MonsterSpawnArea
        {
            GameMap = map.Definition,
            MonsterDefinition = definition,
            SpawnTrigger = SpawnTrigger.OnceAtEventStart,
            Quantity = 1,
            X1 = coordinate.Value.X,
            X2 = coordinate.Value.X,
            Y1 = coordinate.Value.Y,
            Y2 = coordinate.Value.Y
        };

        var npc = new NonPlayerCharacter(mobDefinition, definition, map);
        npc.Initialize();
        await map.AddAsync(npc).ConfigureAwait(false);

        var run = new FindGmRun(Guid.NewGuid().ToString("N")[..12]);
        run.Npcs.Add(npc);
        // No run is registered if any earlier step returned, so talks are then ignored.
        _runs[state.Context] = run;
    }

    protected override async ValueTask OnFinishedAsync(InvasionGameServerState state)
    {
        // Removed before disposing, so later talks find no run.
        if (_runs.TryRemove(state.Context, out var run))
            await DisposeRunNpcsAsync(run).ConfigureAwait(false);
        await base.OnFinishedAsync(state).ConfigureAwait(false);
    }

    private static async ValueTask DisposeRunNpcsAsync(FindGmRun run)
    {
        List<NonPlayerCharacter> npcs;
        // The run is marked finished and its list cleared under the lock. Disposal happens outside
        // the lock because the lock cannot span an await.
        lock (run.Gate)
        {
            run.Finished = true;
            npcs = run.Npcs.ToList();
            run.Npcs.Clear();
        }
        foreach (var npc in npcs)
        {
            // Errors are swallowed so one failing NPC does not stop the others from being
            // disposed.
            try { await npc.DisposeAsync().ConfigureAwait(false); }
            catch { /* already disposed/removed */ }
        }
    }

    private sealed class FindGmRun
    {
        /// <summary>
        /// Winner keys compare case-insensitively.
        /// </summary>
        public FindGmRun(string runId) { RunId = runId; Gate = new object(); Npcs = []; WinnerKeys = new(StringComparer.OrdinalIgnoreCase); }
        public string RunId { get; }
        public object Gate { get; }
        public List<NonPlayerCharacter> Npcs { get; }
        public HashSet<string> WinnerKeys { get; }
        public bool Finished { get; set; }
    }
}
