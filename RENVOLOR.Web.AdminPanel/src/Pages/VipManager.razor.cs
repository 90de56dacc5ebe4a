/*
 * Backs an admin page that reads a VIP snapshot (plug-in configuration, activity flag and a page
 * of accounts) and lets an operator edit levels and offers on a separate copy. That copy is
 * written back through a preview-then-confirm exchange with the plug-in write operations. Granting
 * or removing an account's VIP uses the same pattern: PreviewAsync pins a ChangeDraft, ReviewAsync
 * fetches a confirmation token and the current expiry, and ConfirmAsync applies the change with
 * that token. The shared _busy flag keeps these async handlers from overlapping, and _disposed
 * stops later state updates once the component is gone.
 */
using System.Globalization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Displays and writes the VIP plug-in configuration and one account decision.</summary>
[Authorize, Authorize(Policy = "RENVOLOR.Administrator"), Route("/vip")]
public partial class VipManager : ComponentBase, IDisposable
{
	/// <summary>
	/// Last server state as read; the editor never changes its configuration directly.
	/// </summary>
	private VipAdminSnapshot? _snapshot;
	/// <summary>
	/// Editor working copy, replaced by a fresh deep copy whenever the editor is reset.
	/// </summary>
	private VipConfiguration _configuration = new();
	private ChangeDraft? _change;
	private string _filter = string.Empty, _account = string.Empty, _reason = string.Empty;
	/// <summary>
	/// _offset is the account list paging offset and is kept at zero or above by PageAsync.
	/// </summary>
	private int _levelId = 1, _days = 7, _offset;
	private bool _loading = true, _busy, _accessDenied, _loadError, _disposed;
	private string? _message, _confirmation;
	/// <summary>
	/// Current expiry reported by the last review preview, or null when absent or unparsable.
	/// </summary>
	private DateTime? _currentUntil;
	[Inject] private VipAdminOperations Operations { get; set; } = null!;
	[Inject] private PluginWriteOperations Plugins { get; set; } = null!;
	[Inject] private ILogger<VipManager> Logger { get; set; } = null!;

