/*
 * Locates, reads and writes world editor assets across two roots, a web data directory and a
 * server data directory, which are resolved again on every call from explicit constructor paths,
 * environment variables, configuration, host settings or probed folders. Reads try loose files in
 * the web root and then the server root, matching path segments case-insensitively and trying
 * .ozj/.ozt in place of .jpg/.jpeg/.tga. Only after that do they search HPK packs under the server
 * root. Writers encode client files (chained-key encryption for object buffers, a TGA for
 * minimaps) and place them in World{N} under each root by writing a temp file and renaming it.
 * RebuildWorldPack merges an existing world pack with the loose World{N} and Object{N} files and
 * rewrites the pack.
 */
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Frozen;
using System.IO.Compression;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.Shared.Components.TerrainEditor;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Raw read/write service for world editor assets stored as loose files or in HPK packs.
/// </summary>
public sealed partial class WorldEditorDataService
{
    /// <summary>
    /// Loose .ozj files carry this many bytes ahead of the JPEG data; Unwrap drops them only when
    /// the file is longer than this.
    /// </summary>
    private const int OzjPrefixBytes = 24;
    private const int OztPrefixBytes = 4; // OZT header stamp size
    /// <summary>
    /// Pack readers seek here once they have read the magic, one skipped UInt32 and the entry
    /// count. Entry headers therefore always start at byte 48, and any header bytes in between are
    /// never read.
    /// </summary>
    private const int PackHeaderSize = 48;
    private const uint PackFormatVersion = 1;
    /// <summary>
    /// Starting key and per-byte step for the chained key in EncryptMapBuffer; the byte casts make
    /// all of its arithmetic wrap modulo 256.
    /// </summary>
    private const byte InitialMapKey = 94;
    private const byte MapKeyIncrement = 61;

    /// <summary>
    /// Compared byte by byte with the first four bytes of each pack; a pack that does not match is
    /// skipped when reading and ignored when merging.
    /// </summary>
    private static readonly byte[] PackMagicBytes = "HPK1"u8.ToArray();
    // Placeholder key; supply the real map XOR key.
    private static readonly byte[] MapXorKey = [0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00];

    /// <summary>
    /// Maps listed here share the folder given as the value; any other map uses mapNumber + 1 (see
    /// GetWorldFolderNumber).
    /// </summary>
    private static readonly FrozenDictionary<short, int> SharedWorldFolders = new Dictionary<short, int>
    {
        [9] = 10, [32] = 10,
        [11] = 12, [12] = 12, [13] = 12, [14] = 12, [15] = 12, [16] = 12, [17] = 12, [52] = 12,
        [18] = 19, [19] = 19, [20] = 19, [21] = 19, [22] = 19, [23] = 19, [53] = 19,
        [24] = 25, [25] = 25, [26] = 25, [27] = 25, [28] = 25, [29] = 25, [36] = 25,
        [45] = 47, [46] = 47, [47] = 47, [48] = 47, [49] = 47, [50] = 47,
    }.ToFrozenDictionary();

