namespace RENVOLOR.Persistence;

/// <summary>
/// Visitor over the registered persistent types: <see cref="Visit" /> is invoked once per
/// registered persistent type.
/// </summary>
public interface IPersistentTypeVisitor<out TResult>
{
    /// <summary>
    /// The class constraint keeps value types out of visiting.
    /// </summary>
    TResult Visit<T>() where T : class;
}
