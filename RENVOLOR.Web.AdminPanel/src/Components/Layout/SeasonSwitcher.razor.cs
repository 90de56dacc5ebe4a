using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.Components.Layout
{
	/// <summary>
	/// Links to the admin panels of the seasons. Each season's admin runs on its own, so switching is
	/// a plain top-level navigation. Which links appear and where they point is decided by
	/// <see cref="SeasonPanels"/> from the host settings; an unavailable season renders as a
	/// disabled label and the current season is marked as the current page.
	/// </summary>
	[Authorize]
	public class SeasonSwitcher
		:ComponentBase
	{
		/// <summary>
		/// The empty default lets a render before initialization draw an empty nav.
		/// </summary>
		IReadOnlyList<SeasonPanel> _panels = Array.Empty<SeasonPanel>();

		[Inject]
		NavigationManager Navigation { get; set; }

		[Inject]
		IServiceProvider Services { get; set; }

		/// <summary>Tiny bilingual pick for titles never rendered as element text.</summary>
		static string L(string en, string vi)
		{
			bool vietnamese = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
				.Equals("vi", StringComparison.OrdinalIgnoreCase);

			return vietnamese ? vi : en;
		}

		/// <summary>The localized caption of a season.</summary>
		static string NameOf(string season) => season switch
		{
			"s9"    => Resources.SeasonNineButton,
			"arena" => Resources.ArenaButton,
			_       => Resources.SeasonSixButton
		};

		protected override void OnInitialized()
		{
			HostSettings settings;
			try
			{
				// A missing service or a null Load result falls back to default settings. Only
				// read, access and JSON errors are caught, so any other exception still fails the
				// component.
				settings = (Services.GetService(typeof(IHostSettingsService)) as IHostSettingsService)
					?.Load() ?? new HostSettings();
			}
			catch (Exception e) when (e is System.IO.IOException or UnauthorizedAccessException or JsonException)
			{
				settings = new HostSettings();
			}

			// SeasonPanels alone decides which seasons appear and their URLs. This component only
			// draws them.
			_panels = SeasonPanels.ForRequest(
				RenvolorSeasonInstance.Current, settings, Navigation.BaseUri, Navigation.Uri);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "nav");
			builder.AddAttribute(1, "class", "hn-season-switch");
			builder.AddAttribute(2, "id", "season-switcher");
			builder.AddAttribute(3, "aria-label", L("Season", "Mùa"));

			foreach (var panel in _panels)
			{
				// Any season other than "s9" or "arena" is captioned with the Season Six text.
				string name = NameOf(panel.Season);

				// A null Url is checked before IsCurrent, so a current season without a URL still
				// renders as a disabled label. The title uses ArenaOff for "arena" and
				// SeasonNineOff for every other season.
				if (panel.Url == null)
				{
					builder.OpenElement(4, "span");
					builder.AddAttribute(5, "class", "hn-season-switch__option is-off");
					builder.AddAttribute(6, "id", "season-switch-" + panel.Season);
					builder.AddAttribute(7, "aria-disabled", "true");
					builder.AddAttribute(8, "title", panel.Season == "arena" ? Resources.ArenaOff : Resources.SeasonNineOff);
					builder.AddContent(9, name);
					builder.CloseElement();
				}
				else if (panel.IsCurrent)
				{
					builder.OpenElement(10, "a");
					builder.AddAttribute(11, "class", "hn-season-switch__option is-current hn-season-" + panel.Season);
					builder.AddAttribute(12, "id", "season-switch-" + panel.Season);
					// The current season gets a valueless href and never uses panel.Url.
					builder.AddAttribute(13, "href");
					builder.AddAttribute(14, "aria-current", "page");
					builder.AddAttribute(15, "title", string.Format(CultureInfo.CurrentCulture, Resources.SeasonBadgeTitle, name));
					builder.AddContent(16, name);
					builder.CloseElement();
				}
				else
				{
					builder.OpenElement(17, "a");
					builder.AddAttribute(18, "class", "hn-season-switch__option hn-season-" + panel.Season);
					builder.AddAttribute(19, "id", "season-switch-" + panel.Season);
					builder.AddAttribute(20, "href", panel.Url);
					// _top sends the whole browser window to the other season's admin, even if
					// this panel is shown inside a frame.
					builder.AddAttribute(21, "target", "_top");
					builder.AddAttribute(22, "title", L("Open the " + name + " admin panel", "Mở trang quản trị " + name));
					builder.AddContent(23, name);
					builder.CloseElement();
				}
			}

			builder.CloseElement();
		}
	}
}
