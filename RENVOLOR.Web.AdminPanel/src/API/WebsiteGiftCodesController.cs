/*
 * Serves gift codes to a website: an anonymous read of what may be shown, and two authorized posts
 * that check an account's login name and password before listing its characters or redeeming a
 * code for one of them. Each request builds a fresh GiftCodeEngine from the active plug-in
 * settings and the store file those settings name. Without settings, the read answers "disabled",
 * and the posts answer 403 unless the settings allow the website. A redemption hands the engine
 * the character's level, resets, class, the client's address and a device id. It then pays out any
 * coins, saves the store under its lock and writes the answer as JSON.
 */
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.Persistence;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Gift codes on the website: what is redeemable and what it gives, and the redemption that
/// gives it, through the same gift code engine the game uses.
///
/// Redeeming requires the account's login name and password, so a character name alone
/// is not enough to redeem codes in someone's name.
/// </summary>
[ApiController]
[Route("api/website/gift-codes")]
public sealed class WebsiteGiftCodesController : ControllerBase
{
    private readonly IPersistenceContextProvider persistence;
    private readonly IDataSource<GameConfiguration> gameConfigurationSource;
    private readonly ILogger<WebsiteGiftCodesController> logger;

    public WebsiteGiftCodesController(
        IPersistenceContextProvider persistence,
        IDataSource<GameConfiguration> gameConfigurationSource,
        ILogger<WebsiteGiftCodesController> logger)
    {
        this.persistence = persistence;
        this.gameConfigurationSource = gameConfigurationSource;
        this.logger = logger;
    }

    /// <summary>What the website may show of the gift codes.</summary>
    [HttpGet]
    [AllowAnonymous]
    public async Task<IActionResult> GetAsync()
    {
        // Asks clients not to store the answer, since it is rebuilt from the current store on
        // every call.
        Response.Headers.CacheControl = "no-store";
        var cancellationToken = HttpContext.RequestAborted;

        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine is null)
        {
            // Fixed answer when the plug-in isn't set up: version 1, not enabled.
            return Content("{\"v\":1,\"enabled\":false}", "application/json");
        }

