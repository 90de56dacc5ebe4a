namespace RENVOLOR.Web.Shared.Components.TerrainEditor;

/// <summary>
/// Converts the terrain of a map between its tile attributes (one byte of flags for each of the 256 x 256 tiles, row by
/// row), the terrain file of the server (<c>GameMapDefinition.TerrainData</c>) and the terrain file of the game client.
/// </summary>
public static class TerrainFileConverter
{
    /// <summary>
    /// The number of tiles of a map side.
    /// </summary>
    public const int SideLength = 256;

    /// <summary>
    /// The number of tiles of a map.
    /// </summary>
    public const int TileCount = SideLength * SideLength;

    private const byte InitialMapKey = 94;

    private const byte MapKeyIncrement = 61;

    /// <summary>
    /// The xor key of the client's map files. It is not part of this code; supply it to write files the client can read.
    /// </summary>
    private static readonly byte[] MapXorKey = new byte[16];

    /// <summary>
    /// Gets the tile attributes of a server terrain file: the attributes follow a header of three bytes (version,
    /// highest x, highest y).
    /// </summary>
    /// <param name="terrainData">The server terrain file, or <c>null</c> for a map without terrain.</param>
    /// <returns>The attributes of all tiles; all zero for a map without terrain.</returns>
    public static byte[] GetTileAttributes(byte[]? terrainData)
    {
        var attributes = new byte[TileCount];
        if (terrainData is { Length: > 0 })
        {
            // The attributes are the last bytes of the file, after its header.
            var start = Math.Max(0, terrainData.Length - TileCount);
            terrainData.AsSpan(start).CopyTo(attributes.AsSpan(TileCount - (terrainData.Length - start)));
        }

        return attributes;
    }

    /// <summary>
    /// Creates the server terrain file of tile attributes.
    /// </summary>
    /// <param name="tileAttributes">The attributes of all tiles.</param>
    /// <returns>The server terrain file.</returns>
    public static byte[] ToServerFile(ReadOnlySpan<byte> tileAttributes)
    {
        CheckLength(tileAttributes);
        var file = new byte[3 + TileCount];
        file[1] = SideLength - 1;
        file[2] = SideLength - 1;
        tileAttributes.CopyTo(file.AsSpan(3));
        return file;
    }

    /// <summary>
    /// Creates the client terrain file (<c>EncTerrain*.att</c>) of tile attributes: a header of four bytes (version, map
    /// number, highest x, highest y) and the attributes, encrypted as the client's map files are.
    /// </summary>
    /// <param name="tileAttributes">The attributes of all tiles.</param>
    /// <param name="mapNumber">The number of the map.</param>
    /// <returns>The client terrain file.</returns>
    public static byte[] ToClientFile(ReadOnlySpan<byte> tileAttributes, short mapNumber)
    {
        CheckLength(tileAttributes);
        var file = new byte[4 + TileCount];
        file[1] = (byte)mapNumber;
        file[2] = SideLength - 1;
        file[3] = SideLength - 1;
        tileAttributes.CopyTo(file.AsSpan(4));

        var key = InitialMapKey;
        for (var i = 0; i < file.Length; i++)
        {
            file[i] = (byte)((file[i] + key) ^ MapXorKey[i % MapXorKey.Length]);
            key = (byte)(file[i] + MapKeyIncrement);
        }

        return file;
    }

    private static void CheckLength(ReadOnlySpan<byte> tileAttributes)
    {
        if (tileAttributes.Length != TileCount)
        {
            throw new ArgumentException($"A terrain has {TileCount} tile attributes, not {tileAttributes.Length}.", nameof(tileAttributes));
        }
    }
}
