/*
 * Runs a teleport window for players who talk to configured NPCs and warps them to admin-defined
 * destinations for Zen. PlayerTalksToNpcAsync claims the talk event for NPC numbers the engine
 * handles, remembers which NPC the player talked to, and pushes the window state.
 * HandleCommandAsync either refreshes that state or runs a warp through ordered checks: arena
 * rules, the engine decision, destination map lookup, the warp guard, NPC proximity, gate rules
 * and then Zen payment. Each path that reaches the engine decision or passes the refresh check
 * ends in SendStateAsync, which evaluates every enabled destination, serializes the result to
 * camel-cased JSON with non-ASCII escaped, and hands it to the view plug-in.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.TeleportNpc;

[PlugIn]
[Display(Name = "RENVOLOR Teleport NPC",
    Description = "Lets players talk to configured NPCs to warp to admin-defined maps for Zen with level requirements (OFF by default).")]
[Guid("A8F3E190-2C4B-4D7E-9A61-3D5C7E8F1A24")]
public sealed class TeleportNpcPlugIn
    : IPlayerTalkToNpcPlugIn, ISupportCustomConfiguration<TeleportNpcConfiguration>, ISupportDefaultCustomConfiguration,
      IDisabledByDefault
{
    /// <summary>
    /// Every reader substitutes a fresh TeleportNpcConfiguration when this is null, so the feature
    /// still works with defaults.
    /// </summary>
    public TeleportNpcConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// The active plug-in instance, or <c>null</c> while the (OFF by default) teleport NPC feature is
    /// disabled.
    /// </summary>
    public static TeleportNpcPlugIn? Get(IGameContext gameContext) =>
        gameContext.PlugInManager.GetActivePlugInsOf<IPlayerTalkToNpcPlugIn>()
            .OfType<TeleportNpcPlugIn>().FirstOrDefault();

    public object CreateDefaultConfig() => new TeleportNpcConfiguration();

    /// <summary>
    /// The greatest distance, on either axis, at which a player still counts as standing next to
    /// the teleport NPC they talked to.
    /// </summary>
    internal const int MaximumNpcDistance = 5;

    /// <summary>
    /// Holds the last NPC each player talked to; AddOrUpdate replaces an earlier entry, and the
    /// weak keys do not keep a player alive.
    /// </summary>
    private static readonly ConditionalWeakTable<Player, NonPlayerCharacter> TalkedTo = new();

    /// <summary>
    /// Uses the larger of the X and Y gaps: an NPC at (100,100) and a player at (104,97) give
    /// max(4,3)=4, which is near; a player at (106,100) gives 6, which is not. Returns false with
    /// no recorded NPC or when the NPC is not on the player's map instance.
    /// </summary>
    internal static bool IsNearTeleportNpc(Player player) =>
        TalkedTo.TryGetValue(player, out var npc) && npc.CurrentMap is { } map
        && ReferenceEquals(map, player.CurrentMap)
        && Math.Max(Math.Abs(npc.Position.X - player.Position.X),
            Math.Abs(npc.Position.Y - player.Position.Y)) <= MaximumNpcDistance;

    public async ValueTask PlayerTalksToNpcAsync(Player player, NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        // Another plug-in's earlier handling takes precedence.
        if (eventArgs.HasBeenHandled || player.SelectedCharacter == null || npc.Definition == null)
            return;
        // Returning here without setting HasBeenHandled leaves the NPC's default dialog in place.
        if (!TeleportNpcEngine.HandlesNpc(Configuration ?? new TeleportNpcConfiguration(), true, npc.Definition.Number))
            return;

        // The plug-in handles the talk itself instead of the NPC's default dialog.
        eventArgs.HasBeenHandled = true;
        eventArgs.LeavesDialogOpen = false;
        // Recorded before the state is sent, so a warp command that follows passes the proximity
        // check in HandleCommandAsync.
        TalkedTo.AddOrUpdate(player, npc);
        // Talking to the NPC opens the teleport window.
        await SendStateAsync(player, requested: true, openDialog: true).ConfigureAwait(false);
    }

    /// <summary>
    /// Handles a client command:
    /// <c>action 0 = refresh</c>; any other action teleports to the destination Id in
    /// <paramref name="destinationId"/>.
    /// </summary>
    public async ValueTask HandleCommandAsync(Player player, byte action, string destinationId)
    {
        if (player.SelectedCharacter == null)
            return;
        if (action == 0)
        {
            await SendStateAsync(player, requested: true).ConfigureAwait(false);
            return;
        }

        // An arena refusal returns without a state update to the client.
        if (await ArenaRules.RefuseAsync(player, ArenaRules.Action.Warp).ConfigureAwait(false))
            return;

        var configuration = Configuration ?? new TeleportNpcConfiguration();
        // A missing attribute set counts as zero resets; the float value is truncated.
        var resets = (int)(player.Attributes?[Stats.Resets] ?? 0f);
        var vipLevel = GetVipLevel(player);
        // Relies on the enum order: any state at or above the first player-killer stage counts as
        // PK.
        var isPk = player.SelectedCharacter.State >= HeroState.PlayerKiller1stStage;
        var inMiniGame = player.CurrentMiniGame != null;
        var decision = TeleportNpcEngine.EvaluateWarp(configuration, true, destinationId, player.Level,
            resets, vipLevel, player.Money, isPk, inMiniGame);
        // Selects only the blue message language; the state payload always carries both texts.
        var isVi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

        if (!decision.Allowed || decision.Destination == null)
        {
            await player.ShowBlueMessageAsync(isVi ? decision.MessageVi : decision.MessageEn).ConfigureAwait(false);
            await SendStateAsync(player, requested: true, actionResult: (false, decision.MessageEn, decision.MessageVi))
                .ConfigureAwait(false);
            return;
        }

        // Takes the first configured map with the decision's number; none leaves destinationMap
        // null.
        var destinationMap = player.GameContext.Configuration.Maps
            .FirstOrDefault(m => m.Number == decision.Destination.MapNumber);
        (string en, string vi)? refusal = destinationMap is null ? null : RenvolorWarpGuard.Refusal(player, destinationMap);
        // Proximity re-check at action time: the player must still be standing next to the teleport
        // NPC they talked to, on the same map.
        if (!IsNearTeleportNpc(player))
            refusal = ("Talk to the teleport NPC again, standing next to it.", "Hãy đứng cạnh NPC dịch chuyển và nói chuyện lại.");
        // A failed proximity check replaces any message from the warp guard, so the proximity text
        // wins when both refuse.
        if (refusal.HasValue)
        {
            await player.ShowBlueMessageAsync(isVi ? refusal.Value.vi : refusal.Value.en)
                .ConfigureAwait(false);
            await SendStateAsync(player, requested: true, actionResult: (false, refusal.Value.en, refusal.Value.vi))
                .ConfigureAwait(false);
            return;
        }

        // A destination map missing from the configuration refuses the warp.
        if (destinationMap is null)
        {
            await player.ShowBlueMessageAsync(isVi ? "Bản đồ đích chưa được cấu hình trên máy chủ này."
                : "Target map is not configured on this server.").ConfigureAwait(false);
            await SendStateAsync(player, requested: true, actionResult:
                (false, "Target map is not configured on this server.", "Bản đồ đích chưa được cấu hình trên máy chủ này."))
                .ConfigureAwait(false);
            return;
        }

        // Zen is charged last, so a refused warp costs nothing; the gate then lands the player on
        // the destination's configured cell through WarpToAsync.
        var gate = new ExitGate
        {
            Map = destinationMap, X1 = decision.Destination.TargetX, X2 = decision.Destination.TargetX,
            Y1 = decision.Destination.TargetY, Y2 = decision.Destination.TargetY,
        };
        // Gate rules run before the Zen charge; this refusal sends only the state update, not a
        // blue message.
        if (await WarpGateRules.RefuseAsync(player, gate).ConfigureAwait(false))
        {
            await SendStateAsync(player, requested: true, actionResult:
                (false, "You can't enter that map now.", "Không thể vào bản đồ đó lúc này."))
                .ConfigureAwait(false);
            return;
        }
        // A cost of zero or less skips the charge entirely.
        if (decision.ZenCost > 0 && !player.TryRemoveMoney(decision.ZenCost))
        {
            await player.ShowBlueMessageAsync(isVi ? "Không đủ Zen để dịch chuyển."
                : "Not enough Zen for teleport.").ConfigureAwait(false);
            await SendStateAsync(player, requested: true, actionResult:
                (false, "Not enough Zen for teleport.", "Không đủ Zen để dịch chuyển."))
                .ConfigureAwait(false);
            return;
        }

        // Warping happens only after the Zen is taken.
        await player.WarpToAsync(gate).ConfigureAwait(false);
        await player.ShowBlueMessageAsync(isVi ? decision.MessageVi : decision.MessageEn).ConfigureAwait(false);
        await SendStateAsync(player, requested: true, actionResult: (true, decision.MessageEn, decision.MessageVi))
            .ConfigureAwait(false);
    }

    public async ValueTask SendStateAsync(Player player, bool requested, bool openDialog = false,
        (bool ok, string en, string vi)? actionResult = null)
    {
        var configuration = Configuration ?? new TeleportNpcConfiguration();
        var character = player.SelectedCharacter;
        var resets = (int)(player.Attributes?[Stats.Resets] ?? 0f);
        var vipLevel = GetVipLevel(player);
        // With no selected character the player is treated as not PK.
        var isPk = character != null && character.State >= HeroState.PlayerKiller1stStage;
        var inMiniGame = player.CurrentMiniGame != null;

        // Each destination is evaluated against the player's current state so the client can show
        // what is disabled and why.
        var destinations = (configuration.Destinations ?? new List<TeleportDestinationConfig>())
            .Where(d => d.Enabled)
            .Select(d =>
            {
                // Uses the same inputs as HandleCommandAsync, so the listed allowed flag matches
                // the engine decision there; the later map, proximity, gate and Zen checks can
                // still refuse a listed destination.
                var decision = TeleportNpcEngine.EvaluateWarp(configuration, true, d.Id, player.Level,
                    resets, vipLevel, player.Money, isPk, inMiniGame);
                return new
                {
                    id = d.Id, nameEn = d.NameEn, nameVi = d.NameVi,
                    mapNumber = d.MapNumber, targetX = d.TargetX, targetY = d.TargetY,
                    minLevel = d.MinLevel, maxLevel = d.MaxLevel, minResets = d.MinResets,
                    zenCost = d.ZenCost, vipOnly = d.VipOnly, allowPk = d.AllowPk,
                    allowed = decision.Allowed,
                    denyEn = decision.Allowed ? string.Empty : decision.MessageEn,
                    denyVi = decision.Allowed ? string.Empty : decision.MessageVi,
                };
            })
            .ToList();

        // The requested field is always 1 here; the requested parameter instead travels to the
        // view call. A null actionResult serializes as null.
        var payload = new
        {
            requested = 1,
            enabled = configuration.Enabled,
            openDialog,
            closeAfterWarp = configuration.CloseAfterWarp,
            npcNumbers = configuration.NpcNumbers ?? new List<short>(),
            you = new { level = player.Level, resets, vipLevel, zen = player.Money, isPk },
            destinations,
            actionResult = actionResult is null
                ? null
                : new { ok = actionResult.Value.ok, en = actionResult.Value.en, vi = actionResult.Value.vi },
        };
        // Escaping runs after serialization, so it only affects characters already placed inside
        // JSON strings.
        var json = EscapeNonAscii(JsonSerializer.Serialize(payload, JsonOptions));
        await player.InvokeViewPlugInAsync<IRenvolorTeleportNpcViewPlugIn>(
            p => p.ShowTeleportNpcStateAsync(json, requested)).ConfigureAwait(false);
    }

    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    private static int GetVipLevel(Player player)
    {
        // The VIP level is the larger of the player's attribute and the account attribute at the
        // current UTC time: 0 and 2 give 2.
        var viaBehavior = (int)(player.Attributes?[Stats.IsVip] ?? 0f);
        var viaAccount = player.Account is { } account ? (int)account.GetAccountAttributeValue(Stats.IsVip, DateTime.UtcNow) : 0;
        return Math.Max(viaBehavior, viaAccount);
    }

    private static string EscapeNonAscii(string json)
    {
        var builder = new StringBuilder(json.Length);
        foreach (var c in json)
            if (c > 127)
                builder.Append("\\u").Append(((int)c).ToString("x4"));
            else
                builder.Append(c);
        return builder.ToString();
    }
}
