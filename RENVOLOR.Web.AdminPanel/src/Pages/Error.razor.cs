/*
 * Renders a fixed error page from resource strings: a red error heading, the help text and a
 * generic message, followed by a development-mode heading and two paragraphs of guidance.
 */
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// AllowAnonymous takes precedence over Authorize, so this page renders even for users who are not
/// signed in.
/// </summary>
[Route("/error")]
[Authorize]
[AllowAnonymous]
public class Error : ComponentBase
{
    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title is only the error text, without the "RENVOLOR: " prefix the other pages put in
        // front.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, Resources.Error);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n");

        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "text-danger");
        builder.AddContent(6, Resources.Error);
        // The period is appended as its own text frame rather than being part of the resource
        // string. The h2 below follows the same pattern.
        builder.AddContent(7, ".");
        builder.CloseElement();
        builder.AddMarkupContent(8, "\n");

        builder.OpenComponent<PageHelp>(9);
        builder.AddComponentParameter(10, "Text", Resources.PageHelpTextError);
        builder.CloseComponent();
        builder.AddMarkupContent(11, "\n\n");

        builder.OpenElement(12, "h2");
        builder.AddAttribute(13, "class", "text-danger");
        builder.AddContent(14, Resources.AnErrorOccurredWhileProcessingYourRequest);
        builder.AddContent(15, ".");
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n\n");

        // The development-mode heading and both paragraphs are always rendered, because nothing
        // here checks the hosting environment.
        builder.OpenElement(17, "h3");
        builder.AddContent(18, Resources.DevelopmentMode);
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n");

        builder.OpenElement(20, "p");
        builder.AddContent(21, Resources.SwappingToDevForMoreInformation);
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n");

        builder.OpenElement(23, "p");
        builder.AddContent(24, Resources.DevelopmentEnvironmentWarning);
        builder.CloseElement();
    }
}
