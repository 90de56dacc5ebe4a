namespace RENVOLOR.Persistence;

/// <summary>
/// Extensions of <see cref="IContext"/>.
/// </summary>
public static class ContextExtensions
{
    /// <summary>
    /// Creates a new object of the context's own type which stays out of the context until it is added to an object of
    /// it, so that no save writes it before; without a key, the context takes it as new then.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="type">The type of the object.</param>
    /// <returns>The new object.</returns>
    public static object CreateNewDetached(this IContext context, Type type)
    {
        var item = context.CreateNew(type);
        context.Detach(item);
        ((IIdentifiable)item).Id = Guid.Empty;
        return item;
    }
}
