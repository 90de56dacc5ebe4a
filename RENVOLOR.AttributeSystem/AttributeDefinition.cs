namespace RENVOLOR.AttributeSystem;

/// <summary>
/// The definition of an attribute, e.g. a stat like strength.
/// </summary>
public class AttributeDefinition
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeDefinition"/> class.
    /// </summary>
    public AttributeDefinition()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeDefinition"/> class.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="designation">The designation.</param>
    /// <param name="description">The description.</param>
    public AttributeDefinition(Guid id, string designation, string description)
    {
        this.Id = id;
        this.Designation = designation;
        this.Description = description;
    }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the designation.
    /// </summary>
    public string Designation { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the maximum value an attribute of this definition can reach, if any.
    /// </summary>
    public float? MaximumValue { get; set; }

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is AttributeDefinition other && other.Id == this.Id;

    /// <summary>Determines whether two definitions are equal, i.e. have the same id.</summary>
    public static bool operator ==(AttributeDefinition? left, AttributeDefinition? right) => left?.Equals(right) ?? right is null;

    /// <summary>Determines whether two definitions are not equal.</summary>
    public static bool operator !=(AttributeDefinition? left, AttributeDefinition? right) => !(left == right);

    /// <inheritdoc/>
    public override int GetHashCode() => this.Id.GetHashCode();

    /// <inheritdoc/>
    public override string ToString() => this.Designation;
}
