// Stand-in for Google sign-in: it issues ID tokens for an e-mail address (POST /token {"email":"…"}) and
// answers the token check (GET /tokeninfo?id_token=…) for the tokens it issued, as Google's token-info
// endpoint does; any other token is refused. Point the launcher at it with
// RENVOLOR_GOOGLE_TOKEN_INFO=http://127.0.0.1:<port>/tokeninfo.
using System.Collections.Concurrent;
using System.Security.Cryptography;

var issued = new ConcurrentDictionary<string, string>(StringComparer.Ordinal);
var app = WebApplication.CreateBuilder(args).Build();
app.MapPost("/token", (TokenRequest request) =>
{
    if (string.IsNullOrWhiteSpace(request.Email) || !request.Email.Contains('@'))
        return Results.BadRequest(new { error = "invalid_request" });
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    issued[token] = request.Email.Trim();
    return Results.Ok(new { id_token = token });
});
app.MapGet("/tokeninfo", (string? id_token) =>
    id_token is not null && issued.TryGetValue(id_token, out var email)
        ? Results.Ok(new { iss = "https://accounts.google.com", email, email_verified = "true" })
        : Results.BadRequest(new { error = "invalid_token" }));
await app.RunAsync();

internal sealed record TokenRequest(string? Email);
