using System.Collections;

namespace RENVOLOR.Persistence;

/// <summary>
/// Presents a collection of a persistence type <typeparamref name="TEfCore"/> as a collection of
/// its data model type <typeparamref name="TClass"/>. Added items must be <typeparamref name="TEfCore"/> instances.
/// </summary>
/// <typeparam name="TClass">The data model type.</typeparam>
/// <typeparam name="TEfCore">The persistence type, which derives from <typeparamref name="TClass"/>.</typeparam>
public class CollectionAdapter<TClass, TEfCore> : ICollection<TClass>
    where TClass : class
    where TEfCore : TClass
{
    private readonly ICollection<TEfCore> _rawCollection;

    /// <summary>
    /// Initializes a new instance of the <see cref="CollectionAdapter{TClass, TEfCore}"/> class.
    /// </summary>
    /// <param name="rawCollection">The adapted collection.</param>
    public CollectionAdapter(ICollection<TEfCore> rawCollection)
    {
        this._rawCollection = rawCollection;
    }

    /// <inheritdoc />
    public int Count => this._rawCollection.Count;

    /// <inheritdoc />
    public bool IsReadOnly => this._rawCollection.IsReadOnly;

    /// <inheritdoc />
    public void Add(TClass item) => this._rawCollection.Add((TEfCore)item);

    /// <inheritdoc />
    public void Clear() => this._rawCollection.Clear();

    /// <inheritdoc />
    public bool Contains(TClass item) => item is TEfCore raw && this._rawCollection.Contains(raw);

    /// <inheritdoc />
    public void CopyTo(TClass[] array, int arrayIndex)
    {
        foreach (var item in this._rawCollection)
        {
            array[arrayIndex++] = item;
        }
    }

    /// <inheritdoc />
    public bool Remove(TClass item) => item is TEfCore raw && this._rawCollection.Remove(raw);

    /// <inheritdoc />
    public IEnumerator<TClass> GetEnumerator() => this._rawCollection.Cast<TClass>().GetEnumerator();

    /// <inheritdoc />
    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}
