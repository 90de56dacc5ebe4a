/*
 * Checks the web item editor's inventory placement rules, and the round trip of a terrain's tile
 * attributes through the server file format.
 */
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Web.ItemEditor;
using RENVOLOR.Web.Shared.Components.TerrainEditor;

namespace RENVOLOR.Tests.WebShared;

public class ItemEditorTests
{
    [Fact]
    public void PlacementKeepsItemsApartAndInsideTheGrid()
    {
        var placement = new InventoryPlacementService(StorageType.ShopStorage, 0);
        var armor = new Item { Definition = new ItemDefinition { Width = 2, Height = 3 }, ItemSlot = 0 };
        var ring = new Item { Definition = new ItemDefinition { Width = 1, Height = 1 } };
        var items = new List<Item> { armor };

        // The expected results fit rows eight slots wide. The 2x3 armor at slot 0 covers slots 0,
        // 1, 8, 9, 16 and 17, so slot 9 is taken and slot 2 is the first free one. At slot 7 a
        // width of two would leave the row, while at slot 6 it fits.
        Assert.False(placement.CanMoveItem(ring, 9, items, 0, 15));
        Assert.False(placement.CanMoveItem(armor, 7, [], 0, 15));
        Assert.Equal((byte)2, placement.FindFreeSlot(ring, items));
        Assert.True(placement.TryMoveItem(armor, 6, items, 0, 15));
        Assert.Equal(6, armor.ItemSlot);
    }

    [Fact]
    public void ServerTerrainFileGivesBackItsTileAttributes()
    {
        var attributes = new byte[TerrainFileConverter.TileCount];
        attributes[0] = 1;
        attributes[^1] = 4;

        var file = TerrainFileConverter.ToServerFile(attributes);

        // The server file is three bytes longer than the attribute table; setting the first and
        // last tiles shows that both ends survive the round trip.
        Assert.Equal(TerrainFileConverter.TileCount + 3, file.Length);
        Assert.Equal(attributes, TerrainFileConverter.GetTileAttributes(file));
        Assert.Throws<ArgumentException>(() => TerrainFileConverter.ToServerFile(new byte[10]));
    }
}
