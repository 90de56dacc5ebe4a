namespace RENVOLOR.Web.Shared.Components.Toast;

/// <summary>
/// Shows short messages ("toasts") to the user of the current circuit; the <see cref="ToastContainer"/> renders them.
/// </summary>
public interface IToastService
{
    /// <summary>
    /// Occurs when the shown toasts changed.
    /// </summary>
    event Action? ToastsChanged;

    /// <summary>
    /// Gets the toasts which are shown at the moment.
    /// </summary>
    IReadOnlyList<ToastMessage> Toasts { get; }

    /// <summary>
    /// Shows an information.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="heading">The heading, or <c>null</c> for the default heading of the level.</param>
    void ShowInfo(string message, string? heading = null);

    /// <summary>
    /// Shows a success message.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="heading">The heading, or <c>null</c> for the default heading of the level.</param>
    void ShowSuccess(string message, string? heading = null);

    /// <summary>
    /// Shows a warning.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="heading">The heading, or <c>null</c> for the default heading of the level.</param>
    void ShowWarning(string message, string? heading = null);

    /// <summary>
    /// Shows an error.
    /// </summary>
    /// <param name="message">The message.</param>
    /// <param name="heading">The heading, or <c>null</c> for the default heading of the level.</param>
    void ShowError(string message, string? heading = null);

    /// <summary>
    /// Removes a toast before its time is up.
    /// </summary>
    /// <param name="toast">The toast.</param>
    void Remove(ToastMessage toast);
}
