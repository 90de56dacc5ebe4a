/*
 * Renders two buttons, EN and VI, marking the one that matches the current UI language as on and
 * pressed. Clicking the other button builds a URL to a culture endpoint that carries the current
 * page's path and query as the return address, then forces a full page load to it. Any UI language
 * other than Vietnamese counts as English for the highlighting.
 */
using System;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Components.Layout
{
	/// <summary>
	/// The English/Tiếng Việt toggle. A switch is a full page navigation through the culture
	/// endpoint, so the UI re-renders in the chosen culture.
	/// </summary>
	[Authorize]
	public class LanguageSwitch
		:ComponentBase
	{
		internal const string English = "en";
		internal const string Vietnamese = "vi";

		[Inject]
		NavigationManager Navigation { get; set; }

		/// <summary>
		/// Compares only the two-letter language, so any Vietnamese regional culture counts.
		/// </summary>
		static bool IsVietnamese =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
				.Equals(Vietnamese, StringComparison.OrdinalIgnoreCase);

		/// <summary>The culture endpoint that sets the chosen culture and redirects back.</summary>
		internal static string CultureSetUrl(string culture, string currentUri)
		{
			// The relative URL becomes the endpoint's back-destination; the page uri may be absolute.
			string destination =
				new System.Uri(currentUri)
					.GetComponents(
						UriComponents.PathAndQuery,
						UriFormat.Unescaped);

			// Example: a page at /admin/items?page=2 with "vi" gives
			// Culture/Set?culture=vi&redirectUri=%2Fadmin%2Fitems%3Fpage%3D2, and any fragment is
			// dropped. Unescaping above and escaping here encodes each character once instead of
			// re-escaping existing percent sequences.
			return
				"Culture/Set?culture=" + System.Uri.EscapeDataString(culture) +
				"&redirectUri=" + System.Uri.EscapeDataString(destination);
		}

		void Switch(string culture)
		{
			// Clicking the already active language does nothing, which avoids a needless reload.
			if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals(culture, StringComparison.OrdinalIgnoreCase))
				return;

			// forceLoad bypasses client-side routing, so the relative URL is requested from the
			// server against the base URI and the whole UI restarts under the new culture.
			Navigation.NavigateTo(CultureSetUrl(culture, Navigation.Uri), forceLoad: true);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			bool vietnamese = IsVietnamese;

			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "hn-lang-switch");
			builder.AddAttribute(2, "role", "group");
			builder.AddAttribute(3, "id", "language-switch");
			builder.AddAttribute(4, "aria-label", vietnamese ? "Ngôn ngữ" : "Language");

			builder.OpenElement(5, "button");
			builder.AddAttribute(6, "type", "button");
			builder.AddAttribute(7, "class", "hn-lang-switch__option" + (vietnamese ? string.Empty : " is-on"));
			builder.AddAttribute(8, "id", "language-en");
			builder.AddAttribute(9, "aria-pressed", vietnamese ? "false" : "true");
			builder.AddAttribute(10, "lang", English);
			builder.AddAttribute(11, "title", "English");
			builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Switch(English)));
			builder.AddContent(13, "EN");
			builder.CloseElement();
			builder.AddMarkupContent(14, "\n    ");

			builder.OpenElement(15, "button");
			builder.AddAttribute(16, "type", "button");
			builder.AddAttribute(17, "class", "hn-lang-switch__option" + (vietnamese ? " is-on" : string.Empty));
			builder.AddAttribute(18, "id", "language-vi");
			builder.AddAttribute(19, "aria-pressed", vietnamese ? "true" : "false");
			builder.AddAttribute(20, "lang", Vietnamese);
			builder.AddAttribute(21, "title", "Tiếng Việt");
			builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Switch(Vietnamese)));
			builder.AddContent(23, "VI");
			builder.CloseElement();

			builder.CloseElement();
		}
	}
}
