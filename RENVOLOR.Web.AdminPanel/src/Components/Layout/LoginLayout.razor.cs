/*
 * Lays out the sign-in pages as a centred panel holding the game name, a small tagline and the
 * routed page body, followed by the toast container and the framework's error notice. The game
 * name starts as a built-in default. During initialization it is replaced by the name from the
 * active game-name plug-in settings, when one is set.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using BrandingPlugIns = RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;
using RENVOLOR.Web.AdminPanel.Properties;


namespace RENVOLOR.Web.AdminPanel.Components.Layout;

/// <summary>
/// Minimal layout for the sign-in pages: the configured game name above the page body,
/// the toast container and the unhandled-error notice.
/// </summary>
[Authorize]
public class LoginLayout : LayoutComponentBase
{
	/// <summary>Configured game name, shown over the sign-in form.</summary>
	string _gameName = "ObroRio Mu Online";

	[Inject]
	IServiceProvider Services { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// Without a registered provider the default name is kept and no settings are read.
		var contextProvider = Services.GetService<IPersistenceContextProvider>();

		if (contextProvider is null)
			return;

		var branding = await PlugInSettings
			.ReadActiveAsync<GameNameConfiguration>(
				contextProvider, typeof(GameNamePlugIn), CancellationToken.None);

		// Blank or missing names keep the default; a set name is trimmed of surrounding
		// whitespace.
		if (!string.IsNullOrWhiteSpace(branding?.Name))
			_gameName = branding.Name.Trim();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "login-layout d-flex flex-column align-items-center justify-content-center min-vh-100 px-3");

		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "login-panel w-100");

		builder.OpenElement(6, "h1");
		builder.AddAttribute(7, "class", "h3 text-center mb-1");
		builder.AddContent(9, _gameName);
		builder.CloseElement();
		builder.AddMarkupContent(10, "\n        ");
		builder.AddMarkupContent(11, "<p class=\"text-center text-body-secondary mb-4\" style=\"font-size:0.75rem;\">Powered by RENVOLOR</p>\n        ");
		// Body is the routed page content, placed below the heading inside the panel.
		builder.AddContent(12, Body);

		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(13, "\n\n");

		// The toast container is rendered after the main wrapper, outside the sign-in panel.
		builder.OpenComponent<ToastContainer>(14);
		builder.CloseComponent();
		builder.AddMarkupContent(15, "\n\n");

		// Blazor's client script reveals the element with the blazor-error-ui id when an unhandled
		// error occurs; the link to "." reloads the page and the dismiss span closes the notice.
		builder.OpenElement(16, "div");
		builder.AddAttribute(17, "id", "blazor-error-ui");
		builder.AddAttribute(18, "data-nosnippet");
		builder.AddContent(20, Resources.UnhandledErrorOccurred);
		builder.AddMarkupContent(21, "\n    ");
		builder.OpenElement(22, "a");
		builder.AddAttribute(23, "href", ".");
		builder.AddAttribute(24, "class", "reload");
		builder.AddContent(26, Resources.Reload);
		builder.CloseElement();
		builder.AddMarkupContent(27, "\n    ");
		builder.AddMarkupContent(28, "<span class=\"dismiss\">🗙</span>");
		builder.CloseElement();
	}
}
