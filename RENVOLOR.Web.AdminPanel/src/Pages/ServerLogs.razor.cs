using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

using Microsoft.AspNetCore.Components.Routing;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Server logs page with two tabs. The live log tab (the default) shows the launcher's,
/// the game server's and the database's logs through <see cref="ServerLog"/>. The log
/// files tab shows <see cref="LogFiles"/>. The tab is chosen by the <c>?tab=</c> query
/// parameter; <c>/server-log</c> and <c>/logfiles</c> redirect to the matching tab.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/server-logs")]
[Route("/server-log")]
[Route("/logfiles")]
public partial class ServerLogs : ComponentBase
{


	/// <summary>
	/// The tab to show, taken from the <c>tab</c> query parameter.
	/// </summary>
	[SupplyParameterFromQuery(Name = "tab")] public string? Tab { get; set; }

	/// <summary>
	/// Must match the tab value in NewAddressFor and the tab links in the markup.
	/// </summary>
	internal const string FilesTab = "files";

	/// <summary>
	/// Any unknown or missing tab value also shows the live tab.
	/// </summary>
	internal const string LiveTab = "live";

	[Inject]
	private NavigationManager Navigation { get; set; } = null!;

	/// <summary>Whether the log files tab is the one shown: every other value is the live one.</summary>
	private bool IsFiles => string.Equals(Tab, FilesTab, StringComparison.OrdinalIgnoreCase);

	/// <summary>The help banner for whichever tab is open.</summary>
	private string HelpText => IsFiles
		? Properties.Resources.PageHelpTextLogFiles
		: L("What the black window used to show: the launcher's lines, and the game server's and database's logs (save/logs). " +
			"It refreshes every 3 seconds while 'Live' is on. To stop RENVOLOR, use Server control. The Log files tab lists every " +
			"log file to read with a filter or to download.",
			"Những gì cửa sổ đen từng hiện: chữ của chương trình khởi động, và log của máy chủ game và cơ sở dữ liệu (save/logs). " +
			"Trang tự làm mới mỗi 3 giây khi bật 'Trực tiếp'. Để tắt RENVOLOR, dùng trang Điều khiển máy chủ. Thẻ Tệp nhật ký liệt " +
			"kê mọi tệp log để đọc có lọc hoặc tải về.");

	/// <summary>
	/// The address an old route of this page redirects to: <c>server-log</c> goes to the
	/// live tab, <c>logfiles</c> to the log files tab; any other path gets <c>null</c>.
	/// </summary>
	internal static string? NewAddressFor(string? path)
		=> RENVOLOR.Web.AdminPanel.Services.AdminNavigationPreferences.NormalizeRoute(path) switch
	{
		"server-log" => "server-logs?tab=live",
		"logfiles" => "server-logs?tab=files",
		_ => null
	};

	protected override void OnParametersSet()
	{
		if (NewAddressFor(Navigation.ToBaseRelativePath(Navigation.Uri)) is { } address)
		{
			// Set Tab by hand so this render already shows the right tab before the redirect
			// lands. "server-logs?tab=files" ends in "files" and gives FilesTab;
			// "server-logs?tab=live" gives LiveTab.
			Tab = address.EndsWith(FilesTab, StringComparison.Ordinal) ? FilesTab : LiveTab;
			// replace: true keeps the old address out of the browser history. The new address is
			// "server-logs", which the switch does not match, so the next parameter pass does not
			// redirect again.
			Navigation.NavigateTo(address, forceLoad: false, replace: true);
		}
	}

	/// <summary>English or Vietnamese by the panel's chosen culture.</summary>
	private static string L(string en, string vi)
		=> System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi",
			StringComparison.OrdinalIgnoreCase) ? vi : en;
}
