/*
 * Keeps website login sessions in memory and, as middleware, turns a session cookie into account
 * credentials for portal requests. Create issues a random token and stores only its SHA-256 hash,
 * with an eight-hour absolute and a one-hour sliding expiry. SetCookie hands the token to the
 * browser. InvokeAsync intercepts account paths marked with the X-RENVOLOR-Session header. It
 * checks origin and session, buffers the JSON body, overwrites loginName and password with the
 * stored values and passes the rewritten body to the next handler. One lock guards the dictionary
 * and each session's idle deadline.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;

internal sealed class WebsiteSessions
{
    /// <summary>
    /// _gate serialises every access to _entries and every write to Session.IdleUntil.
    /// </summary>
    private readonly object _gate;
    /// <summary>
    /// Keys are the hex SHA-256 of each token, compared ordinally, so the dictionary holds hashes
    /// rather than the tokens themselves.
    /// </summary>
    private readonly Dictionary<string, Session> _entries;
    private TimeProvider _clock;
    /// <summary>
    /// Caps the number of live sessions, counted after Create has purged the expired ones.
    /// </summary>
    private int _capacity;

    public WebsiteSessions(TimeProvider clock, int capacity = 10_000)
    {
        _clock = clock;
        _capacity = capacity;
        _gate = new object();
        _entries = new Dictionary<string, Session>(StringComparer.Ordinal);
    }

    /// <summary>
    /// Each call first sweeps every expired entry, so the capacity check counts only live sessions.
    /// When the store is still full it returns null rather than evicting anyone. The token is 32
    /// random bytes written as 64 uppercase hex characters.
    /// </summary>
    internal string? Create(string loginName, string password)
    {
        lock (_gate)
        {
            var now = _clock.GetUtcNow();
            foreach (var key in _entries.Where(pair => pair.Value.IdleUntil <= now || pair.Value.Until <= now).Select(pair => pair.Key).ToArray())
                _entries.Remove(key);
            if (_entries.Count >= _capacity) return null;
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            // For example, a session created at 10:00 ends at 18:00 at the latest, and at 11:00 if
            // it is never used.
            _entries.Add(Hash(token), new Session(loginName, password, now.AddHours(8), now.AddHours(1)));
            return token;
        }
    }

    /// <summary>
    /// Anything that is not exactly 64 hex characters is rejected before the lock is taken. The
    /// hash covers the exact string, so a lower-cased copy of an issued uppercase token passes the
    /// format check but is not found. Expired entries are removed on sight.
    /// </summary>
    internal bool TryGet(string? token, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Session? session)
    {
        session = null;
        if (token is not { Length: 64 } || !token.All(Uri.IsHexDigit)) return false;
        lock (_gate)
        {
            var key = Hash(token);
            var now = _clock.GetUtcNow();
            if (!_entries.TryGetValue(key, out var candidate)) return false;
            if (candidate.IdleUntil <= now || candidate.Until <= now)
            {
                _entries.Remove(key);
                return false;
            }
            // This is the sliding refresh: a use at 10:50 moves the idle deadline to 11:50. Until
            // is checked separately, so a session still ends at its absolute deadline.
            candidate.IdleUntil = now.AddHours(1);
            session = candidate;
            return true;
        }
    }

    /// <summary>
    /// Looks the token up again and requires the very same Session instance, so a logout or
    /// re-login between the awaits in InvokeAsync is caught. It also refreshes the idle deadline.
    /// </summary>
    internal bool IsStillCurrent(string token, Session session)
        => TryGet(token, out var current) && ReferenceEquals(current, session);

    internal void Remove(string? token)
    {
        if (token is not { Length: 64 }) return;
        lock (_gate) _entries.Remove(Hash(token));
    }

    /// <summary>
    /// Missing Sec-Fetch-Site and Origin headers are tolerated. When present, Sec-Fetch-Site must
    /// be same-origin or none, and Origin must match the scheme, host and port built by Origin,
    /// ignoring case. An Origin that differs only in scheme or port therefore fails.
    /// </summary>
    internal static bool IsSameOrigin(HttpContext context)
    {
        if (context.Request.Headers["X-RENVOLOR-Session"] != "1") return false;
        var site = context.Request.Headers["Sec-Fetch-Site"].ToString();
        if (site.Length > 0 && site is not "same-origin" and not "none") return false;
        var rawOrigin = context.Request.Headers.Origin.ToString();
        if (rawOrigin.Length > 0 &&
            (!Uri.TryCreate(rawOrigin, UriKind.Absolute, out var origin) ||
             !Uri.TryCreate(Origin(context), UriKind.Absolute, out var expected) ||
             !string.Equals(origin.GetLeftPart(UriPartial.Authority), expected.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase)))
            return false;
        return true;
    }

    /// <summary>
    /// StartsWithSegments matches whole segments, so /portal/account/x matches but /portal/accounts
    /// does not. login-ticket matches only the exact path.
    /// </summary>
    internal static bool IsAccountPath(PathString path)
        => path.StartsWithSegments("/portal/account") || path.StartsWithSegments("/portal/gift-box") || path.StartsWithSegments("/portal/gift-codes") || path.StartsWithSegments("/portal/resets") || path.StartsWithSegments("/portal/safety") || path.StartsWithSegments("/portal/topup-milestones") || path.StartsWithSegments("/portal/market") || path.StartsWithSegments("/portal/jewel-bank") || path.StartsWithSegments("/portal/lucky-number") || path.StartsWithSegments("/portal/escrow") || path == "/portal/login-ticket";

    /// <summary>
    /// Requests outside the account paths, or without the header, pass to next untouched. Otherwise
    /// the order is: 403 on an origin failure, 401 without a valid session, 413 past 64 KiB, and
    /// 400 unless the body is a JSON object. Then come a second session check, credential injection
    /// and next.
    /// </summary>
    internal async Task InvokeAsync(HttpContext context, Func<Task> next)
    {
        if (!IsAccountPath(context.Request.Path) || context.Request.Headers["X-RENVOLOR-Session"] != "1")
        {
            await next().ConfigureAwait(false);
            return;
        }
        context.Response.Headers.CacheControl = "no-store";
        if (!IsSameOrigin(context)) { context.Response.StatusCode = StatusCodes.Status403Forbidden; return; }
        var token = context.Request.Cookies[CookieName];
        if (!TryGet(token, out var session)) { context.Response.StatusCode = StatusCodes.Status401Unauthorized; return; }
        const int maximumBodyBytes = 65_536;
        // The declared length is checked first. Chunked bodies carry no Content-Length, so the
        // read loop enforces the same cap.
        if (context.Request.ContentLength > maximumBodyBytes) { context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge; return; }
        var original = context.Request.Body;
        var originalLength = context.Request.ContentLength;
        using var bounded = new MemoryStream();
        var buffer = new byte[4096];
        int read;
        while ((read = await original.ReadAsync(buffer, context.RequestAborted).ConfigureAwait(false)) > 0)
        {
            if (bounded.Length + read > maximumBodyBytes) { context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge; return; }
            await bounded.WriteAsync(buffer.AsMemory(0, read), context.RequestAborted).ConfigureAwait(false);
        }
        Dictionary<string, JsonElement>? body;
        try
        {
            // An empty body becomes an empty object, which ends up holding just the two injected
            // fields. A JSON array or number throws JsonException, and the literal null
            // deserialises to null; both give 400.
            body = bounded.Length == 0 ? new Dictionary<string, JsonElement>() : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(bounded.ToArray());
        }
        catch (JsonException) { context.Response.StatusCode = StatusCodes.Status400BadRequest; return; }
        if (body is null) { context.Response.StatusCode = StatusCodes.Status400BadRequest; return; }
        // The body read involved awaits, so the session is checked again. A logout during the read
        // yields 401 instead of injecting the removed credentials.
        if (!IsStillCurrent(token!, session)) { context.Response.StatusCode = StatusCodes.Status401Unauthorized; return; }
        // The dictionary compares keys case-sensitively, so every casing of loginName and password
        // is removed first. Otherwise a client-supplied LoginName could remain beside the injected
        // one.
        foreach (var key in body.Keys.Where(key => key.Equals("loginName", StringComparison.OrdinalIgnoreCase) || key.Equals("password", StringComparison.OrdinalIgnoreCase)).ToArray())
            body.Remove(key);
        body["loginName"] = JsonSerializer.SerializeToElement(session.LoginName);
        body["password"] = JsonSerializer.SerializeToElement(session.Password);
        using var injected = new MemoryStream(JsonSerializer.SerializeToUtf8Bytes(body));
        context.Request.Body = injected;
        // ContentLength is set to the rewritten buffer's size so that it matches what the next
        // handler reads.
        context.Request.ContentLength = injected.Length;
        // Any 401 set by a later handler removes this session when the response starts, so the
        // same cookie then fails TryGet.
        context.Response.OnStarting(() =>
        {
            if (context.Response.StatusCode == StatusCodes.Status401Unauthorized) Remove(token);
            return Task.CompletedTask;
        });
        try
        {
            await next().ConfigureAwait(false);
        }
        finally
        {
            // The original body and length are restored in finally, so outer middleware sees them
            // even if next throws. The injected stream is disposed when this method returns.
            context.Request.Body = original;
            context.Request.ContentLength = originalLength;
        }
    }

    /// <summary>
    /// Until is fixed at creation. IdleUntil is the only mutable member and is changed only by
    /// TryGet, under _gate.
    /// </summary>
    internal sealed class Session
    {
        public Session(string loginName, string password, DateTimeOffset until, DateTimeOffset idleUntil) { LoginName = loginName; Password = password; Until = until; IdleUntil = idleUntil; }
        internal string LoginName { get; }
        internal string Password { get; }
        internal DateTimeOffset Until { get; }
        internal DateTimeOffset IdleUntil { get; set; }
    }
    internal const string CookieName = "renvolor.website.session";
    /// <summary>
    /// MaxAge matches the eight-hour absolute lifetime. HttpOnly and SameSite Strict keep the
    /// cookie out of script and off cross-site requests, and Secure follows IsSecure.
    /// </summary>
    internal static void SetCookie(HttpContext context, string token) => context.Response.Cookies.Append(CookieName, token, new CookieOptions { HttpOnly = true, Secure = IsSecure(context), SameSite = SameSiteMode.Strict, Path = "/", MaxAge = TimeSpan.FromHours(8), IsEssential = true });
    private static bool IsLocalProxy(HttpContext context)
    {
        var address = context.Connection.RemoteIpAddress;
        return address is not null && IPAddress.IsLoopback(address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address);
    }
    /// <summary>
    /// Behind a local proxy, exactly one X-Forwarded-Proto value equal to https is required. A
    /// combined value such as https,http does not count.
    /// </summary>
    private static bool IsSecure(HttpContext context)
        => context.Request.IsHttps || IsLocalProxy(context) && context.Request.Headers["X-Forwarded-Proto"].Count == 1 && context.Request.Headers["X-Forwarded-Proto"] == "https";
    /// <summary>
    /// X-Forwarded-Host is used only from a local proxy, as a single value of 1 to 300 characters
    /// with no whitespace, @, slash, backslash, ?, # or comma. That leaves only a host with an
    /// optional port; anything else falls back to Request.Host.
    /// </summary>
    private static string Origin(HttpContext context)
    {
        var host = context.Request.Host.Value;
        if (IsLocalProxy(context) && context.Request.Headers["X-Forwarded-Host"].Count == 1)
        {
            var forwarded = context.Request.Headers["X-Forwarded-Host"].ToString();
            if (forwarded is { Length: > 0 and <= 300 } && !forwarded.Any(character => char.IsWhiteSpace(character) || character is '@' or '/' or '\\' or '?' or '#' or ','))
                host = forwarded;
        }
        return (IsSecure(context) ? "https" : context.Request.Scheme) + "://" + host;
    }
    /// <summary>
    /// Hashes the token's UTF-8 bytes with SHA-256 and returns 64 uppercase hex characters.
    /// </summary>
    private static string Hash(string token) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token)));
}
