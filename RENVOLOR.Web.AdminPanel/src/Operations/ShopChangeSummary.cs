namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// A structural difference between the attached shop item storage and the catalog recorded in
/// the server definition.
/// </summary>
/// <param name="Added">Items whose catalog position has no record yet.</param>
/// <param name="Removed">Catalog positions whose item has left the storage's slot mapping.</param>
/// <param name="Moved">Records whose slot differs from the (flag-adjusted) catalog position.</param>
/// <param name="Updated">Changed items matched at their key position (stats, flags, price).</param>
public sealed record ShopChangeSummary(int Added, int Removed, int Moved, int Updated)
{
    /// <summary>Gets a value indicating whether the catalog and storage already agree.</summary>
    public bool HasChanges => this.Added + this.Removed + this.Moved + this.Updated > 0;
}
