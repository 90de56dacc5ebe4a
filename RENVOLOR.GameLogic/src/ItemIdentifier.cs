namespace RENVOLOR.GameLogic;

/// <summary>
/// Identifies an item definition by its group and number; without a number it stands for the whole group.
/// </summary>
/// <param name="Number">The number of the item within its group, or <c>null</c> for every item of the group.</param>
/// <param name="Group">The group of the item.</param>
public readonly record struct ItemIdentifier(short? Number, byte Group)
{
    /// <inheritdoc />
    public override string ToString() => this.Number is { } number ? $"{this.Group}/{number}" : $"{this.Group}/*";
}
