namespace RENVOLOR.Persistence.EntityFramework;

using System.Collections;

/// <summary>
/// Presents the join entities of a many-to-many relationship as a collection of the linked data
/// model objects. Adding an object adds a new join entity, removing it removes its join entity.
/// </summary>
/// <typeparam name="TClass">The data model type of the linked objects.</typeparam>
/// <typeparam name="TJoin">The type of the join entity.</typeparam>
public class ManyToManyCollectionAdapter<TClass, TJoin> : ICollection<TClass>
    where TClass : class
{
    private readonly ICollection<TJoin> _joinEntities;
    private readonly Func<TJoin, TClass> _getLinked;
    private readonly Func<TClass, TJoin> _createJoin;

    /// <summary>
    /// Initializes a new instance of the <see cref="ManyToManyCollectionAdapter{TClass, TJoin}"/> class.
    /// </summary>
    /// <param name="joinEntities">The join entities.</param>
    /// <param name="getLinked">Gets the linked object of a join entity.</param>
    /// <param name="createJoin">Creates the join entity for a linked object.</param>
    public ManyToManyCollectionAdapter(ICollection<TJoin> joinEntities, Func<TJoin, TClass> getLinked, Func<TClass, TJoin> createJoin)
    {
        this._joinEntities = joinEntities;
        this._getLinked = getLinked;
        this._createJoin = createJoin;
    }

    /// <inheritdoc />
    public int Count => this._joinEntities.Count;

    /// <inheritdoc />
    public bool IsReadOnly => this._joinEntities.IsReadOnly;

    /// <inheritdoc />
    public void Add(TClass item) => this._joinEntities.Add(this._createJoin(item));

    /// <inheritdoc />
    public void Clear() => this._joinEntities.Clear();

    /// <inheritdoc />
    public bool Contains(TClass item) => this._joinEntities.Any(j => Equals(this._getLinked(j), item));

    /// <inheritdoc />
    public void CopyTo(TClass[] array, int arrayIndex)
    {
        foreach (var joinEntity in this._joinEntities)
        {
            array[arrayIndex++] = this._getLinked(joinEntity);
        }
    }

    /// <inheritdoc />
    public bool Remove(TClass item)
    {
        var joinEntity = this._joinEntities.FirstOrDefault(j => Equals(this._getLinked(j), item));
        return joinEntity is not null && this._joinEntities.Remove(joinEntity);
    }

    /// <inheritdoc />
    public IEnumerator<TClass> GetEnumerator() => this._joinEntities.Select(this._getLinked).GetEnumerator();

    /// <inheritdoc />
    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}
