using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.Shared.Components;

/// <summary>
/// The trail of visited pages of one circuit, which each <see cref="Breadcrumb"/> extends and the
/// <see cref="BreadcrumbNavigation"/> shows. A circuit is known by its <see cref="NavigationManager"/>, so no service
/// has to be registered for it.
/// </summary>
internal sealed class BreadcrumbTrail
{
    private static readonly ConditionalWeakTable<NavigationManager, BreadcrumbTrail> Trails = new();

    private readonly List<(string Caption, string Uri)> _entries = new();

    /// <summary>
    /// Occurs when the trail changed.
    /// </summary>
    public event Action? Changed;

    /// <summary>
    /// Gets the entries, the root first.
    /// </summary>
    public IReadOnlyList<(string Caption, string Uri)> Entries => this._entries;

    /// <summary>
    /// Gets the trail of the circuit of the navigation manager.
    /// </summary>
    public static BreadcrumbTrail For(NavigationManager navigationManager) => Trails.GetValue(navigationManager, _ => new BreadcrumbTrail());

    /// <summary>
    /// Adds the current page to the trail.
    /// </summary>
    /// <param name="caption">The caption of the page.</param>
    /// <param name="uri">The uri of the page.</param>
    /// <param name="isFirstFromRoot">If set to <c>true</c>, the page follows the root directly and the trail starts anew.</param>
    public void Add(string caption, string uri, bool isFirstFromRoot)
    {
        if (isFirstFromRoot)
        {
            this._entries.Clear();
        }
        else if (this._entries.FindIndex(e => e.Uri == uri) is var index and >= 0)
        {
            // Going back to a page of the trail cuts off what came after it.
            this._entries.RemoveRange(index, this._entries.Count - index);
        }

        this._entries.Add((caption, uri));
        this.Changed?.Invoke();
    }
}
