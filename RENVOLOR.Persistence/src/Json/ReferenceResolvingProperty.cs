namespace RENVOLOR.Persistence.Json;

/// <summary>
/// Describes one serialized property of a type read and written by a <see cref="ReferenceResolvingConverterBase{T}"/>.
/// </summary>
public sealed class ReferenceResolvingProperty
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceResolvingProperty"/> class.
    /// </summary>
    /// <param name="name">The name of the property in the JSON document.</param>
    /// <param name="type">The type of the value, or of the items of a collection.</param>
    /// <param name="isCollection">If set to <c>true</c>, the property holds a collection of <paramref name="type"/>.</param>
    public ReferenceResolvingProperty(string name, Type type, bool isCollection)
    {
        this.Name = name;
        this.Type = type;
        this.IsCollection = isCollection;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceResolvingProperty"/> class, for the converters
    /// which name the collection flag <c>IsCollection</c> or <c>isList</c>.
    /// </summary>
    /// <param name="name">The name of the property in the JSON document.</param>
    /// <param name="type">The type of the value, or of the items of a collection.</param>
    /// <param name="IsCollection">If set to <c>true</c>, the property holds a collection of <paramref name="type"/>.</param>
    /// <param name="isList">If set to <c>true</c>, the property holds a list of <paramref name="type"/>.</param>
#pragma warning disable SA1313 // the converters name the parameter so
    public ReferenceResolvingProperty(string name, Type type, bool? IsCollection = null, bool? isList = null)
#pragma warning restore SA1313
        : this(name, type, IsCollection ?? isList ?? false)
    {
    }

    /// <summary>Gets the name of the property in the JSON document.</summary>
    public string Name { get; }

    /// <summary>Gets the type of the value, or of the items of a collection.</summary>
    public Type Type { get; }

    /// <summary>Gets a value indicating whether the property holds a collection.</summary>
    public bool IsCollection { get; }
}
