namespace RENVOLOR.Web.Shared;

/// <summary>
/// The static assets of this library which the host page has to include.
/// </summary>
public static class Exports
{
    private const string ContentPath = "_content/RENVOLOR.Web.Shared/";

    /// <summary>
    /// Gets the style sheets: bootstrap, the open-iconic icon font (the <c>oi-*</c> classes) and our own.
    /// </summary>
    public static IEnumerable<string> Stylesheets { get; } =
    [
        ContentPath + "lib/bootstrap/css/bootstrap.min.css",
        ContentPath + "lib/open-iconic/font/css/open-iconic-bootstrap.min.css",
        ContentPath + "css/shared.css",
    ];

    /// <summary>
    /// Gets the scripts: the bootstrap bundle and the browser helpers of the shared components.
    /// </summary>
    public static IEnumerable<string> Scripts { get; } =
    [
        ContentPath + "lib/bootstrap/js/bootstrap.bundle.min.js",
        ContentPath + "js/shared.js",
    ];

    /// <summary>
    /// Gets the module name mappings of SystemJS, as pairs of module name and script path. The scripts of this library
    /// are plain scripts, so it maps none.
    /// </summary>
    public static IEnumerable<(string, string)> ScriptMappings { get; } = [];
}
