namespace RENVOLOR.Persistence;

/// <summary>
/// Result of a trade transaction carrying an asset operation.
/// </summary>
public enum AssetCommitStatus
{
    /// <summary>The change was written together with the balance changes.</summary>
    Committed,

    /// <summary>The operation ID had already been committed.</summary>
    AlreadyCommitted,

    /// <summary>The operation ID existed with different request parameters.</summary>
    Conflict,

    /// <summary>An installed writer's policy refused the change.</summary>
    Refused
}
