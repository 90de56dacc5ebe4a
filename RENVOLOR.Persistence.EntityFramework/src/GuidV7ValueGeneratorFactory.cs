namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.ValueGeneration;

/// <summary>
/// Creates the value generators of the entity keys, which are version 7 Guids (<see cref="GuidV7"/>).
/// </summary>
public class GuidV7ValueGeneratorFactory
{
    /// <summary>
    /// Creates the value generator for the property.
    /// </summary>
    /// <param name="property">The key property.</param>
    /// <param name="entityType">The entity type.</param>
    /// <returns>The value generator.</returns>
    public ValueGenerator Create(IProperty property, ITypeBase entityType) => new GuidV7ValueGenerator();

    private sealed class GuidV7ValueGenerator : ValueGenerator<Guid>
    {
        public override bool GeneratesTemporaryValues => false;

        public override Guid Next(EntityEntry entry) => GuidV7.NewGuid();
    }
}
