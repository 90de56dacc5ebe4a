/*
 * Code-behind for an admin page that composes a gift letter with an audience, English and
 * Vietnamese titles and messages, coins, zen, items and an optional expiry, then sends it in two
 * steps through GiftBoxAdminOperations.SendAsync. PreviewAsync calls it with apply false to get a
 * recipient count, a digest and a confirmation token. ConfirmAsync calls it again with apply true,
 * passing that token. Both calls rebuild the payload from the same page fields through BuildDraft,
 * and _sendId stays the same until a send succeeds. _busy blocks overlapping calls, and while a
 * review is pending no items can be added from the picker.
 */
using System.Globalization;
using System.Text.Json.Nodes;

namespace RENVOLOR.Web.AdminPanel.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Persistence;
/// <summary>
/// Gift Box and Letters admin page.
/// </summary>
public partial class GiftBox : ComponentBase
{
    [Inject]
    private GiftBoxAdminOperations Operations
    {
        get;
        set;
    }
    
    [Inject]
    private IDataSource<GameConfiguration> GameConfigurationSource
    {
        get;
        set;
    }
    
    [Inject]
    private ILogger<GiftBox> Logger
    {
        get;
        set;
    }
    
    /// <summary>
    /// Active item definitions for the picker. It stays empty if loading the configuration fails.
    /// </summary>
    private IReadOnlyList<ItemDefinition> _itemDefinitions = [];
    private Guid _sendId = Guid.NewGuid();
    private GiftBoxAudienceKind _audience;
    private string _logins = string.Empty;
    private bool _useActiveDays;
    private int _activeDays = 7;
    private string _titleEn = string.Empty;
    private string _titleVi = string.Empty;
    private string _messageEn = string.Empty;
    private string _messageVi = string.Empty;
    private int _coins;
    private CashShopCoinType _coinType;
    private int _zen;
    private bool _hasExpiry;
    /// <summary>
    /// Overwritten in OnInitializedAsync with the same offset, converted into the zone from
    /// ResolveSydneyZone.
    /// </summary>
    private DateTime _expiresSydneyLocal = DateTime.UtcNow.AddDays(7);
    private string _reason = string.Empty;
    private readonly List<DraftItemRow> _items = [];
    private bool _busy;
    private string? _statusMessage;
    private bool _statusError;
    private ReviewSnapshot? _review;
    private string? _confirmationToken;
    /// <summary>
    /// Loads the catalogue from the owner configuration at Guid.Empty, then sets the default
    /// expiry. The expiry runs even when the catalogue load failed.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Non-fatal diagnostics: catalogue + expiry default
        try
        {
            var cfg = await GameConfigurationSource
                .GetOwnerAsync(Guid.Empty)
                .ConfigureAwait(true);
            // Sorted by Group, then by Number, so a group 0 item comes before any group 1 item
            // whatever their numbers.
            _itemDefinitions = [.. cfg.Items.Where(i => i.IsActive).OrderBy(i => i.Group).ThenBy(i => i.Number)];
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, "Could not load item definitions for Gift Box page.");
        }

        _expiresSydneyLocal = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow.AddDays(7), ResolveSydneyZone());
    }
    
    /// <summary>
    /// Picks the Vietnamese text when the current UI culture's two-letter name is "vi", such as for
    /// "vi-VN". Every other culture gets the English text.
    /// </summary>
    private static string L(string en, string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;
    
    private static TimeZoneInfo ResolveSydneyZone() =>
        RENVOLOR.Interfaces.HostSettings.CurrentTimeZone();
    
    private void AddItemFromPicker(ItemDefinition definition)
    {
        // Leaves the draft unchanged while a preview's count, digest and token are shown.
        if (_review is not null)
        {
            return;
        }
        
        // Sums Count across all rows. With 49 pieces one more row is allowed, giving 50, and the
        // next attempt is refused.
        var totalPieces = _items.Sum(i => i.Item.Count);
        if (totalPieces >= 50)
        {
            _statusError = true;
            _statusMessage = L(
                "A single gift batch supports at most 50 item pieces.",
                "Mỗi lượt gửi chỉ hỗ trợ tối đa 50 vật phẩm.");
            return;
        }
        
        // Uses the current UI culture's translation and falls back to the neutral-language name
        // when that returns null.
        var name = definition.Name.GetTranslation(CultureInfo.CurrentUICulture, true) ?? definition.Name.ValueInNeutralLanguage;
        var label = name;
        _items.Add(new DraftItemRow(
            label,
            new RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeItem
            {
                Group = definition.Group,
                Number = definition.Number,
                Level = 0,
                Count = 1,
                Durability = definition.Durability,
            }));
    }
    
    /// <summary>
    /// Turns the page fields into the payload that both SendAsync calls receive.
    /// </summary>
    private GiftBoxSendDraft BuildDraft()
    {
        DateTime? expiresUtc = null;
        if (_hasExpiry)
        {
            // Marks the picked wall-clock time as Unspecified so ConvertTimeToUtc reads it in the
            // given zone. A Local or Utc kind that doesn't match the zone would make
            // ConvertTimeToUtc throw.
            var localUnspecified = DateTime.SpecifyKind(_expiresSydneyLocal, DateTimeKind.Unspecified);
            expiresUtc = TimeZoneInfo.ConvertTimeToUtc(localUnspecified, ResolveSydneyZone());
        }
        
        var reward = new RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeReward
        {
            Coins = _coins,
            CoinType = _coinType,
            Zen = _zen,
            Items = _items
                .Select(i => new RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeItem
                {
                    Group = i.Item.Group,
                    Number = i.Item.Number,
                    Level = i.Item.Level,
                    Count = i.Item.Count,
                    Durability = i.Item.Durability,
                    Skill = i.Item.Skill,
                    Luck = i.Item.Luck,
                    OptionLevel = i.Item.OptionLevel,
                    ExcellentOptions = i.Item.ExcellentOptions
                })
                .ToList()
        };
        
        // For the EveryoneExisting audience the login list is sent as empty. The active-days
        // filter is null unless _useActiveDays is set.
        return new GiftBoxSendDraft(
            _sendId,
            _audience,
            _audience == GiftBoxAudienceKind.EveryoneExisting
                ? string.Empty
                : _logins,
            _useActiveDays ? _activeDays : null,
            _titleEn.Trim(),
            _titleVi.Trim(),
            _messageEn.Trim(),
            _messageVi.Trim(),
            reward,
            expiresUtc);
    }

    private async Task PreviewAsync()
    {
        // Ignores clicks while another call is running.
        if (_busy)
        {
            return;
        }
        
        _busy = true;
        _statusMessage = null;
        _statusError = false;
        try
        {
            var response = await Operations.SendAsync(
                BuildDraft(), _reason, apply: false, confirmationToken: null, CancellationToken.None).ConfigureAwait(true);
            // Response fields that are missing leave the token null, the count 0 and the digest
            // empty.
            _confirmationToken = response["confirmationToken"]?.GetValue<string>();
            var change = response["change"];
            var count = change?["count"]?.GetValue<int>() ?? 0;
            var digest = change?["digest"]?.GetValue<string>() ?? string.Empty;
            _review = new ReviewSnapshot(count, digest);
        }
        catch (AdminOperationException ex)
        {
            _statusError = true;
            _statusMessage = ex.Message;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Gift box preview failed.");
            _statusError = true;
            _statusMessage = L(
                "Preview failed; verify inputs and retry.",
                "Không thể kiểm tra danh sách nhận; vui lòng kiểm tra lại dữ liệu.");
        }
        finally
        {
            _busy = false;
        }
    }

    /// <summary>
    /// Applies the send with the token from the preview. It does nothing unless a review exists.
    /// </summary>
    private async Task ConfirmAsync()
    {
        if (_busy || _review is null)
        {
            return;
        }
        
        _busy = true;
        _statusMessage = null;
        _statusError = false;
        try
        {
            var response = await Operations.SendAsync(
                BuildDraft(), _reason, apply: true, confirmationToken: _confirmationToken, CancellationToken.None).ConfigureAwait(true);
            // Recipient count returned by the applying call, or 0 if the response has no count.
            var sent = response["count"]?.GetValue<int>() ?? 0;
            _statusMessage = L(
                $"Queued gift letter to {sent} recipient(s) (SendId: {_sendId:D}).",
                $"Đã gửi thư quà cho {sent} tài khoản (Mã gửi: {_sendId:D}).");
            _review = null;
            _confirmationToken = null;
            // A fresh SendId after success means the next batch counts as a separate send. On
            // failure the old one is kept so a retry uses the same ID.
            _sendId = Guid.NewGuid();
            _items.Clear();
        }
        catch (AdminOperationException ex) when (ex.Kind == AdminOperationErrorKind.PreconditionFailed)
        {
            _statusError = true;
            _statusMessage = ex.Message;
            _confirmationToken = null;
            // Refresh the confirmation token under the same SendId.
            try
            {
                var response = await Operations.SendAsync(
                    BuildDraft(), _reason, apply: false, confirmationToken: null, CancellationToken.None).ConfigureAwait(true);
                _confirmationToken = response["confirmationToken"]?.GetValue<string>();
            }
            catch
            {
                // preserve original conflict message
            }
        }
        catch (AdminOperationException ex)
        {
            _statusError = true;
            _statusMessage = ex.Message;
            _review = null;
            _confirmationToken = null;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Gift box send confirmation failed.");
            _statusError = true;
            _statusMessage = L(
                "Send failed; retry carefully with the same Send ID.",
                "Gửi thất bại; hãy thử lại với cùng mã gửi.");
        }
        finally
        {
            _busy = false;
        }
    }
    
    /// <summary>
    /// Discards the pending review and token. It is ignored while a call is in progress.
    /// </summary>
    private void CancelReview()
    {
        if (_busy)
        {
            return;
        }
        _review = null;
        _confirmationToken = null;
    }

    /// <summary>
    /// One picker row: the display label plus the item that BuildDraft copies into the reward.
    /// </summary>
    private sealed record DraftItemRow(
        string Label,
        RENVOLOR.GameLogic.PlugIns.GiftCodes.GiftCodeItem Item);
    
    /// <summary>
    /// Recipient count and digest from the last preview. Its presence means a review is pending.
    /// </summary>
    private sealed record ReviewSnapshot(int Count, string Digest);
}
