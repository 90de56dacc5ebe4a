namespace RENVOLOR.Web.Shared.Components.TerrainEditor;

/// <summary>
/// Draws tile attributes as a picture of 256 x 256 pixels (an 8-bit bitmap as data uri), one pixel a tile.
/// </summary>
public static class TerrainPicture
{
    /// <summary>The flag of a tile in the safe zone.</summary>
    public const byte SafezoneFlag = 0x01;

    /// <summary>The flag of a tile which can't be walked on.</summary>
    public const byte BlockedFlag = 0x04;

    /// <summary>The flag of a tile without ground.</summary>
    public const byte NoGroundFlag = 0x08;

    /// <summary>The flag of a tile with water.</summary>
    public const byte WaterFlag = 0x10;

    private static readonly byte[] Palette = CreatePalette();

    /// <summary>
    /// Creates the data uri of the picture of tile attributes.
    /// </summary>
    /// <param name="tileAttributes">The attributes of all tiles.</param>
    /// <returns>The data uri.</returns>
    public static string ToDataUri(byte[] tileAttributes)
    {
        const int side = TerrainFileConverter.SideLength;
        const int headerSize = 14 + 40 + (256 * 4);
        var bitmap = new byte[headerSize + TerrainFileConverter.TileCount];
        var span = bitmap.AsSpan();
        span[0] = (byte)'B';
        span[1] = (byte)'M';
        BitConverter.TryWriteBytes(span[2..], bitmap.Length);
        BitConverter.TryWriteBytes(span[10..], headerSize);
        BitConverter.TryWriteBytes(span[14..], 40);
        BitConverter.TryWriteBytes(span[18..], side);
        BitConverter.TryWriteBytes(span[22..], -side); // negative height: the first row is the top row
        BitConverter.TryWriteBytes(span[26..], (short)1);
        BitConverter.TryWriteBytes(span[28..], (short)8);
        BitConverter.TryWriteBytes(span[46..], 256);
        Palette.CopyTo(span[54..]);
        tileAttributes.AsSpan(0, Math.Min(tileAttributes.Length, TerrainFileConverter.TileCount)).CopyTo(span[headerSize..]);
        return "data:image/bmp;base64," + Convert.ToBase64String(bitmap);
    }

    private static byte[] CreatePalette()
    {
        var palette = new byte[256 * 4];
        for (var value = 0; value < 256; value++)
        {
            (byte Red, byte Green, byte Blue) color = value switch
            {
                _ when (value & NoGroundFlag) != 0 => (0x10, 0x10, 0x10),
                _ when (value & BlockedFlag) != 0 => (0x60, 0x60, 0x60),
                _ when (value & WaterFlag) != 0 => (0x40, 0x80, 0xE0),
                _ when (value & SafezoneFlag) != 0 => (0x80, 0xD0, 0x80),
                _ => (0xD8, 0xC8, 0xA0),
            };

            // The palette of a bitmap holds blue, green, red and a reserved byte.
            palette[(value * 4) + 0] = color.Blue;
            palette[(value * 4) + 1] = color.Green;
            palette[(value * 4) + 2] = color.Red;
        }

        return palette;
    }
}