        // The item names may be null when the game configuration can't be read; the state is still
        // written in that case.
        return Content(
            GiftCodeStateWriter.WritePublic(engine, DateTime.UtcNow, await ItemNamesAsync(cancellationToken).ConfigureAwait(false)),
            "application/json");
    }

    /// <summary>The account's characters, to fill the redemption form with.</summary>
    [HttpPost("characters")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> CharactersAsync([FromBody] GiftCodeAccountRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;

        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        // The pattern fails when the engine is null, when its Configuration is null, or when
        // AllowWebsite is false; each of these gives 403 "off".
        if (engine?.Configuration is not { AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { code = "off" });
        }

        var configuration = await this.gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
        // Every way AccountAsync can refuse gives the same 401 "login" answer: bad input, wrong
        // login, a bot account or a ban.
        var account = await AccountAsync(configuration, request.LoginName, request.Password, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            return Unauthorized(new { code = "login" });
        }

        // Characters come back in slot order; a character with no class is reported as class 0
        // with an empty class name.
        return Ok(new
        {
            account = account.LoginName,
            characters = account.Characters.OrderBy(c => c.CharacterSlot).Select(c => new
            {
                name = c.Name,
                level = Level(c),
                resets = Resets(c),
                characterClass = c.CharacterClass?.Number ?? (byte)0,
                className = c.CharacterClass?.Name.ValueInNeutralLanguage ?? string.Empty,
            }),
        });
    }

    /// <summary>Redeems a code for this character.</summary>
    [HttpPost("redeem")]
    [Authorize(AuthenticationSchemes = "Cookies,RENVOLOR.ApiKey", Policy = "Admin.AuthenticatedOperator")]
    public async Task<IActionResult> RedeemAsync([FromBody] GiftCodeRedeemRequest request)
    {
        var cancellationToken = HttpContext.RequestAborted;

        var engine = await EngineAsync(cancellationToken).ConfigureAwait(false);
        if (engine?.Configuration is not { AllowWebsite: true })
        {
            return StatusCode(StatusCodes.Status403Forbidden, new { code = "off" });
        }

        var configuration = await this.gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);

        var account = await AccountAsync(configuration, request.LoginName, request.Password, cancellationToken).ConfigureAwait(false);
        if (account is null)
        {
            return Unauthorized(new { code = "login" });
        }

        // The name must match exactly, case included, so "Hero" won't find "hero" and the answer
        // is 400 "character".
        var character = account.Characters.FirstOrDefault(c =>
            string.Equals(c.Name, request.Character, StringComparison.Ordinal));
        if (character is null)
        {
            return BadRequest(new { code = "character" });
        }

        var redeemer = new GiftCodeRedeemer(
            account.LoginName,
            character.Id.ToString(),
            character.Name,
            Level(character),
            Resets(character),
            character.CharacterClass?.Number ?? 0,
            WebsiteGiftCodeAddress.Read(HttpContext),
            request.DeviceId);

        // The redemption time is taken in UTC, and the string "website" goes to the engine as the
        // place the code was used.
        var outcome = engine.Redeem(request.Code, redeemer, DateTime.UtcNow, "website");
        if (outcome.Result == GiftCodeResult.Success)
        {
            this.logger.LogInformation(
                "Gift codes: {Login} used {Code} on the website for {Character} ({Reference}).",
                account.LoginName,
                outcome.Entry?.Code,
                character.Name,
                outcome.Entry?.Reference);

            // Coins are only paid on a successful redemption that carries pending coins.
            if (outcome.Coins is { } coins)
            {
                await GiveCoinsAsync(engine, configuration, coins).ConfigureAwait(false);
            }
        }
        else if (outcome.Result == GiftCodeResult.TooManyTries)
        {
            this.logger.LogWarning(
                "Gift codes: {Login} entered too many wrong codes on the website.",
                account.LoginName);
        }

        // The store is saved after every attempt that reached the engine, whatever its result,
        // while holding the store's lock object.
        lock (engine.Store.Lock)
        {
            engine.Store.SaveIfChanged();
        }

        // Unlike GetAsync, item names are built here without a fallback, so an exception there
        // ends the request.
        return Content(
            GiftCodeStateWriter.WriteRedeemAnswer(engine, outcome, character.Name, GiftCodesPlugIn.ItemNames(configuration)),
            "application/json");
    }

    /// <summary>
    /// Takes the first attribute whose definition is the level stat and truncates its value to int;
    /// without one the level is 0.
    /// </summary>
    private static int Level(Character character)
        => (int)(character.Attributes.FirstOrDefault(a => a.Definition?.Id == Stats.Level.Id)?.Value ?? 0);

    private static int Resets(Character character)
        => (int)(character.Attributes.FirstOrDefault(a => a.Definition?.Id == Stats.Resets.Id)?.Value ?? 0);

    /// <summary>
    /// Gives what a website code pays in Coins: through the first known game context that
    /// has the gift code plug-in, or, when there is none, straight to the account, marking
    /// the coins as given unless that was unavailable.
    /// </summary>
    private async Task GiveCoinsAsync(
        GiftCodeEngine engine,
        GameConfiguration configuration,
        GiftCodePendingCoins coins)
    {
        // Contexts are tried in the order KnownContexts yields them; the first with the plug-in
        // gets the coins, and CoinsGiven isn't called on this path.
        foreach (var context in GiftCodesPlugIn.KnownContexts())
        {
            var plugIn = GiftCodesPlugIn.Get(context);
            if (plugIn is not null)
            {
                await plugIn.GiveCoinsAsync(context, coins).ConfigureAwait(false);
                return;
            }
        }

        // Without any such context, the coins are written through persistence. Any result other
        // than Failed marks the reference as given, so only a failure leaves it pending.
        var outcome = await GiftCodeRewards.GrantCoinsAsync(this.persistence, configuration, coins, this.logger).ConfigureAwait(false);
        if (outcome != GiftCodeCoinsResult.Failed)
        {
            engine.CoinsGiven(coins.Reference);
        }
    }

    /// <summary>
    /// The account for this login, with its characters — or nothing when the login fails,
    /// the account is a bot, or the account is banned.
    /// </summary>
    private async Task<Account?> AccountAsync(
        GameConfiguration configuration,
        string loginName,
        string password,
        CancellationToken cancellationToken)
    {
        // Rejects the input before any database query: a blank login, an empty password, a login
        // over 10 characters or a password over 20. The length is checked before trimming, so "
        // abcdefghij" (11 characters) is refused.
        if (string.IsNullOrWhiteSpace(loginName) || string.IsNullOrEmpty(password) || loginName.Length > 10 || password.Length > 20)
        {
            return null;
        }

        using var context = this.persistence.CreateNewPlayerContext(configuration);
        var account = await context.GetAccountByLoginNameAsync(loginName.Trim(), password, cancellationToken).ConfigureAwait(false);
        if (account is null || account.IsBot)
        {
            return null;
        }

        // Both permanent and temporary bans hide the account.
        return account.State is AccountState.Banned or AccountState.TemporarilyBanned
            ? null
            : account;
    }

    /// <summary>The gift codes, or nothing when the plug-in isn't set up.</summary>
    private async Task<GiftCodeEngine?> EngineAsync(CancellationToken cancellationToken)
    {
        // A null result means the plug-in isn't active. The engine is then not built, and no store
        // file is opened.
        var configuration = await PlugInSettings.ReadActiveAsync(
            this.persistence,
            typeof(GiftCodesPlugIn),
            () => new GiftCodesConfiguration(),
            cancellationToken).ConfigureAwait(false);

        return configuration is null ? null : new GiftCodeEngine(configuration, GiftCodeStore.Open(configuration.FileName));
    }

    /// <summary>
    /// The item names the codes' rewards show by, or nothing when the game configuration
    /// couldn't be read.
    /// </summary>
    private async Task<Func<short, short, string?>?> ItemNamesAsync(CancellationToken cancellationToken)
    {
        // Any exception is only logged at debug level, and the caller then goes on without item
        // names.
        try
        {
            var configuration = await this.gameConfigurationSource.GetOwnerAsync(Guid.Empty, cancellationToken).ConfigureAwait(false);
            return GiftCodesPlugIn.ItemNames(configuration);
        }
        catch (Exception exception)
        {
            this.logger.LogDebug(exception, "The item names for the website's gift codes weren't read.");
            return null;
        }
    }
}
