namespace RENVOLOR.Persistence;

/// <summary>
/// A type which is persisted, as listed by an <see cref="IPersistentTypeRegistry"/>.
/// </summary>
public abstract class PersistentType
{
    /// <summary>
    /// Gets the persisted type.
    /// </summary>
    public abstract Type Type { get; }

    /// <summary>
    /// Creates a new instance of the persisted type.
    /// </summary>
    public abstract object CreateInstance();

    /// <summary>
    /// Calls <see cref="IPersistentTypeVisitor{TResult}.Visit{T}"/> of the visitor with the persisted type.
    /// </summary>
    public abstract TResult Accept<TResult>(IPersistentTypeVisitor<TResult> visitor);
}

/// <summary>
/// A persisted type <typeparamref name="T"/> with the function which creates its instances.
/// </summary>
/// <typeparam name="T">The persisted type.</typeparam>
public sealed class PersistentType<T> : PersistentType
    where T : class
{
    private readonly Func<T> _factory;

    /// <summary>
    /// Initializes a new instance of the <see cref="PersistentType{T}"/> class.
    /// </summary>
    /// <param name="factory">The function which creates a new instance.</param>
    public PersistentType(Func<T> factory)
    {
        this._factory = factory;
    }

    /// <inheritdoc />
    public override Type Type => typeof(T);

    /// <inheritdoc />
    public override object CreateInstance() => this._factory();

    /// <inheritdoc />
    public override TResult Accept<TResult>(IPersistentTypeVisitor<TResult> visitor) => visitor.Visit<T>();
}
