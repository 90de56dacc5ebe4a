/*
 * Runs a marriage feature as a game plug-in. Commands such as propose, accept, decline, title,
 * divorce and spouse warp check player state, call a shared MarriageEngine, charge Zen only after
 * the engine reports success, and tell the players involved. Each message goes out twice: as an
 * on-screen text in the player's language, and as a JSON state push through
 * IRenvolorMarriageViewPlugIn. A periodic tick and the enter-world event keep a timed couple buff
 * on characters whose spouse is in the same party on the same map number. The engine is created
 * lazily and reused until the Configuration object is replaced.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.Marriage;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Marriage
{
    [PlugIn]
    [Display(Name = "RENVOLOR Marriage", Description = "Proposals, Devias Church ceremonies, couple titles, party hunting bonus, and divorce rules (OFF by default).")]
    [Guid("5F42A81D-8E13-4B76-A2E9-70B4F3D19248")]
    public sealed class MarriagePlugIn : IPeriodicTaskPlugIn, IPlayerStateChangedPlugIn,
        ICharacterDeletedPlugIn, ISupportCustomConfiguration<MarriageConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
    {
        /// <summary>
        /// Serves as the buff's Number, as its SubType (241 fits in a byte) and as the key for
        /// finding an existing couple buff in a player's effect list.
        /// </summary>
        public const short BuffEffectNumber = 241;

        /// <summary>
        /// The refresh runs at most every 15 seconds, well within these two minutes, so the buff is
        /// added again several times while the couple conditions still hold.
        /// </summary>
        private static readonly TimeSpan BuffDuration = TimeSpan.FromMinutes(2);
        /// <summary>
        /// One static definition shared by every buff instance this plug-in adds. Observers are not
        /// informed, death does not stop the effect, and no duration is sent.
        /// </summary>
        private static readonly MagicEffectDefinition BuffDefinition = new()
        {
            Number = BuffEffectNumber,
            Name = "RENVOLOR couple hunting bonus",
            SubType = (byte)BuffEffectNumber,
            InformObservers = false,
            StopByDeath = false,
            SendDuration = false
        };

        public MarriageConfiguration Configuration { get; set; }
        /// <summary>
        /// Caches the engine together with the exact configuration object it was built from. If
        /// Configuration is swapped for a new object, the next GetEngine call builds a new engine
        /// and opens the store again, using the new FileName.
        /// </summary>
        private (MarriageConfiguration Config, MarriageEngine Engine)? _engine;
        /// <summary>
        /// Starting at MinValue means the first periodic call always passes the 15-second throttle.
        /// </summary>
        private DateTime _lastTickUtc = DateTime.MinValue;

        /// <summary>
        /// Finds the running instance among the active player-state plug-ins. It returns null when
        /// this plug-in is not active.
        /// </summary>
        public static MarriagePlugIn? Get(IGameContext gameContext)
            => gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>()
                .OfType<MarriagePlugIn>().FirstOrDefault();

        public object? CreateDefaultConfig() => new MarriageConfiguration();

        public MarriageEngine GetEngine()
        {
            // A null Configuration is replaced by defaults and written back to the property, so
            // later calls see the same reference and hit the cache.
            var cfg = Configuration ?? (Configuration = new MarriageConfiguration());
            if (_engine is { } cached && ReferenceEquals(cached.Config, cfg))
            {
                return cached.Engine;
            }

            // The engine is always built with enabled set to true.
            var engine = new MarriageEngine(cfg, MarriageStore.Open(cfg.FileName), enabled: true);
            _engine = (cfg, engine);
            return engine;
        }

        public async ValueTask ExecuteTaskAsync(GameContext gameContext)
        {
            var now = DateTime.UtcNow;
            // Throttles the work. For example, calls at 0s, 10s and 16s run at 0s and 16s, while
            // the call at 10s returns without doing anything.
            if (now - _lastTickUtc < TimeSpan.FromSeconds(15))
            {
                return;
            }

            _lastTickUtc = now;
            var engine = GetEngine();
            // Each online player's buff is granted, renewed or removed here, based on the current
            // party and map.
            await gameContext.ForEachPlayerAsync(async player =>
            {
                await RefreshCoupleBonusAsync(player, engine).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
        {
            // On entering the world, the buff is brought up to date first, so the state pushed
            // right after it reports the right bonus flag.
            if (currentState == PlayerState.EnteredWorld && player.SelectedCharacter is not null)
            {
                await RefreshCoupleBonusAsync(player, GetEngine()).ConfigureAwait(false);
                await SendStateAsync(player, requested: false).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The bonus needs all of the following: a named character, a party, a spouse name from the
        /// engine, the spouse present in that party (names matched without case), and both players
        /// on maps with the same definition number.
        /// </summary>
        public bool IsCoupleBonusActive(Player player, MarriageEngine engine)
        {
            var name = player.SelectedCharacter?.Name;
            if (string.IsNullOrWhiteSpace(name) || player.Party is not { } party)
            {
                return false;
            }

            var spouseName = engine.GetSpouseName(name);
            if (string.IsNullOrWhiteSpace(spouseName))
            {
                return false;
            }

            // OfType filters the party list down to Player members, so other kinds of party
            // members can never match as the spouse.
            var spouse = party.PartyList.OfType<Player>().FirstOrDefault(p =>
                string.Equals(p.SelectedCharacter?.Name, spouseName, StringComparison.OrdinalIgnoreCase));
            return spouse?.CurrentMap is not null &&
                player.CurrentMap is not null &&
                spouse.CurrentMap.Definition.Number == player.CurrentMap.Definition.Number;
        }

        /// <summary>
        /// Picks the message language: "vi" as the culture's two-letter name, in any case, chooses
        /// the second text and anything else chooses the first.
        /// </summary>
        private static bool IsVi(Player player)
            => string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Builds the JSON from the engine, the live bonus check and the current UTC time. The
        /// optional result code and both texts go into it unchanged. The requested flag tells the
        /// view whether the player asked for this update.
        /// </summary>
        public async ValueTask SendStateAsync(Player player, bool requested, string? actionResult = null,
            string? messageEn = null, string? messageVi = null)
        {
            var name = player.SelectedCharacter?.Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var engine = GetEngine();
            var bonus = IsCoupleBonusActive(player, engine);
            // The bonus flag is worked out again at send time instead of being read from the buff,
            // so it matches the party and map as they are now.
            var json = MarriageStateWriter.WritePlayerState(engine, name, bonus, DateTime.UtcNow,
                actionResult, messageEn, messageVi);
            await player.InvokeViewPlugInAsync<IRenvolorMarriageViewPlugIn>(p => p.ShowMarriageAsync(json, requested))
                .ConfigureAwait(false);
        }

        public async ValueTask ProposeAsync(Player player, string targetName)
        {
            var me = player.SelectedCharacter;
            if (me is null || player.Account is null)
            {
                return;
            }

            // Only an online character can be proposed to. The level and other rules are left to
            // engine.Propose.
            var target = await FindOnlinePlayerAsync(player.GameContext, targetName).ConfigureAwait(false);
            if (target?.SelectedCharacter is null)
            {
                await NotifyPlayerAsync(player, "TargetOffline", $"Player '{targetName}' is not online.",
                    $"Người chơi '{targetName}' hiện không trực tuyến.").ConfigureAwait(false);
                return;
            }

            var engine = GetEngine();
            // Sends the proposer's name, login and level, and the target's name and level. The
            // engine's result decides everything that follows.
            var outcome = engine.Propose(me.Name, player.Account.LoginName, player.Level, target.SelectedCharacter.Name,
                target.Level, DateTime.UtcNow);
            var (en, vi) = DescribeOutcome(outcome, engine.Configuration, target.SelectedCharacter.Name);
            // The proposer always gets the outcome, with the enum name as the state code.
            await NotifyPlayerAsync(player, outcome.ToString(), en, vi).ConfigureAwait(false);

            // Only a successful proposal reaches the target. The target gets a golden popup in
            // their own language and a state push carrying both texts under the code
            // "ProposalReceived".
            if (outcome == MarriageActionResult.Success)
            {
                var inviteEn = $"{me.Name} proposed marriage to you! Stand near Devias Church (210, 23) and press Shift+M or type /marry accept.";
                var inviteVi = $"{me.Name} đã gửi lời cầu hôn tới bạn! Hãy đứng gần Nhà thờ Devias (210, 23) và nhấn Shift+M hoặc gõ /marry accept.";
                await target.InvokeViewPlugInAsync<IShowMessagePlugIn>(p =>
                    p.ShowMessageAsync(IsVi(target) ? inviteVi : inviteEn, MessageType.GoldenCenter)).ConfigureAwait(false);
                await SendStateAsync(target, requested: false, "ProposalReceived", inviteEn, inviteVi)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The checks run in this order: a pending proposal, the proposer online, the proposer's
        /// Zen, both players at the ceremony spot, then the engine's decision. Zen is taken only
        /// after the engine reports success.
        /// </summary>
        public async ValueTask AcceptAsync(Player player)
        {
            var coupleName = player.SelectedCharacter?.Name;
            if (coupleName is null || player.Account is null)
            {
                return;
            }

            var engine = GetEngine();
            var now = DateTime.UtcNow;
            // Looks up the proposal addressed to the accepting character, valid at this moment.
            // Null stops the ceremony before any other check.
            var proposal = engine.GetIncomingProposal(coupleName, now);
            if (proposal is null)
            {
                await NotifyPlayerAsync(player, nameof(MarriageActionResult.NoPendingProposal),
                    "No pending marriage proposal.", "Không có lời cầu hôn nào đang chờ.").ConfigureAwait(false);
                return;
            }

            if (await FindOnlinePlayerAsync(player.GameContext, proposal.ProposerName).ConfigureAwait(false) is not { SelectedCharacter: not null } proposer)
            {
                await NotifyPlayerAsync(player, "ProposerOffline",
                    $"{proposal.ProposerName} went offline before the ceremony.",
                    $"{proposal.ProposerName} đã thoát trước khi làm lễ.").ConfigureAwait(false);
                return;
            }

            // A negative configured cost is clamped to 0, and 0 means the ceremony is free. The
            // cost is charged to the proposer, not to the player who accepts.
            var cost = Math.Max(0, engine.Configuration.CeremonyZenCost);
            if (cost > 0 && proposer.Money < cost)
            {
                await NotifyPlayerAsync(player, nameof(MarriageActionResult.NotEnoughZen),
                    $"{proposal.ProposerName} needs {cost:N0} Zen for the ceremony.",
                    $"{proposal.ProposerName} cần {cost:N0} Zen cho lễ cưới.").ConfigureAwait(false);
                return;
            }

            // A player who is not on a map gets -1 as the map number, so the spot check still
            // receives a value.
            var proposerSpot = player.CurrentMap?.Definition.Number ?? -1;
            var partnerSpot = proposer.CurrentMap?.Definition.Number ?? -1;
            // Both players must pass the spot check. The combined flag goes to AcceptCeremony,
            // which turns a false value into its own result.
            var atSpots = engine.IsAtCeremonySpot(proposerSpot, player.Position.X, player.Position.Y) &&
                engine.IsAtCeremonySpot(partnerSpot, proposer.Position.X, proposer.Position.Y);

            var outcome = engine.AcceptCeremony(coupleName, player.Account.LoginName, player.Level, proposer.Level,
                atSpots, now, out var couple);
            // The couple record is needed for the broadcast names. Success without a record skips
            // the whole celebration block.
            if (outcome == MarriageActionResult.Success && couple is not null)
            {
                if (cost > 0)
                {
                    proposer.TryRemoveMoney(cost);
                }

                // Every online player receives the wedding announcement in their own language.
                await player.GameContext.ForEachPlayerAsync(async online =>
                {
                    var msg = IsVi(online)
                        ? $"Chúc mừng lễ thành hôn của {couple.PartnerAName} và {couple.PartnerBName} tại Nhà thờ Devias!"
                        : $"Congratulations to {couple.PartnerAName} and {couple.PartnerBName} on their wedding ceremony!";
                    await online.InvokeViewPlugInAsync<IShowMessagePlugIn>(p =>
                        p.ShowMessageAsync(msg, MessageType.GoldenCenter)).ConfigureAwait(false);
                }).ConfigureAwait(false);
                // Both partners get their buff refreshed at once, so the bonus applies without
                // waiting for the next periodic tick.
                await RefreshCoupleBonusAsync(player, engine).ConfigureAwait(false);
                await RefreshCoupleBonusAsync(proposer, engine).ConfigureAwait(false);
                await SendStateAsync(proposer, requested: false, "Married",
                    $"You are now married to {coupleName}!", $"Bạn đã kết hôn cùng {coupleName}!").ConfigureAwait(false);
            }

            // The accepting player is notified for every outcome, including success. For example,
            // LevelTooLow shows the configured MinimumLevel.
            var (en, vi) = DescribeOutcome(outcome, engine.Configuration, proposal.ProposerName);
            await NotifyPlayerAsync(player, outcome.ToString(), en, vi).ConfigureAwait(false);
        }

        public async ValueTask DeclineAsync(Player player)
        {
            var name = player.SelectedCharacter?.Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            // False means there was nothing to decline. On success, the out value gives the
            // proposer's name so they can be told.
            if (!GetEngine().DeclineProposal(name, out var proposerName))
            {
                await NotifyPlayerAsync(player, nameof(MarriageActionResult.NoPendingProposal),
                    "No pending proposal to decline.", "Không có lời cầu hôn nào để từ chối.").ConfigureAwait(false);
                return;
            }

            await NotifyPlayerAsync(player, "Declined", $"Declined proposal from {proposerName}.",
                $"Đã từ chối lời cầu hôn của {proposerName}.").ConfigureAwait(false);
            // The proposer is told and sent a fresh state only if the engine returned a name and
            // that character is online.
            if (proposerName is not null &&
                await FindOnlinePlayerAsync(player.GameContext, proposerName).ConfigureAwait(false) is { } proposer)
            {
                var vi = $"{name} đã từ chối lời cầu hôn của bạn.";
                var en = $"{name} declined your proposal.";
                await proposer.InvokeViewPlugInAsync<IShowMessagePlugIn>(p =>
                    p.ShowMessageAsync(IsVi(proposer) ? vi : en, MessageType.BlueNormal)).ConfigureAwait(false);
                await SendStateAsync(proposer, requested: false).ConfigureAwait(false);
            }
        }

        public async ValueTask SetTitleAsync(Player player, string title)
        {
            var name = player.SelectedCharacter?.Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var engine = GetEngine();
            var outcome = engine.SetCustomTitle(name, title);
            // Success has its own fixed text. Failures are described with the player's own name as
            // the target text.
            var (en, vi) = outcome == MarriageActionResult.Success
                ? ("Updated couple title!", "Đã cập nhật danh hiệu phu thê!")
                : DescribeOutcome(outcome, engine.Configuration, name);
            await NotifyPlayerAsync(player, outcome.ToString(), en, vi).ConfigureAwait(false);
            // After a successful change, the spouse also gets a fresh state push if online.
            if (outcome == MarriageActionResult.Success &&
                engine.GetSpouseName(name) is { } spouseForTitle &&
                await FindOnlinePlayerAsync(player.GameContext, spouseForTitle).ConfigureAwait(false) is { } spouseTitle)
            {
                await SendStateAsync(spouseTitle, requested: false).ConfigureAwait(false);
            }
        }

        public async ValueTask DivorceAsync(Player player)
        {
            var name = player.SelectedCharacter?.Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var engine = GetEngine();
            // Negative fees count as 0. The Zen check comes before Divorce is called, so a player
            // short of Zen never changes the engine's records.
            var fee = Math.Max(0, engine.Configuration.DivorceZenFee);
            if (fee > 0 && player.Money < fee)
            {
                await NotifyPlayerAsync(player, nameof(MarriageActionResult.NotEnoughZen),
                    $"Need {fee:N0} Zen to divorce.", $"Cần {fee:N0} Zen để ly hôn.").ConfigureAwait(false);
                return;
            }

            // The out value names the former spouse. It is used for the notice to them and for the
            // success text.
            var outcome = engine.Divorce(name, DateTime.UtcNow, out var exSpouseName);
            if (outcome == MarriageActionResult.Success)
            {
                if (fee > 0)
                {
                    // The fee is taken only after the engine confirms the divorce.
                    player.TryRemoveMoney(fee);
                }

                if (exSpouseName is not null &&
                    await FindOnlinePlayerAsync(player.GameContext, exSpouseName).ConfigureAwait(false) is { } ex)
                {
                    var exEn = $"{name} dissolved your marriage.";
                    var exVi = $"{name} đã hoàn tất thủ tục ly hôn.";
                    await ex.InvokeViewPlugInAsync<IShowMessagePlugIn>(p =>
                        p.ShowMessageAsync(IsVi(ex) ? exVi : exEn, MessageType.BlueNormal)).ConfigureAwait(false);
                    await SendStateAsync(ex, requested: false).ConfigureAwait(false);
                }
            }

            // The success text shows the configured RemarryCooldownHours. Other outcomes use the
            // shared descriptions.
            var (en, vi) = outcome == MarriageActionResult.Success
                ? ($"You divorced {exSpouseName}. Cooldown before remarrying: {engine.Configuration.RemarryCooldownHours}h.",
                    $"Đã ly hôn {exSpouseName}. Thời gian chờ tái hôn: {engine.Configuration.RemarryCooldownHours} giờ.")
                : DescribeOutcome(outcome, engine.Configuration, name);
            await NotifyPlayerAsync(player, outcome.ToString(), en, vi).ConfigureAwait(false);
        }

        /// <summary>
        /// The deleted character's name is passed to the engine.
        /// </summary>
        public void CharacterDeleted(Player player, Character deletedCharacter)
            => GetEngine().ForgetCharacter(deletedCharacter.Name);

        /// <summary>
        /// Takes the lowest LevelRequirement among configured warps whose gate map is this same map
        /// object. For example, warps needing 10 and 50 give 10. With no such warp, Min over
        /// nullable values gives null and no level rule applies. Otherwise the value is adjusted by
        /// the character's effective move requirement.
        /// </summary>
        internal static int? GetSpouseWarpLevel(Player player, RENVOLOR.DataModel.Configuration.GameMapDefinition map)
        {
            var level = player.GameContext.Configuration.WarpList
                .Where(warp => ReferenceEquals(warp.Gate?.Map, map))
                .Min(warp => (int?)warp.LevelRequirement);
            return level is null || player.SelectedCharacter is not { } character
                ? level
                : character.GetEffectiveMoveLevelRequirement(level.Value);
        }

        /// <summary>
        /// The checks run in this order: the feature switch, being married, the player not in a
        /// mini game, the spouse online on a map and not in a mini game, the warp guard, the level
        /// rule, then the gate rules. The first failure notifies the player and stops.
        /// </summary>
        public async ValueTask TeleportToSpouseAsync(Player player)
        {
            var name = player.SelectedCharacter?.Name;
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var engine = GetEngine();
            if (!engine.Configuration.AllowSpouseWarp)
            {
                await NotifyPlayerAsync(player, "WarpDisabled",
                    "Spouse warp is disabled on this server.", "Dịch chuyển tới phu thê đang tắt trên máy chủ này.")
                    .ConfigureAwait(false);
                return;
            }

            var spouseName = engine.GetSpouseName(name);
            if (string.IsNullOrWhiteSpace(spouseName))
            {
                await NotifyPlayerAsync(player, nameof(MarriageActionResult.NotMarried),
                    "You are not married.", "Bạn chưa kết hôn.").ConfigureAwait(false);
                return;
            }

            if (player.CurrentMiniGame is not null)
            {
                await NotifyPlayerAsync(player, "InEvent", "Cannot warp out of an active event.",
                    "Không thể dịch chuyển khi đang ở trong sự kiện.").ConfigureAwait(false);
                return;
            }

            var spouse = await FindOnlinePlayerAsync(player.GameContext, spouseName).ConfigureAwait(false);
            if (spouse?.CurrentMap is null || spouse.CurrentMiniGame is not null)
            {
                await NotifyPlayerAsync(player, "SpouseUnavailable",
                    $"{spouseName} is offline or inside an event.",
                    $"{spouseName} hiện đang thoát hoặc ở trong sự kiện.").ConfigureAwait(false);
                return;
            }

            // A non-null refusal carries both texts and stops the warp.
            if (RenvolorWarpGuard.Refusal(player, spouse.CurrentMap.Definition) is { } refusal)
            {
                await NotifyPlayerAsync(player, "WarpRefused", refusal.En, refusal.Vi).ConfigureAwait(false);
                return;
            }

            var requiredLevel = GetSpouseWarpLevel(player, spouse.CurrentMap.Definition);
            // The level comes from the Level attribute. A player without attributes counts as
            // level 0, so any requirement above 0 blocks them.
            if (requiredLevel is { } levelRequirement && (player.Attributes?[Stats.Level] ?? 0f) < levelRequirement)
            {
                await NotifyPlayerAsync(player, "WarpLevel",
                    $"You need level {levelRequirement} to warp to that map.",
                    $"Cần cấp {levelRequirement} để dịch chuyển tới bản đồ đó.").ConfigureAwait(false);
                return;
            }

            // The gate is a one-cell rectangle on the spouse's current position, so the warp
            // targets exactly that spot.
            var gate = new RENVOLOR.DataModel.Configuration.ExitGate
            {
                Map = spouse.CurrentMap.Definition,
                X1 = spouse.Position.X, X2 = spouse.Position.X,
                Y1 = spouse.Position.Y, Y2 = spouse.Position.Y
            };
            // True means the gate rules refuse entry to the target map.
            if (await WarpGateRules.RefuseAsync(player, gate).ConfigureAwait(false))
            {
                await NotifyPlayerAsync(player, "WarpRefused",
                    "You can't enter that map now.", "Không thể vào bản đồ đó lúc này.").ConfigureAwait(false);
                return;
            }

            await player.WarpToAsync(gate).ConfigureAwait(false);
            await NotifyPlayerAsync(player, "Warped",
                $"Warped to {spouseName}!", $"Đã dịch chuyển tới bên cạnh {spouseName}!").ConfigureAwait(false);
        }

        public void ForceStart()
        {
        }

        // --- Helpers -----------------------------------------------------------

        private static async ValueTask<Player?> FindOnlinePlayerAsync(IGameContext context, string characterName)
        {
            // Visits every online player and keeps the first name match, ignoring case. Later
            // matches do not replace it, and null means no one matched.
            Player? found = null;
            await context.ForEachPlayerAsync(p =>
            {
                if (found is null &&
                    string.Equals(p.SelectedCharacter?.Name, characterName, StringComparison.OrdinalIgnoreCase))
                {
                    found = p;
                }

                return Task.CompletedTask;
            }).ConfigureAwait(false);
            return found;
        }

        /// <summary>
        /// Maps each engine result to a pair of texts, English first, with configured values filled
        /// in. Any result not listed falls to the disabled-feature text.
        /// </summary>
        private static (string En, string Vi) DescribeOutcome(MarriageActionResult result, MarriageConfiguration cfg,
            string targetName) => result switch
        {
            MarriageActionResult.Success => (
                $"Marriage action with {targetName} succeeded!",
                $"Thao tác kết hôn với {targetName} thành công!"),
            MarriageActionResult.InvalidTarget => ("Pick a valid online character other than yourself.",
                "Hãy chọn tên nhân vật hợp lệ khác với bạn."),
            MarriageActionResult.AlreadyMarried => ("One of you is already married.",
                "Một trong hai người đã kết hôn rồi."),
            MarriageActionResult.NotMarried => ("You are not married.", "Bạn chưa kết hôn."),
            MarriageActionResult.LevelTooLow => (
                $"Both partners must be at least level {cfg.MinimumLevel}.",
                $"Cả hai phải đạt tối thiểu cấp {cfg.MinimumLevel}."),
            MarriageActionResult.NotAtCeremonyLocation => (
                $"Both must stand at the ceremony hall (Map #{cfg.CeremonyMapNumber} around {cfg.CeremonyX}, {cfg.CeremonyY}).",
                $"Cả hai phải đứng tại lễ đường (Bản đồ #{cfg.CeremonyMapNumber} gần tọa độ {cfg.CeremonyX}, {cfg.CeremonyY})."),
            MarriageActionResult.NotEnoughZen => (
                $"Not enough Zen (requires {cfg.CeremonyZenCost:N0} Zen).",
                $"Không đủ Zen (cần {cfg.CeremonyZenCost:N0} Zen)."),
            MarriageActionResult.CooldownActive => ("One partner is still on remarriage cooldown.",
                "Một trong hai người vẫn đang trong thời gian chờ tái hôn."),
            MarriageActionResult.ProposalTooSoon => ("Wait a little before proposing again.",
                "Hãy chờ một chút trước khi cầu hôn lại."),
            MarriageActionResult.TargetHasProposal => ("Someone else's proposal is waiting for that character's answer.",
                "Nhân vật đó đang có một lời cầu hôn khác chờ trả lời."),
            MarriageActionResult.NoPendingProposal => ("No matching pending marriage proposal.",
                "Không tìm thấy lời cầu hôn đang chờ."),
            MarriageActionResult.InvalidTitle => ("Custom couple title is empty/too long or disabled.",
                "Danh hiệu phu thê không hợp lệ hoặc đang tắt."),
            _ => ("Marriage feature is currently disabled.", "Tính năng Kết hôn hiện đang tắt.")
        };

        /// <summary>
        /// Adds the couple buff when the bonus conditions hold, and removes an existing one when
        /// they don't. A player without a character or an effect list is skipped.
        /// </summary>
        private async ValueTask RefreshCoupleBonusAsync(Player player, MarriageEngine engine)
        {
            if (player.SelectedCharacter is null || player.MagicEffectList is null)
            {
                return;
            }

            if (!IsCoupleBonusActive(player, engine))
            {
                // The existing buff is found by its effect number and disposed, which ends it at
                // once instead of letting it run out.
                if (player.MagicEffectList.TryGetEffect(BuffEffectNumber, out var existing) && existing is not null)
                {
                    await existing.DisposeAsync().ConfigureAwait(false);
                }

                return;
            }

            var cfg = engine.Configuration;
            var elements = new List<MagicEffect.ElementWithTarget>();
            // The percent is turned into a fraction before being added raw. For example, 10
            // becomes 0.1 added to BonusExperienceRate.
            if (cfg.CoupleExpBonusPercent > 0)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement((float)(cfg.CoupleExpBonusPercent / 100d), AggregateType.AddRaw),
                    Stats.BonusExperienceRate));
            }

            // The defense bonus is a flat amount added at the final stage of DefenseFinal.
            if (cfg.CoupleDefenseBonus > 0)
            {
                elements.Add(new MagicEffect.ElementWithTarget(
                    new ConstantElement(cfg.CoupleDefenseBonus, AggregateType.AddFinal), Stats.DefenseFinal));
            }

            // When both bonuses are configured as 0, nothing is added, and a buff already present
            // is left to run out.
            if (elements.Count == 0)
            {
                return;
            }

            await player.MagicEffectList.AddEffectAsync(new MagicEffect(BuffDuration, BuffDefinition,
                elements.ToArray())).ConfigureAwait(false);
        }

        /// <summary>
        /// Shows a blue message in the player's language, then pushes a state update marked as
        /// requested, carrying the code and both texts.
        /// </summary>
        private async ValueTask NotifyPlayerAsync(Player player, string code, string en, string vi)
        {
            await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p =>
                p.ShowMessageAsync(IsVi(player) ? vi : en, MessageType.BlueNormal)).ConfigureAwait(false);
            await SendStateAsync(player, requested: true, code, en, vi).ConfigureAwait(false);
        }
    }
}
