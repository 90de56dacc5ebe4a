/*
 * Handles the player-facing account safety requests from the website. Each POST builds an
 * AccountSafetyEngine from the active plug-in settings and a store opened from its file, checks
 * the login and password against the database, does its one action, saves the store and returns
 * the whole page state as camel-case JSON. A PIN is read from the game's copy of the account when
 * the player is online, otherwise from the loaded account. It is written to the game's copy when
 * online, otherwise to the database while the login is reserved. Item locks live in the engine's
 * store, keyed by login and item id, and an online player is sent the new lock state after each
 * item request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GameItem = RENVOLOR.DataModel.Entities.Item;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The player's own account safety page on the website: he signs in with his login and can set or
/// clear his PIN, lock and unlock his items, and read his recent logins and trades.
/// Taking a lock off needs the PIN; putting one on does not.
/// </summary>
[ApiController]
[Route("api/website/account-safety")]
[Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
public sealed class WebsiteAccountSafetyController : ControllerBase
{
    private static readonly JsonSerializerOptions JsonOptions =
        new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    private readonly IPersistenceContextProvider _persistence;
    private readonly IDataSource<GameConfiguration> _gameConfigurationSource;
    /// <summary>
    /// Reserves a login while an offline account's PIN is written to the database.
    /// </summary>
    private readonly ILoginServer _loginServer;
    /// <summary>
    /// Its game servers, together with the plug-in's known contexts, are searched to find an online
    /// player.
    /// </summary>
    private readonly IServerProvider _serverProvider;
    private readonly ILogger<WebsiteAccountSafetyController> _logger;

    public WebsiteAccountSafetyController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        ILoginServer loginServer,
        IServerProvider serverProvider,
        ILogger<WebsiteAccountSafetyController> logger)
    {
        _persistence = persistence;
        _gameConfigurationSource = gameConfigurationSource;
        _loginServer = loginServer;
        _serverProvider = serverProvider;
        _logger = logger;
    }

    /// <summary>
    /// Writes the PIN to one account -- the game's, when he is online, otherwise the
    /// database's while his login is reserved.
    /// </summary>
    public static async Task<string> WritePinAsync(
        IPersistenceContextProvider persistence,
        GameConfiguration configuration,
        ILoginServer loginServer,
        IEnumerable<IGameContext> contexts,
        string login,
        string stored,
        CancellationToken cancellationToken)
    {
        // Looks the login up across every given game context; null means the player is not loaded
        // in any of them.
        Player? online = await AccountSafetyPlugIn.FindPlayerAsync(contexts, login).ConfigureAwait(false);

        // When the game has him loaded, the hash is set on the account it holds and saved with his progress.
        if (online?.Account is { } held)
        {
            held.VaultPassword = stored;

            // The plug-in's entered-PIN state is dropped, and then the vault lock flag follows the
            // new hash, so an empty hash leaves the vault unlocked.
            AccountSafetyPlugIn.ForgetEntered(online);
            online.IsVaultLocked = AccountSafetyEngine.HasPin(stored);
            // A default token is passed, so an aborted web request cannot cancel saving the
            // player's progress.
            await online.SaveProgressAsync(default).ConfigureAwait(false);
            return "ok";
        }

        // Otherwise the login is reserved while the database is written, so no game server takes him in between.
        int reservation = RandomNumberGenerator.GetInt32(256, int.MaxValue);
        // A refused reservation returns "online", and the database is not touched.
        if (!await loginServer.TryReserveAccountAsync(login, reservation).ConfigureAwait(false))
        {
            return "online";
        }

        try
        {
            using IPlayerContext context = persistence.CreateNewPlayerContext(configuration);
            // Loaded by login name only, since the caller has already checked the password.
            Account? account = await context.GetAccountByLoginNameAsync(login, cancellationToken).ConfigureAwait(false);
            if (account is null)
            {
                return "missing";
            }

            account.VaultPassword = stored;
            await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            return "ok";
        }
        finally
        {
            // Runs on every exit from the try, including "missing" and exceptions, so the
            // reservation never outlives the write.
            await loginServer.ReleaseAccountReservationAsync(login, reservation).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Maps an inventory slot to its area: 0–11 equipped, 12–75 bag, 76–203 extension, 204 and up
    /// store; for example slot 80 gives "extension".
    /// </summary>
    public static string PlaceOf(int slot) => slot < 12 ? "equipped"
        : slot < 76 ? "bag"
        : slot < 204 ? "extension"
        : "store";

    /// <summary>
    /// Sign-in is the only request that passes recordSuccess: true, so it alone logs successful
    /// website logins; the PIN and item requests log only failures.
    /// </summary>
    [HttpPost("account")]
    public async Task<IActionResult> AccountAsync([FromBody] SafetyLoginRequest request)
    {
        CancellationToken cancellationToken = HttpContext.RequestAborted;
        // Null when the plug-in has no active settings, which every request answers with 403
        // "off".
        AccountSafetyEngine? engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine is null)
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        }

        GameConfiguration configuration = await _gameConfigurationSource
            .GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using IPlayerContext context = _persistence.CreateNewPlayerContext(configuration);

        Account? account = await AuthenticateAsync(engine, context, request.LoginName,
            request.Password, request.Address, recordSuccess: true, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            return Unauthorized(new { error = "login" });
        }

        // A null result marks a plain page load rather than the outcome of an action.
        return Content(await StateAsync(engine, account, null, cancellationToken).ConfigureAwait(false),
            "application/json");
    }

    [HttpPost("pin")]
    public async Task<IActionResult> PinAsync([FromBody] SafetyPinRequest request)
    {
        CancellationToken cancellationToken = HttpContext.RequestAborted;
        AccountSafetyEngine? engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine is null)
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        }

        GameConfiguration configuration = await _gameConfigurationSource
            .GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using IPlayerContext context = _persistence.CreateNewPlayerContext(configuration);

        Account? account = await AuthenticateAsync(engine, context, request.LoginName,
            request.Password, request.Address, recordSuccess: false, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            return Unauthorized(new { error = "login" });
        }

        string result;
        if (!engine.Configuration.AllowWebsitePinChange)
        {
            result = "notAllowed";
        }
        else
        {
            // An empty or missing NewPin means clear the PIN. A non-empty one that NormalizePin
            // turns into null is reported as "invalid" below.
            bool clear = string.IsNullOrEmpty(request.NewPin);
            string? newPin = clear ? null : AccountSafetyEngine.NormalizePin(request.NewPin);

            string? current = await CurrentPinAsync(account).ConfigureAwait(false);
            // The old PIN is checked against the current hash, which comes from the game's copy
            // when the player is online. With no PIN set, the result is NoPin.
            PinCheck check = engine.CheckPin(account.LoginName, current,
                AccountSafetyEngine.NormalizePin(request.OldPin), DateTime.UtcNow);

            // The outcomes are tested in order: invalid new PIN, then wrong or locked-out old PIN,
            // then clearing a PIN that does not exist. Setting a first PIN with result NoPin falls
            // through to the write.
            if (!clear && newPin is null)
            {
                result = "invalid";
            }
            else if (check.Result is PinCheckResult.Wrong or PinCheckResult.LockedOut)
            {
                result = check.Result == PinCheckResult.Wrong ? "wrong" : "lockedOut";
            }
            else if (clear && check.Result == PinCheckResult.NoPin)
            {
                result = "noPin";
            }
            else
            {
                // An empty string is the stored form of "no PIN", and HasPin reads it that way.
                string stored = clear ? string.Empty : AccountSafetyEngine.HashPin(newPin!);
                result = await WritePinAsync(_persistence, configuration, _loginServer,
                    Contexts(), account.LoginName, stored, cancellationToken).ConfigureAwait(false);

                if (result == "ok")
                {
                    // Records the time reported as pinChangedAt in the returned state.
                    engine.PinChanged(account.LoginName, DateTime.UtcNow);

                    // The account loaded for this page shows the new hash too.
                    account.VaultPassword = stored;
                    _logger.LogInformation("Account safety: {Login} {Action} the second password on the website.",
                        account.LoginName, clear ? "cleared" : "set");
                }
            }
        }

        // Runs for every outcome, including "notAllowed" and "wrong", so any login or PIN attempt
        // the engine recorded reaches the file.
        Save(engine);
        return Content(await StateAsync(engine, account, result, cancellationToken).ConfigureAwait(false),
            "application/json");
    }

    /// <summary>Take a lock off with the PIN, or put one on without it.</summary>
    [HttpPost("item")]
    public async Task<IActionResult> ItemAsync([FromBody] SafetyItemRequest request)
    {
        CancellationToken cancellationToken = HttpContext.RequestAborted;
        AccountSafetyEngine? engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine is null)
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { error = "off" });
        }

        GameConfiguration configuration = await _gameConfigurationSource
            .GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        using IPlayerContext context = _persistence.CreateNewPlayerContext(configuration);

        Account? account = await AuthenticateAsync(engine, context, request.LoginName,
            request.Password, request.Address, recordSuccess: false, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            return Unauthorized(new { error = "login" });
        }

        (GameItem Item, string Where, string Place, int Slot)? found = Items(account)
            .FirstOrDefault(i => i.Item.GetId() == request.ItemId);

        DateTime now = DateTime.UtcNow;
        string? until = null;
        string result;

        if (found?.Item is null)
        {
            // Gone since the page was drawn.
            result = "noItem";
        }
        else if (!request.Unlock)
        {
            // Locking needs no PIN; the engine's result enum name becomes the result string, and
            // the item's description and owner are stored with the lock.
            result = engine.Lock(account.LoginName, request.ItemId, AccountSafetyPlugIn.Describe(found.Value.Item),
                found.Value.Where, now).ToString();
        }
        else
        {
            string? current = await CurrentPinAsync(account).ConfigureAwait(false);
            // Only unlocking checks the PIN, the same way the PIN change does.
            PinCheck check = engine.CheckPin(account.LoginName, current,
                AccountSafetyEngine.NormalizePin(request.Pin), now);

            if (check.Result is PinCheckResult.Wrong or PinCheckResult.LockedOut)
            {
                result = check.Result == PinCheckResult.Wrong ? "wrong" : "lockedOut";
            }
            else
            {
                (ItemLockResult Result, DateTime? UnlockAt) unlocked = engine.Unlock(account.LoginName, request.ItemId, now);
                result = unlocked.Result.ToString();
                // UnlockAt is the time the engine gives for the lock to come off; it is returned
                // as "until" in ISO form, or null.
                until = Iso(unlocked.UnlockAt);
            }
        }

        // Saved and announced for every outcome, including "noItem" and a wrong PIN.
        Save(engine);
        await TellPlayerAsync(account.LoginName).ConfigureAwait(false);
        return Content(await StateAsync(engine, account, result, cancellationToken, until).ConfigureAwait(false),
            "application/json");
    }

    /// <summary>Every item of the account -- each character's inventory by character slot, then the vault.</summary>
    private static IEnumerable<(GameItem Item, string Where, string Place, int Slot)> Items(Account account)
    {
        // Characters come in slot order, each one's items under its own name, and then the vault
        // items with an empty owner and place "vault".
        foreach (Character character in account.Characters.OrderBy(c => c.CharacterSlot))
        {
            foreach (GameItem item in character.Inventory?.Items ?? Enumerable.Empty<GameItem>())
            {
                yield return (item, character.Name, PlaceOf(item.ItemSlot), item.ItemSlot);
            }
        }

        foreach (GameItem item in account.Vault?.Items ?? Enumerable.Empty<GameItem>())
        {
            yield return (item, string.Empty, "vault", item.ItemSlot);
        }
    }

    /// <summary>
    /// SpecifyKind only relabels the value and does not convert it, so callers pass UTC times. The
    /// output has second precision and a literal Z, and null stays null.
    /// </summary>
    private static string? Iso(DateTime? utc) =>
        utc is null ? null : DateTime.SpecifyKind(utc.Value, DateTimeKind.Utc)
            .ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

    // The store is written under its own lock.
    private static void Save(AccountSafetyEngine engine)
    {
        // Every write of the store goes through this lock, shared by all requests that use the
        // same store object.
        lock (engine.Store.Lock)
        {
            // SaveIfChanged writes only when the store reports a change, so read-only requests
            // cost no file write.
            engine.Store.SaveIfChanged();
        }
    }

    /// <summary>Every game context this server knows about.</summary>
    private IEnumerable<IGameContext> Contexts() => _serverProvider.Servers
        .OfType<IGameServerContextProvider>().Select(s => s.Context)
        .Concat(AccountSafetyPlugIn.KnownContexts())
        .Distinct();

    /// <summary>
    /// The PIN hash of the account the game holds when he is online, otherwise the one of the loaded account.
    /// </summary>
    private async Task<string?> CurrentPinAsync(Account account)
    {
        Player? online = await AccountSafetyPlugIn.FindPlayerAsync(Contexts(), account.LoginName).ConfigureAwait(false);
        // The game's copy comes first because WritePinAsync sets the hash there before saving, so
        // it can be newer than the database row just loaded.
        return online?.Account?.VaultPassword ?? account.VaultPassword;
    }

    /// <summary>
    /// Sends the changed lock state to him in the game when he is online.
    /// </summary>
    private async Task TellPlayerAsync(string login)
    {
        try
        {
            Player? player = await AccountSafetyPlugIn.FindPlayerAsync(Contexts(), login).ConfigureAwait(false);
            // Needs both the online player and the plug-in instance of his game context; if either
            // is missing, nothing is sent.
            AccountSafetyPlugIn? plugIn = player is null ? null : AccountSafetyPlugIn.Get(player.GameContext);
            if (plugIn is not null)
            {
                await plugIn.SendStateAsync(player!, eligible: false).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            // A failed notification is only logged at debug level, so the item request still
            // returns its result.
            _logger.LogDebug(ex, "The game wasn't told about a changed item lock.");
        }
    }

    private async Task<Account?> AuthenticateAsync(AccountSafetyEngine engine, IPlayerContext context,
        string? loginName, string? password, string? address, bool recordSuccess, CancellationToken cancellationToken)
    {
        // Missing or blank credentials, a login over 10 characters or a password over 20 are
        // rejected before any database call. The length limit applies to the untrimmed login.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password) ||
            loginName.Length > 10 || password.Length > 20)
        {
            return null;
        }

        string login = loginName.Trim();
        // The lookup matches the login and password together; a mismatch gives null.
        Account? account = await context.GetAccountByLoginNameAsync(login, password, cancellationToken).ConfigureAwait(false);
        // Bot accounts and banned or temporarily banned accounts count as failed logins even when
        // the password is right.
        bool authenticated = account is { IsBot: false, State: not AccountState.Banned and not AccountState.TempBanned };

        // A failure is always recorded; a success only when asked for.
        if (!authenticated || recordSuccess)
        {
            // A blank address is stored as null and any other is trimmed. Each attempt is tagged
            // with the source "website".
            engine.RecordLogin(login, string.IsNullOrWhiteSpace(address) ? null : address.Trim(), "website",
                authenticated, DateTime.UtcNow);
            Save(engine);
        }

        return authenticated ? account : null;
    }

    private async Task<string> StateAsync(AccountSafetyEngine engine, Account account, string? result,
        CancellationToken cancellationToken, string? until = null)
    {
        AccountSafetyConfiguration configuration = engine.Configuration;
        DateTime now = DateTime.UtcNow;
        // Keyed by item id, so each listed item looks up its own lock; ToDictionary needs the
        // engine to return at most one lock per item.
        Dictionary<Guid, SafetyItemLock> locks = engine.Locks(account.LoginName, now).ToDictionary(l => l.ItemId);

        Player? online = await AccountSafetyPlugIn.FindPlayerAsync(Contexts(), account.LoginName).ConfigureAwait(false);
        bool inWorld = online is not null;
        // hasPin uses the same source as the PIN check, so the page and the check agree while the
        // player is online.
        string? stored = await CurrentPinAsync(account).ConfigureAwait(false);

        // The anonymous object's property names are already camel case; JsonOptions only affects
        // nested names that are not.
        return JsonSerializer.Serialize(new
        {
            version = 1,
            loginName = account.LoginName,
            result,
            until,
            online = inWorld,
            hasPin = AccountSafetyEngine.HasPin(stored),
            pinChangedAt = Iso(engine.PinChangedAt(account.LoginName)),
            lockedUntil = Iso(engine.LockedOutUntil(account.LoginName, now)),
            configuration = new
            {
                requireForVault = configuration.RequireForVault,
                requireForTrade = configuration.RequireForTrade,
                requireForStore = configuration.RequireForPersonalStore,
                requireForValuable = configuration.RequireForValuableItems,
                valuableLevel = configuration.ValuableMinimumLevel,
                allowWebsitePinChange = configuration.AllowWebsitePinChange,
                itemLock = configuration.ItemLockEnabled,
                unlockWaitHours = configuration.UnlockWaitHours,
                maxWrongTries = configuration.MaxWrongTries,
                lockoutMinutes = configuration.LockoutMinutes,
                loginHistoryDays = configuration.LoginHistoryDays,
                tradeHistoryDays = configuration.TradeHistoryDays
            },
            logins = engine.Logins(account.LoginName, configuration.LoginsShown).Select(l => new
            {
                whenUtc = Iso(l.AtUtc),
                address = AccountSafetyEngine.Mask(l.Address),
                source = l.Source,
                success = l.Success
            }).ToList(),
            trades = engine.Trades(account.LoginName, configuration.TradesShown).Select(t => new
            {
                whenUtc = Iso(t.AtUtc),
                kind = t.Kind,
                character = t.Character,
                partner = t.Partner,
                gave = t.Gave,
                got = t.Got,
                zenGave = t.ZenGave,
                zenGot = t.ZenGot
            }).ToList(),
            items = Items(account).Select(i =>
            {
                Guid id = i.Item.GetId();
                SafetyItemLock? taken = locks.GetValueOrDefault(id);
                return new
                {
                    id,
                    where = i.Where,
                    place = i.Place,
                    slot = i.Slot,
                    name = AccountSafetyPlugIn.Describe(i.Item),
                    locked = taken is not null,
                    unlockAt = Iso(taken?.UnlockAtUtc),
                    valuable = engine.IsValuable(i.Item.Level, i.Item.IsExcellent(), i.Item.IsAncient())
                };
            }).ToList()
        }, JsonOptions);
    }

    private async Task<AccountSafetyEngine?> EngineAsync(CancellationToken cancellationToken)
    {
        // Returns null when the plug-in has no active settings; the factory supplies defaults for
        // settings that exist but are empty.
        AccountSafetyConfiguration? configuration = await PlugInSettings
            .ReadActiveAsync(_persistence, typeof(AccountSafetyPlugIn), () => new AccountSafetyConfiguration(), cancellationToken)
            .ConfigureAwait(false);

        return configuration is null
            ? null
            : new AccountSafetyEngine(configuration, AccountSafetyStore.Open(configuration.FileName));
    }
}
