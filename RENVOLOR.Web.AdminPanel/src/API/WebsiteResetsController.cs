/*
 * Serves the website's Resets tab through three endpoints: a public read of the switch state, an
 * account listing, and one action on one character. The account listing and the action
 * authenticate with the account's own login name and password. Each request builds a ResetEngine
 * from the active reset options plug-in settings, and a null engine means the tab is off.
 * Character-changing actions check that the account isn't in use, reserve it on the login server
 * with a random token, and change and save the character in a fresh persistence context. The
 * reservation is then released in a finally block and the engine's store is written. Answers come
 * from AnswerAsync, which re-reads the account, so the client sees the saved state.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.ResetOptions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Operations;

using System.Security.Cryptography;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The Resets tab on the website: the public switch state, an account's characters and the actions on one of them.
/// </summary>
[ApiController]
[Route("api/website/resets")]
public sealed class WebsiteResetsController : ControllerBase
{
    /// <summary>
    /// The persistence provider makes short-lived player contexts, the login server answers online
    /// checks and reservations, and the server provider lists the game servers searched by
    /// BusyAsync.
    /// </summary>
    readonly IPersistenceContextProvider persistence;
    readonly IDataSource<GameConfiguration> gameConfigurationSource;
    readonly ILoginServer loginServer;
    readonly IServerProvider serverProvider;
    readonly ILogger<WebsiteResetsController> logger;

    public WebsiteResetsController(IPersistenceContextProvider persistence, IDataSource<GameConfiguration> gameConfigurationSource,
        ILoginServer loginServer, IServerProvider serverProvider, ILogger<WebsiteResetsController> logger)
    {
        this.persistence = persistence; this.gameConfigurationSource = gameConfigurationSource;
        this.loginServer = loginServer; this.serverProvider = serverProvider; this.logger = logger;
    }

    /// <summary>
    /// What the Resets tab on the website shows; {"enabled":false} while the reset options aren't active.
    /// </summary>
    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // Stops caches from holding the switch state, so turning the options off shows on the next
        // request.
        Response.Headers.CacheControl = "no-store";

        var engine = await EngineAsync(HttpContext.RequestAborted).ConfigureAwait(false);

        // Keeps the same v/enabled shape as the full state, so the page can read both answers
        // alike.
        if (engine is null) return Content("{\"v\":1,\"enabled\":false}", "application/json");

        return Content(ResetStateWriter.WritePublic(engine, DateTime.UtcNow), "application/json");
    }

    /// <summary>
    /// The account's characters with the tab's options, after authenticating with the account's own credentials.
    /// </summary>
    [HttpPost("account")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> AccountAsync([FromBody] ResetAccountRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);

        // Rejects the request with 403 before the database is touched, while the plug-in isn't
        // active.
        if (engine is null) return StatusCode(403, new { error = "off" });

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);

        // The context lives to the end of the method, so the account's characters can still be
        // read when the answer is serialized.
        using var context = persistence.CreateNewPlayerContext(configuration);

        // The request's login name and password decide which account is shown, separately from the
        // operator identity checked by the Authorize attribute.
        var account = await AuthenticateAsync(context, request.LoginName, request.Password, cancellationToken).ConfigureAwait(false);

        if (account is null) return Unauthorized(new { error = "login" });

        // busy is null when the account is free, otherwise "online" or "offlineLeveling". It is
        // sent once at the top and again with every character.
        var busy = await BusyAsync(account.LoginName).ConfigureAwait(false);
        // An item-name lookup, passed through to the state writer, which uses it to name the items
        // in each character's state.
        var names = GameLogic.PlugIns.GiftCodes.GiftCodesPlugIn.ItemNames(configuration);

        return Content(ResetStateWriter.Serialize(new
        {
            v = 1, login = account.LoginName, busy, options = Options(engine.Configuration),
            characters = account.Characters.OrderBy(c => c.CharacterSlot).Select(c => Character(engine, account, c, busy, names)).ToList()
        }), "application/json");
    }

    /// <summary>
    /// Applies one reset action for one account's character and answers with the character's fresh state.
    /// </summary>
    [HttpPost("action")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> ActionAsync([FromBody] ResetActionRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;
        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);

        if (engine is null) return StatusCode(403, new { error = "off" });

        var options = engine.Configuration.Website;
        // A missing action becomes an empty string, which falls to the default arm and yields a
        // 400.
        var action = request.Action?.Trim().ToLowerInvariant() ?? string.Empty;

        // Three outcomes: null for an unknown action, false for a known action that is switched
        // off, true for one that may run. Relife and the delegated switch also need their own
        // feature enabled, matching the flags sent by Options.
        bool? allowed = action switch
        {
            "reset" => options.AllowReset,
            "relife" => options.AllowRelife && engine.Configuration.Relife.Enabled,
            "add-stats" => options.AllowAddStats,
            "clear-stats" => options.AllowClearStats,
            "clear-master" => options.AllowClearMasterSkills,
            "delegated-on" or "delegated-off" => options.AllowDelegatedSwitch && engine.Configuration.Delegated.Enabled,
            _ => null
        };

        if (allowed is null) return BadRequest(new { error = "action" });

        var configuration = await gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);

        // This context only proves the credentials and that the named character belongs to the
        // account. It is disposed before any change, so every later step works on a fresh context.
        using (var check = persistence.CreateNewPlayerContext(configuration))
        {
            var owner = await AuthenticateAsync(check, request.LoginName, request.Password, cancellationToken).ConfigureAwait(false);

            if (owner is null) return Unauthorized(new { error = "login" });
            // The character name must match exactly, using an ordinal comparison that is
            // case-sensitive.
            if (owner.Characters.All(c => !string.Equals(c.Name, request.Character, StringComparison.Ordinal))) return BadRequest(new { error = "character" });
        }

        // Later lookups go by login name alone, without the password, which is sound only because
        // the check above has passed. The trim matches the one in AuthenticateAsync.
        var login = request.LoginName.Trim();
        var names = GameLogic.PlugIns.GiftCodes.GiftCodesPlugIn.ItemNames(configuration);

        // A switched-off action still answers 200, carrying result "NotAllowed" and the
        // character's current state, not an error status.
        if (allowed == false) return await AnswerAsync(engine, configuration, login, request.Character, "NotAllowed", null, names, cancellationToken).ConfigureAwait(false);

        // The delegated switch only changes the engine's own state. It therefore needs no offline
        // check or reservation and no database save.
        if (action is "delegated-on" or "delegated-off")
        {
            using var context = persistence.CreateNewPlayerContext(configuration);

            var account = await context.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
            var character = account?.Characters.FirstOrDefault(c => c.Name == request.Character);

            if (account is null || character is null) return BadRequest(new { error = "character" });

            engine.SetDelegated(SubjectOf(account, character), action == "delegated-on");
            Save(engine);

            logger.LogInformation("Resets: {Login} switched the delegated reset of {Character} {State} on the website.", login, character.Name, action == "delegated-on" ? "on" : "off");

            return await AnswerAsync(engine, configuration, login, character.Name, "Ok", null, names, cancellationToken).ConfigureAwait(false);
        }

        // Cheap early exit: an account already seen in use gets "Online" without a reservation
        // being attempted.
        if (await BusyAsync(login).ConfigureAwait(false) is not null) return await AnswerAsync(engine, configuration, login, request.Character, "Online", null, names, cancellationToken).ConfigureAwait(false);

        // A random token that identifies this reservation, so the release in the finally block
        // targets exactly it.
        var reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        object? plan = null;
        string result;

        try
        {
            // A refused reservation yields "Online" and leaves the data untouched. The finally
            // block still runs the release with the token.
            if (!await loginServer.TryReserveAccountAsync(login, reservation).ConfigureAwait(false))
            {
                result = "Online";
            }
            else
            {
                using var context = persistence.CreateNewPlayerContext(configuration);

                var account = await context.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
                var character = account?.Characters.FirstOrDefault(c => c.Name == request.Character);

                // This early return still passes through the finally block, so the reservation is
                // released.
                if (account is null || character is null) return BadRequest(new { error = "character" });

                // Only reset and relife set a post-save callback. It runs only after the database
                // save has succeeded.
                Action? postSave = null;

                switch (action)
                {
                    case "reset":
                    case "relife":
                        (result, plan, postSave) = await ResetAsync(engine, configuration, context, account, character, action == "relife", names).ConfigureAwait(false);
                        break;
                    case "add-stats":
                        result = AddStats(character, request, (a, v) => Set(configuration, context, character, a, v));
                        break;
                    case "clear-master":
                        result = await ClearMasterPaidAsync(engine.Configuration.Website, context, account, character).ConfigureAwait(false);
                        break;
                    // Only "clear-stats" can reach the default. Unknown actions were refused
                    // above, and the delegated switch returned earlier.
                    default:
                        result = ClearStatsPaid(engine.Configuration.Website, configuration, context, account, character);
                        break;
                }

                // Only a successful action is saved, and a failed save turns the result into
                // "Failed". On any other result the context is disposed without saving, so changes
                // made in memory are dropped.
                if (result == "Ok" && !await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false)) result = "Failed";

                if (result == "Ok")
                {
                    // The engine's history and the TopRaces observations are updated only once the
                    // database changes are committed.
                    postSave?.Invoke();
                    logger.LogInformation("Resets: {Login} did {Action} for {Character} on the website.", login, action, character.Name);
                }
            }
        }
        finally
        {
            // Runs on success, on early return and on exceptions, so the account's reservation is
            // always released.
            await loginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(false);
        }

        // The engine's store is written after the reservation is released, and only for a
        // successful action.
        if (result == "Ok") Save(engine);

        return await AnswerAsync(engine, configuration, login, request.Character, result, plan, names, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// All-or-nothing. Every requested amount is validated, and every target value is checked
    /// against its maximum, before any attribute changes. Example: Str 5 and Agi 3 with 10 free
    /// points gives a sum of 8, which fits; both new values are checked, then set, and 2 points
    /// remain.
    /// </summary>
    internal static string AddStats(RENVOLOR.DataModel.Entities.Character character, ResetActionRequest request, Action<RENVOLOR.AttributeSystem.AttributeDefinition, float> set)
    {
        var asked = new Dictionary<string, int>(StringComparer.Ordinal)
        {
            ["str"] = request.Str ?? 0, ["agi"] = request.Agi ?? 0, ["vit"] = request.Vit ?? 0,
            ["ene"] = request.Ene ?? 0, ["cmd"] = request.Cmd ?? 0
        };

        // Any negative amount, or a total of zero, is refused. Sums are taken as long, so huge
        // requested values can't overflow int.
        if (asked.Values.Any(v => v < 0) || asked.Values.Sum(v => (long)v) <= 0) return "NothingToAdd";

        var stats = ResetApplier.IncreasableStats(character).ToDictionary(s => ResetApplier.StatKey(s.Attribute) ?? string.Empty, s => s, StringComparer.Ordinal);
        // Asking for a stat the character's class can't increase, such as cmd for a class without
        // it, is refused as "NothingToAdd".
        if (asked.Any(p => p.Value > 0 && !stats.ContainsKey(p.Key))) return "NothingToAdd";
        if (asked.Sum(p => (long)p.Value) > character.LevelUpPoints) return "NotEnoughPoints";

        var raise = new List<(RENVOLOR.AttributeSystem.AttributeDefinition, float)>();

        foreach (var (key, value) in asked.Where(p => p.Value > 0))
        {
            var attribute = stats[key].Attribute;
            var result = Get(character, attribute) + value;

            // Failing here returns before the set loop has run, so the character is left
            // unchanged.
            if (attribute.MaximumValue is { } maximum && result > maximum) return "StatMaximum";

            raise.Add((attribute, result));
        }

        foreach (var (attribute, result) in raise) set(attribute, result);

        // The cast can't overflow, because the total was checked above to be no more than the int
        // LevelUpPoints.
        character.LevelUpPoints -= (int)asked.Values.Sum(v => (long)v);

        return "Ok";
    }

    /// <summary>
    /// The flags mirror the allowed-switch in ActionAsync, so the page offers only actions that
    /// won't come back as "NotAllowed". The zen and coin prices for both clears come with them.
    /// </summary>
    static object Options(ResetOptionsConfiguration configuration) => new
    {
        reset = configuration.Website.AllowReset,
        relife = configuration.Website.AllowRelife && configuration.Relife.Enabled,
        addStats = configuration.Website.AllowAddStats,
        clearStats = configuration.Website.AllowClearStats,
        clearStatsZen = configuration.Website.ClearStatsZen, clearStatsCoins = configuration.Website.ClearStatsCoins, clearStatsCoinType = configuration.Website.ClearStatsCoinType,
        clearMasterSkills = configuration.Website.AllowClearMasterSkills,
        clearMasterSkillsZen = configuration.Website.ClearMasterSkillsZen, clearMasterSkillsCoins = configuration.Website.ClearMasterSkillsCoins, clearMasterSkillsCoinType = configuration.Website.ClearMasterSkillsCoinType,
        delegated = configuration.Website.AllowDelegatedSwitch && configuration.Delegated.Enabled
    };

    /// <summary>
    /// Per-character state for the page. Only stats with a key are listed, their values truncated
    /// to int, and the engine's state is computed for the current UTC time.
    /// </summary>
    static object Character(ResetEngine engine, RENVOLOR.DataModel.Entities.Account account, RENVOLOR.DataModel.Entities.Character character, string? busy, Func<short, short, string> names) => new
    {
        cls = character.CharacterClass?.Number ?? 0, className = character.CharacterClass?.Name.ValueInNeutralLanguage ?? string.Empty,
        levelUpPoints = character.LevelUpPoints, masterPoints = character.MasterLevelUpPoints,
        masterSpent = ResetApplier.CountSpentMasterPoints(character),
        zen = character.Inventory?.Money ?? 0,
        stats = ResetApplier.IncreasableStats(character).Where(s => ResetApplier.StatKey(s.Attribute) is not null).ToDictionary(s => ResetApplier.StatKey(s.Attribute)!, s => (int)Get(character, s.Attribute)),
        busy,
        state = ResetStateWriter.State(engine, SubjectOf(account, character), DateTime.UtcNow, names)
    };

    /// <summary>
    /// Builds the engine's view of a character. The item list is copied when the subject is built,
    /// so CountItems counts the inventory as it was then. The VIP level is read for the current
    /// time.
    /// </summary>
    static ResetSubject SubjectOf(RENVOLOR.DataModel.Entities.Account account, RENVOLOR.DataModel.Entities.Character character)
    {
        var items = character.Inventory?.Items.ToList() ?? new List<Item>();

        return new ResetSubject
        {
            CharacterId = character.Id.ToString(), Name = character.Name, Login = account.LoginName,
            Class = character.CharacterClass?.Number ?? 0,
            Level = (int)Get(character, RENVOLOR.GameLogic.Attributes.Stats.Level),
            Resets = (int)Get(character, RENVOLOR.GameLogic.Attributes.Stats.Resets),
            Zen = character.Inventory?.Money ?? 0,
            Coins = ResetApplier.CoinsOf(account),
            VipLevel = (int)account.GetAccountAttributeValue(RENVOLOR.GameLogic.Attributes.Stats.IsVip, DateTime.UtcNow),
            CountItems = cost => ResetApplier.Count(items, cost)
        };
    }

    /// <summary>
    /// A character that lacks the attribute reads as 0.
    /// </summary>
    static float Get(RENVOLOR.DataModel.Entities.Character character, RENVOLOR.AttributeSystem.AttributeDefinition attribute) => character.Attributes.FirstOrDefault(a => a.Definition?.Id == attribute.Id)?.Value ?? 0f;

    /// <summary>
    /// Creates the attribute when the character doesn't have it yet, with the game configuration's definition.
    /// </summary>
    static void Set(GameConfiguration configuration, IContext context, RENVOLOR.DataModel.Entities.Character character, RENVOLOR.AttributeSystem.AttributeDefinition attribute, float value)
    {
        // An existing attribute is overwritten. Otherwise the definition is looked up in the game
        // configuration by equality, and First throws if it isn't there.
        var stat = character.Attributes.FirstOrDefault(a => a.Definition?.Id == attribute.Id);

        if (stat is not null) stat.Value = value;
        else character.Attributes.Add(context.CreateNew<RENVOLOR.AttributeSystem.StatAttribute>(configuration.Attributes.First(a => a.Equals(attribute)), value));
    }

    /// <summary>
    /// Checks run in order: something to clear, then enough zen, then coins. Every check before the
    /// coin step returns without changing anything. Coins are taken and recorded before the zen and
    /// the stats change.
    /// </summary>
    static string ClearStatsPaid(WebsiteResetOptions options, GameConfiguration configuration, IContext context, RENVOLOR.DataModel.Entities.Account account, RENVOLOR.DataModel.Entities.Character character)
    {
        // "NothingToClear" when every increasable stat is already at or below its base value.
        if (ResetApplier.IncreasableStats(character).All(s => Get(character, s.Attribute) <= s.BaseValue)) return "NothingToClear";

        // A negative configured price is clamped to 0, so it never adds zen.
        var zen = Math.Max(0, options.ClearStatsZen);

        if ((character.Inventory?.Money ?? 0) < zen) return "NotEnoughZen";

        var cost = new ResetPlan();

        if (options.ClearStatsCoins > 0) cost.Coins.Add(new ResetCoinCost(options.ClearStatsCoinType, options.ClearStatsCoins));
        if (!ResetApplier.TryTakeCoins(account, cost)) return "NotEnoughCoins";

        ResetCoinHistory.Record(context, account, cost, RENVOLOR.GameLogic.CashShop.CashShopBalanceReason.ClearStats);

        if (zen > 0) character.Inventory!.Money -= zen;

        ResetApplier.ClearStats(character, a => Get(character, a), (a, v) => Set(configuration, context, character, a, v));

        return "Ok";
    }

    /// <summary>
    /// Same order as ClearStatsPaid. Here "nothing to clear" means no master points have been
    /// spent.
    /// </summary>
    static async Task<string> ClearMasterPaidAsync(WebsiteResetOptions options, IContext context, RENVOLOR.DataModel.Entities.Account account, RENVOLOR.DataModel.Entities.Character character)
    {
        if (ResetApplier.CountSpentMasterPoints(character) <= 0) return "NothingToClear";

        var zen = Math.Max(0, options.ClearMasterSkillsZen);

        if ((character.Inventory?.Money ?? 0) < zen) return "NotEnoughZen";

        var cost = new ResetPlan();

        if (options.ClearMasterSkillsCoins > 0) cost.Coins.Add(new ResetCoinCost(options.ClearMasterSkillsCoinType, options.ClearMasterSkillsCoins));
        if (!ResetApplier.TryTakeCoins(account, cost)) return "NotEnoughCoins";

        ResetCoinHistory.Record(context, account, cost, RENVOLOR.GameLogic.CashShop.CashShopBalanceReason.ClearMasterSkills);

        if (zen > 0) character.Inventory!.Money -= zen;

        await ResetApplier.ClearMasterSkillsOfflineAsync(character, context).ConfigureAwait(false);

        return "Ok";
    }

    static async Task<RENVOLOR.DataModel.Entities.Account?> AuthenticateAsync(IPlayerContext context, string loginName, string password, CancellationToken cancellationToken)
    {
        // Blank or oversized credentials, over 10 characters for the login name or over 20 for the
        // password, are refused before any database query.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password) || loginName.Length > 10 || password.Length > 20) return null;

        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), password, cancellationToken).ConfigureAwait(false);

        // Bot accounts and banned or temporarily banned accounts return null, exactly like wrong
        // credentials, so callers answer 401 either way.
        return account is not { IsBot: false, State: not (AccountState.Banned or AccountState.TemporarilyBanned) } ? null : account;
    }

    /// <summary>
    /// Writes the store under its own lock, so other code holding the same lock can't interleave
    /// with the save.
    /// </summary>
    static void Save(ResetEngine engine) { lock (engine.Store.Lock) engine.Store.SaveIfChanged(); }

    /// <summary>
    /// Plans the reset or relife, then checks items, zen and coins in that order, and only then
    /// changes the character. The serialized plan comes back with every result, so the page can
    /// show what was missing.
    /// </summary>
    async Task<(string Result, object? Plan, Action? PostSave)> ResetAsync(ResetEngine engine, GameConfiguration configuration, IContext context, RENVOLOR.DataModel.Entities.Account account, RENVOLOR.DataModel.Entities.Character character, bool relife, Func<short, short, string> names)
    {
        var subject = SubjectOf(account, character);
        var now = DateTime.UtcNow;
        // When the catch-up cap plug-in is active, today's snapshot is read. Its daily reset cap
        // is passed to PlanReset only while that cap is enabled; relife ignores it.
        var snapshot = await PlugInSettings.ReadActiveAsync(persistence, typeof(GameLogic.PlugIns.CatchupCap.CatchupCapPlugIn), () => new GameLogic.PlugIns.CatchupCap.CatchupCapConfiguration(), HttpContext.RequestAborted).ConfigureAwait(false) is { } catchupConfiguration
            ? new GameLogic.PlugIns.CatchupCap.CatchupCapEngine(catchupConfiguration, GameLogic.PlugIns.CatchupCap.CatchupCapStore.Open(catchupConfiguration.FileName), true).GetSnapshot(now)
            : null;
        int? daily = snapshot is { ResetCapEnabled: true } ? snapshot.TodayDailyResetCap : null;
        var plan = relife ? engine.PlanRelife(subject, now) : engine.PlanReset(subject, now, ResetSource.Website, daily);

        // A plan that isn't Ok becomes the result string under the enum member's name.
        if (plan.Result != ResetResult.Ok) return (plan.Result.ToString(), ResetStateWriter.Plan(plan, names), null);

        var items = ResetApplier.PickItems(character.Inventory?.Items ?? Enumerable.Empty<Item>(), plan);

        // PickItems yields null when the inventory lacks the items the plan needs.
        if (items is null) return ("NotEnoughItems", ResetStateWriter.Plan(plan, names), null);
        if (plan.Zen > (character.Inventory?.Money ?? 0)) return ("NotEnoughZen", ResetStateWriter.Plan(plan, names), null);
        // Coins are taken last among the checks because this step changes the account. The checks
        // before it return with nothing changed.
        if (!ResetApplier.TryTakeCoins(account, plan)) return ("NotEnoughCoins", ResetStateWriter.Plan(plan, names), null);

        ResetCoinHistory.Record(context, account, plan, relife ? RENVOLOR.GameLogic.CashShop.CashShopBalanceReason.Relife : RENVOLOR.GameLogic.CashShop.CashShopBalanceReason.Reset);

        if (plan.Zen > 0) character.Inventory!.Money -= (int)plan.Zen;

        // Each consumed item is taken out of the inventory collection and also deleted through the
        // context.
        foreach (var item in items)
        {
            character.Inventory!.Items.Remove(item);
            await context.DeleteAsync(item).ConfigureAwait(false);
        }

        ResetApplier.Apply(character, plan, false, a => Get(character, a), (a, v) => Set(configuration, context, character, a, v));

        // Moves the character to the centre of its home map's first spawn gate, for example X1 100
        // and X2 110 giving 105. It moves only when both the map and the gate exist.
        if (engine.Configuration.MoveHome)
        {
            var map = character.CharacterClass?.HomeMap;
            var gate = map?.ExitGates.FirstOrDefault(g => g.IsSpawnGate);

            if (map is not null && gate is not null)
            {
                character.CurrentMap = map;
                character.PositionX = (byte)((gate.X1 + gate.X2) / 2);
                character.PositionY = (byte)((gate.Y1 + gate.Y2) / 2);
            }
        }

        // subject was built before Apply, so it still holds the old level and resets. TopRaces is
        // shown those old values first, then the plan's values once the engine records the reset.
        return ("Ok", ResetStateWriter.Plan(plan, names), () =>
        {
            GameLogic.PlugIns.TopRaces.TopRacesPlugIn.ObserveCharacter(null, subject.CharacterId, subject.Name, subject.Login, subject.Class, subject.Level, subject.Resets);

            engine.Record(subject, plan, now, ResetSource.Website);

            GameLogic.PlugIns.TopRaces.TopRacesPlugIn.ObserveCharacter(null, subject.CharacterId, subject.Name, subject.Login, subject.Class, plan.LevelAfter, plan.ResetsAfter);
        });
    }

    /// <summary>
    /// Re-reads the account in a fresh context after any save, so the answer reflects the stored
    /// state. character is null in the JSON if the account or the name isn't found.
    /// </summary>
    async Task<IActionResult> AnswerAsync(ResetEngine engine, GameConfiguration configuration, string login, string characterName, string result, object? plan, Func<short, short, string> names, CancellationToken cancellationToken)
    {
        using var context = persistence.CreateNewPlayerContext(configuration);

        var account = await context.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
        var character = account?.Characters.FirstOrDefault(c => c.Name == characterName);
        var busy = await BusyAsync(login).ConfigureAwait(false);

        return Content(ResetStateWriter.Serialize(new { v = 1, result, plan, character = account is null || character is null ? null : Character(engine, account, character, busy, names) }), "application/json");
    }

    async Task<string?> BusyAsync(string login)
    {
        // The login server is asked first, with a case-insensitive name match. A failure to read
        // it is logged at debug level only, and the game servers are searched next.
        try { if ((await loginServer.GetSnapshotAsync().ConfigureAwait(false)).Keys.Any(k => string.Equals(k, login, StringComparison.OrdinalIgnoreCase))) return "online"; }
        catch (Exception e) { logger.LogDebug(e, "The login server's snapshot wasn't read."); }

        // Contexts from the server provider and the plug-in's known contexts are combined and
        // de-duplicated, so no context is searched twice.
        foreach (var context in serverProvider.Servers.OfType<IGameServerContextProvider>().Select(s => s.Context).Concat(GameLogic.PlugIns.ResetOptions.ResetOptionsPlugIn.KnownContexts()).Distinct())
        {
            // Offline leveling is checked before online presence in each context. OfflinePlayer
            // instances and template players don't count as online.
            if (context.OfflinePlayerManager.IsActive(login)) return "offlineLeveling";
            if ((await context.GetPlayersAsync().ConfigureAwait(false)).Any(p => p is not GameLogic.Offline.OfflinePlayer && !p.IsTemplatePlayer && string.Equals(p.Account?.LoginName, login, StringComparison.OrdinalIgnoreCase))) return "online";
        }

        return null;
    }

    async Task<ResetEngine?> EngineAsync(CancellationToken cancellationToken)
    {
        // Each call builds a new engine from the plug-in's active settings and opens the store at
        // the configured file name. It yields null while the plug-in isn't active.
        var configuration = await PlugInSettings.ReadActiveAsync(persistence, typeof(ResetOptionsPlugIn), () => new ResetOptionsConfiguration(), cancellationToken).ConfigureAwait(false);

        return configuration is null ? null : new ResetEngine(configuration, ResetStore.Open(configuration.FileName));
    }
}
