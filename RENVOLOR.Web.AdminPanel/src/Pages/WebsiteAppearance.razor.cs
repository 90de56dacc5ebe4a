/*
 * Loads the stored website settings and game name when the page starts, then lets an administrator
 * pick a theme and save it. On load, the stored theme falls back to Classic if it is not a defined
 * enum value. A trimmed, non-empty game name replaces the default preview title. Saving writes the
 * selection into the shared configuration object and sends it through a replace call, which is
 * repeated with a confirmation token when one comes back. Comparing _saved with _selected decides
 * whether a save is needed.
 */
using System;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages
{	/// <summary>
	/// Admin panel page to choose the theme of the public website. One theme applies to the whole site.
	/// </summary>
	[Authorize]
	[Authorize(Policy = "RENVOLOR.Administrator")]
	public partial class WebsiteAppearance : ComponentBase
	{
		[Inject]
		private IPersistenceContextProvider ContextProvider { get; set; } = null!;

		[Inject]
		private Operations.PluginWriteOperations PluginOperations { get; set; } = null!;

		[Inject]
		private IToastService ToastService { get; set; } = null!;

		[Inject]
		private ILogger<WebsiteAppearance> Logger { get; set; } = null!;

		[Inject]
		private WebsiteThemePictures Pictures { get; set; } = null!;

		private WebsiteConfiguration _configuration = new WebsiteConfiguration();

		private string _serverName = "RENVOLOR";

		private WebsiteTheme _saved;
		private WebsiteTheme _selected;
		private bool _saving;

		private bool _isLoading = true;

		protected override async Task OnInitializedAsync()
		{
			try
			{
				(_, _, _configuration) = await PlugInSettings.ReadStoredAsync<WebsiteConfiguration>(ContextProvider, typeof(WebsitePlugIn), default).ConfigureAwait(true);
				// If no stored configuration comes back, a default instance keeps the Theme reads
				// below from hitting null.
				_configuration = _configuration ?? new WebsiteConfiguration();

				// Both fields start equal, so SaveAsync does nothing until the user picks a
				// different theme.
				_saved = _selected = Enum.IsDefined(_configuration.Theme) ? _configuration.Theme : WebsiteTheme.Classic;

				// The game name is shown as the title inside the previews.
				(_, _, var name) = await PlugInSettings.ReadStoredAsync<GameNameConfiguration>(ContextProvider, typeof(GameNamePlugIn), default).ConfigureAwait(true);
				var gameName = name?.Name.Trim();
				if (!string.IsNullOrEmpty(gameName))
				{
					_serverName = gameName;
				}
			}
			catch (Exception ex) when (ex is InvalidOperationException or NotSupportedException or System.Text.Json.JsonException)
			{
				// Only these three exception types are handled here; the page keeps whatever
				// values were set before the failure.
				Logger.LogError(ex, "The website appearance could not be loaded.");
				ToastService.ShowError(ex.Message);
			}
			finally
			{
				// Cleared in finally, so the loading state ends whether reading succeeded or
				// threw.
				_isLoading = false;
			}
		}

		/// <summary>
		/// Picks the Vietnamese text when the UI language code is "vi"; for example, culture vi-VN
		/// gives vi and fr-FR gives en.
		/// </summary>
		private static string L(string en, string vi) => System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

		/// <summary>
		/// Sends the chosen theme through the plugin write operations, confirming when a confirmation token is returned,
		/// and records it as the saved choice once the operation is accepted.
		/// </summary>
		private async Task SaveAsync()
		{
			// Blocks overlapping saves and skips saving a theme that is already stored.
			if (_saving || _selected == _saved)
			{
				return;
			}

			_saving = true;
			// Kept so the configuration can be rolled back if the operation is rejected.
			var previous = _configuration.Theme;
			try
			{
				_configuration.Theme = _selected;
				var block = new PlugInConfiguration();
				block.SetConfiguration(_configuration);
				// Falls back to an empty JSON object when no custom configuration text was
				// produced.
				var json = block.CustomConfiguration ?? "{}";
				var typeId = typeof(WebsitePlugIn).GUID;

				// Step 1 may return a confirmation token, which step 2 sends back.
				var first = await PluginOperations.ReplaceFromPanelAsync(typeId, _configuration, json, false, null, cancellationToken: default).ConfigureAwait(true);
				// A missing key or null value gives a null token, meaning the first call needed no
				// confirmation.
				var token = first["confirmationToken"]?.GetValue<string>();
				if (token is not null)
				{
					await PluginOperations.ReplaceFromPanelAsync(typeId, _configuration, json, true, token, cancellationToken: default).ConfigureAwait(true);
				}

				_saved = _selected;
				ToastService.ShowSuccess(L("Saved. Players see the new theme when they open or reload the website.", "Đã lưu. Người chơi thấy giao diện mới khi mở hoặc tải lại website."));
			}
			catch (AdminOperationException ex)
			{
				// Restores the last saved theme; _saved is unchanged, so the user can retry.
				_configuration.Theme = previous;
				ToastService.ShowError(ex.Message);
			}
			finally
			{
				// Reset in finally so the guard at the top never blocks later saves.
				_saving = false;
			}
		}
	}
}
