using System.Net.Http.Json;
using System.Text.Json.Nodes;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// Sends one report to the developer as a Discord embed.
///
/// Discord is used because it is free for the community:
/// <c>POST /api/webhooks/{id}/{token}</c> with a JSON body carrying an
/// <c>embeds</c> array. Forwarding to a webhook the admin typed in their own
/// configuration is deliberate, and nothing is sent until they do that.
///
/// Forwarding is the admin's decision: an open "send it" button would let any
/// player fill a Discord channel on the server's account and get the server's
/// IP banned on Discord's side.
/// </summary>
public static class BugReportForwarder
{
    /// <summary>
    /// One client serves every send. When the 15-second timeout runs out it surfaces as
    /// TaskCanceledException, which SendAsync turns into a (false, message) result.
    /// </summary>
    private static readonly HttpClient DefaultClient = new() { Timeout = TimeSpan.FromSeconds(15) };

    /// <summary>
    /// True only for a URL that can be a Discord webhook, so the endpoint
    /// this plug-in may talk to is decided by configuration it contains and
    /// never by data a player typed into a report.
    /// </summary>
    public static bool IsDiscordWebhook(string? url)
    {
        // Null, blank, relative or non-https addresses are refused before the host is looked at.
        if (!Uri.TryCreate(url?.Trim(), UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps)
            return false;

        var host = uri.Host;
        // The host must match one of these names exactly, so a name that only contains or ends
        // like one of them is refused.
        var discord = host is "discord.com" or "discordapp.com" or "ptb.discord.com" or "canary.discord.com";
        // Ordinal comparison, so the path must begin with exactly this lower-case prefix.
        return discord && uri.AbsolutePath.StartsWith("/api/webhooks/", StringComparison.Ordinal);
    }

    /// <summary>
    /// Shapes a report for the Discord endpoint. Every piece of free text is
    /// cut short, so nothing a player wrote can make the webhook refuse the
    /// embed and leave the admin wondering why a real report never arrived.
    /// Mentions are never parsed, so a report cannot ping @everyone on the
    /// developer's server.
    /// </summary>
    public static JsonObject BuildMessage(BugReport report, string? licensee, bool shareCharacter)
    {
        ArgumentNullException.ThrowIfNull(report);

        var fields = new JsonArray
        {
            Field("Server", string.IsNullOrWhiteSpace(licensee) ? "unlicensed" : licensee),
            Field("Game server", report.Server),
            Field("Place", report.Place),
            Field("Status", report.Status.ToString()),
        };
        // The character's name leaves the server only when the admin opted in, and an empty name
        // is never sent as a field.
        if (shareCharacter && report.Character.Length > 0)
            fields.Add(Field("Character", report.Character));
        if (report.Info.Length > 0)
            fields.Add(Field("Details", Cut(report.Info, 1000), inline: false));
        if (!string.IsNullOrWhiteSpace(report.Reply))
            fields.Add(Field("Owner's answer", Cut(report.Reply, 1000), inline: false));

        return new JsonObject
        {
            ["username"] = "RENVOLOR bug reports",
            ["allowed_mentions"] = new JsonObject { ["parse"] = new JsonArray() },
            ["embeds"] = new JsonArray
            {
                new JsonObject
                {
                    ["title"] = Cut($"[{report.Category}] {report.Id} · {licensee ?? "unlicensed"}", 250),
                    ["description"] = Cut(report.Text, 3500),
                    ["timestamp"] = report.CreatedUtc.ToString("o", System.Globalization.CultureInfo.InvariantCulture),
                    ["fields"] = fields,
                },
            },
        };
    }

    /// <summary>
    /// Posts one report. A failure never affects the player: the report is
    /// already stored and the next weekly pass delivers it when the network is
    /// back, so this returns what happened instead of throwing.
    /// </summary>
    public static async Task<(bool Sent, string? message)> SendAsync(
        string webhookUrl,
        BugReport report,
        string? licensee,
        bool shareCharacter,
        HttpClient? client = null)
    {
        if (!IsDiscordWebhook(webhookUrl))
            return (false, "The developer's link isn't a Discord webhook link.");

        // Only network failures and timeouts become a result; any other exception still reaches
        // the caller.
        try
        {
            using var response = await (client ?? DefaultClient).PostAsJsonAsync(
                webhookUrl.Trim(),
                BuildMessage(report, licensee, shareCharacter)).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? (true, null) : (false, $"Discord answered {(int)response.StatusCode}.");
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            return (false, ex.Message);
        }
    }

    /// <summary>
    /// A blank value becomes "-" so no field goes out empty, and every value is capped at 1000
    /// characters.
    /// </summary>
    private static JsonObject Field(string name, string value, bool inline = true) => new()
    {
        ["name"] = name,
        ["value"] = string.IsNullOrWhiteSpace(value) ? "-" : Cut(value, 1000),
        ["inline"] = inline,
    };

    private static string Cut(string? text, int max)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        // The result is never longer than max: with max 1000, a 1500-character text becomes its
        // first 999 characters plus "…".
        return text.Length <= max ? text : $"{text[..(max - 1)]}…";
    }
}
