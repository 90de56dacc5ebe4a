using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace RENVOLOR;

/// <summary>
/// One file inside a data pack: where its bytes sit in the pack, how long it is, its content type and
/// the ETag it is served with.
/// </summary>
internal sealed record PackEntry(SafeFileHandle Handle, long Offset, long Length, string ContentType, string ETag);

/// <summary>
/// The game's data packs (<c>*.hpk</c>, the format the admin panel's world editor writes): a 48-byte
/// header starting with "HPK1" and holding the entry count, then per entry the lowercase path, the
/// original path, the offset and length of its bytes and a content code. Every pack stays open for
/// reading; when two packs hold the same path, the first in name order wins.
/// </summary>
internal sealed class DataPackArchive : IDisposable
{
    private const int HeaderSize = 48;
    private static readonly byte[] Magic = "HPK1"u8.ToArray();

    private readonly List<SafeFileHandle> _handles = [];
    private readonly Dictionary<string, PackEntry> _entries = new(StringComparer.Ordinal);

    private DataPackArchive()
    {
    }

    public int PackCount => _handles.Count;

    public int EntryCount => _entries.Count;

    /// <summary>The packs in <paramref name="directory"/>, or null when it holds none that can be read.</summary>
    public static DataPackArchive? TryLoad(string directory)
    {
        if (!Directory.Exists(directory))
        {
            return null;
        }

        var packs = Directory.GetFiles(directory, "*.hpk", SearchOption.TopDirectoryOnly);
        Array.Sort(packs, StringComparer.OrdinalIgnoreCase);
        var archive = new DataPackArchive();
        foreach (var pack in packs)
        {
            archive.Load(pack);
        }

        if (archive.PackCount > 0)
        {
            return archive;
        }

        archive.Dispose();
        return null;
    }

    public bool TryGetEntry(string lowerPath, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out PackEntry? entry)
        => _entries.TryGetValue(lowerPath, out entry);

    public void Dispose()
    {
        foreach (var handle in _handles)
        {
            handle.Dispose();
        }

        _handles.Clear();
        _entries.Clear();
    }

    /// <summary>Reads one pack's table; a pack that is not one, or is cut short, is left out whole.</summary>
    private void Load(string pack)
    {
        var found = new List<(string Path, long Offset, long Length, byte Code)>();
        long packLength;
        try
        {
            using var stream = new FileStream(pack, FileMode.Open, FileAccess.Read, FileShare.Read);
            packLength = stream.Length;
            using var reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true);
            if (packLength < HeaderSize || !reader.ReadBytes(Magic.Length).AsSpan().SequenceEqual(Magic))
            {
                return;
            }

            _ = reader.ReadUInt32();
            var count = reader.ReadUInt32();
            stream.Position = HeaderSize;
            for (uint i = 0; i < count; i++)
            {
                var path = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadUInt16()));
                _ = reader.ReadBytes(reader.ReadUInt16());
                var offset = reader.ReadInt64();
                var length = reader.ReadInt64();
                var code = reader.ReadByte();
                if (offset < HeaderSize || length < 0 || offset > packLength - length)
                {
                    return;
                }

                found.Add((path.ToLowerInvariant(), offset, length, code));
            }
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            return;
        }

        var handle = File.OpenHandle(pack, FileMode.Open, FileAccess.Read, FileShare.Read, FileOptions.Asynchronous | FileOptions.RandomAccess);
        _handles.Add(handle);
        // The ETag changes whenever the pack is rewritten: it covers the pack's name, size and time.
        var stamp = $"{Path.GetFileName(pack)}|{packLength}|{File.GetLastWriteTimeUtc(pack).Ticks}|";
        foreach (var (path, offset, length, code) in found)
        {
            var tag = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(stamp + path + "|" + offset)))[..32].ToLowerInvariant();
            _entries.TryAdd(path, new PackEntry(handle, offset, length, ContentTypeOf(code), "\"" + tag + "\""));
        }
    }

    private static string ContentTypeOf(byte code) => code switch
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
}
