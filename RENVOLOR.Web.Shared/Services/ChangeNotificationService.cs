namespace RENVOLOR.Web.Shared.Services;

/// <summary>
/// The <see cref="IChangeNotificationService"/> of one circuit.
/// </summary>
public sealed class ChangeNotificationService : IChangeNotificationService
{
    /// <inheritdoc />
    public event Action<object>? ObjectChanged;

    /// <inheritdoc />
    public void NotifyChanged(object changedObject)
    {
        ArgumentNullException.ThrowIfNull(changedObject);
        this.ObjectChanged?.Invoke(changedObject);
    }
}
