using System.IO;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Locates the pictures of the site's themes and gives the URLs of their files.
/// </summary>
public sealed class WebsiteThemePictures
{
    /// <summary>Dedicated, limited URL for the theme pictures; no public or state directories are exposed.</summary>
    public const string RequestPath = "/images/portal-themes";

    /// <summary>Sets the directory once it is known to exist.</summary>
    /// <param name="directory">Fullpath to a directory with the theme image files.</param>
    public WebsiteThemePictures(string? directory) =>
        Directory = directory is not null && System.IO.Directory.Exists(directory) ? Path.GetFullPath(directory) : null;

    /// <summary>Directory with the theme picture files, or <c>null</c> if there is none.</summary>
    public string? Directory { get; }

    /// <summary>Name of the file for a theme. <see cref="WebsiteTheme.Classic"/> has no picture of its own.</summary>
    public static string FileName(WebsiteTheme theme) =>
        (theme == WebsiteTheme.Classic ? WebsiteTheme.Ember : theme).ToString().ToLowerInvariant() + ".webp";

    /// <summary>
    /// Locates the picture directory: first the web root beside the base and the current directory,
    /// then the client's public folder, walking upward from the current and the base directory.
    /// </summary>
    public static string? FindDirectory(string baseDirectory, string currentDirectory, string? webRoot)
    {
        var full = Path.Combine("images", "portal-themes");
        // A rooted web root makes Path.Combine drop the parts before it, so an absolute setting is
        // used as is.
        var explicit_ = string.IsNullOrWhiteSpace(webRoot) ? "wwwroot" : webRoot;
        foreach (var root in new[] { baseDirectory, currentDirectory })
        {
            // A base of /app/bin gives /app/web/wwwroot/images/portal-themes.
            var candidate = Path.GetFullPath(Path.Combine(root, "..", "web", explicit_, full));
            if (System.IO.Directory.Exists(candidate)) return candidate;
        }
        // The upward walk tries the current directory before the base directory, the reverse of
        // the loop above.
        foreach (var start in new[] { currentDirectory, baseDirectory })
            for (var directory = new DirectoryInfo(start); directory is not null; directory = directory.Parent)
            {
                // Walks up to the file-system root, checking
                // client/web/public/images/portal-themes at each level.
                var candidate = Path.Combine(directory.FullName, "client", "web", "public", full);
                if (System.IO.Directory.Exists(candidate)) return candidate;
            }
        return null;
    }

    /// <summary>The picture directory of the host we are running in; absent directories mean the text-only fallback of every view.</summary>
    public static WebsiteThemePictures Resolve()
    {
        string? webRoot = null;
        try
        {
            // A missing, unreadable or malformed settings file falls back to wwwroot. Other
            // exceptions still propagate.
            webRoot = HostSettingsStore.TryLoad(HostSettingsStore.ResolveDefaultPath(AppContext.BaseDirectory))?.WebRoot;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException) { }
        return new(FindDirectory(AppContext.BaseDirectory, System.IO.Directory.GetCurrentDirectory(), webRoot));
    }

    /// <summary>
    /// URL of the file of the theme, or <c>null</c> while it is not on disk: every view falls back to the plain
    /// styling of the theme in that case, so a site without pictures does not break.
    /// </summary>
    public string? UrlFor(WebsiteTheme theme)
    {
        // Classic resolves to ember.webp.
        var file = FileName(theme);
        // Checked on each call, so a file added while running is picked up. Example result:
        // "images/portal-themes/jade.webp", with no leading slash.
        return Directory is not null && File.Exists(Path.Combine(Directory, file))
            ? RequestPath.TrimStart('/') + "/" + file
            : null;
    }
}

/// <summary>Maps the theme-picture URL straight to its directory, read-only.</summary>
public static class WebsiteThemePicturesExtensions
{
    /// <summary>Enables serving of the fixed, read-only theme-picture URL only.</summary>
    public static IApplicationBuilder UseWebsiteThemePictures(this IApplicationBuilder app)
    {
        // Without a directory no middleware is added, and UrlFor then always returns null.
        var directory = app.ApplicationServices.GetService<WebsiteThemePictures>()?.Directory;
        return directory is null ? app : app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(directory),
            RequestPath = WebsiteThemePictures.RequestPath
        });
    }
}
