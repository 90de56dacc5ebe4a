using System;
using System.IO;
using System.Net.Http;

/// <summary>
/// The updater's credential for RENVOLOR's host-administration paths: read from save/host-setup.token, or from an environment variable.
/// </summary>
internal static class UpdaterHostToken
{
    /// <summary>The updater's token, or null when neither the file nor the environment variable holds one.</summary>
    internal static string? Read(string saveDir)
    {
        try
        {
            // The file wins over the environment variable; an empty or whitespace-only file falls
            // through to it.
            var fromFile = File.ReadAllText(Path.Combine(saveDir, "host-setup.token")).Trim();
            if (fromFile.Length > 0) return fromFile;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
        var variable = Environment.GetEnvironmentVariable("RENVOLOR_HOST_SETUP_TOKEN");
        return variable is { Length: > 0 } ? variable : null;
    }

    /// <summary>Adds the updater's credential to an HttpClient's default headers (a no-op without one).</summary>
    internal static void Add(HttpClient http, string saveDir)
    {
        // The token is read again on each call, so a changed file takes effect on the next client.
        if (Read(saveDir) is { } token) http.DefaultRequestHeaders.TryAddWithoutValidation("X-RENVOLOR-Host-Token", token);
    }

    /// <summary>Adds the updater's credential to a request (for raw HttpClient.SendAsync calls that don't set their own headers).</summary>
    internal static void Add(HttpRequestMessage request, string saveDir)
    {
        if (Read(saveDir) is { } token) request.Headers.TryAddWithoutValidation("X-RENVOLOR-Host-Token", token);
    }
}
