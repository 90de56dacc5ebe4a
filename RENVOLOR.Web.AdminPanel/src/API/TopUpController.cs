/*
 * Serves anonymous HTTP endpoints for bank-transfer top-ups. An info endpoint exposes the active
 * plug-in's usable accounts and rates, a pending endpoint reserves a transfer code tied to a
 * client ticket, a status endpoint reports codes by ticket, and two webhooks accept provider
 * transaction notifications. Each action reads the active top-up configuration through ReadAsync.
 * Both webhooks check a shared secret with SameSecret, turn the provider JSON into a BankTransfer,
 * offer it first to the escrow path in TryHandleHostEscrowAsync, and otherwise pass it to the
 * top-up service for crediting. Text and Number return empty or zero for missing or oddly typed
 * JSON fields.
 */
using System.Globalization;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Hosted bank top-up endpoints on the same HTTPS origin as the game API.</summary>
[Route("api/topup/")]
[AllowAnonymous]
public class TopUpController : Controller
{
    private readonly IPersistenceContextProvider _contextProvider;
    private readonly BankTopUpService _topUps;
    private readonly ILogger<TopUpController> _logger;

    /// <inheritdoc />
    public TopUpController(IPersistenceContextProvider contextProvider, BankTopUpService topUps, ILogger<TopUpController> logger)
    {
        _contextProvider = contextProvider;
        _topUps = topUps;
        _logger = logger;
    }

    /// <summary>Usable hosted accounts as configured in Plugins, without secrets.</summary>
    [HttpGet("info")]
    public async Task<IActionResult> InfoAsync()
    {
        // no-cache lets clients keep the response but forces revalidation, so a changed account
        // list shows up on the next load.
        Response.Headers.CacheControl = "no-cache";
        var config = await ReadAsync().ConfigureAwait(false);
        // A missing configuration and an empty account list both give the disabled reply. The list
        // must be non-empty before the first usable account supplies the top-level placeHolder
        // below.
        var accounts = config?.UsableAccounts() ?? new List<BankTopUpAccount>();
        if (config == null || accounts.Count == 0)
        {
            return Json(new { Enabled = false });
        }

        // Account numbers are trimmed on output, matching how Describe compares configured numbers
        // with a pending code's number. MaximumVnd is a fixed limit, not a configuration value.
        return Json(new
        {
            Enabled = true,
            placeHolder = config.HolderOf(accounts[0]),
            Accounts = accounts.Select(a => new
            {
                Code = VietnameseBanks.CodeOf(a.Bin),
                Name = VietnameseBanks.NameOf(a.Bin),
                Bin = a.Bin,
                AccountNumber = a.Number.Trim(),
                PlaceHolder = config.HolderOf(a)
            }).ToList(),
            VndPerCoin = config.VndPerCoin,
            MinimumVnd = config.MinimumVnd,
            MaximumVnd = 100000000L,
            UnitName = config.CoinType.ToString(),
            TransferPrefix = config.TransferPrefix.Trim(),
            Webhook = true
        });
    }

    /// <summary>Reserve one unique transfer code for the account named in the body.</summary>
    [HttpPost("pending")]
    public async Task<IActionResult> PendingAsync([FromBody] JsonElement body)
    {
        Response.Headers.CacheControl = "no-store";
        // A non-object body yields an empty ticket. Text also returns empty for a missing field or
        // one that is neither string nor number, so both cases fail the length check below.
        string ticket = body.ValueKind == JsonValueKind.Object ? Text(body, "ticket") : string.Empty;
        // The ticket must be 16 to 100 ASCII letters or digits. For example, a 15-character ticket
        // or one containing '-' is refused with reason 'ticket' before any configuration is read.
        if (ticket.Length < 16 || ticket.Length > 100 || !ticket.All(char.IsAsciiLetterOrDigit))
        {
            return BadRequest(new { Reason = "ticket" });
        }

        // The configuration may be null here and is still passed to the service. A null
        // configuration also turns any returned pending code into an error below, since Describe
        // needs it.
        var config = await ReadAsync().ConfigureAwait(false);
        // Account, bin and number are read as strings. The amount goes through Number, which
        // floors decimals, so 50000.9 becomes 50000, and it is 0 when missing or unparsable. The
        // request's cancellation token is passed along.
        var (result, pending) = await _topUps.CreatePendingAsync(
                Text(body, "account"), Number(body, "amount"), Text(body, "bin"), Text(body, "number"), config, ticket, HttpContext.RequestAborted)
            .ConfigureAwait(false);
        if (pending == null || config == null)
        {
            string reason = result.ToString();
            // Only a full store of open codes maps to 429. Every other refusal is a 400 with the result name
            // as the reason.
            return result == BankTopUpCreateResult.TooMany ? StatusCode(429, new { Reason = reason }) : BadRequest(new { Reason = reason });
        }

        return Json(Describe(pending, config));
    }

