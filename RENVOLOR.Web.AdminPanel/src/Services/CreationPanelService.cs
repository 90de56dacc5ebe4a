using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// A new object being entered in the side panel: the object, the context it is created in and the
/// object it will belong to.
/// </summary>
/// <param name="Title">The heading of the panel.</param>
/// <param name="Item">The new object.</param>
/// <param name="Context">The persistence context which saves the new object.</param>
/// <param name="Owner">The object the new one belongs to, if any.</param>
public sealed record CreationSession(string Title, object Item, IContext Context, object? Owner);

/// <summary>
/// The creation session of one circuit, shown by the side panel of the layout while a page lets a new
/// object be entered.
/// </summary>
public sealed class CreationPanelService
{
    /// <summary>Raised when the session begins or ends, or the panel collapses or expands.</summary>
    public event Action? StateChanged;

    /// <summary>Gets the running session; <c>null</c> while none runs.</summary>
    public CreationSession? Current { get; private set; }

    /// <summary>Gets a value indicating whether the panel is collapsed to its toggle.</summary>
    public bool IsCollapsed { get; private set; }

    /// <summary>Begins a session in the expanded panel; a running one is replaced.</summary>
    /// <param name="session">The session.</param>
    public void Begin(CreationSession session)
    {
        this.Current = session;
        this.IsCollapsed = false;
        this.StateChanged?.Invoke();
    }

    /// <summary>Collapses the expanded panel, or expands the collapsed one.</summary>
    public void ToggleCollapse()
    {
        this.IsCollapsed = !this.IsCollapsed;
        this.StateChanged?.Invoke();
    }

    /// <summary>Saves the new object and ends the session. When saving fails, the session stays.</summary>
    public async Task CompleteAsync()
    {
        if (this.Current is not { } session)
        {
            return;
        }

        await session.Context.SaveChangesAsync().ConfigureAwait(false);
        this.End(session);
    }

    /// <summary>Ends the session without saving its object.</summary>
    public Task CancelAsync()
    {
        if (this.Current is { } session)
        {
            session.Context.Detach(session.Item);
            this.End(session);
        }

        return Task.CompletedTask;
    }

    private void End(CreationSession session)
    {
        if (ReferenceEquals(this.Current, session))
        {
            this.Current = null;
            this.StateChanged?.Invoke();
        }
    }
}
