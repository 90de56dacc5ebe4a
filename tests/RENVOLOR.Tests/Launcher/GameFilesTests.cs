/*
 * Serves files from a data pack through GameFiles and checks its HTTP behaviour. PackWith writes a
 * pack holding one file under a temp folder, and GetAsync sends one GET with a single header and
 * captures the response in memory. The tests cover byte ranges, ETag revalidation and ranges past
 * the end.
 */
using System.Text;
using Microsoft.AspNetCore.Http;

namespace RENVOLOR.Tests.Launcher;

public class GameFilesTests
{
    /// <summary>Writes one data pack (the admin panel's .hpk layout) holding <paramref name="path"/>.</summary>
    private static string PackWith(string path, byte[] content)
    {
        var root = Directory.CreateTempSubdirectory("renvolor-gamefiles").FullName;
        Directory.CreateDirectory(Path.Combine(root, "packs"));
        using var writer = new BinaryWriter(File.Create(Path.Combine(root, "packs", "world1.hpk")));
        // The key is stored lowercased, so a request path in another case still finds the file.
        var key = Encoding.UTF8.GetBytes(path.ToLowerInvariant());
        writer.Write("HPK1"u8);
        writer.Write(1u);
        writer.Write(1u);
        // The fixed header is 4 + 4 + 4 + 36 = 48 bytes.
        writer.Write(new byte[36]);
        writer.Write((ushort)key.Length);
        writer.Write(key);
        writer.Write((ushort)key.Length);
        writer.Write(key);
        // The content offset is the header plus this one entry, so it points just past the entry.
        // For "a.json" (6 bytes) it is 48 + 2 + 6 + 2 + 6 + 8 + 8 + 1 = 81.
        writer.Write(48L + 2 + key.Length + 2 + key.Length + 8 + 8 + 1);
        writer.Write((long)content.Length);
        writer.Write((byte)3);
        writer.Write(content);
        return root;
    }

    private static async Task<HttpContext> GetAsync(GameFiles files, string path, string header, string value)
    {
        var context = new DefaultHttpContext();
        context.Request.Method = "GET";
        context.Request.Headers[header] = value;
        context.Response.Body = new MemoryStream();
        await files.ServeAsync(context, path);
        return context;
    }

    [Fact]
    public async Task PackedFileIsServedByRangeAndRevalidatedByETag()
    {
        using var files = new GameFiles(PackWith("World1/Terrain.json", Encoding.UTF8.GetBytes("0123456789")));

        // Bytes 2 through 5 inclusive of "0123456789" are "2345", sent as 206 with a total length
        // of 10.
        var range = await GetAsync(files, "world1/TERRAIN.json", "Range", "bytes=2-5");
        Assert.Equal(StatusCodes.Status206PartialContent, range.Response.StatusCode);
        Assert.Equal("bytes 2-5/10", range.Response.Headers.ContentRange.ToString());
        Assert.Equal("2345", Encoding.UTF8.GetString(((MemoryStream)range.Response.Body).ToArray()));

        // The ETag from the first answer makes the second request a 304 with an empty body.
        var again = await GetAsync(files, "World1/Terrain.json", "If-None-Match", range.Response.Headers.ETag.ToString());
        Assert.Equal(StatusCodes.Status304NotModified, again.Response.StatusCode);
        Assert.Equal(0, again.Response.Body.Length);
    }

    [Fact]
    public async Task RangeStartingPastTheEndIsNotSatisfiable()
    {
        using var files = new GameFiles(PackWith("a.json", Encoding.UTF8.GetBytes("{}")));

        var context = await GetAsync(files, "a.json", "Range", "bytes=5-");
        Assert.Equal(StatusCodes.Status416RangeNotSatisfiable, context.Response.StatusCode);
        Assert.Equal("bytes */2", context.Response.Headers.ContentRange.ToString());
    }
}
