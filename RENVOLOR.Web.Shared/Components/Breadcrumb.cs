using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.Shared.Components;

/// <summary>
/// Puts the current page into the breadcrumb trail which the <see cref="BreadcrumbNavigation"/> shows. It renders nothing itself.
/// </summary>
public class Breadcrumb : ComponentBase
{
    /// <summary>
    /// Gets or sets the caption of the current page.
    /// </summary>
    [Parameter]
    public string Caption { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets a value indicating whether the current page follows the root directly; then the trail starts anew,
    /// otherwise the page is added behind the pages visited before.
    /// </summary>
    [Parameter]
    public bool IsFirstFromRoot { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        BreadcrumbTrail.For(this.NavigationManager).Add(this.Caption, this.NavigationManager.Uri, this.IsFirstFromRoot);
    }
}
