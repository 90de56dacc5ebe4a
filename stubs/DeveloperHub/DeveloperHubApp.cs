// STAND-IN, not the real developer hub: a small local server that answers what RENVOLOR asks the hub
// (update check, latest release, update files, licence). It refuses every licence, offers no purchase
// or trial, and offers only the releases its own folder holds:
//   <releases>/<version>/manifest.json       the release's file list (version, build, files[path,size,sha256,exec])
//   <releases>/<version>/manifest.json.sig   optional signature, passed on as it is
//   <releases>/<version>/files/<path>        the files themselves
//   <releases>/<version>/notes.txt           optional release notes
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace DeveloperHub;

/// <summary>Builds the stand-in hub's web application over a releases folder.</summary>
public static class DeveloperHubApp
{
    public static WebApplication Build(string[] args, string releases)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] is null)
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        var app = builder.Build();
        var tokens = new ConcurrentDictionary<string, string>(StringComparer.Ordinal);

        // Update check: a request carrying a licence is refused (no licence is ever valid here); otherwise
        // the newest release in the folder is offered, with a token for its files.
        app.MapPost("/api/update-check", async (HttpContext context) =>
        {
            var body = await JsonNode.ParseAsync(context.Request.Body, cancellationToken: context.RequestAborted) as JsonObject;
            if (body?["licenceText"] is not null)
                return Results.Json(new { status = "refused", message = "This licence is not recognised." }, statusCode: StatusCodes.Status403Forbidden);
            if (Newest(releases) is not { } release)
                return Results.Json(new { status = "none", message = "No release is offered." }, statusCode: StatusCodes.Status404NotFound);
            var manifestBytes = await File.ReadAllBytesAsync(Path.Combine(release, "manifest.json"), context.RequestAborted);
            var manifest = JsonNode.Parse(manifestBytes)!.AsObject();
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            tokens[token] = release;
            var offer = new JsonObject
            {
                ["manifestVersion"] = manifest["version"]?.GetValue<string>(),
                ["downloadBase"] = $"{context.Request.Scheme}://{context.Request.Host}/api/update-file",
                ["token"] = token,
                ["files"] = manifest["files"]?.DeepClone(),
                ["notes"] = Notes(release),
            };
            if (manifest["buildMetadata"] is { } metadata)
                offer["buildMetadata"] = metadata.DeepClone();
            var signature = Path.Combine(release, "manifest.json.sig");
            if (File.Exists(signature))
            {
                offer["signedManifest"] = Convert.ToBase64String(manifestBytes);
                offer["manifestSignature"] = Convert.ToBase64String(await File.ReadAllBytesAsync(signature, context.RequestAborted));
            }

            return Results.Content(offer.ToJsonString(), "application/json");
        });

        // One file of the offered release, for the token the update check handed out.
        app.MapGet("/api/update-file", (HttpContext context, string path) =>
        {
            var header = context.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ", StringComparison.Ordinal) || !tokens.TryGetValue(header["Bearer ".Length..], out var release))
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            var files = Path.GetFullPath(Path.Combine(release, "files"));
            var file = Path.GetFullPath(Path.Combine(files, path));
            return file.StartsWith(files + Path.DirectorySeparatorChar, StringComparison.Ordinal) && File.Exists(file)
                ? Results.File(file, "application/octet-stream")
                : Results.NotFound();
        });

        // The latest release, in the shape of a published release (tag_name, published_at, body, html_url).
        app.MapGet("/api/latest", (HttpContext context) =>
        {
            if (Newest(releases) is not { } release)
                return Results.NotFound();
            var version = Path.GetFileName(release);
            return Results.Json(new Dictionary<string, string>
            {
                ["tag_name"] = "v" + version,
                ["published_at"] = Directory.GetLastWriteTimeUtc(release).ToString("O"),
                ["body"] = Notes(release),
                ["html_url"] = $"{context.Request.Scheme}://{context.Request.Host}/releases/{version}",
            });
        });

        // Licences: every plan request, licence, trial and purchase is refused, and no package is on offer.
        foreach (var path in new[] { "/api/licence", "/api/licence-trial", "/api/licence-checkout", "/api/request" })
            app.MapPost(path, () => Results.Json(new { ok = false, error = "The developer hub stand-in grants no licence.", errorVi = "Máy chủ thay thế không cấp giấy phép." },
                statusCode: StatusCodes.Status403Forbidden));
        app.MapGet("/api/licence-packages", () => Results.Json(new { packages = Array.Empty<object>(), providers = new { } }));
        return app;
    }

    /// <summary>The folder of the highest version that holds a manifest, or null.</summary>
    private static string? Newest(string releases) =>
        Directory.Exists(releases)
            ? Directory.GetDirectories(releases)
                .Where(folder => File.Exists(Path.Combine(folder, "manifest.json")) && Version.TryParse(Path.GetFileName(folder), out _))
                .OrderByDescending(folder => Version.Parse(Path.GetFileName(folder)))
                .FirstOrDefault()
            : null;

    private static string Notes(string release)
    {
        var notes = Path.Combine(release, "notes.txt");
        return File.Exists(notes) ? File.ReadAllText(notes).Trim() : string.Empty;
    }
}