    /// <summary>Status of the pending transfer codes held by the given tickets.</summary>
    [HttpGet("status")]
    public async Task<IActionResult> StatusAsync([FromQuery] string? t)
    {
        Response.Headers.CacheControl = "no-store";
        // Tickets arrive comma-separated in t, with empty entries and whitespace dropped. So
        // '?t=abc, ,def' gives two tickets, and a missing t gives none.
        string[] tickets = (t ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        // A missing configuration falls back to a default BankTopUpConfiguration, so status
        // lookups still answer.
        var config = await ReadAsync().ConfigureAwait(false) ?? new BankTopUpConfiguration();
        return Json(new
        {
            Codes = _topUps.Pending.ForTickets(tickets).Select(p => Describe(p, config)).ToList()
        });
    }

    /// <summary>
    /// Token-authenticated Casso transaction webhook.
    /// </summary>
    [HttpPost("casso")]
    public async Task<IActionResult> CassoAsync([FromBody] JsonElement body)
    {
        var config = await ReadAsync().ConfigureAwait(false);
        // Authentication runs before the body is inspected. A wrong or missing secure-token header
        // gets 401 whatever the content, and an absent configuration is treated the same way.
        if (config == null || !SameSecret(Request.Headers["secure-token"].ToString(), config.CassoSecureToken))
        {
            return Unauthorized(new { Success = false });
        }

        if (body.ValueKind != JsonValueKind.Object || !body.TryGetProperty("data", out JsonElement data))
        {
            return BadRequest(new { Success = false });
        }

        // The data field may hold one transaction object or an array of them. Both are normalised
        // to a list so the loop handles each one.
        List<JsonElement> transactions = data.ValueKind == JsonValueKind.Array ? data.EnumerateArray().ToList() : new List<JsonElement> { data };
        bool anyFailed = false;
        foreach (var tx in transactions)
        {
            long amount = Number(tx, "amount");
            if (amount <= 0)
            {
                continue; //  Money leaving the account is not a top-up.
            }

            // A non-empty bankSubAccId takes priority over accountNumber as the receiving account.
            // Likewise, tid takes priority over reference for the bank reference.
            string account = Text(tx, "bankSubAccId") is { Length: > 0 } sub ? sub : Text(tx, "accountNumber");
            var transfer = new BankTransfer("casso", Text(tx, "id"), Text(tx, "tid") is { Length: > 0 } tid ? tid : Text(tx, "reference"), amount, Text(tx, "description"), account, "VND");
            // Escrow is checked first, so a transfer that settles an escrow invoice skips the
            // wallet credit.
            if (await TryHandleHostEscrowAsync(transfer, HttpContext.RequestAborted).ConfigureAwait(false))
            {
                continue;
            }

            BankTopUpResult outcome = await _topUps.CreditAsync(transfer, config, HttpContext.RequestAborted).ConfigureAwait(false);
            // NoAccountInMessage is acknowledged together with the credited outcomes. Only the
            // other results mark the batch failed.
            if (outcome != BankTopUpResult.Credited && outcome != BankTopUpResult.AlreadyCredited && outcome != BankTopUpResult.NoAccountInMessage)
            {
                anyFailed = true;
            }
        }

        //  If anything failed let it fail and retry, as a wrongly acknowledged deposit
        //  is gone forever. Crediting is idempotent on the real Casso transaction id.
        return anyFailed ? StatusCode(422, new { Success = false }) : Ok(new { Success = true });
    }

    /// <summary>
    /// Token-authenticated SePay transaction webhook with the same contract and
    /// safety as the Casso webhook. `transferType` must be `in`.
    /// </summary>
    [HttpPost("sepay")]
    public async Task<IActionResult> SepayAsync([FromBody] JsonElement body)
    {
        var config = await ReadAsync().ConfigureAwait(false);
        string authorization = Request.Headers.Authorization.ToString();
        // Only an Authorization header starting with 'Apikey ' in any case yields a key. For
        // example, 'apikey abc ' gives 'abc', while 'Bearer abc' gives an empty string, which
        // SameSecret rejects.
        string sent = authorization.StartsWith("Apikey ", StringComparison.OrdinalIgnoreCase)
            ? authorization.Substring("Apikey ".Length).Trim() : string.Empty;
        if (config == null || !SameSecret(sent, config.SepayApiKey))
        {
            return Unauthorized(new { Success = false });
        }

        if (body.ValueKind != JsonValueKind.Object)
        {
            return BadRequest(new { Success = false });
        }

        // A missing transferType reads as empty, so it also counts as not incoming and is
        // acknowledged without crediting.
        if (!string.Equals(Text(body, "transferType"), "in", StringComparison.OrdinalIgnoreCase))
        {
            return StatusCode(201, new { Success = true }); //  An outgoing transfer, nothing to credit.
        }

        string account = Text(body, "accountNumber");
        // SePay's id, referenceCode, transferAmount, content and accountNumber fields fill the
        // same BankTransfer shape the Casso path builds.
        var transfer = new BankTransfer("sepay", Text(body, "id"), Text(body, "referenceCode"),
            Number(body, "transferAmount"), Text(body, "content"), account, "VND");
        if (await TryHandleHostEscrowAsync(transfer, HttpContext.RequestAborted).ConfigureAwait(false))
        {
            return StatusCode(201, new { Success = true });
        }

        BankTopUpResult outcome = await _topUps.CreditAsync(transfer, config, HttpContext.RequestAborted).ConfigureAwait(false);

        //  Same rule as Casso: any server-side fault rejects the delivery so SePay
        //  retries it, and crediting being idempotent on the real transaction id.
        return outcome == BankTopUpResult.Credited || outcome == BankTopUpResult.AlreadyCredited || outcome == BankTopUpResult.NoAccountInMessage
            ? StatusCode(201, new { Success = true }) : StatusCode(422, new { Success = false });
    }

    /// <summary>
    /// Builds the client view of a pending code. The holder name comes from the configured account
    /// matching the code's bin and trimmed number. When none matches, a bare account made from the
    /// code's own bin and number is passed to HolderOf instead.
    /// </summary>
    private static object Describe(BankTopUpPending p, BankTopUpConfiguration config)
    {
        DateTime now = DateTime.UtcNow;
        BankTopUpAccount account = config.UsableAccounts()
            .FirstOrDefault(a => a.Bin == p.Bin && a.Number.Trim() == p.Number) ?? new BankTopUpAccount { Bin = p.Bin, Number = p.Number };
        // Only a code still marked Pending and past its open window is reported as 'expired'. Any
        // other status is shown as its enum name in lower case, even after ExpiresUtc.
        bool expired = p.Status == BankTopUpPendingStatus.Pending && !p.IsOpen(now);
        return new
        {
            Code = p.Code,
            Login = p.Login,
            AmountVnd = p.AmountVnd,
            Coins = p.Coins,
            Bin = p.Bin,
            BankName = VietnameseBanks.NameOf(p.Bin),
            AccountNumber = p.Number,
            PlaceHolder = config.HolderOf(account),
            Status = expired ? "expired" : p.Status.ToString().ToLowerInvariant(),
            CreatedUtc = p.CreatedUtc,
            ExpiresUtc = p.ExpiresUtc,
            DoneUtc = p.DoneUtc
        };
    }

    /// <summary>
    /// Both trimmed values are hashed with SHA-256, and the fixed 32-byte digests are compared in
    /// constant time, so timing does not depend on string length or on where the strings differ. An
    /// empty configured secret refuses every request, as does an empty sent value.
    /// </summary>
    private static bool SameSecret(string sent, string configured)
    {
        if (string.IsNullOrEmpty(configured) || string.IsNullOrEmpty(sent))
        {
            return false;
        }

        byte[] sentHash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(sent.Trim()));
        byte[] configuredHash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(configured.Trim()));
        return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(sentHash, configuredHash);
    }

    /// <summary>
    /// Numbers come back as their raw JSON text, so an id of 12345 becomes '12345'. Booleans, null,
    /// objects, arrays and a missing property all give an empty string.
    /// </summary>
    private static string Text(JsonElement element, string property)
    {
        return element.TryGetProperty(property, out JsonElement value) ? value.ValueKind switch
        {
            JsonValueKind.String => value.GetString() ?? string.Empty,
            JsonValueKind.Number => value.GetRawText(),
            _ => string.Empty
        } : string.Empty;
    }

    /// <summary>
    /// Accepts JSON numbers and numeric strings and floors them toward negative infinity, so 1000.7
    /// and '1000.7' give 1000, and -0.5 gives -1. A missing or unparsable value is 0.
    /// NumberStyles.Number allows thousands separators, so '1,000' parses as 1000 under the
    /// invariant culture.
    /// </summary>
    private static long Number(JsonElement element, string property)
    {
        if (!element.TryGetProperty(property, out JsonElement value))
        {
            return 0;
        }

        if (value.ValueKind == JsonValueKind.Number && value.TryGetDecimal(out decimal number))
        {
            return (long)Math.Floor(number);
        }

        return value.ValueKind == JsonValueKind.String && decimal.TryParse(value.GetString(), NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? (long)Math.Floor(number) : 0;
    }

    /// <summary>
    /// Reads the active top-up plug-in settings. Callers treat a null result as the configuration
    /// being unavailable.
    /// </summary>
    private Task<BankTopUpConfiguration?> ReadAsync() =>
        PlugInSettings.ReadActiveAsync<BankTopUpConfiguration>(_contextProvider, typeof(BankTopUpPlugIn), HttpContext.RequestAborted);

    /// <summary>
    /// If this transfer pays a host-settled escrow's VND invoice (the memo carries
    /// an RENVOLOR-ESC reference), confirm the payment and return true. Else false,
    /// so the wallet credit goes on.
    /// </summary>
    private async Task<bool> TryHandleHostEscrowAsync(BankTransfer transfer, CancellationToken cancellationToken)
    {
        // The message and bank reference are joined, so the escrow reference is found in either
        // field.
        string memo = (transfer.Message + " " + transfer.BankReference).Trim();
        if (string.IsNullOrEmpty(RENVOLOR.GameLogic.PlugIns.Escrow.EscrowHostVndEngine.ExtractRenvolorReference(memo)))
        {
            return false;
        }

        var config = await PlugInSettings.ReadActiveAsync<RENVOLOR.GameLogic.PlugIns.Escrow.EscrowConfiguration>(
            _contextProvider, typeof(RENVOLOR.GameLogic.PlugIns.Escrow.EscrowContractsPlugIn), cancellationToken).ConfigureAwait(false);
        // When escrow settings are absent or not enabled for host VND payments, this returns false
        // and normal crediting goes on, even if the memo carries a reference.
        if (config == null || !RENVOLOR.GameLogic.PlugIns.Escrow.EscrowHostVndEngine.IsCompliantAndEnabled(config))
        {
            return false;
        }

        // A new engine and store are opened for each transfer from the configured file name. The
        // provider and its transaction id form the payment key, for example 'casso:123'.
        var engine = new RENVOLOR.GameLogic.PlugIns.Escrow.EscrowHostVndEngine(config,
            RENVOLOR.GameLogic.PlugIns.Escrow.EscrowStore.Open(config.FileName));
        (string result, RENVOLOR.GameLogic.PlugIns.Escrow.EscrowContract? contract) = engine.ConfirmHostPaymentReceived(
            memo, transfer.AmountVnd, transfer.Provider + ":" + transfer.ProviderId, DateTime.UtcNow);

        // These three results mean escrow has taken the transfer, so the caller acknowledges it
        // without a wallet credit. Any other result returns false, and the transfer falls through
        // to normal crediting.
        if (result == "Ok" || result == "AlreadyProcessed" || result == "LatePaymentRefundOwed")
        {
            // Only a fresh confirmation that has a contract is logged, so a redelivered webhook
            // reporting AlreadyProcessed records no second settlement entry.
            if (result == "Ok" && contract is not null)
            {
                RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogPlugIn.RecordExternal(new RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityLogEntry
                {
                    Id = "esc-hvp-" + System.Guid.NewGuid().ToString("N"),
                    TimestampUtc = DateTime.UtcNow,
                    Kind = RENVOLOR.GameLogic.PlugIns.ActivityLog.ActivityKind.EscrowSettled,
                    Account = contract.AcceptedByLogin,
                    PartnerAccount = contract.SellerLogin,
                    Details = $"Host VND payment via {transfer.Provider} released {contract.ContractId} ({transfer.AmountVnd:N0} VND); seller payout queued."
                });
            }

            return true;
        }

        return false;
    }
}
