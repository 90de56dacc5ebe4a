using System.Reflection;
using RENVOLOR.Web.AdminPanel.Components.Layout;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Modal;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// The Blazor router for the admin panel: <see cref="ModalContainer"/> hosts the modals, and its child content points
/// Blazor at the <see cref="Startup"/> assembly, at the not-found page, and at the layout for the signed-in branch; the
/// not-signed-in branch sends the visitor to the login form, a signed-in visitor without access sees the access-denied
/// page, and the authorizing branch shows the localized loading text.
/// </summary>
[Authorize]
public class Routes : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.Router>(0);
        __builder.AddComponentParameter(1, "AppAssembly", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Assembly>(typeof(Startup).Assembly));
        // Shown for any path that matches no routable component in the Startup assembly.
        __builder.AddComponentParameter(2, "NotFoundPage", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Type>(typeof(global::RENVOLOR.Web.AdminPanel.Pages.NotFound)));
        // Every matched page renders inside ModalContainer, so modals opened from any page have a
        // host.
        __builder.AddAttribute(3, "Found", (RenderFragment<Microsoft.AspNetCore.Components.RouteData>)((routeData) => (__builder2) =>
        {
            __builder2.OpenComponent<global::RENVOLOR.Web.Shared.Components.Modal.ModalContainer>(4);
            __builder2.AddAttribute(5, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeRouteView>(6);
                __builder3.AddComponentParameter(7, "RouteData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RouteData>(routeData));
                __builder3.AddComponentParameter(8, "DefaultLayout", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Type>(typeof(MainLayout)));
                __builder3.AddAttribute(9, "NotAuthorized", (RenderFragment<AuthenticationState>)((context) => (__builder4) =>
                {
                    // A signed-in user who lacks access gets the access-denied page instead of the
                    // login redirect. Sending them to login again would loop, because signing in
                    // does not grant the missing access.
                    if (context.User.Identity?.IsAuthenticated == true)
                    {
                        __builder4.OpenComponent<global::RENVOLOR.Web.AdminPanel.Pages.AccessDenied>(10);
                        __builder4.CloseComponent();
                    }
                    else
                    {
                        __builder4.OpenComponent<global::RENVOLOR.Web.AdminPanel.Components.RedirectToLogin>(11);
                        __builder4.CloseComponent();
                    }
                }));
                // Shown while the authentication state is still being resolved, before either the
                // page or the not-authorized branch renders.
                __builder3.AddAttribute(12, "Authorizing", (RenderFragment)((__builder4) =>
                {
                    __builder4.OpenElement(13, "div");
                    __builder4.AddAttribute(14, "class", "p-4");
                    __builder4.AddContent(15, global::RENVOLOR.Web.AdminPanel.Properties.Resources.Loading);
                    __builder4.CloseElement();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(16, "\n      ");
                // After each navigation, focus moves to the page's first h1 element.
                __builder3.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.FocusOnNavigate>(17);
                __builder3.AddComponentParameter(18, "RouteData", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RouteData>(routeData));
                __builder3.AddComponentParameter(19, "Selector", "h1");
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
