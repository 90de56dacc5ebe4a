namespace RENVOLOR.Persistence;

/// <summary>
/// Thrown when changes can't be saved because they conflict with changes which were saved in the meantime.
/// Nothing of the conflicting save is stored.
/// </summary>
public class PersistenceConflictException : Exception
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PersistenceConflictException"/> class.
    /// </summary>
    public PersistenceConflictException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
    }
}
