namespace RENVOLOR.Persistence;

/// <summary>
/// Shared shape for entity classes that represent a single dictionary-style
/// key/value pair. Implementers expose <see cref="Key"/> (the lookup key —
/// typically a <see cref="System.Guid"/> or a string) and <see cref="Value"/>
/// (an instance of <typeparamref name="TValue"/>), plus the id of the stored value row.
/// </summary>
public interface IDictionaryEntity<TKey, TValue>
{
    /// <summary>Identifier of the dictionary entry; typically a Guid or string.</summary>
    TKey Key { get; set; }

    /// <summary>Navigation id pointing at the stored value row.</summary>
    Guid ValueId { get; set; }

    /// <summary>The dictionary value.</summary>
    TValue Value { get; set; }
}