    /// <summary>
    /// When a requested .jpg, .jpeg or .tga file is missing, TryResolveLooseFile retries the same
    /// name with the mapped extension, matched without regard to case.
    /// </summary>
    private static readonly FrozenDictionary<string, string> FallbackExtensions =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = ".ozj",
            [".jpeg"] = ".ozj",
            [".tga"] = ".ozt",
        }.ToFrozenDictionary(StringComparer.OrdinalIgnoreCase);

    private readonly IHostSettingsService? _hostSettings;
    private readonly IConfiguration? _configuration;
    private readonly ILogger<WorldEditorDataService>? _logger;
    /// <summary>
    /// Set only by the path-taking constructor. If either one is non-null, ResolveDirectories
    /// returns both exactly as stored, even when the other is null, and does no other lookup.
    /// </summary>
    private readonly string? _explicitServerDataDir;
    private readonly string? _explicitWebDataDir;

    /// <summary>
    /// Every dependency is optional. With none given, ResolveDirectories falls back to environment
    /// variables and probed folders, and write failures go unlogged.
    /// </summary>
    public WorldEditorDataService(IHostSettingsService? hostSettings = null, IConfiguration? configuration = null, ILogger<WorldEditorDataService>? logger = null)
    {
        _hostSettings = hostSettings;
        _configuration = configuration;
        _logger = logger;
    }

    /// <summary>
    /// Pins both roots and skips all lookup; no logger is set, so IO errors caught in
    /// WriteWorldFileToRoots are not logged.
    /// </summary>
    public WorldEditorDataService(string serverDataDirectory, string webDataDirectory)
    {
        _explicitServerDataDir = serverDataDirectory;
        _explicitWebDataDir = webDataDirectory;
    }

    /// <summary>
    /// Examples: map 13 gives folder 12 from the table, while map 0 gives folder 1 and map 40 gives
    /// folder 41 by the +1 default.
    /// </summary>
    public static int GetWorldFolderNumber(short mapNumber) =>
        SharedWorldFolders.GetValueOrDefault(mapNumber, mapNumber + 1);

    // Additive key with XOR, the key chained from each encrypted byte.
    public static byte[] EncryptMapBuffer(ReadOnlySpan<byte> rawData)
    {
        // Works on a copy, so the caller's span is untouched; empty input yields an empty array.
        var encryptedData = rawData.ToArray();
        byte key = InitialMapKey;

        for (int i = 0; i < encryptedData.Length; i++)
        {
            // Each byte gets the running key added, wrapping at 256, and is then XORed with the
            // key byte at i modulo the key length, so the key bytes repeat every 16 positions.
            encryptedData[i] = (byte)((encryptedData[i] + key) ^ MapXorKey[i % MapXorKey.Length]);
            // The next key comes from this byte's ciphertext, not its plaintext. If ciphertext
            // byte 0 were 200, byte 1 would use key (200 + 61) mod 256 = 5, so a change to one
            // byte alters every byte after it.
            key = (byte)(encryptedData[i] + MapKeyIncrement);
        }

        return encryptedData;
    }

    /// <summary>Encodes RGBA pixels as an uncompressed 32-bit TGA image.</summary>
    public static byte[] EncodeUncompressedTga(ReadOnlySpan<byte> rgba, int width, int height)
    {
        // A 2x3 image needs exactly 24 RGBA bytes; any other length, or a zero or negative size,
        // is rejected before anything is allocated.
        var expectedLen = width * height * 4;
        if (width <= 0 || height <= 0 || rgba.Length != expectedLen)
            throw new ArgumentException($"Expected {expectedLen} RGBA bytes for {width}x{height} TGA.", nameof(rgba));

        // An 18-byte TGA header comes first. Fields not set below stay zero: no image ID, no
        // colour map and a 0,0 origin.
        var tga = new byte[18 + expectedLen];
        tga[2] = 2; // uncompressed BGR
        BinaryPrimitives.WriteUInt16LittleEndian(tga.AsSpan(12, 2), (ushort)width);
        BinaryPrimitives.WriteUInt16LittleEndian(tga.AsSpan(14, 2), (ushort)height);
        // 32 bits per pixel; together with descriptor 0x08 this gives 8 alpha bits per pixel.
        tga[16] = 32;
        tga[17] = 0x08; // bottom-left origin
        var p = 18;
        // The origin is bottom-left, so the last RGBA row is written first. For a 2x2 image the
        // output holds row 1 and then row 0, each pixel swizzled to BGRA.
        for (var y = height - 1; y >= 0; y--)
        {
            var row = y * width * 4;
            for (var x = 0; x < width; x++)
            {
                var i = row + x * 4;
                tga[p++] = rgba[i + 2]; // B
                tga[p++] = rgba[i + 1]; // G
                tga[p++] = rgba[i];     // R
                tga[p++] = rgba[i + 3]; // A
            }
        }

        return tga;
    }

    /// <summary>
    /// Only loose files in the web or server root are checked, never packs, so a world stored only
    /// in an HPK reports false.
    /// </summary>
    public bool HasWorldAssets(short mapNumber)
    {
        var worldFolder = GetWorldFolderNumber(mapNumber);
        return TryResolveDataFilePath($"World{worldFolder}/TerrainHeight.OZB") != null;
    }

    /// <summary>
    /// Attempts to read an asset from loose files first, then fallback to packed archives.
    /// Strips the OZJ/OZT prefixes from loose files.
    /// </summary>
    public async Task<(byte[] Bytes, string ContentType)?> TryReadDataBytesAsync(string relativePath, CancellationToken cancellationToken)
    {
        // Backslashes are normalised, and any request with a "." or ".." segment, a NUL or an
        // invalid file-name character returns null, so lookups stay under the roots.
        var parts = SanitizePathParts(relativePath);
        if (parts == null || parts.Length == 0)
            return null;

        var (serverDataDir, webDataDir) = ResolveDirectories();

        // The web root wins over the server root; a file present in both is always served from the
        // web root.
        foreach (var root in new[] { webDataDir, serverDataDir })
        {
            if (string.IsNullOrWhiteSpace(root) || !Directory.Exists(root)) continue;

            var filePath = TryResolveLooseFile(root, parts);
            if (filePath != null)
            {
                var raw = await File.ReadAllBytesAsync(filePath, cancellationToken).ConfigureAwait(false);
                // The resolved path may carry a fallback extension; a request for TerrainLight.jpg
                // can find TerrainLight.ozj, and Unwrap strips its prefix because it goes by the
                // real extension.
                return Unwrap(filePath, raw);
            }
        }

        // Packs are consulted only under the server root, and only after no loose file matched in
        // either root.
        if (!string.IsNullOrWhiteSpace(serverDataDir))
        {
            var packsDir = Path.Combine(serverDataDir, "packs");
            if (!Directory.Exists(packsDir))
            {
                // If Data/packs does not exist, a packs folder beside the data directory is tried
                // instead.
                packsDir = Path.GetFullPath(Path.Combine(serverDataDir, "..", "packs"));
            }

            if (Directory.Exists(packsDir))
            {
                // Segments are joined with '/' to match the keys stored in packs; TryReadFromPacks
                // lowercases the result.
                var hit = TryReadFromPacks(packsDir, string.Join('/', parts));
                if (hit is { } v)
                {
                    return v;
                }
            }
        }

        return null;
    }

    // ---------------------------------------------------------------------------------
    // WRITERS (encrypt + write through)
    // ---------------------------------------------------------------------------------

    public IReadOnlyList<string> WriteClientAttributes(short mapNumber, ReadOnlySpan<byte> tileAttributes)
    {
        // The encoded bytes come from TerrainFileConverter and are written unchanged to both roots
        // as EncTerrain{folder}.att.
        var fileBytes = TerrainFileConverter.ToClientFile(tileAttributes, mapNumber);
        var worldFolder = GetWorldFolderNumber(mapNumber);
        return WriteWorldFileToRoots(worldFolder, $"EncTerrain{worldFolder}.att", fileBytes);
    }

    public IReadOnlyList<string> WriteClientObjects(short mapNumber, ReadOnlySpan<byte> rawObjectData)
    {
        // Length must be 4 plus a whole multiple of 30. A 64-byte buffer passes because (64 - 4) %
        // 30 = 0, while a 50-byte buffer fails because the remainder is 16.
        if (rawObjectData.Length < 4 || ((rawObjectData.Length - 4) % 30) != 0)
            throw new ArgumentException("Invalid world object buffer length.", nameof(rawObjectData));

        // The whole buffer, including the first 4 bytes, goes through the chained-key encryption
        // before it is written.
        var fileBytes = EncryptMapBuffer(rawObjectData);
        var worldFolder = GetWorldFolderNumber(mapNumber);
        return WriteWorldFileToRoots(worldFolder, $"EncTerrain{worldFolder}.obj", fileBytes);
    }

    public IReadOnlyList<string> WriteClientLightMap(short mapNumber, byte[] jpegBytes)
    {
        // Only the JPEG start-of-image marker FF D8 and a minimum length of 4 are checked; the
        // payload is stored as-is with no .ozj prefix.
        if (jpegBytes == null || jpegBytes.Length < 4 || jpegBytes[0] != 0xFF || jpegBytes[1] != 0xD8)
            throw new ArgumentException("Invalid JPEG lightmap payload.", nameof(jpegBytes));

        var worldFolder = GetWorldFolderNumber(mapNumber);
        return WriteWorldFileToRoots(worldFolder, "TerrainLight.jpg", jpegBytes);
    }

    public IReadOnlyList<string> WriteClientMinimap(short mapNumber, ReadOnlySpan<byte> rgbaBytes, int width, int height)
    {
        // Throws before any file is touched if the RGBA length does not match width * height * 4.
        var tga = EncodeUncompressedTga(rgbaBytes, width, height);
        var worldFolder = GetWorldFolderNumber(mapNumber);
        var worldDir = $"World{worldFolder}";
        var written = new List<string>();

        var (serverDataDir, webDataDir) = ResolveDirectories();

        // mini_map.tga goes to the web data root, mini_map.ozt (prefix + TGA) to the server data root.
        if (!string.IsNullOrWhiteSpace(webDataDir))
        {
            var path = Path.Combine(webDataDir, worldDir, "mini_map.tga");
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            WriteAtomic(path, tga);
            written.Add(path);
        }

        if (!string.IsNullOrWhiteSpace(serverDataDir))
        {
            // The four prefix bytes stay zero, and Unwrap discards them on read. This writer does
            // not catch IO errors, so a failed write throws and the minimap may then exist in only
            // one root.
            var ozt = new byte[OztPrefixBytes + tga.Length];
            tga.CopyTo(ozt.AsSpan(OztPrefixBytes));
            var oztPath = Path.Combine(serverDataDir, worldDir, "mini_map.ozt");
            Directory.CreateDirectory(Path.GetDirectoryName(oztPath)!);
            WriteAtomic(oztPath, ozt);
            written.Add(oztPath);
        }

        // Only paths actually written are returned; the list is empty when neither root is
        // configured.
        return written;
    }

    /// <summary>
    /// Merges every file under <c>Data/World{N}</c> and <c>Data/Object{N}</c> into
    /// <c>Data/packs/world{N}.hpk</c>. Existing pack entries are loaded first, then
    /// loose assets override them.
    /// </summary>
    public (string PackPath, int EntryCount) RebuildWorldPack(short mapNumber)
    {
        // Maps that share a folder also share one pack; maps 11 to 17 and 52 all rebuild
        // world12.hpk.
        var worldFolder = GetWorldFolderNumber(mapNumber);
        var (serverDataDir, webDataDir) = ResolveDirectories();
        // The pack goes under the server root if one is configured, otherwise under the web root.
        var dataDir = string.IsNullOrWhiteSpace(serverDataDir) ? webDataDir : serverDataDir;
        if (string.IsNullOrWhiteSpace(dataDir))
            throw new InvalidOperationException("No data directory is configured.");

        // Same placement rule as reading: Data/packs, or a packs folder beside the data directory
        // when only that one exists. The folder is created if neither exists.
        var packsDir = Path.Combine(dataDir, "packs");
        if (!Directory.Exists(packsDir))
        {
            var solutionPacks = Path.GetFullPath(Path.Combine(dataDir, "..", "packs"));
            if (Directory.Exists(solutionPacks)) packsDir = solutionPacks;
        }

        Directory.CreateDirectory(packsDir);
        var packPath = Path.Combine(packsDir, $"world{worldFolder}.hpk");

        // Entries are keyed by the lowercased relative path with ordinal comparison, so files
        // differing only in case collapse into one entry.
        var entries = new Dictionary<string, (string Path, byte[] Bytes, byte ContentCode)>(StringComparer.Ordinal);

        // Entries from the old pack are loaded first, so files that no longer exist on disk
        // survive the rebuild.
        if (File.Exists(packPath))
            ReadPackEntries(packPath, entries);

        // The server root is merged before the web root, so for the same key the web copy
        // overwrites both the server copy and the old pack entry.
        foreach (var root in new[] { serverDataDir, webDataDir })
        {
            if (string.IsNullOrWhiteSpace(root) || !Directory.Exists(root)) continue;

            foreach (var folder in new[] { $"World{worldFolder}", $"Object{worldFolder}" })
            {
                var dir = Path.Combine(root, folder);
                if (!Directory.Exists(dir)) continue;

                foreach (var filePath in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                {
                    // Keys are relative to the root with forward slashes, for example
                    // World12/TerrainLight.jpg, which matches how TryReadDataBytesAsync joins
                    // request segments.
                    var rel = Path.GetRelativePath(root, filePath).Replace('\\', '/');
                    var raw = File.ReadAllBytes(filePath);
                    // Loose .ozj and .ozt files are stored without their prefixes, so packed data
                    // is plain JPEG or TGA under the original .ozj/.ozt name.
                    var (bytes, contentType) = Unwrap(filePath, raw);
                    // The lowercased key is used for lookups, while the original-case path is
                    // stored alongside it.
                    entries[rel.ToLowerInvariant()] = (rel, bytes, EncodeContentType(contentType));
                }
            }
        }

        // Ordinal key order makes the entry order of the rewritten pack depend only on its
        // contents.
        var sorted = entries
            .OrderBy(kv => kv.Key, StringComparer.Ordinal)
            .Select(kv => (kv.Key, kv.Value.Path, kv.Value.Bytes, kv.Value.ContentCode))
            .ToList();

        // The pack file is rewritten in full from the merged entries; the returned count includes
        // entries carried over from the old pack.
        WriteHpkArchive(packPath, sorted);
        return (packPath, sorted.Count);
    }

    // ---------------------------------------------------------------------------------
    // INTERNAL HELPERS
    // ---------------------------------------------------------------------------------

    private static string[]? SanitizePathParts(string relativePath)
    {
        // NUL is rejected on its own because some platforms do not list it among invalid file-name
        // characters.
        if (string.IsNullOrWhiteSpace(relativePath) || relativePath.IndexOf('\0') >= 0)
            return null;

        // Empty segments are dropped, so "World1//a.ozb" and "/World1/a.ozb" both yield [World1,
        // a.ozb].
        var parts = relativePath.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
        foreach (var part in parts)
        {
            if (part is "." or "..")
                return null;
            if (part.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
        }

        return parts;
    }

    private static string? TryResolveLooseFile(string root, string[] parts)
    {
        var parent = root;
        // Every segment but the last must be an existing directory, matched without regard to
        // case; one miss ends the search.
        for (var i = 0; i < parts.Length - 1; i++)
        {
            var dir = FindEntryCaseInsensitive(parent, parts[i], directoriesOnly: true);
            if (dir == null)
                return null;
            parent = dir;
        }

        var fileName = parts[^1];
        var exact = FindEntryCaseInsensitive(parent, fileName, directoriesOnly: false);
        if (exact != null)
            return exact;

        // The fallback is tried only after the exact name fails, so a real .jpg always beats a
        // .ozj with the same stem.
        var ext = Path.GetExtension(fileName);
        if (FallbackExtensions.TryGetValue(ext, out var fallbackExt))
        {
            var alt = FindEntryCaseInsensitive(parent, Path.ChangeExtension(fileName, fallbackExt), directoriesOnly: false);
            if (alt != null)
                return alt;
        }

        return null;
    }

    private static string? FindEntryCaseInsensitive(string parentDir, string targetName, bool directoriesOnly)
    {
        // The exact-case path is probed first, which avoids listing the directory on
        // case-sensitive file systems when the casing already matches.
        var exact = Path.Combine(parentDir, targetName);
        if (directoriesOnly ? Directory.Exists(exact) : File.Exists(exact))
            return exact;

        if (!Directory.Exists(parentDir))
            return null;

        // If several entries differ only in case, the first one enumerated is returned, which
        // depends on file-system order.
        foreach (var item in directoriesOnly
            ? Directory.EnumerateDirectories(parentDir)
            : Directory.EnumerateFiles(parentDir))
        {
            if (string.Equals(Path.GetFileName(item), targetName, StringComparison.OrdinalIgnoreCase))
                return item;
        }

        return null;
    }

    private static (byte[] Bytes, string ContentType) Unwrap(string filePath, byte[] raw)
    {
        var lower = Path.GetExtension(filePath).ToLowerInvariant();
        // The prefix is removed only when the file is longer than it. A shorter .ozj or .ozt falls
        // through to the switch, which returns its bytes unchanged as application/octet-stream.
        if (lower == ".ozj" && raw.Length > OzjPrefixBytes)
            return (raw[OzjPrefixBytes..], "image/jpeg");
        if (lower == ".ozt" && raw.Length > OztPrefixBytes)
            return (raw[OztPrefixBytes..], "image/tga");

        var contentType = lower switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".tga" => "image/tga",
            ".json" => "application/json; charset=utf-8",
            _ => "application/octet-stream",
        };

        return (raw, contentType);
    }

    private static (byte[] Bytes, string ContentType)? TryReadFromPacks(string packsDir, string relativeLower)
    {
        // Lowercased here so the ordinal comparison below matches the lowercase keys that
        // RebuildWorldPack writes.
        var key = relativeLower.ToLowerInvariant();
        var packFiles = Directory.GetFiles(packsDir, "*.hpk", SearchOption.TopDirectoryOnly);
        // Deterministic order so repeated reads match.
        Array.Sort(packFiles, StringComparer.OrdinalIgnoreCase);

        foreach (var packPath in packFiles)
        {
            using var fs = new FileStream(packPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Files too short for a header, or without the magic, are skipped rather than treated
            // as errors.
            if (fs.Length < PackHeaderSize)
                continue;

            using var reader = new BinaryReader(fs, System.Text.Encoding.UTF8, leaveOpen: true);
            var magic = reader.ReadBytes(PackMagicBytes.Length);
            if (magic.Length != PackMagicBytes.Length || magic[0] != PackMagicBytes[0] || magic[1] != PackMagicBytes[1] ||
                magic[2] != PackMagicBytes[2] || magic[3] != PackMagicBytes[3])
                continue;

            // A UInt32 between the magic and the entry count is read and ignored.
            _ = reader.ReadUInt32();
            var fileCount = reader.ReadUInt32();
            // Entry headers are read from byte 48 onward.
            fs.Position = PackHeaderSize;

            // Each entry header holds a UInt16-prefixed UTF-8 path, a second UInt16-prefixed
            // field, Int64 offset, Int64 length and a one-byte content code.
            for (uint i = 0; i < fileCount; i++)
            {
                var pathLength = reader.ReadUInt16();
                var path = System.Text.Encoding.UTF8.GetString(reader.ReadBytes(pathLength));
                var hashLength = reader.ReadUInt16();
                // Here the second field is only skipped; ReadPackEntries reads the same field as
                // the entry's original-case path.
                _ = reader.ReadBytes(hashLength);
                var offset = reader.ReadInt64();
                var length = reader.ReadInt64();
                var contentCode = reader.ReadByte();

                // The first matching entry in the first matching pack wins, with packs taken in
                // the sorted order above.
                if (!string.Equals(path, key, StringComparison.Ordinal))
                    continue;

                // Seeking to the data ends the header walk, which is fine because the method
                // returns right after; checked throws on entries larger than int.MaxValue.
                fs.Position = offset;
                var bytes = reader.ReadBytes(checked((int)length));
                return (bytes, DecodePackContentType(contentCode));
            }
        }

        return null;
    }

    /// <summary>
    /// Code 2 comes back as image/x-tga, while loose TGA files are served as image/tga;
    /// EncodeContentType maps both to 2.
    /// </summary>
    private static string DecodePackContentType(byte contentCode) => contentCode switch
    {
        1 => "image/jpeg",
        2 => "image/x-tga",
        3 => "application/json; charset=utf-8",
        4 => "image/png",
        5 => "audio/ogg",
        6 => "audio/wav",
        7 => "audio/mpeg",
        8 => "image/ktx2",
        _ => "application/octet-stream",
    };

    /// <summary>
    /// Unknown types map to 0, which DecodePackContentType turns into application/octet-stream.
    /// </summary>
    private static byte EncodeContentType(string contentType) => contentType switch
    {
        "image/jpeg" => 1,
        "image/tga" or "image/x-tga" => 2,
        "application/json; charset=utf-8" => 3,
        "image/png" => 4,
        "audio/ogg" => 5,
        "audio/wav" => 6,
        "audio/mpeg" => 7,
        "image/ktx2" => 8,
        _ => 0,
    };

    private static void ReadPackEntries(string packPath, Dictionary<string, (string Path, byte[] Bytes, byte ContentCode)> entries)
    {
        using var fs = new FileStream(packPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        if (fs.Length < PackHeaderSize)
            return;

        using var reader = new BinaryReader(fs, System.Text.Encoding.UTF8, leaveOpen: true);
        var magic = reader.ReadBytes(PackMagicBytes.Length);
        if (magic.Length != PackMagicBytes.Length || magic[0] != PackMagicBytes[0] || magic[1] != PackMagicBytes[1] ||
            magic[2] != PackMagicBytes[2] || magic[3] != PackMagicBytes[3])
            return;

        _ = reader.ReadUInt32();
        var fileCount = reader.ReadUInt32();
        fs.Position = PackHeaderSize;

        // All headers are collected first because reading each entry's data moves the stream away
        // from the header table.
        var headers = new List<(string Path, string RelativePath, long Offset, long Length, byte ContentCode)>((int)fileCount);
        for (uint i = 0; i < fileCount; i++)
        {
            var pathLength = reader.ReadUInt16();
            var path = System.Text.Encoding.UTF8.GetString(reader.ReadBytes(pathLength));
            var hashLength = reader.ReadUInt16();
            // This second field becomes the stored original-case path, in the same slot that
            // RebuildWorldPack fills with the on-disk relative path.
            var relativePath = System.Text.Encoding.UTF8.GetString(reader.ReadBytes(hashLength));
            var offset = reader.ReadInt64();
            var length = reader.ReadInt64();
            var contentCode = reader.ReadByte();
            headers.Add((path, relativePath, offset, length, contentCode));
        }

        foreach (var (path, relativePath, offset, length, contentCode) in headers)
        {
            fs.Position = offset;
            var bytes = reader.ReadBytes(checked((int)length));
            // Keys from the pack are used exactly as stored, so loose files override them only
            // when their lowercased keys are identical.
            entries[path] = (relativePath, bytes, contentCode);
        }
    }

    private static void WriteAtomic(string destinationPath, byte[] bytes)
    {
        // The temp file sits next to the destination with a random suffix, so concurrent writers
        // do not share it. The destination is then replaced by renaming a fully written file
        // rather than by writing into it.
        var tempPath = $"{destinationPath}.{Guid.NewGuid():N}.tmp";
        File.WriteAllBytes(tempPath, bytes);
        File.Move(tempPath, destinationPath, overwrite: true);
    }

    /// <summary>
    /// Returns the first candidate that is a non-blank path to an existing directory, or null if
    /// none is.
    /// </summary>
    private static string? FindFirstExistingDir(params string[] candidates)
    {
        foreach (var candidate in candidates)
        {
            if (!string.IsNullOrWhiteSpace(candidate) && Directory.Exists(candidate))
                return candidate;
        }

        return null;
    }

    private (string? ServerDataDir, string? WebDataDir) ResolveDirectories()
    {
        // Explicit constructor paths short-circuit all other sources, even when only one of the
        // two was given.
        if (_explicitServerDataDir != null || _explicitWebDataDir != null)
            return (_explicitServerDataDir, _explicitWebDataDir);

        // For each root the environment variable takes precedence over configuration; later steps
        // fill only a root that is still null.
        var serverDataDir = Environment.GetEnvironmentVariable("RENVOLOR_DATA_PATH")
            ?? _configuration?["RENVOLOR:DataPath"];
        var webDataDir = Environment.GetEnvironmentVariable("RENVOLOR_WEB_DATA_PATH")
            ?? _configuration?["RENVOLOR:WebDataPath"];

        if (_hostSettings != null)
        {
            var settings = _hostSettings.Load();
            // The repository root is the parent of the settings file's folder, falling back to the
            // parent of the app base directory. A "web" folder there is preferred, otherwise one
            // beside the base directory is used.
            var repoRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_hostSettings.SettingsFilePath) ?? AppContext.BaseDirectory, ".."));
            var serverRoot = Directory.Exists(Path.Combine(repoRoot, "web"))
                ? Path.Combine(repoRoot, "web")
                : Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "web"));
            // Host-settings paths are used even when the folders do not exist; only the probes
            // below require an existing directory.
            serverDataDir ??= Path.GetFullPath(Path.Combine(serverRoot, settings.DataPath));
            webDataDir ??= Path.GetFullPath(Path.Combine(serverRoot, settings.WebRoot, "data"));
        }

        // Last resort: the first existing Data folder among these probes, relative to the app base
        // and the current directory.
        serverDataDir ??= FindFirstExistingDir(
            Path.Combine(AppContext.BaseDirectory, "Data"),
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "Data")),
            Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "Data")),
            Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "server", "src", "bin", "Data")));

        // Probed the same way for the web data folder; the root stays null if nothing exists.
        webDataDir ??= FindFirstExistingDir(
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "web", "wwwroot", "data")),
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "client", "web", "public", "data")),
            Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), "client", "web", "public", "data")));

        return (serverDataDir, webDataDir);
    }

    /// <summary>
    /// Resolves loose files with the same rules and order as TryReadDataBytesAsync, but returns
    /// only the path and never looks in packs.
    /// </summary>
    private string? TryResolveDataFilePath(string relativePath)
    {
        var parts = SanitizePathParts(relativePath);
        if (parts == null || parts.Length == 0)
            return null;

        var (serverDataDir, webDataDir) = ResolveDirectories();

        foreach (var root in new[] { webDataDir, serverDataDir })
        {
            if (string.IsNullOrWhiteSpace(root) || !Directory.Exists(root))
                continue;

            var filePath = TryResolveLooseFile(root, parts);
            if (filePath != null)
                return filePath;
        }

        return null;
    }

    private IReadOnlyList<string> WriteWorldFileToRoots(int folder, string fileName, byte[] bytes)
    {
        var worldDir = $"World{folder}";
        var written = new List<string>();
        var (serverDataDir, webDataDir) = ResolveDirectories();

        // Web first, then server; a root is used whenever it is non-blank, and its World{folder}
        // directory is created even if the root itself did not exist.
        foreach (var root in new[] { webDataDir, serverDataDir })
        {
            if (string.IsNullOrWhiteSpace(root)) continue;
            try
            {
                var targetDir = Path.Combine(root, worldDir);
                Directory.CreateDirectory(targetDir);
                var targetPath = Path.Combine(targetDir, fileName);
                WriteAtomic(targetPath, bytes);
                written.Add(targetPath);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // IO and access errors are logged per root and skipped, so one failing root does
                // not stop the other; other exceptions still propagate.
                _logger?.LogWarning(ex, "Could not write world editor file {FileName} under {Root}", fileName, root);
            }
        }

        return written;
    }
}
