namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Writes the HPK packs that <see cref="ReadPackEntries"/> and the launcher's game files read.
/// </summary>
public sealed partial class WorldEditorDataService
{
    /// <summary>
    /// Writes a pack: the 48-byte header ("HPK1", the format version, the entry count), then per entry
    /// the lowercase key, the original-case path, the offset and length of its bytes and its content
    /// code, then the entries' bytes in table order. The file is replaced in one step.
    /// </summary>
    private static void WriteHpkArchive(string packPath, IReadOnlyList<(string Key, string Path, byte[] Bytes, byte ContentCode)> entries)
    {
        var utf8 = System.Text.Encoding.UTF8;
        long offset = PackHeaderSize + entries.Sum(e => 2 + utf8.GetByteCount(e.Key) + 2 + utf8.GetByteCount(e.Path) + 8 + 8 + 1);
        using var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream, utf8, leaveOpen: true))
        {
            writer.Write(PackMagicBytes);
            writer.Write(PackFormatVersion);
            writer.Write((uint)entries.Count);
            writer.Write(new byte[PackHeaderSize - PackMagicBytes.Length - 8]);
            foreach (var (key, path, bytes, contentCode) in entries)
            {
                var keyBytes = utf8.GetBytes(key);
                var pathBytes = utf8.GetBytes(path);
                writer.Write(checked((ushort)keyBytes.Length));
                writer.Write(keyBytes);
                writer.Write(checked((ushort)pathBytes.Length));
                writer.Write(pathBytes);
                writer.Write(offset);
                writer.Write((long)bytes.Length);
                writer.Write(contentCode);
                offset += bytes.Length;
            }

            foreach (var entry in entries)
            {
                writer.Write(entry.Bytes);
            }
        }

        WriteAtomic(packPath, stream.ToArray());
    }
}