	/// <inheritdoc />
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		// Loads only once; later renders do not reload. StateHasChanged is needed because Blazor
		// does not re-render by itself after OnAfterRenderAsync.
		if (!firstRender)
			return;
		await LoadAsync(resetEditor: true).ConfigureAwait(true);
		if (!_disposed)
			StateHasChanged();
	}

	/// <inheritdoc />
	public void Dispose() => _disposed = true;

	/// <summary>
	/// Checks editor input before any write: 1 to 12 levels with distinct ids from 1 to 1000, both
	/// names non-blank and at most 60 characters, percents from 0 to 10000, and at most 4 offers
	/// per level with distinct day counts from 1 to 3650. For example, two levels with id 3, or an
	/// offer of 0 days, fail.
	/// </summary>
	private static bool Valid(VipConfiguration configuration)
	{
		List<VipLevel>? levels = configuration.Levels;
		return levels is
		{ Count: > 0 and <= 12 } &&
		levels.Select(level => level.Id).Distinct().Count() == levels.Count &&
		levels.All(level =>
			level.Id is > 0 and <= 1000 &&
			!string.IsNullOrWhiteSpace(level.NameEn) && level.NameEn.Length <= 60 &&
			!string.IsNullOrWhiteSpace(level.NameVi) && level.NameVi.Length <= 60 &&
			level.ExperiencePercent is >= 0 and <= 10000 &&
			level.ZenPercent is >= 0 and <= 10000 &&
			level.DailyCoins >= 0 &&
			Enum.IsDefined(level.DailyCoinType) &&
			level.Offers.Count <= 4 &&
			level.Offers.Select(offer => offer.Days).Distinct().Count() == level.Offers.Count &&
			level.Offers.All(offer => offer.Days is > 0 and <= 3650 && offer.Price >= 0 && Enum.IsDefined(offer.CoinType)));
	}

	/// <summary>
	/// A UI culture of "vi-VN" gives the Vietnamese text; any other language, such as "fr-FR",
	/// gives English.
	/// </summary>
	private string Name(string english, string vietnamese) =>
		CultureInfo.CurrentUICulture.TwoLetterISOLanguageName is "vi" ? vietnamese : english;
	private string Sydney(DateTime utc) => CashShopHistoryText.Sydney(utc);
	/// <summary>
	/// Enum values outside the three known coins show the invalid text.
	/// </summary>
	private string Coin(CashShopCoinType coin) => coin switch
	{
		CashShopCoinType.Zen => Properties.Resources.VipManagerCoinC,
		CashShopCoinType.Coins => Properties.Resources.VipManagerCoinP,
		CashShopCoinType.Goblin => Properties.Resources.VipManagerGoblin,
		_ => Properties.Resources.VipManagerInvalid,
	};

	private async Task LoadAsync(bool resetEditor)
	{
		// A load requested while another operation runs is dropped silently.
		if (_busy || _disposed)
			return;
		_busy = true;
		_accessDenied = false;
		_loadError = false;
		try
		{
			await ReadAsync(resetEditor).ConfigureAwait(true);
		}
		catch (AdminOperationException ex) when (ex.Kind == AdminOperationErrorKind.Unauthorized)
		{
			if (!_disposed)
			{
				// An unauthorized result shows the access-denied state and clears any earlier
				// message.
				_accessDenied = true;
				_message = null;
			}
		}
		catch (Exception ex)
		{
			if (!_disposed)
			{
				Logger.LogError(ex, "VIP administration state could not be loaded.");
				_loadError = true;
				_message = Properties.Resources.VipManagerUnavailable;
			}
		}
		finally
		{
			// Runs on success and on failure, so the page leaves its loading state either way.
			_loading = false;
			_busy = false;
		}
	}

	private async Task ReadAsync(bool resetEditor)
	{
		VipAdminSnapshot snapshot = await Operations.ReadAsync(_filter, default, _offset).ConfigureAwait(true);
		_snapshot = snapshot;
		if (resetEditor)
		{
			// A JSON round trip gives the editor its own object graph, so edits leave _snapshot
			// untouched until saved.
			_configuration = JsonSerializer.Deserialize<VipConfiguration>(
				JsonSerializer.Serialize(_snapshot.Configuration))!;
			// While the plug-in is inactive, the editor's Enabled flag is forced off to match.
			if (!_snapshot.IsActive)
				_configuration.Enabled = false;
		}
		// Keeps the selected level valid; if it has vanished, this falls back to the first level's
		// id, or 1 when there are none.
		if (!_snapshot.Configuration.Levels.Any(level => level.Id == _levelId))
			_levelId = _snapshot.Configuration.Levels.FirstOrDefault()?.Id ?? 1;
	}

	private async Task PageAsync(int amount)
	{
		// For example, offset 0 with amount -20 stays at 0.
		_offset = Math.Max(0, _offset + amount);
		await LoadAsync(resetEditor: false).ConfigureAwait(true);
	}

	private async Task SaveAsync()
	{
		if (_busy || !Valid(_configuration))
		{
			_message = Properties.Resources.VipManagerInvalid;
			return;
		}
		_busy = true;
		try
		{
			CancellationToken token = default;
			// The envelope serializes the configuration into its custom configuration string,
			// which is sent together with the object.
			var configurationEnvelope = new PlugInConfiguration();
			configurationEnvelope.SetConfiguration(_configuration);
			Guid plugInId = typeof(VipPlugIn).GUID;
			string customConfiguration = configurationEnvelope.CustomConfiguration;
			// The first call, with apply false, returns a preview holding a confirmationToken, and
			// the second passes that token to commit. If the token is missing, the access throws
			// and the catch below reports the page as unavailable.
			var preview = await Plugins.ReplaceFromPanelAsync(plugInId, _configuration, customConfiguration, false, null, token).ConfigureAwait(true);
			await Plugins.ReplaceFromPanelAsync(plugInId, _configuration, customConfiguration, true, preview["confirmationToken"]!.GetValue<string>(), token).ConfigureAwait(true);
			// Activation is only switched when the saved Enabled flag differs from the snapshot,
			// using the same two-step exchange.
			if (_snapshot?.IsActive != _configuration.Enabled)
			{
				var activityPreview = await Plugins.SetActiveAsync(plugInId, _configuration.Enabled, false, null, token).ConfigureAwait(true);
				await Plugins.SetActiveAsync(plugInId, _configuration.Enabled, true, activityPreview["confirmationToken"]!.GetValue<string>(), token).ConfigureAwait(true);
			}
			await ReadAsync(resetEditor: true).ConfigureAwait(true);
			_message = Properties.Resources.VipManagerSaved;
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "VIP settings could not be confirmed.");
			_message = Properties.Resources.VipManagerUnavailable;
		}
		finally { _busy = false; }
	}

	private async Task PreviewAsync(bool remove)
	{
		if (_busy || _change is not null)
			return;
		if (_snapshot?.IsActive != true)
		{
			_message = Properties.Resources.VipManagerSaveFirst;
			return;
		}
		// Rules: the trimmed login is at most 10 characters and the trimmed reason at most 500.
		// Grants also need 1 to 3650 days and a level id that exists in the snapshot; removals
		// skip both of these checks.
		if (string.IsNullOrWhiteSpace(_account) || _account.Trim().Length > 10 ||
			string.IsNullOrWhiteSpace(_reason) || _reason.Trim().Length > 500 ||
			!remove && _days is < 1 or > 3650 ||
			_snapshot?.Configuration.Levels.All(level => level.Id != _levelId) != false && !remove)
		{
			_message = Properties.Resources.VipManagerInvalid;
			return;
		}
		// A removal sends level 0 and days 0. The new Guid stays with this draft, so a review, a
		// retry and the confirm all send the same operation id.
		_change = new ChangeDraft(Guid.NewGuid(), _account.Trim(), remove ? 0 : _levelId, remove ? 0 : _days, remove, _reason.Trim());
		await ReviewAsync().ConfigureAwait(true);
	}

	/// <summary>
	/// Re-reviews the pinned draft to obtain a new token, for example after a failed confirm.
	/// </summary>
	private async Task RetryAsync() => await ReviewAsync().ConfigureAwait(true);

	private async Task ReviewAsync()
	{
		if (_busy || _change is not { } change)
			return;
		_busy = true;
		try
		{
			JsonObject preview = await ChangeAsync(change, apply: false, null).ConfigureAwait(true);
			// A missing token leaves _confirmation null, and ConfirmAsync then does nothing.
			_confirmation = preview["confirmationToken"]?.GetValue<string>();
			var currentText = preview["change"]?["currentExpiryUtc"]?.GetValue<string>();
			// RoundtripKind keeps the kind stated in the ISO text, such as UTC for a trailing "Z".
			_currentUntil = DateTime.TryParse(currentText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime parsed)
				? parsed : null;
			_message = null;
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "VIP host preview could not be confirmed.");
			_confirmation = null;
			_message = Properties.Resources.VipManagerUnavailable;
		}
		finally { _busy = false; }
	}

	private async Task ConfirmAsync()
	{
		if (_busy || _change is not { } change || _confirmation is not { } token)
			return;
		_busy = true;
		// The token is cleared before sending so it is used at most once; any later attempt needs
		// a new review.
		_confirmation = null;
		try
		{
			var result = await ChangeAsync(change, apply: true, token).ConfigureAwait(true);
			string? status = result["status"]?.GetValue<string>();
			_message = status switch
			{
				"Applied" when change.Remove => Properties.Resources.VipManagerAppliedRemove,
				"Applied" => Properties.Resources.VipManagerAppliedGrant,
				"Online" => Properties.Resources.VipManagerOnline,
				"Pending" => Properties.Resources.VipManagerPending,
				_ => Properties.Resources.VipManagerConflict,
			};
			// Pending and Online keep the draft so the same operation can be retried; every other
			// status ends the review.
			if (status is not ("Pending" or "Online"))
				_change = null;
			// A refresh failure is only logged, so the result message already set stays visible.
			try
			{
				await ReadAsync(resetEditor: false).ConfigureAwait(true);
			}
			catch (Exception ex)
			{
				Logger.LogWarning(ex, "The VIP change result is known, but the account list could not refresh.");
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "VIP host change could not be confirmed; retry the same operation.");
			_message = Properties.Resources.VipManagerUnavailable;
		}
		finally { _busy = false; }
	}

	private ValueTask<JsonObject> ChangeAsync(ChangeDraft change, bool apply, string? confirmation) =>
		Operations.ChangeAsync(change.Login, change.Id, change.Level, change.Days, change.Remove, change.Reason, apply, confirmation, default);

	/// <summary>
	/// Removal text takes only the login; grant text takes days, level and login, in that order.
	/// </summary>
	private string ReviewText(ChangeDraft change) => change.Remove
		? string.Format(CultureInfo.CurrentCulture, Properties.Resources.VipManagerReviewRemoveText, change.Login)
		: string.Format(CultureInfo.CurrentCulture, Properties.Resources.VipManagerReviewGrantText, change.Days, change.Level, change.Login);

	private void CancelReview()
	{
		_change = null;
		_confirmation = null;
		_currentUntil = null;
	}

	private void AddLevel()
	{
		if (_configuration.Levels.Count >= 12)
			return;
		// The new id is one above the highest, or 1 when the list is empty because DefaultIfEmpty
		// supplies 0. For example, ids 1, 2 and 5 give 6.
		_configuration.Levels.Add(new VipLevel
		{
			Id = _configuration.Levels.Select(level => level.Id).DefaultIfEmpty().Max() + 1,
			NameEn = Properties.Resources.ResourceManager.GetString("VipManagerNewName", CultureInfo.GetCultureInfo("en"))!,
			NameVi = Properties.Resources.ResourceManager.GetString("VipManagerNewName", CultureInfo.GetCultureInfo("vi"))!,
			Offers = [new VipOffer(7, 0, CashShopCoinType.Zen)],
		});
	}
	private void AddOffer(VipLevel level)
	{
		// Picks the first of 7, 30, 90 and 365 not yet used. With at most three offers present,
		// one of these is always free, so First cannot fail.
		if (level.Offers.Count < 4)
			level.Offers.Add(new VipOffer(new[] { 7, 30, 90, 365 }.First(value => level.Offers.All(offer => offer.Days != value)), 0, CashShopCoinType.Zen));
	}
	private void OfferDays(VipLevel level, int index, ChangeEventArgs change)
	{
		// Unparsable input leaves the offer unchanged. The range is not checked here; Valid
		// rejects bad values at save.
		if (int.TryParse(change.Value?.ToString(), out int value))
			level.Offers[index] = level.Offers[index] with { Days = value };
	}
	private void OfferPrice(VipLevel level, int index, ChangeEventArgs change)
	{
		if (int.TryParse(change.Value?.ToString(), out int value))
			level.Offers[index] = level.Offers[index] with { Price = value };
	}
	private void OfferCoin(VipLevel level, int index, ChangeEventArgs change)
	{
		// TryParse also accepts numeric text, so IsDefined rejects undefined numbers such as "99".
		if (Enum.TryParse(change.Value?.ToString(), out CashShopCoinType value) && Enum.IsDefined(value))
			level.Offers[index] = level.Offers[index] with { CoinType = value };
	}

	/// <summary>Pins the reviewed target until the operator applies or cancels it.</summary>
	private sealed record ChangeDraft(Guid Id, string Login, int Level, int Days, bool Remove, string Reason);
}
