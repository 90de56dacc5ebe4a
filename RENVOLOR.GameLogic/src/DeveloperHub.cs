/*
 * Connects this install to a remote hub over HTTP and JSON for licence requests, trials,
 * purchases, setup and weekly reports, update checks and the licence package catalogue. Most sends
 * go through PostAsync, which adds this machine's ids, the build stamp and the licence to the body
 * and tracks whether the hub answers at all. State kept across restarts lives in one
 * DeveloperHubState, read through ReadState and changed through ChangeState, either in a JSON file
 * at StateFile or in a cached object when no file is set. A purchase begins in StartCheckoutAsync
 * and is then followed by PollPurchaseAsync or CheckPurchaseNowAsync, which ask the hub through
 * AskHubAsync until a new licence arrives or the checks give up. Url and MachineId must be filled
 * before any send goes out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The install's link to the developer's hub: licence requests, purchases and trials,
/// the setup and weekly reports, update checks, and the state remembered between them.
/// </summary>
public static class DeveloperHub
{
    public const string DefaultUrl = "https://hub.example";

    public const int WeeklyDays = 7;

    /// <summary>How long an invalid, revoked or exhausted licence keeps RENVOLOR running.</summary>
    public const int GraceDays = 7;

    /// <summary>The hub's error when it refuses the automatic-error key of a weekly report.</summary>
    private const string Generic = "automatic report credential";

    /// <summary>
    /// Upper bound on folders: it caps how many ids of an autoAccepted list are read, the
    /// addFolders a package may carry (1 to 50, else 0), and the max shown in a folder-capacity
    /// refusal when the hub names none.
    /// </summary>
    public const int MaximumFolders = 50;

    /// <summary>
    /// A catalogue younger than six hours is served without asking the hub; an older one makes
    /// GetPackagesAsync fetch again even without force.
    /// </summary>
    public static readonly TimeSpan PackageCacheAge = TimeSpan.FromHours(6);

    /// <summary>
    /// A forced catalogue refresh is let through at most once per five minutes; a force inside that
    /// window falls back to the age rule.
    /// </summary>
    public static readonly TimeSpan PackageRefreshLimit = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Spacing for user-started purchase checks: a click less than 30 seconds after the last check
    /// returns null without asking the hub.
    /// </summary>
    public static readonly TimeSpan ManualCheckLimit = TimeSpan.FromSeconds(30);

    /// <summary>
    /// A bank purchase still unconfirmed this long after it started is dropped at its next
    /// scheduled check.
    /// </summary>
    public static readonly TimeSpan BankTransferWait = TimeSpan.FromDays(3);

    /// <summary>
    /// Base spacing of scheduled checks on a bank purchase; the hub's retryAfterSeconds can only
    /// stretch it, never shorten it.
    /// </summary>
    public static readonly TimeSpan BankTransferPoll = TimeSpan.FromHours(1);

    /// <summary>
    /// Waits between scheduled checks of a non-bank purchase. Entry 0 sets the first check after
    /// StartPurchase, and each later scheduled check waits the entry at the updated Attempts count.
    /// Once Attempts reaches seven, the count of this list, the purchase is forgotten; if Attempts
    /// starts at zero the seven waits add up to about 31 minutes.
    /// </summary>
    public static readonly IReadOnlyList<TimeSpan> PurchaseBackoff =
    [
        TimeSpan.FromSeconds(20),
        TimeSpan.FromSeconds(40),
        TimeSpan.FromMinutes(1),
        TimeSpan.FromMinutes(2),
        TimeSpan.FromMinutes(4),
        TimeSpan.FromMinutes(8),
        TimeSpan.FromMinutes(15)
    ];

    /// <summary>
    /// Client for every hub call without an automatic-error key when the caller passes none; its
    /// 30-second timeout surfaces as TaskCanceledException, which PostAsync treats as the hub being
    /// unreachable.
    /// </summary>
    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>
    /// This client never follows redirects. A request carrying X-Renvolor-Auto-Error-Key goes only to
    /// the hub address, and a 3xx answer comes back as a failed send.
    /// </summary>
    private static readonly HttpClient errorHttp = new HttpClient(new HttpClientHandler
    {
        AllowAutoRedirect = false
    })
    {
        Timeout = TimeSpan.FromSeconds(30)
    };

    /// <summary>
    /// Indented output for the state file written by ChangeState; reading uses default options.
    /// </summary>
    private static readonly JsonSerializerOptions stateJson = new JsonSerializerOptions { WriteIndented = true };

    /// <summary>
    /// Guards the read-modify-write of the remembered state within this process; ChangeState holds
    /// it while TryReadRemembered enters it again on the same thread, which System.Threading.Lock
    /// allows.
    /// </summary>
    private static readonly System.Threading.Lock stateLock = new System.Threading.Lock();

    /// <summary>
    /// Guards catalogue, cataloguedUtc and cataloguedUtcPendingRefresh; GetPackagesAsync releases
    /// it before any network call so a slow hub does not hold up other readers.
    /// </summary>
    private static readonly System.Threading.Lock catalogueLock = new System.Threading.Lock();

    /// <summary>The most players seen since the last send.</summary>
    private static int players;

    /// <summary>Errors counted since the last send.</summary>
    private static int errors;

    /// <summary>The remembered part while no state file is set.</summary>
    private static DeveloperHubState? cached;

    /// <summary>
    /// Holds the licence text itself, which LicenceIdOf parses as JSON and PostAsync sends whole,
    /// not a path to it.
    /// </summary>
    private static string? licenceFile;

    /// <summary>
    /// While empty, PostAsync and CheckForUpdateAsync refuse to send.
    /// </summary>
    private static string machine = string.Empty;

    /// <summary>
    /// Sent as legacyMachine only when set and different from MachineId ignoring case.
    /// </summary>
    private static string legacyMachine = string.Empty;

    private static string integrity = "unknown";

    /// <summary>
    /// Null keeps the remembered part in the cached object only.
    /// </summary>
    private static string? stateFile;

    /// <summary>
    /// Empty means no folder field is added to setup and weekly bodies.
    /// </summary>
    private static string folderCode = string.Empty;

    /// <summary>
    /// Last good package catalogue in memory, filled from the hub or, on first use, from the JSON
    /// remembered in state.
    /// </summary>
    private static HubLicenceCatalogue? catalogue;

    /// <summary>
    /// Compared with PackageCacheAge; for a copy loaded from disk it is the saved fetch time, so a
    /// restart does not make an old copy look young.
    /// </summary>
    private static DateTime cataloguedUtc;

    /// <summary>
    /// Time of the last forced refresh that was let through; its default value lets the first force
    /// pass at once.
    /// </summary>
    private static DateTime cataloguedUtcPendingRefresh;

    /// <summary>The developer's server. Empty turns sending off.</summary>
    public static string Url => DeveloperHubAddress.Url;

    /// <summary>The licence this machine holds.</summary>
    public static string? LicenceFile
    {
        get => licenceFile;
        set => licenceFile = value;
    }

    /// <summary>
    /// Exact, case-sensitive match: "1" or "true" mark every hub POST with test=true, while "TRUE"
    /// or "yes" do not.
    /// </summary>
    public static bool IsTestHost => Environment.GetEnvironmentVariable("RENVOLOR_TEST_HOST") is "1" or "true";

    /// <summary>The id this computer signs itself with towards the hub.</summary>
    public static string MachineId
    {
        get => machine;
        set => machine = value;
    }

    /// <summary>The id this computer had under the older naming, sent beside the current one.</summary>
    public static string LegacyMachineId
    {
        get => legacyMachine;
        set => legacyMachine = value;
    }

    /// <summary>Whether this machine counts as properly protected.</summary>
    public static string Integrity
    {
        get => integrity;
        set => integrity = value;
    }

    /// <summary>Where the remembered part is kept; null keeps it in memory only.</summary>
    public static string? StateFile
    {
        get => stateFile;
        set => stateFile = value;
    }

    /// <summary>The folder code sent with the setup and weekly reports, when set.</summary>
    public static string FolderCode
    {
        get => folderCode;
        set => folderCode = value;
    }

    /// <summary>
    /// Whether the remembered automatic error may be forwarded to the hub: only over
    /// HTTPS (or plain HTTP to a loopback address) and with a valid key.
    /// </summary>
    public static bool CanForwardAutomaticErrors => ForwardedErrorKey() is not null;

    /// <summary>
    /// Returns the key to attach to a weekly report, or null. The hub Url must parse as absolute
    /// and be HTTPS, or plain HTTP to a loopback host. Then the environment variable wins over the
    /// key stored by AcceptForwardKey, each used only when ValidForwardKey accepts it, so a
    /// malformed environment value falls through to the stored key.
    /// </summary>
    private static string? ForwardedErrorKey()
    {
        if (!Uri.TryCreate(Url, UriKind.Absolute, out Uri? endpoint) ||
            (endpoint.Scheme != Uri.UriSchemeHttps &&
             !(endpoint.IsLoopback && endpoint.Scheme == Uri.UriSchemeHttp)))
        {
            return null;
        }

        string? supplied = Environment.GetEnvironmentVariable("RENVOLOR_AUTO_ERROR_FORWARD_KEY");
        if (ValidForwardKey(supplied))
        {
            return supplied;
        }

        return ValidForwardKey(ReadState().AutoErrorKey)
            ? ReadState().AutoErrorKey
            : null;
    }

    /// <summary>
    /// A key must be 32 to 256 characters of ASCII letters, digits, '-' or '_'; a 31-character key,
    /// or one containing '+', '/' or '=', is rejected.
    /// </summary>
    private static bool ValidForwardKey(string? key)
        => key is not null && key.Length is >= 32 and <= 256 && key.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '_');

    /// <summary>Keep the automatic-error key the hub handed out.</summary>
    private static void AcceptForwardKey(JsonNode? response)
    {
        // Stores the hub's autoErrorKey only when it is a string, passes ValidForwardKey and
        // differs from the stored one, so a repeated key causes no state write.
        if (response?["autoErrorKey"] is JsonValue value
            && value.TryGetValue(out string? supplied)
            && ValidForwardKey(supplied)
            && ReadState().AutoErrorKey != supplied)
        {
            ChangeState(state => state.AutoErrorKey = supplied);
        }
    }

    /// <summary>
    /// The program's own build stamp: the informational version without its + suffix,
    /// else the assembly version.
    /// </summary>
    public static string Version
    {
        get
        {
            // Splitting at '+' drops build metadata, so an informational version "2.1.0+4f2a"
            // gives "2.1.0"; without that attribute the assembly version is used, and "unknown"
            // when neither exists.
            string stamp = typeof(DeveloperHub).Assembly
                .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion?.Split('+')[0]
                ?? typeof(DeveloperHub).Assembly.GetName().Version?.ToString()
                ?? "unknown";
            return stamp;
        }
    }

    /// <summary>Remembers the highest player count seen since the last send.</summary>
    public static void NotePlayers(int count)
    {
        // Raise-only update without a lock: reread the peak, stop when count is not higher, else
        // try to swap it in; if another thread changed players meanwhile the compare fails and the
        // loop retries. With peak 5 and count 8 the peak becomes 8; if a racing call stores 9
        // first, the retry sees 9 and returns.
        int seen;
        do
        {
            seen = Volatile.Read(ref players);
            if (count <= seen) return;
        } while (Interlocked.CompareExchange(ref players, count, seen) != seen);
    }

    /// <summary>
    /// Counted atomically so any thread can report an error.
    /// </summary>
    public static void CountError() => Interlocked.Increment(ref errors);

    /// <summary>
    /// Reads and zeroes the count in one atomic step, so an error counted while a report is being
    /// sent lands in the next report.
    /// </summary>
    public static int TakeErrors() => Interlocked.Exchange(ref errors, 0);

    /// <summary>The higher of the current count and the peak since the last send; restarts the peak.</summary>
    public static int TakePeak(int now) => Math.Max(now, Interlocked.Exchange(ref players, now));

    /// <summary>The remembered part — survives restarts.</summary>
    public static DeveloperHubState ReadState()
        => TryReadRemembered(out DeveloperHubState remembered) ? remembered : new DeveloperHubState();

    /// <summary>
    /// Reads the remembered part; false when the file can't be read. A damaged file
    /// reads as a fresh state.
    /// </summary>
    private static bool TryReadRemembered(out DeveloperHubState remembered)
    {
        // In memory mode the cached object itself is handed out, so ChangeState's edits to it
        // stick without a write and every ReadState caller sees the live object.
        lock (stateLock)
        {
            if (StateFile is null)
            {
                remembered = cached ??= new DeveloperHubState();
                return true;
            }
            try
            {
                // A missing file, or one holding JSON null, reads as a fresh state and counts as
                // readable, so the first ChangeState creates the file.
                remembered = File.Exists(StateFile)
                    ? JsonSerializer.Deserialize<DeveloperHubState>(File.ReadAllText(StateFile)) ?? new DeveloperHubState()
                    : new DeveloperHubState();
                return true;
            }
            catch (JsonException)
            {
                // Damaged JSON counts as readable: the next ChangeState replaces the file with a
                // fresh state carrying only that change.
                remembered = new DeveloperHubState();
                return true;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException) { }
            // An I/O or access failure reports false so ChangeState leaves alone a file it could
            // not read; other exception types propagate.
            remembered = new DeveloperHubState();
            return false;
        }
    }

    /// <summary>
    /// Change the remembered part as one step under the lock and the shared file lock.
    /// Nothing is written back when the file couldn't be read.
    /// </summary>
    public static DeveloperHubState ChangeState(Action<DeveloperHubState> change)
    {
        ArgumentNullException.ThrowIfNull(change);
        // The handle from SharedStateFile.Lock is disposed only after Replace, so the read, the
        // change and the write all happen while it is held.
        lock (stateLock)
        {
            string? file = StateFile;
            using IDisposable? held = file is null ? null : SharedStateFile.Lock(file);
            bool readable = TryReadRemembered(out DeveloperHubState remembered);
            // The change runs while both locks are held; if it throws, nothing is written and the
            // exception reaches the caller.
            change(remembered);
            // When the file could not be read the change still applies to the returned fresh
            // object, but it is not saved.
            if (file is not null && readable) SharedStateFile.Replace(file, JsonSerializer.Serialize(remembered, stateJson));
            return remembered;
        }
    }

    /// <summary>
    /// Whether an invalid, revoked or exhausted licence may still run: starts the grace
    /// on first use, false once it is past.
    /// </summary>
    public static bool AllowOverLimit(DateTime nowUtc)
    {
        DateTime? grace = ReadState().GraceStartedUtc;
        // The first over-limit call stamps the start with ??=, keeping any start another caller
        // stored since this read, and allows running.
        if (grace is null)
        {
            ChangeState(state => state.GraceStartedUtc ??= nowUtc);
            return true;
        }

        // Grace started at noon on day 0 gives true at noon on day 6 and false from noon on day 7,
        // when nowUtc reaches the end.
        return nowUtc < grace.Value.AddDays(GraceDays);
    }

    /// <summary>Forget the grace once the licence is valid again.</summary>
    public static void ClearGrace()
    {
        // Reading first avoids a file write on every call while no grace is running.
        if (ReadState().GraceStartedUtc is not null)
        {
            ChangeState(state => state.GraceStartedUtc = null);
        }
    }

    /// <summary>True once the hub was unreachable for the whole grace period.</summary>
    public static bool IsHubUnreachablePastGrace(DateTime nowUtc)
    {
        DateTime? first = ReadState().FirstHubUnreachableUtc;
        // PostAsync sets FirstHubUnreachableUtc at the first network failure and clears it on any
        // hub answer, so this measures one unbroken outage of seven days or more.
        return first is not null && nowUtc >= first.Value.AddDays(GraceDays);
    }

    /// <summary>
    /// Whether the hub's folder limit is in force: it is active and the hub has not been
    /// unreachable for the whole grace period.
    /// </summary>
    public static bool FolderLimitEnforced(DateTime nowUtc)
    {
        DeveloperHubState state = ReadState();
        // The limit counts only while HubFolderLimits reports it active, and stops counting once
        // the hub has been unreachable for seven days straight.
        if (!HubFolderLimits.IsActive(state.FolderLimits, nowUtc))
            return false;

        return state.FirstHubUnreachableUtc is not { } unreachable
            || nowUtc < unreachable.AddDays(GraceDays);
    }

    /// <summary>Remember the folder limit a hub answer names.</summary>
    internal static void RememberFolderLimit(JsonNode? published, DateTime nowUtc)
    {
        // The whole FolderLimits record is replaced with the hub's enforce flag and the time
        // received.
        bool enforce = HubFolderLimits.EnforceOf(published);
        ChangeState(state => state.FolderLimits = new HubFolderLimits
        {
            Enforce = enforce,
            ReceivedUtc = nowUtc
        });
    }

    /// <summary>Whether the hub withdrew this licence.</summary>
    public static bool IsWithdrawn(string? licenceFile)
    {
        // Withdrawn ids are added by SendWeeklyAsync when the hub reports revoked; a licence whose
        // id can't be read is never counted as withdrawn.
        string? id = LicenceIdOf(licenceFile);
        return id is not null && ReadState().WithdrawnLicences.Contains(id);
    }

    /// <summary>
    /// Size is 0 when the hub gave no numeric size; Exec is true only for a literal JSON true.
    /// </summary>
    public sealed record HubUpdateFile(string Path, string Sha256, long Size = 0, bool Exec = false);

    /// <summary>
    /// Authorized is true only for a complete answer with at least one file; Denied marks a 403 or
    /// a missing hub address or machine id, so callers can tell a refusal from other failures
    /// carried in Error.
    /// </summary>
    public sealed record HubUpdateCheckResult(
        bool Authorized,
        bool Denied,
        string? ManifestVersion,
        string? Notes,
        IReadOnlyList<HubUpdateFile> Files,
        string? DownloadBase,
        string? Token,
        string? Error);

    /// <summary>One licence answer from the hub.</summary>
    internal sealed record HubLicenceAnswer(
        string? Status,
        string? Licence,
        int? RetryAfterSeconds,
        string? OrderId = null,
        string? OrderStatus = null,
        int? Revision = null);

    /// <summary>
    /// Asks the hub whether an update is offered to this machine and which files it
    /// holds. Network and parse errors come back as an unauthorized result.
    /// </summary>
    public static async Task<HubUpdateCheckResult?> CheckForUpdateAsync(
        string buildStamp,
        string? licenceFile = null,
        HttpClient? client = null,
        CancellationToken cancellationToken = default)
    {
        string endpoint = Url;
        // An explicit licence argument overrides LicenceFile for this one check.
        string? licence = licenceFile ?? LicenceFile;
        // Without a hub address or machine id nothing is sent and the result counts as denied.
        if (endpoint.Length == 0 || MachineId.Length == 0)
        {
            return new HubUpdateCheckResult(false, true, null, null, Array.Empty<HubUpdateFile>(), null, null, "No hub or machine id.");
        }
        var body = new JsonObject
        {
            ["machineId"] = MachineId,
            ["legacyMachineId"] = LegacyMachineId,
            ["buildStamp"] = buildStamp
        };
        // The licence goes both as its payload id and as base64 of the whole text; a licence whose
        // id can't be read sends an empty id.
        if (!string.IsNullOrWhiteSpace(licence))
        {
            body["licenceId"] = LicenceIdOf(licence) ?? string.Empty;
            body["licence"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(licence));
        }

        try
        {
            using HttpResponseMessage response = await (client ?? http)
                .PostAsJsonAsync($"{endpoint}/api/update-check", body, cancellationToken)
                .ConfigureAwait(false);
            string text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

            // The folder limit is refreshed from any 2xx body and from 403 or 404 bodies that are
            // JSON objects, before the status is judged, so a refused check still updates
            // enforcement.
            if (response.IsSuccessStatusCode)
            {
                RememberFolderLimit(ParseNode(text), DateTime.UtcNow);
            }
            else if (response.StatusCode is HttpStatusCode.Forbidden or HttpStatusCode.NotFound
                     && ParseNode(text) is JsonObject declined)
            {
                RememberFolderLimit(declined, DateTime.UtcNow);
            }

            if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                return new HubUpdateCheckResult(false, true, null, null, Array.Empty<HubUpdateFile>(), null, null, "Hub denied update authorization (403).");
            }
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return new HubUpdateCheckResult(false, false, null, null, Array.Empty<HubUpdateFile>(), null, null, "No release offered (404).");
            }
            if (!response.IsSuccessStatusCode)
            {
                return new HubUpdateCheckResult(false, false, null, null, Array.Empty<HubUpdateFile>(), null, null, $"Hub returned {(int)response.StatusCode}.");
            }

            using JsonDocument document = JsonDocument.Parse(text);
            JsonElement root = document.RootElement;
            // Each field counts only when it is a JSON string; a number or null reads as missing.
            string? manifestVersion = root.TryGetProperty("manifestVersion", out JsonElement mv) && mv.ValueKind == JsonValueKind.String ? mv.GetString() : null;
            string? notes = root.TryGetProperty("notes", out JsonElement nt) && nt.ValueKind == JsonValueKind.String ? nt.GetString() : null;
            string? downloadBase = root.TryGetProperty("downloadBase", out JsonElement db) && db.ValueKind == JsonValueKind.String ? db.GetString() : null;
            string? token = root.TryGetProperty("token", out JsonElement tok) && tok.ValueKind == JsonValueKind.String ? tok.GetString() : null;
            // manifestVersion, downloadBase, token and a files array are all required; notes may
            // be absent.
            if (string.IsNullOrWhiteSpace(manifestVersion) || string.IsNullOrWhiteSpace(downloadBase)
                || string.IsNullOrWhiteSpace(token)
                || !root.TryGetProperty("files", out JsonElement filesElement) || filesElement.ValueKind != JsonValueKind.Array)
            {
                return new HubUpdateCheckResult(false, false, null, null, Array.Empty<HubUpdateFile>(), null, null, "Invalid update-check response.");
            }

            // Entries lacking a non-blank path or sha256 are skipped rather than failing the whole
            // answer.
            var files = new List<HubUpdateFile>();
            foreach (JsonElement f in filesElement.EnumerateArray())
            {
                string? path = f.TryGetProperty("path", out JsonElement p) && p.ValueKind == JsonValueKind.String ? p.GetString() : null;
                string? sha = f.TryGetProperty("sha256", out JsonElement s) && s.ValueKind == JsonValueKind.String ? s.GetString() : null;
                if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(sha)) continue;
                // A size that is not a JSON number is taken as 0.
                long size = f.TryGetProperty("size", out JsonElement sz) && sz.ValueKind == JsonValueKind.Number ? sz.GetInt64() : 0;
                bool exec = f.TryGetProperty("exec", out JsonElement ex) && ex.ValueKind == JsonValueKind.True;
                files.Add(new HubUpdateFile(path, sha, size, exec));
            }
            // A files array whose entries were all skipped counts as an invalid answer, not as an
            // empty update.
            if (files.Count == 0)
            {
                return new HubUpdateCheckResult(false, false, null, null, Array.Empty<HubUpdateFile>(), null, null, "Update-check returned no files.");
            }

            // Success carries an empty Error string, not null.
            return new HubUpdateCheckResult(true, false, manifestVersion, notes, files, downloadBase, token, string.Empty);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or OperationCanceledException)
        {
            // Network, timeout, cancellation and JSON faults all become a non-denied, unauthorized
            // result carrying the exception text.
            return new HubUpdateCheckResult(false, false, null, null, Array.Empty<HubUpdateFile>(), null, null, ex.Message);
        }
    }

    /// <summary>The id inside a licence's payload, or null when it can't be read.</summary>
    public static string? LicenceIdOf(string? licenceFile)
    {
        // A licence is a JSON object whose payload property holds base64 of a second JSON object;
        // the id is read from that inner object.
        if (string.IsNullOrWhiteSpace(licenceFile))
            return null;
        try
        {
            using JsonDocument licence = JsonDocument.Parse(licenceFile);
            using JsonDocument payload = JsonDocument.Parse(
                Convert.FromBase64String(licence.RootElement.GetProperty("payload").GetString() ?? string.Empty));
            // A non-string id reads as null, the same as a missing one.
            return payload.RootElement.TryGetProperty("id", out JsonElement id) && id.ValueKind == JsonValueKind.String
                ? id.GetString()
                : null;
        }
        catch (Exception ex) when (ex is JsonException or FormatException or KeyNotFoundException or InvalidOperationException)
        {
            // A missing payload, wrong JSON kinds and bad base64 all read as no id instead of
            // throwing.
            return null;
        }
    }

    /// <summary>The revision inside a licence's payload, or null when it has none.</summary>
    public static int? LicenceRevisionOf(string? licenceFile)
    {
        if (string.IsNullOrWhiteSpace(licenceFile))
            return null;
        try
        {
            using JsonDocument licence = JsonDocument.Parse(licenceFile);
            using JsonDocument payload = JsonDocument.Parse(
                Convert.FromBase64String(licence.RootElement.GetProperty("payload").GetString() ?? string.Empty));
            // The revision must be a JSON number that fits an int; 2.5, or a number beyond int's
            // range, reads as null.
            return payload.RootElement.TryGetProperty("revision", out JsonElement revision)
                && revision.ValueKind == JsonValueKind.Number
                && revision.TryGetInt32(out int number)
                ? number
                : null;
        }
        catch (Exception ex) when (ex is JsonException or FormatException or KeyNotFoundException or InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>Whether a candidate licence may replace the current one: another id, or a higher revision of the same.</summary>
    public static bool MayReplace(string? current, string? candidate)
    {
        // Examples: an unreadable candidate id, or two different ids, give true; the same id with
        // revision 3 over 2 gives true; the same id with neither side having a revision compares 0
        // with 0 and gives false.
        string? id = LicenceIdOf(candidate);
        if (id is null || LicenceIdOf(current) != id)
            return true;
        // A missing revision counts as 0, so revision 1 may replace a licence that has none.
        return LicenceRevisionOf(candidate).GetValueOrDefault() > LicenceRevisionOf(current).GetValueOrDefault();
    }

    /// <summary>Files a licence request with the hub and remembers it as open.</summary>
    public static async Task<(bool ok, string text, string textVi)> RequestLicenceAsync(
        string name, string contact, int players, string message, HttpClient? client = null)
    {
        // 32 random bytes in URL-safe base64 without padding, 43 characters; it is stored with the
        // request and sent with each later call about it.
        string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))
            .Replace('+', '-').Replace('/', '_').TrimEnd('=');
        var body = new JsonObject
        {
            ["name"] = name,
            ["contact"] = contact,
            ["players"] = players,
            ["message"] = message,
            ["token"] = token
        };
        (bool ok, JsonNode? answer, string error, string errorVi) = await PostAsync("api/request", body, client).ConfigureAwait(false);
        // The request counts as filed only when the hub answers 2xx with a request id; otherwise
        // the send's error text is returned and nothing is stored.
        string? requestId = ok ? answer?["request"]?.GetValue<string>() : null;
        if (string.IsNullOrEmpty(requestId))
            return (false, error, errorVi);

        // Replaces any earlier request and stores the trimmed host name and contact, which
        // SendSetupAsync and EnsureRequestAsync reuse.
        ChangeState(state =>
        {
            state.Request = new DeveloperHubRequest
            {
                Id = requestId,
                Token = token,
                SentUtc = DateTime.UtcNow,
                Status = "open"
            };
            state.HostName = name.Trim();
            state.HostContact = contact.Trim();
        });
        return (true,
            "Your request was sent to the RENVOLOR developer. The plan comes here by itself once issued.",
            "Đã gửi yêu cầu tới nhà phát triển RENVOLOR. Gói sẽ tự về đây khi được cấp.");
    }

    /// <summary>The status and licence the hub has for the pending request.</summary>
    public static async Task<(string? status, string? licence)> FetchLicenceAsync(HttpClient? client = null)
    {
        (string? status, string? licence, _) = await AskLicenceAsync(client).ConfigureAwait(false);
        return (status, licence);
    }

    /// <summary>
    /// Tuple view of AskHubAsync that keeps the hub's retry wait, which FetchLicenceAsync drops.
    /// </summary>
    internal static async Task<(string? status, string? licence, int? retryAfterSeconds)> AskLicenceAsync(HttpClient? client = null)
    {
        HubLicenceAnswer answer = await AskHubAsync(client).ConfigureAwait(false);
        return (answer.Status, answer.Licence, answer.RetryAfterSeconds);
    }

    /// <summary>
    /// Asks the hub about the open request (or the one behind a pending purchase):
    /// records when it was checked and how long the hub wants to be left alone.
    /// </summary>
    internal static async Task<HubLicenceAnswer> AskHubAsync(HttpClient? client = null)
    {
        DeveloperHubState state = ReadState();
        DeveloperHubRequest? request = state.Request;
        // The hub is asked only about an open request, or about a request of any status while a
        // purchase is pending; otherwise an empty answer returns with no network call.
        if (request is null || (request.Status != "open" && state.Purchase is null))
            return new HubLicenceAnswer(null, null, null);

        var body = new JsonObject { ["request"] = request.Id, ["token"] = request.Token };
        // Asks the hub for an automatic-error key whenever no valid one is stored.
        if (!ValidForwardKey(state.AutoErrorKey))
            body["needAutoErrorKey"] = true;

        (bool ok, JsonNode? answered, _, _) = await PostAsync("api/licence", body, client).ConfigureAwait(false);
        DateTime at = DateTime.UtcNow;
        // retryAfterSeconds is read even from a failed answer, and is null when there was none.
        int? wait = IntOf(answered?["retryAfterSeconds"]);
        ChangeState(state =>
        {
            if (state.Request is not { } pending) return;
            pending.LastCheckUtc = at;
            // Every attempt, answered or not, stamps LastCheckUtc; a wait of 1 to 86400 seconds
            // sets NotBeforeUtc, so 600 at 10:00 gives 10:10, and any other value clears it.
            pending.NotBeforeUtc = wait is > 0 and <= 86400 ? at.AddSeconds(wait.Value) : null;
        });
        AcceptForwardKey(answered);
        // Without a 2xx answer carrying a status string the caller gets only the wait.
        if (!ok || answered?["status"]?.GetValue<string>() is not { } status)
            return new HubLicenceAnswer(null, null, wait);
        string? licence = answered["licence"]?.GetValue<string>();
        // A status other than open is stored on the request, which stops IsRequestCheckDue from
        // scheduling further checks.
        if (status != "open")
        {
            ChangeState(state =>
            {
                if (state.Request is { } pending) pending.Status = status;
            });
        }
        // Order id, order status and licence revision are optional; a non-integer revision reads
        // as null.
        JsonObject? order = answered["order"] as JsonObject;
        JsonValue? revisionValue = answered["licenceRevision"] as JsonValue;
        int? revision = revisionValue is not null && revisionValue.TryGetValue(out int licenceRevision)
            ? licenceRevision : null;
        return new HubLicenceAnswer(status, licence, wait,
            StringOf(order?["id"]), StringOf(order?["status"]), revision);
    }

    /// <summary>Sends the weekly numbers, with the automatic errors only when they may be forwarded.</summary>
    public static async Task<(bool ok, bool revoked, string error)> SendWeeklyAsync(
        JsonObject weekly, HttpClient? client = null, Action<IReadOnlySet<Guid>>? acceptAuto = null)
    {
        ArgumentNullException.ThrowIfNull(weekly);
        AddFolderCode(weekly);
        // Automatic errors go along only when the list is non-empty and ForwardedErrorKey yields a
        // key; otherwise the list is removed so no errors are forwarded without a key.
        string? key = weekly["autoErrors"] is JsonArray { Count: > 0 } ? ForwardedErrorKey() : null;
        if (key is null)
            weekly.Remove("autoErrors");

        bool ok;
        JsonNode? answer;
        string error;
        (ok, answer, error, _) = await PostAsync("api/weekly", weekly, client, key).ConfigureAwait(false);
        if (!ok && key is not null && answer?["error"]?.GetValue<string>() == Generic)
        {
            // the key was refused: send the numbers again without the errors
            weekly.Remove("autoErrors");
            // No errors went out on the retry, so no accepted ids may be reported to the caller.
            acceptAuto = null;
            (ok, answer, error, _) = await PostAsync("api/weekly", weekly, client).ConfigureAwait(false);
        }

        // Revocation counts only from a successful answer whose revoked flag is true.
        bool revoked = ok && (answer?["revoked"]?.GetValue<bool>() ?? false);
        DateTime now = DateTime.UtcNow;
        // LastWeeklyTryUtc moves on every attempt; LastWeeklyUtc and the folder limit move only on
        // success.
        ChangeState(state =>
        {
            state.LastWeeklyTryUtc = now;
            if (ok)
            {
                state.LastWeeklyUtc = now;
                state.FolderLimits = new HubFolderLimits
                {
                    Enforce = HubFolderLimits.EnforceOf(answer),
                    ReceivedUtc = now
                };
            }
            // The licence in use is added once to the withdrawn list that IsWithdrawn reads.
            if (revoked)
            {
                string? id = LicenceIdOf(LicenceFile);
                if (id is not null && !state.WithdrawnLicences.Contains(id))
                    state.WithdrawnLicences.Add(id);
            }
        });

        if (ok && acceptAuto is not null && answer?["autoAccepted"] is JsonArray accepted)
        {
            var ids = new HashSet<Guid>();
            // At most MaximumFolders entries are read, and each must be a Guid in N format, 32 hex
            // digits without dashes; anything else is skipped.
            foreach (JsonValue value in accepted.Take(MaximumFolders).OfType<JsonValue>())
            {
                if (value.TryGetValue(out string? text) && Guid.TryParseExact(text, "N", out Guid id))
                    ids.Add(id);
            }
            acceptAuto(ids);
        }

        return (ok, revoked, ok ? string.Empty : error);
    }

    /// <summary>Sends the setup report with the host's name and contact.</summary>
    public static async Task<(bool ok, string error)> SendSetupAsync(JsonObject setup, HttpClient? client = null)
    {
        ArgumentNullException.ThrowIfNull(setup);
        AddFolderCode(setup);
        DeveloperHubState state = ReadState();
        // Host name and contact come from the remembered state, not from the caller.
        setup["host"] = new JsonObject { ["name"] = state.HostName, ["contact"] = state.HostContact };
        if (!ValidForwardKey(state.AutoErrorKey))
            setup["needAutoErrorKey"] = true;

        (bool ok, JsonNode? answer, string error, _) = await PostAsync("api/setup", setup, client).ConfigureAwait(false);
        // Any answer, even an error, may hand over an automatic-error key.
        AcceptForwardKey(answer);
        DateTime now = DateTime.UtcNow;
        ChangeState(remembered =>
        {
            // SetupTriedUtc moves on every attempt, SetupReportedUtc only on success.
            remembered.SetupTriedUtc = now;
            if (ok) remembered.SetupReportedUtc = now;
        });
        return (ok, ok ? string.Empty : error);
    }

    /// <summary>
    /// Drops the in-memory state so the next read starts fresh while StateFile is null.
    /// </summary>
    internal static void ForgetCachedState() => cached = null;

    private static void AddFolderCode(JsonObject body)
    {
        if (FolderCode.Length > 0)
            body["folder"] = FolderCode;
    }

    /// <summary>
    /// Blank or malformed text yields null instead of throwing, so callers treat it as an answer
    /// without a body.
    /// </summary>
    private static JsonNode? ParseNode(string? text)
    {
        try
        {
            return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// POSTs JSON to the hub with this machine's identity, version and licence, and
    /// parses whatever answer came. A reachable hub clears the unreachable clock; a
    /// network failure starts it.
    /// </summary>
    private static async Task<(bool ok, JsonNode? answer, string error, string errorVi)> PostAsync(
        string path, JsonObject body, HttpClient? client, string? autoErrorKey = null)
    {
        string endpoint = Url;
        if (endpoint.Length == 0)
            return (false, null, "Sending to the RENVOLOR developer is off on this server.", "Server này đã tắt gửi tới nhà phát triển RENVOLOR.");
        if (MachineId.Length == 0)
            return (false, null, "This computer's id isn't known yet; restart RENVOLOR.", "Chưa biết mã máy này; hãy khởi động lại RENVOLOR.");

        // These fields are written into the caller's JsonObject itself, so the body still carries
        // them after the call.
        body["machine"] = MachineId;
        if (IsTestHost)
            body["test"] = true;
        // The legacy id goes only when set and not equal to the current id ignoring case.
        if (LegacyMachineId.Length > 0 && !string.Equals(LegacyMachineId, MachineId, StringComparison.OrdinalIgnoreCase))
            body["legacyMachine"] = LegacyMachineId;
        body["version"] = Version;
        // The full licence text is sent; a null LicenceFile is sent as JSON null.
        body["licence"] = LicenceFile;

        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, endpoint + "/" + path)
            {
                Content = JsonContent.Create(body)
            };
            // The key travels only in a header, and unless a client was passed the request goes
            // through errorHttp, which does not follow redirects.
            if (autoErrorKey is not null)
                request.Headers.Add("X-Renvolor-Auto-Error-Key", autoErrorKey);

            using HttpResponseMessage response = await (client ?? (autoErrorKey is null ? http : errorHttp))
                .SendAsync(request).ConfigureAwait(false);
            // Any HTTP answer, including 4xx and 5xx, counts as reaching the hub and stops the
            // unreachable clock before the body is read.
            DateTime reached = DateTime.UtcNow;
            ChangeState(state =>
            {
                state.LastHubReachUtc = reached;
                state.FirstHubUnreachableUtc = null;
            });
            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            JsonNode? answer = ParseNode(text);

            if (response.IsSuccessStatusCode)
                return (true, answer, "Sent to the RENVOLOR developer.", "Đã gửi tới nhà phát triển RENVOLOR.");
            // A 429 gets its own message while its parsed body is still returned.
            if (response.StatusCode == HttpStatusCode.TooManyRequests)
                return (false, answer,
                    "The RENVOLOR developer's hub takes this once a week (plan requests: 3 a day); try again later.",
                    "Hub của nhà phát triển RENVOLOR chỉ nhận việc này mỗi tuần một lần (xin gói: 3 lần một ngày); hãy thử lại sau.");
            return (false, answer, $"The hub answered {(int)response.StatusCode}.", $"Hub trả lời {(int)response.StatusCode}.");
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            // Only transport failures and timeouts start the clock, and ??= keeps the first
            // failure time through repeated failures.
            DateTime failed = DateTime.UtcNow;
            ChangeState(state => state.FirstHubUnreachableUtc ??= failed);
            return (false, null, "The hub can't be reached: " + ex.Message, "Không kết nối được hub: " + ex.Message);
        }
    }

    /// <summary>
    /// The packages the hub offers this machine. A fresh copy in memory (or the one
    /// remembered on disk) is used as long as it is young enough; a forced refresh is
    /// allowed once every few minutes. On failure the last good copy stays in use.
    /// </summary>
    public static async Task<HubLicenceCatalogue?> GetPackagesAsync(
        bool force = false, DateTime? nowUtc = null, HttpClient? client = null)
    {
        string endpoint = Url;
        if (endpoint.Length == 0)
            return new HubLicenceCatalogue(
                false, Array.Empty<HubLicencePackage>(), false, false,
                "Sending to the RENVOLOR developer is off on this server.", false);

        // nowUtc lets callers pin the clock used by both the age rule and the refresh rule.
        DateTime now = nowUtc ?? DateTime.UtcNow;

        lock (catalogueLock)
        {
            // On the first call after start or ForgetPackages, the catalogue remembered in state
            // is used when it parses, together with its saved fetch time.
            if (catalogue is null
                && ReadState() is { PackagesJson: { } saved, PackagesFetchedUtc: { } savedAt }
                && ParseHubPackages(saved) is { } remembered)
            {
                (catalogue, cataloguedUtc) = (remembered, savedAt);
            }
            // A copy fetched 5 hours ago is fresh; one fetched 7 hours ago is stale and refetched
            // even without force. A force 3 minutes after the last allowed force is ignored while
            // the copy is fresh.
            bool fresh = catalogue is not null && now - cataloguedUtc < PackageCacheAge;
            bool refresh = force && now - cataloguedUtcPendingRefresh >= PackageRefreshLimit;
            if (fresh && !refresh)
                return catalogue;
            // The refresh time is claimed inside the lock before fetching, so of several forced
            // calls within five minutes only the first counts as a refresh.
            if (refresh)
                cataloguedUtcPendingRefresh = now;
        }

        try
        {
            // The machine id goes in the query string, escaped.
            string url = endpoint + "/api/licence-packages?machine=" + Uri.EscapeDataString(MachineId);
            using HttpResponseMessage response = await (client ?? http).GetAsync(url).ConfigureAwait(false);
            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            // A non-2xx status or an unparseable body keeps the last good catalogue, even a stale
            // one, or returns a failure catalogue when there is none.
            if (!response.IsSuccessStatusCode || ParseHubPackages(text) is not { } parsed)
                return Cached(new HubLicenceCatalogue(
                    false, Array.Empty<HubLicencePackage>(), false, false,
                    $"The hub answered {(int)response.StatusCode}.", false));

            lock (catalogueLock) (catalogue, cataloguedUtc) = (parsed, now);
            ChangeState(state =>
            {
                // Bodies over 200,000 characters are not kept in state, so after a restart the
                // first call fetches again.
                state.PackagesJson = text.Length <= 200_000 ? text : null;
                state.PackagesFetchedUtc = now;
            });
            return parsed;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or JsonException or InvalidOperationException)
        {
            return Cached(new HubLicenceCatalogue(
                false, Array.Empty<HubLicencePackage>(), false, false,
                "The hub can't be reached: " + ex.Message, false));
        }
    }

    /// <summary>The last good catalogue, else the given failure.</summary>
    private static HubLicenceCatalogue Cached(HubLicenceCatalogue failure)
    {
        lock (catalogueLock)
        {
            return catalogue ?? failure;
        }
    }

    private static HubLicenceCatalogue? ParseHubPackages(string text)
    {
        try
        {
            // A root that is not an object gives null; a missing packages array yields an empty
            // list that still counts as a good catalogue.
            if (JsonNode.Parse(text) is not JsonObject root) return null;
            JsonArray items = root["packages"] as JsonArray ?? new JsonArray();
            // Entries that are not objects or that ReadHubPackage rejects are dropped, and the
            // rest are sorted by order and then ordinally by id, so packages with equal order come
            // out in a fixed sequence.
            List<HubLicencePackage> packages = items.OfType<JsonObject>()
                .Select(ReadHubPackage)
                .OfType<HubLicencePackage>()
                .OrderBy(package => package.Order)
                .ThenBy(package => package.Id, StringComparer.Ordinal)
                .ToList();

            // Each provider flag is true only for a literal JSON true.
            JsonObject? providers = root["providers"] as JsonObject;
            return new HubLicenceCatalogue(
                true,
                packages,
                IsTrue(providers?["stripe"]),
                IsTrue(providers?["payos"]),
                string.Empty,
                IsTrue(providers?["bank"]));
        }
        catch (Exception ex) when (ex is JsonException or InvalidOperationException) { return null; }
    }

    private static HubLicencePackage? ReadHubPackage(JsonObject item)
    {
        string id = Trimmed(item["id"]);
        string kind = Trimmed(item["kind"]);
        // A package needs a non-blank id and a kind of plan, trial or addon; anything else is left
        // out.
        if (id.Length == 0 || kind is not ("plan" or "trial" or "addon"))
            return null;

        JsonObject? name = item["name"] as JsonObject;
        JsonObject? description = item["description"] as JsonObject;
        // Only vnd, aud and usd prices that are positive integers fitting a long are kept; an eur
        // price, or a price of 0, is dropped.
        var prices = new Dictionary<string, long>(StringComparer.Ordinal);
        if (item["prices"] is JsonObject priceList)
        {
            foreach ((string currency, JsonNode? value) in priceList)
            {
                if (currency is "vnd" or "aud" or "usd"
                    && value is JsonValue amount && amount.TryGetValue(out long price) && price > 0)
                {
                    prices[currency] = price;
                }
            }
        }

        JsonArray seasonList = item["seasons"] as JsonArray ?? new JsonArray();
        // Seasons are trimmed, limited to s6, s9 and arena, and de-duplicated in their given
        // order.
        List<string> seasons = seasonList.Select(Trimmed)
            .Where(season => season is "s6" or "s9" or "arena")
            .Distinct()
            .ToList();
        // A duration that is missing, not an integer or not positive becomes null.
        int? durationDays = item["durationDays"] is JsonValue days && days.TryGetValue(out int duration) && duration > 0
            ? duration
            : null;
        // addFolders outside 1 to 50 becomes 0, so 60 or -2 give 0.
        int addFolders = NumberOf(item["addFolders"]);

        // A missing English name falls back to the id; the Vietnamese name to the English one,
        // then the id; the Vietnamese description to the English one; billing defaults to once.
        return new HubLicencePackage(
            id,
            kind,
            FirstFilled(Trimmed(name?["en"]), id),
            FirstFilled(Trimmed(name?["vi"]), Trimmed(name?["en"]), id),
            Trimmed(description?["en"]),
            FirstFilled(Trimmed(description?["vi"]), Trimmed(description?["en"])),
            NumberOf(item["maxPlayers"]),
            NumberOf(item["addPlayers"]),
            seasons,
            FirstFilled(Trimmed(item["billing"]), "once"),
            durationDays,
            prices,
            IsTrue(item["highlight"]),
            NumberOf(item["order"]),
            Trimmed(item["addon"]),
            addFolders > 0 && addFolders <= MaximumFolders ? addFolders : 0);
    }

    /// <summary>
    /// Starts a purchase: a bank transfer with its payment details, or a checkout page
    /// at the payment provider. The purchase is remembered so it can be followed.
    /// </summary>
    public static async Task<HubCheckout> StartCheckoutAsync(
        string packageId, string currency, string provider, string hostName, string hostContact,
        string? upgradeTo = null, string? toMachine = null, HttpClient? client = null)
    {
        // Purchases hang off a licence request; one is filed first when none with an id and token
        // is stored.
        DeveloperHubRequest? request = await EnsureRequestAsync(hostName, hostContact, client).ConfigureAwait(false);
        if (request is null)
            return new HubCheckout(null, null,
                "The RENVOLOR developer's hub can't be reached; try again in a minute.",
                "Không kết nối được hub của nhà phát triển RENVOLOR; thử lại sau một phút.",
                "", null);

        var body = new JsonObject
        {
            ["request"] = request.Id,
            ["token"] = request.Token,
            ["packageId"] = packageId,
            ["currency"] = currency,
            ["provider"] = provider
        };
        if (!string.IsNullOrWhiteSpace(upgradeTo))
            body["upgradeTo"] = upgradeTo.Trim();
        // toMachine is trimmed and lowercased before sending.
        if (!string.IsNullOrWhiteSpace(toMachine))
            body["toMachine"] = toMachine.Trim().ToLowerInvariant();

        (bool ok, JsonNode? answer, string error, string errorVi) =
            await PostAsync("api/licence-checkout", body, client).ConfigureAwait(false);
        string order = answer?["order"] is JsonValue orderValue && orderValue.TryGetValue(out string? orderId)
            ? orderId
            : string.Empty;

        // A bank purchase is remembered only when the hub's transfer details pass BankTransferOf;
        // otherwise the answer goes on to the refusal and page checks below.
        if (ok && provider == "bank" && BankTransferOf(answer, order) is { } bank)
        {
            // A hub wait of 7200 seconds puts the first check two hours out; 600 seconds, or none,
            // keeps one hour.
            TimeSpan firstCheck = ApiDelay(BankTransferPoll, IntOf(answer?["retryAfterSeconds"]));
            StartPurchase(packageId, order, provider, firstCheck, bank);
            return new HubCheckout(null, bank,
                "Transfer the exact amount with this note. The plan arrives after the RENVOLOR developer confirms the transfer (usually within a few hours).",
                "Chuyển đúng số tiền với nội dung này. Gói sẽ về sau khi nhà phát triển RENVOLOR xác nhận chuyển khoản (thường trong vài giờ).",
                "", null);
        }

        if (!ok && CheckoutRefusal(answer) is { } refused)
            return refused;

        // The checkout page must be an absolute https URL; an http or relative address is refused
        // and no purchase is remembered.
        if (!ok
            || answer?["url"] is not JsonValue urlValue
            || !urlValue.TryGetValue(out string? url)
            || !Uri.TryCreate(url, UriKind.Absolute, out Uri? page)
            || page.Scheme != Uri.UriSchemeHttps)
        {
            return new HubCheckout(null, null,
                ok ? "The hub gave no payment page." : error,
                ok ? "Hub không trả trang thanh toán." : errorVi,
                "", null);
        }

        // Non-bank purchases are first checked PurchaseBackoff[0], 20 seconds, after starting.
        StartPurchase(packageId, order, provider, null, null);
        return new HubCheckout(page.ToString(), null,
            "The payment page opens in a new tab. The plan arrives here by itself once paid.",
            "Trang thanh toán mở trong tab mới. Gói sẽ tự về đây khi thanh toán xong.",
            "", null);
    }

    /// <summary>The buyer's message for a refusal the hub names, null for any other.</summary>
    private static HubCheckout? CheckoutRefusal(JsonNode? answer)
    {
        string error = answer?["error"] is JsonValue errorValue && errorValue.TryGetValue(out string? named)
            ? named
            : string.Empty;
        // Named refusals get fixed messages; folder-capacity breaks out to build its message from
        // the hub's numbers, and an unknown error returns null so the caller shows the generic
        // error.
        switch (error)
        {
            case "folder-capacity":
                break;
            case "addon-provider":
                return new HubCheckout(null, null,
                    "Add-ons are paid by card or bank transfer; PayOS is not offered for them yet.",
                    "Gói thêm chỉ trả bằng thẻ hoặc chuyển khoản ngân hàng; chưa dùng được PayOS cho gói thêm.",
                    error, null);
            case "busy":
                return new HubCheckout(null, null,
                    "The shop is busy; try again in a moment.",
                    "Cửa hàng đang bận; hãy thử lại sau giây lát.",
                    error, null);
            case "checkout-closed":
                return new HubCheckout(null, null,
                    "That payment page is closed. Start a new purchase.",
                    "Trang thanh toán đó đã đóng. Hãy mua lại từ đầu.",
                    error, null);
            case "no licence":
                return new HubCheckout(null, null,
                    "Add-ons are for computers on a paid plan.",
                    "Gói thêm dành cho máy đang dùng gói trả phí.",
                    error, null);
            default:
                return null;
        }

        // A missing or negative remaining counts as 0 and a missing max shows MaximumFolders. With
        // current 47, remaining 3 and max 50 the message says only 3 more fit; with remaining 0 it
        // says the limit is reached.
        int? current = IntOf(answer?["current"]);
        int remaining = Math.Max(0, IntOf(answer?["remaining"]).GetValueOrDefault());
        int max = IntOf(answer?["max"]).GetValueOrDefault(MaximumFolders);
        string message = remaining != 0
            ? $"A plan can run at most {max} folders at once{(current is { } now ? $" (now {now})" : string.Empty)}; you can add {remaining} more, not as many as this package. Nothing was charged."
            : $"This computer can run at most {max} folders and the plan has reached it (or the rest is already reserved by an unpaid order). Nothing was charged.";
        string messageVi = remaining != 0
            ? $"Một gói chạy tối đa {max} folder cùng lúc{(current is { } shown ? $" (hiện {shown})" : string.Empty)}; chỉ thêm được {remaining} folder nữa, ít hơn gói này. Chưa bị trừ tiền."
            : $"Một máy chạy tối đa {max} folder và gói đã đủ (hoặc phần còn lại đang được giữ cho một đơn chưa trả). Chưa bị trừ tiền.";
        // The remaining count travels in the result alongside the error name.
        return new HubCheckout(null, null, message, messageVi, error, remaining);
    }

    /// <summary>The transfer details of a bank checkout, null when any of them looks wrong.</summary>
    private static HubBankTransfer? BankTransferOf(JsonNode? answer, string order)
    {
        // bank must be an object and amount a positive integer; otherwise there is no transfer to
        // show.
        if (answer?["bank"] is not JsonObject bank
            || answer["amount"] is not JsonValue amountValue
            || !amountValue.TryGetValue(out long amount)
            || amount <= 0)
        {
            return null;
        }

        string bin = Text(bank["bin"]);
        string account = Text(bank["account"]);
        string note = Text(answer["note"]);
        // A bin of "123456" passes while "12345" or one with a letter fails; an account of 20
        // characters or containing a space fails; an empty note or one over 50 characters fails.
        if (bin.Length is < 6 or > 8 || !bin.All(char.IsAsciiDigit)
            || account.Length is < 1 or > 19 || !account.All(char.IsAsciiLetterOrDigit)
            || note.Length is < 1 or > 50)
        {
            return null;
        }

        // Bank name and account holder are not checked and may be empty.
        return new HubBankTransfer(bin, Text(bank["name"]), account, Text(bank["accountName"]), amount, note, order);
    }

    /// <summary>Starts this machine's free trial of the paid plan.</summary>
    public static async Task<(string? licence, string text, string textVi)> StartTrialAsync(
        string hostName, string hostContact, HttpClient? client = null)
    {
        DeveloperHubRequest? request = await EnsureRequestAsync(hostName, hostContact, client).ConfigureAwait(false);
        if (request is null)
            return (null,
                "The RENVOLOR developer's hub can't be reached; try again in a minute.",
                "Không kết nối được hub của nhà phát triển RENVOLOR; thử lại sau một phút.");

        (bool ok, JsonNode? answer, string error, string errorVi) = await PostAsync(
            "api/licence-trial",
            new JsonObject { ["request"] = request.Id, ["token"] = request.Token },
            client).ConfigureAwait(false);
        AcceptForwardKey(answer);

        // A trial counts as started only on status issued with a licence string; TrialUsed is then
        // stored.
        if (ok && answer?["status"]?.GetValue<string>() == "issued"
            && answer["licence"] is JsonValue licenceValue && licenceValue.TryGetValue(out string? licence))
        {
            ChangeState(state => state.TrialUsed = true);
            return (licence, "The free days of the paid plan have started.", "Đã bắt đầu những ngày miễn phí của gói trả phí.");
        }

        string? refusal = answer?["error"]?.GetValue<string>();
        // Both refusal spellings set TrialUsed as well.
        if (refusal is "trial used" or "used")
        {
            ChangeState(state => state.TrialUsed = true);
            return (null, "This computer already had its free trial.", "Máy này đã dùng thử miễn phí rồi.");
        }
        return (null, error, errorVi);
    }

    /// <summary>Checks the pending purchase now, at most once every <see cref="ManualCheckLimit"/>.</summary>
    public static Task<string?> CheckPurchaseNowAsync(DateTime nowUtc, HttpClient? client = null)
    {
        DeveloperHubPurchase? purchase = ReadState().Purchase;
        // Last checked 20 seconds ago returns null; 31 seconds ago asks the hub. Manual checks
        // never advance PurchaseBackoff.
        if (purchase is null || (purchase.LastCheckUtc is { } last && nowUtc - last < ManualCheckLimit))
            return Task.FromResult<string?>(null);
        return CheckPurchaseAsync(nowUtc, false, client);
    }

    /// <summary>Checks the pending purchase when its next check is due.</summary>
    public static Task<string?> PollPurchaseAsync(DateTime nowUtc, HttpClient? client = null)
    {
        DeveloperHubPurchase? pending = ReadState().Purchase;
        // Nothing is asked before NextCheckUtc, which CheckPurchaseAsync moves after each check.
        if (pending is null || nowUtc < pending.NextCheckUtc)
            return Task.FromResult<string?>(null);
        return CheckPurchaseAsync(nowUtc, true, client);
    }

    /// <summary>
    /// Whether the checking of an already-sent request is due again: hourly in its first
    /// six hours, every six hours in its first week, daily afterwards, never before the
    /// hub's own wait.
    /// </summary>
    public static bool IsRequestCheckDue(DateTime nowUtc)
    {
        // Only an open request is checked; once the hub closes it, checking stops.
        if (ReadState().Request is not { Status: "open" } request)
            return false;

        if (request.NotBeforeUtc is { } notBefore && nowUtc < notBefore) return false;
        // Schedule age counts from CheckBaseUtc, which StartPurchase resets, else from when the
        // request was sent.
        DateTime lastActivity = request.CheckBaseUtc ?? request.SentUtc;

        TimeSpan interval = nowUtc - lastActivity < TimeSpan.FromHours(6) ? TimeSpan.FromHours(1)
            : nowUtc - lastActivity < TimeSpan.FromDays(7) ? TimeSpan.FromHours(6)
            : TimeSpan.FromDays(1);
        // Checks may run five minutes early. Sent 2 hours ago with the last check 56 minutes ago,
        // the interval of 1 hour less 5 minutes is met, so it is due; sent 3 days ago with the
        // last check 5 hours ago, 6 hours less 5 minutes is not yet reached.
        return request.LastCheckUtc is not { } last || nowUtc - last >= interval - TimeSpan.FromMinutes(5);
    }

    /// <summary>The hub's wait in seconds when it is longer than the fallback (and at most a day).</summary>
    private static TimeSpan ApiDelay(TimeSpan fallback, int? seconds)
    {
        // With a fallback of 1 hour, 7200 seconds gives 2 hours; 600 seconds, 0, null or more than
        // 86400 keep the fallback.
        return seconds is > 0 and <= 86400 && TimeSpan.FromSeconds(seconds.Value) > fallback
            ? TimeSpan.FromSeconds(seconds.Value)
            : fallback;
    }

    /// <summary>
    /// One hub read for the pending purchase. Returns the licence once the hub issued a
    /// new one for it (another id, or a higher revision of the same order); otherwise
    /// records the check and schedules the next one.
    /// </summary>
    private static async Task<string?> CheckPurchaseAsync(DateTime nowUtc, bool scheduled, HttpClient? client)
    {
        HubLicenceAnswer answered = await AskHubAsync(client).ConfigureAwait(false);
        // State is reread after the network call, because the purchase may have been completed or
        // dropped while the call was waiting.
        DeveloperHubPurchase? current = ReadState().Purchase;
        if (current is null)
            return null;

        // moved is true when the hub answers about another order than the stored one; its licence
        // and order status are then ignored.
        bool moved = answered.OrderId is { Length: > 0 } orderId && current.Order.Length > 0
            && orderId != current.Order;
        if (!moved && answered.Status == "issued"
            && answered.Licence is { } licence && IsNewIssue(licence, current, answered))
        {
            // A licence that may not replace the current one ends the purchase without being
            // returned.
            if (!MayReplace(LicenceFile, licence))
            {
                ChangeState(state => state.Purchase = null);
                return null;
            }
            // The purchase stays remembered, marked issued with its next check five minutes out,
            // until a caller clears it.
            ChangeState(state =>
            {
                DeveloperHubPurchase? purchase = state.Purchase;
                if (purchase is null) return;
                purchase.HubStatus = "issued";
                purchase.LastCheckUtc = nowUtc;
                purchase.NextCheckUtc = nowUtc + TimeSpan.FromMinutes(5);
            });
            return licence;
        }

        ChangeState(RecordCheck);
        return null;

        // Runs inside ChangeState on the freshest state, using nowUtc, moved, answered and
        // scheduled from the enclosing call.
        void RecordCheck(DeveloperHubState state)
        {
            DeveloperHubPurchase? purchase = state.Purchase;
            if (purchase is null) return;
            purchase.LastCheckUtc = nowUtc;
            if (!moved && answered.OrderStatus is { Length: > 0 } orderStatus)
                purchase.HubStatus = orderStatus;
            // A purchase under review is checked every ten minutes, or after the hub's longer
            // wait, on manual and scheduled checks alike, and neither counts an attempt nor times
            // out.
            if (purchase.HubStatus == "needs-review")
            {
                purchase.NextCheckUtc = nowUtc + ApiDelay(TimeSpan.FromMinutes(10), answered.RetryAfterSeconds);
                return;
            }
            // Manual checks stop here, so a user's clicks neither advance the backoff nor end the
            // purchase.
            if (!scheduled) return;
            if (purchase.Provider == "bank")
            {
                // Bank purchases time out three days after they started, counted from StartedUtc,
                // not from the last check.
                if (nowUtc - purchase.StartedUtc >= BankTransferWait)
                    state.Purchase = null;
                else
                    purchase.NextCheckUtc = nowUtc + ApiDelay(BankTransferPoll, answered.RetryAfterSeconds);
                return;
            }

            // After a scheduled check Attempts goes from 3 to 4 and the next check waits
            // PurchaseBackoff[4], four minutes, unless the hub asks for longer.
            purchase.Attempts++;
            if (purchase.Attempts >= PurchaseBackoff.Count)
            {
                state.Purchase = null;
                return;
            }
            purchase.NextCheckUtc = nowUtc + ApiDelay(PurchaseBackoff[purchase.Attempts], answered.RetryAfterSeconds);
        }
    }

    /// <summary>
    /// Whether a licence is the outcome of this purchase: a licence id other than the
    /// one held before, or the same id at a higher revision for this very order.
    /// </summary>
    private static bool IsNewIssue(string licence, DeveloperHubPurchase purchase, HubLicenceAnswer answered)
    {
        string? id = LicenceIdOf(licence);
        if (id is null)
            return false;
        // A licence id differing from the one held when the purchase started is accepted unless
        // the hub names an order status other than issued.
        if (id != purchase.PreviousLicenceId)
            return answered.OrderStatus is null || answered.OrderStatus == "issued";

        // With the same id, only this very order, issued, at a higher revision counts: previous
        // revision 2 and new revision 3 gives true, 2 and 2 gives false.
        if (answered.OrderId is { Length: > 0 } && answered.OrderId == purchase.Order && answered.OrderStatus == "issued")
            return LicenceRevisionOf(licence).GetValueOrDefault() > purchase.PreviousRevision;
        return false;
    }

    /// <summary>
    /// Forgets the pending purchase so PollPurchaseAsync and CheckPurchaseNowAsync stop asking
    /// about it.
    /// </summary>
    public static void CompletePurchase() => ChangeState(state => state.Purchase = null);

    /// <summary>
    /// Clears the memory copy and both timers; the copy in state stays and is reloaded by the next
    /// GetPackagesAsync.
    /// </summary>
    internal static void ForgetPackages()
    {
        lock (catalogueLock)
        {
            catalogue = null;
            cataloguedUtc = default;
            cataloguedUtcPendingRefresh = default;
        }
    }

    /// <summary>
    /// Forgetting the purchase also ends checks on a request that is no longer open, since
    /// AskHubAsync then has nothing to ask about.
    /// </summary>
    public static void StopWaiting() => ChangeState(state => state.Purchase = null);

    /// <summary>Remembers a started purchase and restarts the request's check schedule.</summary>
    private static void StartPurchase(string packageId, string order, string provider, TimeSpan? firstCheck, HubBankTransfer? bank)
    {
        // The licence held before the purchase is recorded so IsNewIssue can tell the purchased
        // licence from the old one; a missing revision is stored as 0.
        string? previousId = LicenceIdOf(LicenceFile);
        int previousRevision = LicenceRevisionOf(LicenceFile).GetValueOrDefault();
        DateTime started = DateTime.UtcNow;
        ChangeState(state =>
        {
            state.Purchase = new DeveloperHubPurchase
            {
                PackageId = packageId,
                Order = order,
                Provider = provider,
                StartedUtc = started,
                PreviousLicenceId = previousId,
                PreviousRevision = previousRevision,
                NextCheckUtc = started + (firstCheck ?? PurchaseBackoff[0]),
                Bank = bank
            };
            // Resetting CheckBaseUtc and clearing LastCheckUtc puts the request back on the hourly
            // schedule of IsRequestCheckDue, with a check due at once unless the hub's wait
            // forbids it.
            if (state.Request is { } request)
            {
                request.CheckBaseUtc = started;
                request.LastCheckUtc = null;
            }
        });
    }

    /// <summary>The remembered request, or a new one filed for the shop when there is none.</summary>
    private static async Task<DeveloperHubRequest?> EnsureRequestAsync(string hostName, string hostContact, HttpClient? client)
    {
        DeveloperHubRequest? request = ReadState().Request;
        // A stored request is reused whatever its status, as long as it has both an id and a
        // token.
        if (request is { Id: { Length: > 0 }, Token: { Length: > 0 } })
            return request;

        DeveloperHubState state = ReadState();
        // The stored host name and contact win over the ones passed in. A blank name falls back to
        // "RENVOLOR host".
        string name = FirstFilled(state.HostName, hostName, "RENVOLOR host");
        // Contact may end up empty; the request is filed with 0 players and the message "Licence
        // shop".
        string contact = FirstFilled(state.HostContact, hostContact, string.Empty);
        (bool ok, _, _) = await RequestLicenceAsync(name, contact, 0, "Licence shop", client).ConfigureAwait(false);
        return ok ? ReadState().Request : null;
    }

    /// <summary>
    /// (" ", " Host ", "x") gives "Host"; all blank or null values give an empty string.
    /// </summary>
    private static string FirstFilled(params string?[] values)
        => values.FirstOrDefault(value => !string.IsNullOrWhiteSpace(value))?.Trim() ?? string.Empty;

    /// <summary>
    /// Only a JSON true counts; false, a string "true" or a missing node give false.
    /// </summary>
    private static bool IsTrue(JsonNode? node)
        => node is JsonValue value && value.TryGetValue(out bool flag) && flag;

    internal static string? StringOf(JsonNode? node)
        => node is JsonValue value && value.TryGetValue(out string? text) ? text : null;

    /// <summary>
    /// Null for a missing node, a string or a non-integral number such as 2.5.
    /// </summary>
    internal static int? IntOf(JsonNode? node)
        => node is JsonValue value && value.TryGetValue(out int number) ? number : null;

    /// <summary>
    /// Text and Trimmed both return the trimmed string, or empty for a missing or non-string node.
    /// </summary>
    internal static string Text(JsonNode? node)
        => node is JsonValue value && value.TryGetValue(out string? text) ? text.Trim() : string.Empty;

    internal static string Trimmed(JsonNode? node)
        => node is JsonValue value && value.TryGetValue(out string? text) ? text.Trim() : string.Empty;

    /// <summary>
    /// Same test as IntOf, but anything that is not an int reads as 0 instead of null.
    /// </summary>
    internal static int NumberOf(JsonNode? node)
        => node is JsonValue value && value.TryGetValue(out int number) ? number : 0;
}
