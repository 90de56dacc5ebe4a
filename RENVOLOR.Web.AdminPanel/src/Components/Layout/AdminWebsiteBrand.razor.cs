/*
 * Renders a small coloured badge with the configured game name and an optional logo for the admin
 * layout. OnInitializedAsync reads the active game-name plug-in configuration once and derives
 * both the display name and a colour and logo brand from it. BuildRenderTree draws only after that
 * brand exists.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.Web.AdminPanel.API;

namespace RENVOLOR.Web.AdminPanel.Components.Layout
{
	/// <summary>
	/// Admin logo plate (<see cref="GameLogic.PlugIns.GameNamePlugIn"/> game name, logo and colours).
	/// </summary>
	[Authorize]
	public class AdminWebsiteBrand
		:ComponentBase
	{
		/// <summary>
		/// Stays null until initialization finishes, and also when no persistence context provider
		/// is registered; the render method draws nothing in either case.
		/// </summary>
		GameLogic.PlugIns.WebsiteBrand _brand = null;
		string _name = null;

		[Inject]
		IServiceProvider Services { get; set; }

		protected override async Task OnInitializedAsync()
		{
			var contextProvider = Services.GetService<Persistence.IPersistenceContextProvider>();

			if (contextProvider == null)
				return;

			var branding = await PlugInSettings
				.ReadActiveAsync<GameLogic.PlugIns.GameNameConfiguration>(
					contextProvider, typeof(GameLogic.PlugIns.GameNamePlugIn), CancellationToken.None);

			// A missing configuration or a blank name falls back to a built-in name, so the badge
			// never shows empty text.
			_name = string.IsNullOrWhiteSpace(branding?.Name)
				? "ObroRio Mu Online"
				: branding.Name;

			// A missing configuration is replaced by a default instance, so a brand, and with it
			// the badge, still renders.
			_brand = GameLogic.PlugIns.WebsiteBrand.FromConfiguration(
				branding ?? new GameLogic.PlugIns.GameNameConfiguration());
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			var brand = _brand;

			if (brand == null)
				return;

			builder.OpenElement(0, "span");
			builder.AddAttribute(1, "class", "d-inline-flex align-items-center gap-2 px-2 py-1 rounded");
			// PanelColor fills the badge when set; otherwise BackgroundColor is used.
			builder.AddAttribute(2, "style",
				"background-color:" + (brand.PanelColor ?? brand.BackgroundColor) +
				";color:" + brand.TextColor +
				";outline:1px solid " + brand.AccentColor);

			if (brand.LogoUrl is string logoUrl)
			{
				builder.OpenElement(3, "img");
				builder.AddAttribute(4, "src", logoUrl);
				builder.AddAttribute(5, "alt");
				builder.AddAttribute(6, "width", "28");
				builder.AddAttribute(7, "height", "28");
				builder.AddAttribute(8, "style", "object-fit:contain");
				// The logo request is sent without a Referer header.
				builder.AddAttribute(9, "referrerpolicy", "no-referrer");
				builder.CloseElement();
			}

			builder.OpenElement(10, "span");
			builder.AddContent(11, _name);
			builder.CloseElement();

			builder.CloseElement();
		}
	}
}
