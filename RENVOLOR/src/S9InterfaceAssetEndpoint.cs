/*
 * Serves one interface asset from the "Interface/GFx" folder of the given game files. Names that
 * are rejected, and files that cannot be found or served, answer 404. A file larger than the size
 * limit answers 413 before any bytes are sent.
 */
using RENVOLOR;
using Microsoft.AspNetCore.Http;

internal static class S9InterfaceAssetEndpoint
{
    /// <summary>
    /// 32 × 1024 × 1024 = 33,554,432 bytes.
    /// </summary>
    public const long DefaultMaxBytes = 32L * 1024L * 1024L;

    public static async Task HandleAsync(HttpContext context, GameFiles s9Files, string fileName, long maxBytes = DefaultMaxBytes)
    {
        // Keeps the name to a single path segment ending in .ozg or .ozd in any case. ".." and
        // '/', '\\' or '%' anywhere are refused, so "ui/a.ozg" or "a%2Fb.ozg" gives 404.
        if (s9Files is null
            || string.IsNullOrWhiteSpace(fileName)
            || fileName.Contains("..", StringComparison.Ordinal)
            || fileName.IndexOfAny(['/', '\\', '%']) >= 0
            || (!fileName.EndsWith(".ozg", StringComparison.OrdinalIgnoreCase)
                && !fileName.EndsWith(".ozd", StringComparison.OrdinalIgnoreCase)))
        {
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }

        var relativePath = "Interface/GFx/" + fileName;
        if (!s9Files.TryGetSize(relativePath, out var length))
        {
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }
        // The comparison is strict, so a file of exactly maxBytes is still served.
        if (length > maxBytes)
        {
            context.Response.StatusCode = StatusCodes.Status413PayloadTooLarge;
            return;
        }

        if (!await s9Files.TryServeAsync(context, relativePath).ConfigureAwait(false))
            context.Response.StatusCode = StatusCodes.Status404NotFound;
    }
}
