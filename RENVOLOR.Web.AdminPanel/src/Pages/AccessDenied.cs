using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Tells a signed-in user that their roles don't reach the page they asked for. The router shows it in place
/// of such a page, and the sign-in sends a refused request here.
/// </summary>
[AllowAnonymous]
[Route("/access-denied")]
public class AccessDenied : ComponentBase
{
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h3");
        builder.AddContent(1, Resources.AccessDenied);
        builder.CloseElement();
        builder.OpenComponent<PageHelp>(2);
        builder.AddComponentParameter(3, nameof(PageHelp.Text), Resources.PageHelpTextAccessDenied);
        builder.CloseComponent();
    }
}
