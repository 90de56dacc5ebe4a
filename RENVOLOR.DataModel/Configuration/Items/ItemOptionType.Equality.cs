using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The equality of item option types: the persisted types and the fixed ones of <see cref="ItemOptionTypes"/> are
/// equal when their ids are, so that a loaded option type can be compared with <c>==</c> to a fixed one.
/// </summary>
public partial class ItemOptionType
{
    private static readonly ConcurrentDictionary<Type, PropertyInfo?> IdProperties = new();

    /// <summary>Determines whether two option types are equal.</summary>
    public static bool operator ==(ItemOptionType? left, ItemOptionType? right) => left?.Equals(right) ?? right is null;

    /// <summary>Determines whether two option types are not equal.</summary>
    public static bool operator !=(ItemOptionType? left, ItemOptionType? right) => !(left == right);

    /// <summary>
    /// Gets the id, which the persistent types and the fixed types hold in a <see cref="Guid"/> property named Id.
    /// </summary>
    private Guid OptionTypeId => IdProperties.GetOrAdd(this.GetType(), type => type.GetProperty("Id", BindingFlags.Instance | BindingFlags.Public) is { } property && property.PropertyType == typeof(Guid) ? property : null)?.GetValue(this) is Guid id ? id : Guid.Empty;

    /// <inheritdoc />
    public override bool Equals(object? obj) => ReferenceEquals(this, obj) || (obj is ItemOptionType other && this.OptionTypeId is var id && id != Guid.Empty && id == other.OptionTypeId);

    /// <inheritdoc />
    public override int GetHashCode() => this.OptionTypeId is var id && id != Guid.Empty ? id.GetHashCode() : RuntimeHelpers.GetHashCode(this);
}
