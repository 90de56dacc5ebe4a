/*
 * Presents an ICollection<T> as an IList<T> by delegating to the wrapped collection, which stays
 * shared with the caller so every change lands in it directly. Positions follow the collection's
 * enumeration order, Add and Insert skip items already present, and Insert ignores its index.
 */
using System.Collections;

namespace RENVOLOR.Web.AdminPanel.Components.ItemDrops;

public sealed class CollectionListAdapter<T> : IList<T>
{
    private readonly ICollection<T> _collection;

    public CollectionListAdapter(ICollection<T> collection) => _collection = collection;

    public int Count => _collection.Count;
    public bool IsReadOnly => _collection.IsReadOnly;
    /// <summary>
    /// Reading walks the enumeration up to the index on each call, and setting by index always
    /// throws.
    /// </summary>
    public T this[int index] { get => _collection.ElementAt(index); set => throw new NotSupportedException(); }

    public IEnumerator<T> GetEnumerator() => _collection.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public void Add(T item) { if (!_collection.Contains(item)) _collection.Add(item); }
    public void Clear() => _collection.Clear();
    public bool Contains(T item) => _collection.Contains(item);
    public void CopyTo(T[] array, int arrayIndex) => _collection.CopyTo(array, arrayIndex);
    public bool Remove(T item) => _collection.Remove(item);
    public int IndexOf(T item) { var i = 0; foreach (var x in _collection) { if (Equals(x, item)) return i; i++; } return -1; }
    public void Insert(int index, T item) => Add(item);
    public void RemoveAt(int index) => _collection.Remove(this[index]);
}
