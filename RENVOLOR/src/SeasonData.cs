/*
 * Classifies game-file paths by their top-level folder name, using case-insensitive generated
 * regular expressions. It can also map a texture inside an Object folder to the same file name
 * under Item/.
 */
using System.Text.RegularExpressions;

internal static partial class SeasonData
{
    public static bool IsSeasonFolder(string relativePath)
    {
        // All leading '/' are trimmed. Either separator ends the first segment. slash > 0 needs a
        // non-empty folder followed by a separator, so "World1" alone gives false and
        // "/World1/a.bmd" tests "World1".
        var span = relativePath.AsSpan().TrimStart('/');
        var slash = span.IndexOfAny('/', '\\');
        return slash > 0 && SeasonFolder().IsMatch(span[..slash]);
    }

    public static bool IsSeasonNineOnlyMapFile(string relativePath)
    {
        var span = relativePath.AsSpan().TrimStart('/');
        var slash = span.IndexOfAny('/', '\\');
        // For example, "Object94/x" and "world101\\y" give true, but "World84/x" gives false.
        return slash > 0 && SeasonNineOnlyMapFolder().IsMatch(span[..slash]);
    }

    /// Maps a texture file directly inside a terrain-object folder (for example
    /// "Object69/tree01.jpg") to the same file name under "Item/"; anything else gives null.
    public static string? ItemFolderTextureFor(string relativePath)
    {
        // Only leading '/' are trimmed, before backslashes are converted, so "\\Object1\\a.jpg"
        // becomes "/Object1/a.jpg" and gives null.
        var normalized = relativePath.TrimStart('/').Replace('\\', '/');
        var slash = normalized.IndexOf('/', StringComparison.Ordinal);
        // Exactly one separator is allowed, so "Object69/sub/tree.jpg" gives null.
        if (slash <= 0 || normalized.IndexOf('/', slash + 1) >= 0)
            return null;

        var namespaceName = normalized[..slash];
        if (!ObjectFolder().IsMatch(namespaceName))
            return null;

        var fileName = normalized[(slash + 1)..];
        if (fileName.Length == 0 || fileName.Contains("..", StringComparison.Ordinal)
            || !TextureFile().IsMatch(fileName))
            return null;
        return "Item/" + fileName;
    }

    /// <summary>
    /// Any number after World or Object matches, plus the listed fixed folder names.
    /// </summary>
    [GeneratedRegex("^(World\\d+|Object\\d+|Monster|Item|Skill|Effect|Player|NPC|Sound|Music)$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex SeasonFolder();

    [GeneratedRegex("^(World|Object)(83|92|94|95|96|99|101|103)$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex SeasonNineOnlyMapFolder();

    [GeneratedRegex("^Object\\d+$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex ObjectFolder();

    /// <summary>
    /// Anchored only at the end, so "a.b.JPG" matches while "a.jpg.bak" does not.
    /// </summary>
    [GeneratedRegex("\\.(jpg|tga|ozj|ozt|png|ktx2)$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)]
    private static partial Regex TextureFile();
}
