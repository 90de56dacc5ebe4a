using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>The Updates page: 'RENVOLOR version' (the running and newest RENVOLOR version) and 'Game data updates'.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/updates")]
// The old pages' addresses, so existing bookmarks still work.
[Route("/renvolor-update")]
[Route("/config-updates")]
public partial class UpdatesPage : ComponentBase
{
    /// <summary>
    /// These values must match the tab links in the markup, which write them out literally.
    /// </summary>
    internal const string RenvolorTab = "renvolor";
    internal const string DataTab = "data";

    /// <summary>The opened tab: 'renvolor' (RENVOLOR version) or 'data' (Game data updates); any other value opens 'renvolor'.</summary>
    [SupplyParameterFromQuery(Name = "tab")]
    public string? Tab { get; set; }

    /// <summary>
    /// A missing tab, or any value other than 'data' in any letter case, shows the version tab.
    /// </summary>
    private bool IsData => string.Equals(Tab, DataTab, StringComparison.OrdinalIgnoreCase);

    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    private string HelpText => IsData ? Properties.Resources.PageHelpTextUpdates : L(
        "The version of this RENVOLOR and the newest one offered. 'Update' downloads only the files that changed, backs up the save game (the database included), stops RENVOLOR, puts the new files in place and starts it again: the players are disconnected for a minute or two. If the new version doesn't start, the old one and the save game from before come back by themselves. Your save game (accounts, characters, settings) is never replaced. The Game data updates tab applies the built-in updates of this season's game data.",
        "Phiên bản RENVOLOR đang chạy và bản mới nhất được đưa ra. 'Cập nhật' chỉ tải những file đã đổi, sao lưu dữ liệu (cả database), tắt RENVOLOR, đặt file mới vào rồi bật lại: người chơi bị ngắt một hai phút. Nếu bản mới không chạy được, bản cũ và dữ liệu trước khi cập nhật tự quay về. Dữ liệu của bạn (tài khoản, nhân vật, cài đặt) không bao giờ bị thay. Thẻ Cập nhật dữ liệu game áp dụng các bản cập nhật có sẵn cho dữ liệu game của mùa này.");

    /// <summary>The address (with the tab) a retired page's address points to; null for any other address.</summary>
    internal static string? NewAddressFor(string? path) => AdminNavigationPreferences.NormalizeRoute(path) switch
    {
        "renvolor-update" => "updates?tab=" + RenvolorTab,
        "config-updates" => "updates?tab=" + DataTab,
        _ => null,
    };

    protected override void OnParametersSet()
    {
        // Retired routes still render this page, so the tab is set here for the current render
        // before the address changes.
        if (NewAddressFor(Navigation.ToBaseRelativePath(Navigation.Uri)) is { } address)
        {
            // Only the data address ends in 'data'. 'updates?tab=renvolor' falls through to the
            // version tab.
            Tab = address.EndsWith(DataTab, StringComparison.Ordinal) ? DataTab : RenvolorTab;
            // Replacing the entry keeps the retired address out of history, so Back does not land
            // on it and redirect again.
            Navigation.NavigateTo(address, replace: true);
        }
    }

    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;
}
