using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.Shared.Components.Modal;

/// <summary>
/// Shows one modal dialog at a time in the <see cref="ModalContainer"/>, and the loading indicator of
/// <see cref="Form.Modal.ModalLoadingIndicator"/>.
/// </summary>
public interface IModalService
{
    /// <summary>
    /// Occurs when the shown dialog or the loading state changed.
    /// </summary>
    event Action? Changed;

    /// <summary>
    /// Gets the title of the shown dialog, or <c>null</c> when no dialog is shown.
    /// </summary>
    string? Title { get; }

    /// <summary>
    /// Gets the content of the shown dialog, or <c>null</c> when no dialog is shown.
    /// </summary>
    RenderFragment? Content { get; }

    /// <summary>
    /// Gets a value indicating whether a longer operation runs and the loading indicator is shown.
    /// </summary>
    bool IsLoading { get; }

    /// <summary>
    /// Shows a dialog and waits until it is closed.
    /// </summary>
    /// <param name="title">The title.</param>
    /// <param name="content">The content.</param>
    /// <returns><c>true</c>, if the dialog was confirmed; <c>false</c>, if it was cancelled.</returns>
    Task<bool> ShowAsync(string title, RenderFragment content);

    /// <summary>
    /// Closes the shown dialog.
    /// </summary>
    /// <param name="confirmed">If set to <c>true</c>, the dialog was confirmed; otherwise cancelled.</param>
    void Close(bool confirmed);

    /// <summary>
    /// Shows the loading indicator until the returned object is disposed.
    /// </summary>
    /// <returns>The object which hides the indicator again when disposed.</returns>
    IDisposable ShowLoadingIndicator();
}
