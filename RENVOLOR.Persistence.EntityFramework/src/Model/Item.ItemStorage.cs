namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The storage an item lies in, the owner of <see cref="ItemStorage.RawItems"/>.
/// </summary>
internal partial class Item
{
    /// <summary>Gets or sets the key of the storage which holds the item.</summary>
    public Guid? ItemStorageId { get; set; }

    /// <summary>Gets or sets the storage which holds the item.</summary>
    [ForeignKey(nameof(ItemStorageId))]
    [InverseProperty(nameof(ItemStorage.RawItems))]
    public ItemStorage? RawItemStorage { get; set; }
}
