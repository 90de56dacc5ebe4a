namespace RENVOLOR.PlugIns;

using Nito.AsyncEx;

/// <summary>
/// The base of a container (like the proxy of a plug-in point) which holds the active plug-ins of
/// <typeparamref name="TPlugIn"/> and follows their activation and deactivation at the <see cref="PlugInManager"/>.
/// </summary>
/// <typeparam name="TPlugIn">The type of the plug-ins.</typeparam>
public abstract class PlugInContainerBase<TPlugIn>
    where TPlugIn : class
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlugInContainerBase{TPlugIn}"/> class.
    /// </summary>
    /// <param name="manager">The manager of the plug-ins.</param>
    protected PlugInContainerBase(PlugInManager manager)
    {
        this.Manager = manager;
        manager.PlugInActivated += this.OnPlugInSwitched;
        manager.PlugInDeactivated += this.OnPlugInSwitched;
        this.Refresh();
    }

    /// <summary>
    /// Gets the manager of the plug-ins.
    /// </summary>
    protected PlugInManager Manager { get; }

    /// <summary>
    /// Gets the lock which guards <see cref="ActivePlugIns"/>; hold its reader lock while iterating them.
    /// </summary>
    protected AsyncReaderWriterLock Lock { get; } = new();

    /// <summary>
    /// Gets the active plug-ins.
    /// </summary>
    protected IList<TPlugIn> ActivePlugIns { get; } = new List<TPlugIn>();

    /// <summary>
    /// Gets the active plug-in of the type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of the plug-in.</typeparam>
    /// <returns>The active plug-in; <c>null</c>, if no plug-in of this type is active.</returns>
    public T? GetPlugIn<T>()
        where T : class, TPlugIn
    {
        using (this.Lock.ReaderLock())
        {
            return this.ActivePlugIns.OfType<T>().FirstOrDefault();
        }
    }

    private void OnPlugInSwitched(object? sender, PlugInEventArgs e)
    {
        if (typeof(TPlugIn).IsAssignableFrom(e.PlugInType))
        {
            this.Refresh();
        }
    }

    private void Refresh()
    {
        using (this.Lock.WriterLock())
        {
            this.ActivePlugIns.Clear();
            foreach (var plugIn in this.Manager.GetActivePlugInsOf<TPlugIn>())
            {
                this.ActivePlugIns.Add(plugIn);
            }
        }
    }
}
