using System.Buffers;
using System.Collections.Concurrent;

namespace RENVOLOR;

/// <summary>
/// Serves the game's data files, either from the data packs below the root or
/// from the directory itself. Paths on disk are matched ignoring case.
/// </summary>
internal sealed class GameFiles : IDisposable
{
    /// <summary>Header bytes in front of the embedded image in .ozj, .ozt and .ozp files.</summary>
    private const int OzjPrefixBytes = 24;
    /// <summary>
    /// The .ozt and .ozp wrappers carry a 4-byte header, so a wrapped PNG's signature starts at
    /// byte 4.
    /// </summary>
    private const int OztPrefixBytes = 4;
    private const int OzpPrefixBytes = 4;
    private readonly string _root;
    private readonly ILogger? _logger;
    private readonly DataPackArchive? _packs;

    /// <summary>The most distinct missing paths that are recorded.</summary>
    internal const int MaximumReportedMissing = 10000;
    /// <summary>
    /// Keys compare ignoring case, so paths differing only in case are logged once.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte> _reportedMissing =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A request for a .jpg, .jpeg, .tga or .png that has no match falls back to the wrapped name,
    /// e.g. "ui/logo.jpg" to "ui/logo.ozj". Used both for packs and for the disk.
    /// </summary>
    private static readonly Dictionary<string, string> FallbackExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        [".jpg"] = ".ozj",
        [".jpeg"] = ".ozj",
        [".tga"] = ".ozt",
        [".png"] = ".ozp"
    };

    /// <summary>Content types by extension; anything else is served as an octet stream.</summary>
    private static readonly Dictionary<string, string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        [".json"] = "application/json; charset=utf-8",
        [".jpg"] = "image/jpeg",
        [".jpeg"] = "image/jpeg",
        [".png"] = "image/png",
        [".ktx2"] = "image/ktx2",
        [".opus"] = "audio/ogg",
        [".wav"] = "audio/wav",
        [".mp3"] = "audio/mpeg"
    };

    /// <summary>
    /// Directory listings by full path, so the case-insensitive lookup is a
    /// dictionary hit after the first request instead of a directory traversal on
    /// every file.
    /// </summary>
    private readonly ConcurrentDictionary<string, Dictionary<string, string>?> _directories = new();

    public GameFiles(string root, ILogger? logger = null)
    {
        _root = Path.GetFullPath(root);
        _logger = logger;
        // When no packs are loaded this stays null, and every request is served from the directory
        // instead.
        _packs = DataPackArchive.TryLoad(Path.Combine(_root, "packs"));
    }

    public string Root => _root;
    public bool UsingPacks => _packs is not null;
    public int PackCount => _packs?.PackCount ?? 0;
    public int PackedEntryCount => _packs?.EntryCount ?? 0;

    /// <summary>Distinct paths the game asked for that were not in the packs.</summary>
    internal IReadOnlyCollection<string> ReportedMissing => (IReadOnlyCollection<string>)_reportedMissing.Keys;

    public void Dispose()
    {
        _packs?.Dispose();
    }

    /// <summary>
    /// Log each distinct path the game asked for that was not in the packs, at
    /// debug level and up to <see cref="MaximumReportedMissing"/> paths.
    /// </summary>
    private void ReportMissing(string relativePath)
    {
        // Once the cap is reached, new paths are no longer recorded or logged.
        if (_reportedMissing.Count >= MaximumReportedMissing || !_reportedMissing.TryAdd(relativePath, 0))
        {
            return;
        }

        _logger?.LogDebug("Data file not in the packs (the game may look elsewhere next): {Path}", relativePath);
    }

    /// <summary>
    /// Serve a relative path, or answer 404 when it does not resolve.
    /// </summary>
    public async Task ServeAsync(HttpContext context, string relativePath)
    {
        if (!await TryServeAsync(context, relativePath).ConfigureAwait(false))
        {
            // Missing paths are only reported in pack mode.
            if (_packs is not null)
            {
                ReportMissing(relativePath);
            }

            context.Response.StatusCode = StatusCodes.Status404NotFound;
        }
    }

    /// <summary>Serve a relative path if it resolves to a file; returns false otherwise.</summary>
    public async Task<bool> TryServeAsync(HttpContext context, string relativePath)
    {
        // pack-backed: the bytes are stored already unwrapped
        if (_packs is not null)
        {
            string? normalised = NormalizeRelativePath(relativePath);
            // Pack lookups need the normalised lowercase key; a null key means the path was
            // refused, which is answered as not found.
            if (normalised is not null && TryResolveInPack(_packs, normalised, out _))
            {
                await ServeFromPackAsync(context, _packs, relativePath).ConfigureAwait(false);
                return true;
            }

            return false;
        }

        string? file = Resolve(relativePath);
        if (file is null)
        {
            return false;
        }

        // Disk files are read whole and sent without an ETag or range support. They are cached for
        // one day, not marked immutable like pack entries.
        var bytes = await File.ReadAllBytesAsync(file, context.RequestAborted).ConfigureAwait(false);
        (int offset, string contentType) = Unwrap(file, bytes);

        context.Response.ContentType = contentType;
        context.Response.Headers.CacheControl = "public, max-age=86400";
        // The offset skips a wrapper header, so a valid .ozj is sent from byte 24 onward.
        await context.Response.Body.WriteAsync(bytes.AsMemory(offset), context.RequestAborted).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Serve a pack entry with its ETag, a long-lived immutable cache header and
    /// support for a single byte range; the bytes are copied directly from the
    /// pack's file handle.
    /// </summary>
    private async Task ServeFromPackAsync(HttpContext context, DataPackArchive packs, string relativePath)
    {
        string? lower = NormalizeRelativePath(relativePath);
        if (lower is null || !TryResolveInPack(packs, lower, out PackEntry? entry))
        {
            ReportMissing(relativePath);
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }

        // The ETag and cache headers are set before the 304 check, so a 304 still carries them.
        context.Response.Headers.ETag = entry.ETag;
        context.Response.Headers.CacheControl = "public, max-age=31536000, immutable";
        context.Response.Headers.AcceptRanges = "bytes";

        // `If-None-Match: *` or the exact tag answers 304
        foreach (string? tag in context.Request.Headers.IfNoneMatch)
        {
            string? trimmed = tag?.Trim();
            if (trimmed == "*" || string.Equals(trimmed, entry.ETag, StringComparison.Ordinal))
            {
                context.Response.StatusCode = StatusCodes.Status304NotModified;
                return;
            }
        }

        // Only a single byte range is honoured; other units or several ranges fall through to the
        // full body with 200.
        long length = entry.Length;
        long offset = 0;
        long count = length;
        bool partial = false;
        var range = context.Request.GetTypedHeaders().Range;
        if (range is not null && range.Unit == "bytes" && range.Ranges?.Count == 1)
        {
            Microsoft.Net.Http.Headers.RangeItemHeaderValue item = range.Ranges.First();
            // A zero-length entry cannot satisfy any range.
            if (length == 0)
            {
                context.Response.StatusCode = StatusCodes.Status416RangeNotSatisfiable;
                context.Response.Headers.ContentRange = "bytes */0";
                return;
            }

            if (item.From is not null)
            {
                offset = item.From.Value;
                // An open end or an end past the file is clamped, e.g. "bytes=100-" on 1000 bytes
                // gives 100-999, count 900.
                long to = item.To is null ? length - 1 : Math.Min(item.To.Value, length - 1);
                if (offset >= length || to < offset)
                {
                    context.Response.StatusCode = StatusCodes.Status416RangeNotSatisfiable;
                    context.Response.Headers.ContentRange = $"bytes */{length}";
                    return;
                }

                count = to - offset + 1;
            }
            else if (item.To is not null)
            {
                // A suffix range asks for the last N bytes, e.g. "bytes=-300" on 1000 bytes gives
                // offset 700, count 300. A suffix larger than the file returns the whole file.
                long suffix = item.To.Value;
                if (suffix <= 0)
                {
                    context.Response.StatusCode = StatusCodes.Status416RangeNotSatisfiable;
                    context.Response.Headers.ContentRange = $"bytes */{length}";
                    return;
                }

                count = Math.Min(suffix, length);
                offset = length - count;
            }

            partial = true;
        }

        context.Response.ContentType = entry.ContentType;
        // Content-Length is set before the HEAD check, so HEAD still reports the size that a GET
        // would send.
        context.Response.ContentLength = count;
        if (partial)
        {
            context.Response.StatusCode = StatusCodes.Status206PartialContent;
            context.Response.Headers.ContentRange = $"bytes {offset}-{offset + count - 1}/{length}";
        }

        if (HttpMethods.IsHead(context.Request.Method) || count == 0)
        {
            return;
        }

        // The buffer is at most 64 KiB, so the cast from long cannot overflow. The pool may hand
        // back a larger array, which the per-read request allows for.
        byte[] buffer = ArrayPool<byte>.Shared.Rent((int)Math.Min(64 * 1024, count));
        try
        {
            long remaining = count;
            // Entries sit at an offset inside a shared pack file; the range offset is added to it.
            long fileOffset = entry.Offset + offset;
            while (remaining > 0)
            {
                int request = (int)Math.Min(buffer.Length, remaining);
                int read = await RandomAccess.ReadAsync(entry.Handle, buffer.AsMemory(0, request), fileOffset, context.RequestAborted).ConfigureAwait(false);
                // A zero-byte read means the end of the file, and the loop stops instead of
                // spinning.
                if (read == 0)
                {
                    break;
                }

                await context.Response.Body.WriteAsync(buffer.AsMemory(0, read), context.RequestAborted).ConfigureAwait(false);
                fileOffset += read;
                remaining -= read;
            }
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }

    /// <summary>
    /// Exact path first, then the same extension fallback the disk Resolve uses.
    /// </summary>
    private static bool TryResolveInPack(DataPackArchive packs, string lowerPath, out PackEntry? entry)
    {
        if (packs.TryGetEntry(lowerPath, out entry))
        {
            return true;
        }

        string extension = Path.GetExtension(lowerPath);
        // lowerPath[..^extension.Length] cuts the extension off, e.g. "a/b.png" to "a/b", which
        // then gets ".ozp". An empty extension is not in the table.
        return FallbackExtensions.TryGetValue(extension, out string? fallback)
            && packs.TryGetEntry(lowerPath[..^extension.Length] + fallback, out entry);
    }

    /// <summary>
    /// Validate a relative path (split on '/', empty segments dropped, no '.' /
    /// '..' segments and no '\\') and return the lowercased form used as the pack
    /// key. Null means the path is unacceptable.
    /// </summary>
    private static string? NormalizeRelativePath(string? relativePath)
    {
        if (string.IsNullOrWhiteSpace(relativePath) || relativePath.Contains('\\'))
        {
            return null;
        }

        // Empty segments are dropped, so "Data//Maps/X.OZJ" becomes "data/maps/x.ozj".
        string[] parts = relativePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return null;
        }

        foreach (string part in parts)
        {
            // Dot segments are refused outright rather than resolved, so no path can climb above
            // the root.
            if (part == "." || part == "..")
            {
                return null;
            }
        }

        return string.Join('/', parts).ToLowerInvariant();
    }

    /// <summary>
    /// Figure out where the real image starts and what it is. The extension decides
    /// the format; .ozj and .ozp skip their header only when the image signature
    /// follows it, .ozt always skips it.
    /// </summary>
    internal static (int Offset, string ContentType) Unwrap(string file, byte[] bytes)
    {
        string extension = Path.GetExtension(file);

        if (extension.Equals(".ozj", StringComparison.OrdinalIgnoreCase))
        {
            // The check needs at least 26 bytes to read indices 24 and 25. Without the signature
            // the whole file is served as-is.
            bool hasJpegHeader = bytes.Length > OzjPrefixBytes + 1
                && bytes[OzjPrefixBytes] == 0xFF
                && bytes[OzjPrefixBytes + 1] == 0xD8;
            return ((hasJpegHeader ? OzjPrefixBytes : 0), "image/jpeg");
        }

        if (extension.Equals(".ozt", StringComparison.OrdinalIgnoreCase))
        {
            // Min keeps the offset within the array for files shorter than the header, since
            // AsMemory(offset) would throw past the end.
            return (Math.Min(OztPrefixBytes, bytes.Length), "image/x-tga");
        }

        if (extension.Equals(".ozp", StringComparison.OrdinalIgnoreCase))
        {
            bool hasPngHeader = bytes.Length > OzpPrefixBytes + 4
                && bytes[OzpPrefixBytes] == 0x89
                && bytes[OzpPrefixBytes + 1] == 0x50
                && bytes[OzpPrefixBytes + 2] == 0x4E
                && bytes[OzpPrefixBytes + 3] == 0x47;
            return hasPngHeader ? (OzpPrefixBytes, "image/png") : (0, "image/png");
        }

        if (extension.Equals(".tga", StringComparison.OrdinalIgnoreCase))
        {
            return (0, "image/x-tga");
        }

        return (0, ContentTypes.GetValueOrDefault(extension, "application/octet-stream"));
    }

    /// <summary>Size of the file that would be served, without reading the payload.</summary>
    public bool TryGetSize(string relativePath, out long size)
    {
        if (_packs is not null)
        {
            string? normalised = NormalizeRelativePath(relativePath);
            if (normalised is not null && TryResolveInPack(_packs, normalised, out PackEntry? entry))
            {
                // The pack entry's length is the stored, already unwrapped size.
                size = entry!.Length;
                return true;
            }

            size = 0;
            return false;
        }

        string? file = Resolve(relativePath);
        if (file is null)
        {
            size = 0;
            return false;
        }

        // For a wrapped file on disk this is the full file length, including the header that
        // Unwrap skips.
        size = new FileInfo(file).Length;
        return true;
    }

    /// <summary>
    /// The file that would be served for a request path, or null. When there is no
    /// match, an image request (.jpg, .jpeg, .tga, .png) is answered by the wrapped
    /// file with the same name (.ozj, .ozt, .ozp).
    /// </summary>
    private string? Resolve(string relativePath)
    {
        string? file = ResolveIgnoringCase(relativePath);
        if (file is not null)
        {
            return file;
        }

        string extension = Path.GetExtension(relativePath);
        return FallbackExtensions.TryGetValue(extension, out string? fallback)
            ? ResolveIgnoringCase(relativePath[..^extension.Length] + fallback)
            : null;
    }

    /// <summary>
    /// Resolve a path segment by segment, matching each entry ignoring case.
    ///
    /// Every segment must exist in its directory listing and a file must be at the
    /// end; '.', '..' and segments with '\\' are refused.
    /// </summary>
    private string? ResolveIgnoringCase(string relativePath)
    {
        string directory = _root;

        // Backslashes are refused per segment, because on Windows Path.Combine would treat them as
        // separators.
        foreach (string part in relativePath.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            if (part == "." || part == ".." || part.Contains('\\'))
            {
                return null;
            }

            // Listings are cached per directory for the life of this object, including a null for
            // a missing directory. Files added or removed later are not seen.
            Dictionary<string, string>? entries = _directories.GetOrAdd(directory, ListDirectory);
            if (entries is null || !entries.TryGetValue(part, out string? actualName))
            {
                return null;
            }

            directory = Path.Combine(directory, actualName);
        }

        // A path that ends on a directory, or an empty path, resolves to null.
        return File.Exists(directory) ? directory : null;
    }

    /// <summary>File-system entry names of a directory, keyed ignoring case, or null when the directory does not exist.</summary>
    private static Dictionary<string, string>? ListDirectory(string directory)
    {
        if (!Directory.Exists(directory))
        {
            return null;
        }

        var entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string path in Directory.EnumerateFileSystemEntries(directory))
        {
            string name = Path.GetFileName(path);
            // Where the file system allows names that differ only in case, the first one
            // enumerated wins.
            entries.TryAdd(name, name);
        }

        return entries;
    }
}
