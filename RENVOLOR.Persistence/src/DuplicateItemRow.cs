/*
 * Immutable record holding one row of a duplicate-item listing: the Serial and ItemId GUIDs, an
 * optional StorageId, place, character, account and item names, and a level. As a record, two
 * instances are equal when all eight values match.
 */
using System;

namespace RENVOLOR.Persistence;

public sealed record DuplicateItemRow
{
    /// <summary>
    /// The constructor only copies its arguments and validates nothing, so null strings pass
    /// straight through.
    /// </summary>
    public DuplicateItemRow(Guid Serial, Guid ItemId, Guid? StorageId, string Place, string CharacterName, string AccountLogin, string ItemName, int Level)
    {
        this.Serial = Serial;
        this.ItemId = ItemId;
        this.StorageId = StorageId;
        this.Place = Place;
        this.CharacterName = CharacterName;
        this.AccountLogin = AccountLogin;
        this.ItemName = ItemName;
        this.Level = Level;
    }
    public Guid Serial { get; init; }
    public Guid ItemId { get; init; }
    public Guid? StorageId { get; init; }
    public string Place { get; init; }
    public string CharacterName { get; init; }
    public string AccountLogin { get; init; }
    public string ItemName { get; init; }
    public int Level { get; init; }
}
