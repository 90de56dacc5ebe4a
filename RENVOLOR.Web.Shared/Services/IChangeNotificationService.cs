namespace RENVOLOR.Web.Shared.Services;

/// <summary>
/// Tells the components of a circuit that an object was changed by another component, so that they show it anew.
/// </summary>
public interface IChangeNotificationService
{
    /// <summary>
    /// Occurs when an object was changed; the argument is the changed object.
    /// </summary>
    event Action<object>? ObjectChanged;

    /// <summary>
    /// Notifies about a changed object.
    /// </summary>
    /// <param name="changedObject">The changed object.</param>
    void NotifyChanged(object changedObject);
}
