/*
 * Renders an operator page that issues bans and mutes and lifts active ones, all through the
 * injected BanAdminOperations. The first render shows a loading placeholder; OnAfterRenderAsync
 * then runs LoadAsync, which fetches up to 50 records for the current search text and active-only
 * filter and decides whether the access-denied notice, the load-error alert or the form and table
 * are drawn. IssueAsync and LiftAsync share the _busy flag, so only one of them runs at a time;
 * each writes its outcome into _statusMessage and reloads the list after a successful call. Form
 * inputs write straight into private fields through change-event binders, while unban reasons
 * typed per row are held in _unbanReasons by record id until that record is lifted. Dispose only
 * sets a flag, which the load path checks after every await so that results arriving after the
 * page is gone are dropped.
 */
using System.Globalization;
using RENVOLOR.GameLogic.PlugIns.Moderation;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Operator-origin ban and mute management with Sydney time expiry display and audit trail.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Operator")]
[Route("/bans")]
public class BanManager : ComponentBase, IDisposable
{
	/// <summary>
	/// Unban reasons typed into the table, keyed by record id with ordinal comparison; an entry is
	/// removed only after a successful lift of that record, so text typed for other rows survives
	/// reloads.
	/// </summary>
	private readonly Dictionary<string, string> _unbanReasons = new(StringComparer.Ordinal);
	/// <summary>
	/// Starts as an empty array so the table branch can read Count before the first load completes;
	/// replaced wholesale on each successful load.
	/// </summary>
	private IReadOnlyList<BanRecord> _records = Array.Empty<BanRecord>();
	/// <summary>
	/// Total match count reported by SearchAsync, shown in the card header; it can exceed the
	/// number of rows in _records because only the first 50 are requested.
	/// </summary>
	private int _total;
	/// <summary>
	/// Starts true so the very first render, which happens before any data is fetched, shows the
	/// loading text instead of an empty table.
	/// </summary>
	private bool _isLoading = true;
	private BanTargetKind _kind;
	private string _target = string.Empty;
	/// <summary>
	/// Default duration for a new timed entry; whatever the input holds is clamped to 1..5256000 in
	/// IssueAsync before use.
	/// </summary>
	private int _durationMinutes = 60;
	/// <summary>
	/// When true IssueAsync sends a null expiry and the duration input is not rendered, but
	/// _durationMinutes keeps its last value for when the box is unchecked again.
	/// </summary>
	private bool _permanent;
	private string _reasonEn = string.Empty;
	private string _reasonVi = string.Empty;
	private string _auditReason = string.Empty;
	private string _search = string.Empty;
	/// <summary>
	/// Default filter sends activeOnly = true to SearchAsync, so only records the operation treats
	/// as active are listed until the box is cleared.
	/// </summary>
	private bool _activeOnly = true;
	/// <summary>
	/// Guards IssueAsync and LiftAsync against re-entry and disables their buttons while set; it is
	/// reset in their finally blocks even when the call throws.
	/// </summary>
	private bool _busy;
	private bool _accessDenied;
	private bool _loadError;
	/// <summary>
	/// Set by Dispose; LoadAsync checks it after every await so a result that arrives after the
	/// page is torn down is not written into fields or rendered.
	/// </summary>
	private bool _disposed;
	/// <summary>
	/// Shared by load failures (shown in the error alert) and by issue/lift outcomes (shown in the
	/// status banner); _statusError picks the alert colour for the banner.
	/// </summary>
	private string? _statusMessage;
	private bool _statusError;

	[Inject]
	private BanAdminOperations Operations { get; set; } = default!;

	/// <summary>
	/// Same culture test as L, evaluated per call; used for data fields (reason text, expiry
	/// formatting) rather than fixed labels.
	/// </summary>
	private bool IsVi => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

	/// <inheritdoc/>
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		// Loading only after the first render lets the page paint its placeholder immediately
		// instead of blocking on SearchAsync.
		if (firstRender)
		{
			await LoadAsync().ConfigureAwait(true);
			if (!_disposed)
			{
				// Blazor does not re-render on its own after OnAfterRenderAsync completes, so this
				// call is what makes the loaded data appear; it is skipped if Dispose already ran
				// while the load was awaiting.
				StateHasChanged();
			}
		}
	}

	/// <summary>
	/// Marks presenter as detached.
	/// </summary>
	public void Dispose() => _disposed = true;

	/// <inheritdoc/>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals, one per source position, which the renderer uses to
		// diff successive renders; when adding markup, give each new call its own constant rather
		// than renumbering existing ones.
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
		{
			title.AddContent(2, "RENVOLOR: ");
			title.AddContent(3, Resources.BanManagerPageTitle);
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(4, "\n");
		builder.OpenComponent<Breadcrumb>(5);
		builder.AddComponentParameter(6, "IsFirstFromRoot", true);
		builder.AddComponentParameter(7, "Caption", Resources.BanManagerPageTitle);
		builder.CloseComponent();
		builder.AddMarkupContent(8, "\n\n");

		builder.OpenElement(9, "div");
		builder.AddAttribute(10, "class", "ban-manager-page");

		builder.OpenElement(11, "div");
		builder.AddAttribute(12, "class", "mb-2");
		builder.OpenElement(13, "div");
		builder.AddAttribute(14, "class", "d-flex align-items-center justify-content-between mb-2");
		builder.OpenElement(15, "h1");
		builder.AddAttribute(16, "class", "mb-0");
		builder.AddContent(17, Resources.BanManagerPageTitle);
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(18, "\n\n");
		builder.OpenComponent<PageHelp>(19);
		builder.AddComponentParameter(20, "Text", Resources.BanManagerPageHelp);
		builder.CloseComponent();
		builder.CloseElement();

		// Branch order sets priority: while loading, neither the access-denied nor the error flags
		// are shown, and LoadAsync clears both flags before each fetch so a retry starts from the
		// loading view.
		if (_isLoading)
		{
			builder.OpenElement(21, "p");
			builder.OpenElement(22, "em");
			builder.AddContent(23, Resources.Loading);
			builder.CloseElement();
			builder.CloseElement();
		}
		else if (_accessDenied)
		{
			builder.OpenElement(24, "div");
			builder.AddAttribute(25, "class", "alert alert-warning");
			builder.AddAttribute(26, "role", "alert");
			builder.AddContent(27, L("Access denied.", "Không có quyền truy cập."));
			builder.CloseElement();
		}
		else if (_loadError)
		{
			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "alert alert-danger");
			builder.AddAttribute(30, "role", "alert");
			builder.OpenElement(31, "span");
			builder.AddContent(32, _statusMessage);
			builder.CloseElement();
			builder.AddMarkupContent(33, "\n");
			builder.OpenElement(34, "button");
			builder.AddAttribute(35, "id", "ban-retry");
			builder.AddAttribute(36, "type", "button");
			builder.AddAttribute(37, "class", "btn btn-sm btn-outline-danger ms-2");
			builder.AddAttribute(38, "title", Resources.PageHelpHintRefresh);
			// Retry reuses LoadAsync; because the callback is created through
			// EventCallback.Factory, the component re-renders when the handler first yields
			// (showing Loading) and again when it completes.
			builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
			builder.AddContent(40, L("Retry", "Thử lại"));
			builder.CloseElement();
			builder.CloseElement();
		}
		else
		{
			// Shown only in the main branch; when a load fails the same message is instead shown
			// in the error alert above, so it never appears twice.
			if (!string.IsNullOrWhiteSpace(_statusMessage))
			{
				builder.OpenElement(41, "div");
				builder.AddAttribute(42, "id", "ban-status");
				builder.AddAttribute(43, "class", "alert " + (_statusError ? "alert-danger" : "alert-success") + " py-2");
				builder.AddAttribute(44, "role", "status");
				builder.AddContent(45, _statusMessage);
				builder.CloseElement();
			}

			builder.OpenElement(46, "div");
			builder.AddAttribute(47, "class", "row g-3");

			// Issue form
			builder.OpenElement(48, "div");
			builder.AddAttribute(49, "class", "col-lg-5");
			builder.OpenElement(50, "div");
			builder.AddAttribute(51, "class", "card mb-3");
			builder.OpenElement(52, "div");
			builder.AddAttribute(53, "class", "card-header py-2");
			builder.OpenElement(54, "strong");
			builder.AddContent(55, L("Issue Ban or Mute", "Áp dụng Khóa / Cấm chat"));
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(56, "\n");
			builder.OpenElement(57, "div");
			builder.AddAttribute(58, "class", "card-body");

			builder.OpenElement(59, "div");
			builder.AddAttribute(60, "class", "mb-2");
			builder.OpenElement(61, "label");
			builder.AddAttribute(62, "class", "form-label form-label-sm");
			builder.AddAttribute(63, "for", "ban-kind");
			builder.AddContent(64, L("Moderation type", "Loại xử lý"));
			builder.CloseElement();
			builder.AddMarkupContent(65, "\n");
			builder.OpenElement(66, "select");
			builder.AddAttribute(67, "id", "ban-kind");
			builder.AddAttribute(68, "class", "form-select form-select-sm");
			builder.AddAttribute(69, "title", L("Choose whether to block an account, character, chat, network IP, or device", "Chọn khóa tài khoản, nhân vật, cấm chat, IP mạng hoặc thiết bị"));
			// The selected enum value is formatted into the select's value and parsed back by the
			// typed binder on change; SetUpdatesAttributeName tells the renderer the binder owns
			// the value attribute so the DOM stays in sync.
			builder.AddAttribute(70, "value", BindConverter.FormatValue(_kind, culture: null));
			builder.AddAttribute(71, "onchange", EventCallback.Factory.CreateBinder<BanTargetKind>(this, value => _kind = value, _kind, null));
			builder.SetUpdatesAttributeName("value");
			builder.OpenElement(72, "option");
			builder.AddAttribute(73, "value", BanTargetKind.AccountBan);
			builder.AddContent(74, L("Account Ban (blocks login)", "Khóa tài khoản (chặn đăng nhập)"));
			builder.CloseElement();
			builder.AddMarkupContent(75, "\n");
			builder.OpenElement(76, "option");
			builder.AddAttribute(77, "value", BanTargetKind.CharacterBan);
			builder.AddContent(78, L("Character Ban (blocks world entry)", "Khóa nhân vật"));
			builder.CloseElement();
			builder.AddMarkupContent(79, "\n");
			builder.OpenElement(80, "option");
			builder.AddAttribute(81, "value", BanTargetKind.AccountChatMute);
			builder.AddContent(82, L("Account Chat Mute", "Cấm chat toàn tài khoản"));
			builder.CloseElement();
			builder.AddMarkupContent(83, "\n");
			builder.OpenElement(84, "option");
			builder.AddAttribute(85, "value", BanTargetKind.CharacterChatMute);
			builder.AddContent(86, L("Character Chat Mute", "Cấm chat nhân vật"));
			builder.CloseElement();
			builder.AddMarkupContent(87, "\n");
			builder.OpenElement(88, "option");
			builder.AddAttribute(89, "value", BanTargetKind.NetworkBan);
			builder.AddContent(90, L("Network Ban (salted IP hash)", "Khóa IP mạng (mã băm muối)"));
			builder.CloseElement();
			builder.AddMarkupContent(91, "\n");
			builder.OpenElement(92, "option");
			builder.AddAttribute(93, "value", BanTargetKind.DeviceBan);
			builder.AddContent(94, L("Device Ban (salted device hash)", "Khóa thiết bị (mã băm muối)"));
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(95, "\n\n");

			builder.OpenElement(96, "div");
			builder.AddAttribute(97, "class", "mb-2");
			builder.OpenElement(98, "label");
			builder.AddAttribute(99, "class", "form-label form-label-sm");
			builder.AddAttribute(100, "for", "ban-target");
			builder.AddContent(101, L("Target (login, character, IP, or device token)", "Đối tượng (tài khoản, nhân vật, IP hoặc mã thiết bị)"));
			builder.CloseElement();
			builder.AddMarkupContent(102, "\n");
			builder.OpenElement(103, "input");
			builder.AddAttribute(104, "id", "ban-target");
			builder.AddAttribute(105, "class", "form-control form-control-sm");
			// maxlength is only enforced by the browser; the raw string is passed unchanged to
			// Operations.IssueAsync.
			builder.AddAttribute(106, "maxlength", "256");
			builder.AddAttribute(107, "title", L("Exact account login or character name, or IP/device string (salted hash only is stored for network/device)", "Nhập chính xác tên tài khoản, nhân vật, IP hoặc thiết bị"));
			builder.AddAttribute(108, "value", BindConverter.FormatValue(_target, culture: null));
			builder.AddAttribute(109, "onchange", EventCallback.Factory.CreateBinder(this, value => _target = value, _target, null));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(110, "\n\n");

			builder.OpenElement(111, "div");
			builder.AddAttribute(112, "class", "row g-2 mb-2 align-items-center");
			builder.OpenElement(113, "div");
			builder.AddAttribute(114, "class", "col-auto");
			builder.OpenElement(115, "div");
			builder.AddAttribute(116, "class", "form-check");
			builder.OpenElement(117, "input");
			builder.AddAttribute(118, "id", "ban-permanent");
			builder.AddAttribute(119, "class", "form-check-input");
			builder.AddAttribute(120, "type", "checkbox");
			builder.AddAttribute(121, "title", L("Permanent bans have no expiration time", "Khóa vĩnh viễn không có thời hạn kết thúc"));
			builder.AddAttribute(122, "checked", BindConverter.FormatValue(_permanent, culture: null));
			builder.AddAttribute(123, "onchange", EventCallback.Factory.CreateBinder(this, value => _permanent = value, _permanent, null));
			builder.SetUpdatesAttributeName("checked");
			builder.CloseElement();
			builder.AddMarkupContent(124, "\n");
			builder.OpenElement(125, "label");
			builder.AddAttribute(126, "class", "form-check-label small");
			builder.AddAttribute(127, "for", "ban-permanent");
			builder.AddContent(128, L("Permanent", "Vĩnh viễn"));
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			// The duration input exists only for timed entries; toggling Permanent re-renders this
			// row without it.
			if (!_permanent)
			{
				builder.OpenElement(129, "div");
				builder.AddAttribute(130, "class", "col");
				builder.OpenElement(131, "label");
				builder.AddAttribute(132, "class", "form-label form-label-sm mb-0");
				builder.AddAttribute(133, "for", "ban-minutes");
				builder.AddContent(134, L("Duration (minutes)", "Thời hạn (phút)"));
				builder.CloseElement();
				builder.AddMarkupContent(135, "\n");
				builder.OpenElement(136, "input");
				builder.AddAttribute(137, "id", "ban-minutes");
				builder.AddAttribute(138, "type", "number");
				// The min and max attributes only limit the browser control; IssueAsync clamps to
				// the same 1 and 5256000 range (3650 days) before computing the expiry.
				builder.AddAttribute(139, "min", "1");
				builder.AddAttribute(140, "max", "5256000");
				builder.AddAttribute(141, "class", "form-control form-control-sm");
				builder.AddAttribute(142, "title", L("Number of minutes until automatic unban/unmute (converted to Sydney time)", "Số phút tự động hết hạn theo giờ Sydney"));
				// Invariant culture on both formatting and parsing keeps the number readable by
				// the binder regardless of the operator's UI language.
				builder.AddAttribute(143, "value", BindConverter.FormatValue(_durationMinutes, CultureInfo.InvariantCulture));
				builder.AddAttribute(144, "onchange", EventCallback.Factory.CreateBinder(this, value => _durationMinutes = value, _durationMinutes, CultureInfo.InvariantCulture));
				builder.SetUpdatesAttributeName("value");
				builder.CloseElement();
				builder.CloseElement();
			}

			builder.CloseElement();
			builder.AddMarkupContent(145, "\n\n");

			builder.OpenElement(146, "div");
			builder.AddAttribute(147, "class", "mb-2");
			builder.OpenElement(148, "label");
			builder.AddAttribute(149, "class", "form-label form-label-sm");
			builder.AddAttribute(150, "for", "ban-reason-en");
			builder.AddContent(151, L("Player-facing reason (EN)", "Lý do hiển thị cho người chơi (EN)"));
			builder.CloseElement();
			builder.AddMarkupContent(152, "\n");
			builder.OpenElement(153, "input");
			builder.AddAttribute(154, "id", "ban-reason-en");
			builder.AddAttribute(155, "class", "form-control form-control-sm");
			builder.AddAttribute(156, "maxlength", "300");
			builder.AddAttribute(157, "title", L("Displayed in English at login or chat", "Hiển thị bằng tiếng Anh khi người chơi đăng nhập hoặc chat"));
			builder.AddAttribute(158, "value", BindConverter.FormatValue(_reasonEn, culture: null));
			builder.AddAttribute(159, "onchange", EventCallback.Factory.CreateBinder(this, value => _reasonEn = value, _reasonEn, null));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(160, "\n\n");

			builder.OpenElement(161, "div");
			builder.AddAttribute(162, "class", "mb-2");
			builder.OpenElement(163, "label");
			builder.AddAttribute(164, "class", "form-label form-label-sm");
			builder.AddAttribute(165, "for", "ban-reason-vi");
			builder.AddContent(166, L("Player-facing reason (VI)", "Lý do hiển thị cho người chơi (VI)"));
			builder.CloseElement();
			builder.AddMarkupContent(167, "\n");
			builder.OpenElement(168, "input");
			builder.AddAttribute(169, "id", "ban-reason-vi");
			builder.AddAttribute(170, "class", "form-control form-control-sm");
			builder.AddAttribute(171, "maxlength", "300");
			builder.AddAttribute(172, "title", L("Displayed in Vietnamese at login or chat", "Hiển thị bằng tiếng Việt khi người chơi đăng nhập hoặc chat"));
			builder.AddAttribute(173, "value", BindConverter.FormatValue(_reasonVi, culture: null));
			builder.AddAttribute(174, "onchange", EventCallback.Factory.CreateBinder(this, value => _reasonVi = value, _reasonVi, null));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(175, "\n\n");

			builder.OpenElement(176, "div");
			builder.AddAttribute(177, "class", "mb-3");
			builder.OpenElement(178, "label");
			builder.AddAttribute(179, "class", "form-label form-label-sm");
			builder.AddAttribute(180, "for", "ban-audit-reason");
			builder.AddContent(181, L("Internal audit reason (required)", "Lý do nội bộ / kiểm tra (bắt buộc)"));
			builder.CloseElement();
			builder.AddMarkupContent(182, "\n");
			builder.OpenElement(183, "input");
			builder.AddAttribute(184, "id", "ban-audit-reason");
			builder.AddAttribute(185, "class", "form-control form-control-sm");
			builder.AddAttribute(186, "maxlength", "500");
			builder.AddAttribute(187, "title", L("Recorded in the admin audit log and player activity log", "Lưu vào nhật ký quản trị và nhật ký hoạt động"));
			builder.AddAttribute(188, "value", BindConverter.FormatValue(_auditReason, culture: null));
			builder.AddAttribute(189, "onchange", EventCallback.Factory.CreateBinder(this, value => _auditReason = value, _auditReason, null));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(190, "\n\n");

			builder.OpenElement(191, "button");
			builder.AddAttribute(192, "type", "button");
			builder.AddAttribute(193, "id", "ban-issue-btn");
			builder.AddAttribute(194, "class", "btn btn-danger btn-sm");
			// Disabled while any issue or lift is in flight; IssueAsync also checks _busy itself
			// in case a click arrives before the re-render applies.
			builder.AddAttribute(195, "disabled", _busy);
			builder.AddAttribute(196, "title", L("Apply this ban or mute immediately", "Áp dụng lệnh khóa hoặc cấm chat ngay lập tức"));
			builder.AddAttribute(197, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, IssueAsync));
			builder.AddContent(198, L("Apply Ban / Mute", "Áp dụng ngay"));
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(199, "\n\n");

			// Record list
			builder.OpenElement(200, "div");
			builder.AddAttribute(201, "class", "col-lg-7");
			builder.OpenElement(202, "div");
			builder.AddAttribute(203, "class", "card");
			builder.OpenElement(204, "div");
			builder.AddAttribute(205, "class", "card-header py-2 d-flex justify-content-between align-items-center");
			builder.OpenElement(206, "strong");
			builder.AddContent(207, L("Moderation Records", "Danh sách Khóa & Cấm chat"));
			builder.AddContent(208, " (");
			// Total reported by the last successful search, not the row count shown below.
			builder.AddContent(209, _total);
			builder.AddContent(210, ")");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(211, "\n");
			builder.OpenElement(212, "div");
			builder.AddAttribute(213, "class", "card-body");

			builder.OpenElement(214, "div");
			builder.AddAttribute(215, "class", "row g-2 mb-3 align-items-end");
			builder.OpenElement(216, "div");
			builder.AddAttribute(217, "class", "col-md-5");
			builder.OpenElement(218, "label");
			builder.AddAttribute(219, "class", "form-label form-label-sm");
			builder.AddAttribute(220, "for", "ban-search");
			builder.AddContent(221, L("Search", "Tìm kiếm"));
			builder.CloseElement();
			builder.AddMarkupContent(222, "\n");
			builder.OpenElement(223, "input");
			builder.AddAttribute(224, "id", "ban-search");
			builder.AddAttribute(225, "class", "form-control form-control-sm");
			builder.AddAttribute(226, "placeholder", L("Login, character, reason, actor...", "Tên đăng nhập, nhân vật, lý do..."));
			builder.AddAttribute(227, "title", L("Filter records by target name, masked hash prefix, reason, or issuer", "Lọc theo tên, mã băm, lý do hoặc quản trị viên"));
			builder.AddAttribute(228, "value", BindConverter.FormatValue(_search, culture: null));
			// The search text is only stored on change; nothing is fetched until the Search button
			// calls LoadAsync.
			builder.AddAttribute(229, "onchange", EventCallback.Factory.CreateBinder(this, value => _search = value, _search, null));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(230, "\n");
			builder.OpenElement(231, "div");
			builder.AddAttribute(232, "class", "col-md-3");
			builder.OpenElement(233, "div");
			builder.AddAttribute(234, "class", "form-check");
			builder.OpenElement(235, "input");
			builder.AddAttribute(236, "id", "ban-active-only");
			builder.AddAttribute(237, "class", "form-check-input");
			builder.AddAttribute(238, "type", "checkbox");
			builder.AddAttribute(239, "title", L("Show only currently active and unexpired entries", "Chỉ hiện các lệnh đang còn hiệu lực"));
			builder.AddAttribute(240, "checked", BindConverter.FormatValue(_activeOnly, culture: null));
			builder.AddAttribute(241, "onchange", EventCallback.Factory.CreateBinder(this, value => _activeOnly = value, _activeOnly, null));
			builder.SetUpdatesAttributeName("checked");
			builder.CloseElement();
			builder.AddMarkupContent(242, "\n");
			builder.OpenElement(243, "label");
			builder.AddAttribute(244, "class", "form-check-label small");
			builder.AddAttribute(245, "for", "ban-active-only");
			builder.AddContent(246, L("Active only", "Đang hiệu lực"));
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(247, "\n");
			builder.OpenElement(248, "div");
			builder.AddAttribute(249, "class", "col-md-4");
			builder.OpenElement(250, "button");
			builder.AddAttribute(251, "type", "button");
			builder.AddAttribute(252, "id", "ban-search-btn");
			builder.AddAttribute(253, "class", "btn btn-secondary btn-sm w-100");
			builder.AddAttribute(254, "title", L("Reload and filter moderation records", "Tải lại và lọc danh sách"));
			// Same handler as Retry, so it reads the current _search and _activeOnly and always
			// asks for the first page of 50.
			builder.AddAttribute(255, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
			builder.AddContent(256, L("Search", "Tìm kiếm"));
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			// Also reached when a load failed with access denied or an error earlier and then
			// succeeded with no matches, since _records is only replaced on success.
			if (_records.Count == 0)
			{
				builder.OpenElement(257, "p");
				builder.AddAttribute(258, "class", "text-muted small mb-0");
				builder.AddContent(259, L("No moderation records matched.", "Không có bản ghi nào phù hợp."));
				builder.CloseElement();
			}
			else
			{
				builder.OpenElement(260, "div");
				builder.AddAttribute(261, "class", "table-responsive");
				builder.OpenElement(262, "table");
				builder.AddAttribute(263, "class", "table table-sm align-middle");
				builder.OpenElement(264, "thead");
				builder.OpenElement(265, "tr");
				builder.OpenElement(266, "th");
				builder.AddContent(267, L("Scope", "Loại"));
				builder.CloseElement();
				builder.AddMarkupContent(268, "\n");
				builder.OpenElement(269, "th");
				builder.AddContent(270, L("Target", "Đối tượng"));
				builder.CloseElement();
				builder.AddMarkupContent(271, "\n");
				builder.OpenElement(272, "th");
				builder.AddContent(273, L("Reason", "Lý do"));
				builder.CloseElement();
				builder.AddMarkupContent(274, "\n");
				builder.OpenElement(275, "th");
				builder.AddContent(276, L("Expires (Sydney)", "Hết hạn (Sydney)"));
				builder.CloseElement();
				builder.AddMarkupContent(277, "\n");
				builder.OpenElement(278, "th");
				builder.AddContent(279, L("Action", "Thao tác"));
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(280, "\n");
				builder.OpenElement(281, "tbody");
				// Rows are not keyed, so the renderer matches them by position between renders;
				// each row reuses the same sequence numbers.
				foreach (BanRecord item in _records)
				{
					// Evaluated against the current UTC time on every render, so a row can switch
					// from the unban controls to Expired on a later render without a reload.
					bool enforced = item.IsEnforcedAt(DateTime.UtcNow);
					builder.OpenElement(282, "tr");
					builder.OpenElement(283, "td");
					builder.OpenElement(284, "span");
					builder.AddAttribute(285, "class", "badge " + (enforced ? "bg-danger" : "bg-secondary"));
					builder.AddContent(286, item.Kind);
					builder.CloseElement();
					builder.CloseElement();
					builder.AddMarkupContent(287, "\n");
					builder.OpenElement(288, "td");
					builder.AddAttribute(289, "class", "small font-monospace");
					builder.AddContent(290, item.TargetDisplay);
					builder.CloseElement();
					builder.AddMarkupContent(291, "\n");
					builder.OpenElement(292, "td");
					builder.AddAttribute(293, "class", "small");
					// Shows the Vietnamese or English player-facing reason according to the UI
					// culture; the other language is not shown in the table.
					builder.AddContent(294, IsVi ? item.ReasonVi : item.ReasonEn);
					builder.CloseElement();
					builder.AddMarkupContent(295, "\n");
					builder.OpenElement(296, "td");
					builder.AddAttribute(297, "class", "small");
					// The expiry cell text comes from BanManagerService.FormatSydneyExpiry, given
					// the UTC expiry (possibly null) and the language flag.
					builder.AddContent(298, BanManagerService.FormatSydneyExpiry(item.ExpiresAtUtc, IsVi));
					builder.CloseElement();
					builder.AddMarkupContent(299, "\n");
					builder.OpenElement(300, "td");
					if (enforced)
					{
						builder.OpenElement(301, "div");
						builder.AddAttribute(302, "class", "input-group input-group-sm");
						builder.OpenElement(303, "input");
						builder.AddAttribute(304, "class", "form-control form-control-sm");
						builder.AddAttribute(305, "placeholder", L("Unban reason", "Lý do gỡ"));
						builder.AddAttribute(306, "title", L("Required internal reason before lifting", "Lý do bắt buộc trước khi gỡ lệnh"));
						// Reads the per-row reason from _unbanReasons, yielding an empty string
						// for rows with nothing typed yet.
						builder.AddAttribute(307, "value", GetUnbanReason(item.Id));
						// A raw change callback is used instead of a binder because the target is
						// a dictionary slot for this row's id, not a field; a null value is stored
						// as an empty string.
						builder.AddAttribute(308, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs e) => SetUnbanReason(item.Id, e.Value?.ToString())));
						builder.CloseElement();
						builder.AddMarkupContent(309, "\n");
						builder.OpenElement(310, "button");
						builder.AddAttribute(311, "type", "button");
						builder.AddAttribute(312, "class", "btn btn-outline-success btn-sm unban-btn");
						builder.AddAttribute(313, "disabled", _busy);
						builder.AddAttribute(314, "title", L("Lift this active ban or mute immediately", "Gỡ bỏ lệnh khóa hoặc cấm chat này"));
						// The lambda captures this iteration's record id, so each Unban button
						// lifts its own row.
						builder.AddAttribute(315, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => LiftAsync(item.Id)));
						builder.AddContent(316, L("Unban", "Gỡ bỏ"));
						builder.CloseElement();
						builder.CloseElement();
					}
					else
					{
						builder.OpenElement(317, "span");
						builder.AddAttribute(318, "class", "text-muted small");
						// A record that is not enforced but still flagged Active has run past its
						// expiry; one with Active false was lifted.
						builder.AddContent(319, item.Active ? L("Expired", "Hết hạn") : L("Lifted", "Đã gỡ"));
						builder.CloseElement();
					}

					builder.CloseElement();
					builder.CloseElement();
				}

				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
			}

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		builder.CloseElement();
	}

	/// <summary>
	/// Picks the Vietnamese string when the UI culture's two-letter code is vi, otherwise English;
	/// e.g. vi-VN gives the vi argument, en-AU or fr-FR give the en one.
	/// </summary>
	private static string L(string en, string vi)
		=> CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

	/// <summary>
	/// Fetches the first page of up to 50 records for the current filters and maps the outcome onto
	/// the view flags; it never throws, so callers need no error handling of their own.
	/// </summary>
	private async Task LoadAsync()
	{
		if (_disposed)
		{
			return;
		}

		// Clearing both error flags here lets a successful retry return to the main view.
		_isLoading = true;
		_accessDenied = false;
		_loadError = false;
		try
		{
			(IReadOnlyList<BanRecord> records, int total) = await Operations
				.SearchAsync(_search, null, _activeOnly, 0, 50, CancellationToken.None)
				.ConfigureAwait(true);
			// The page may have been disposed while SearchAsync was awaited; in that case results
			// are dropped, though finally still resets _isLoading.
			if (_disposed)
			{
				return;
			}

			_records = records;
			_total = total;
		}
		catch (AdminOperationException ex) when (ex.Kind == AdminOperationErrorKind.AccessDenied)
		{
			// Only AccessDenied failures land here; other AdminOperationException kinds fall
			// through to the general catch and show their message.
			if (_disposed)
			{
				return;
			}

			_accessDenied = true;
		}
		catch (Exception ex)
		{
			if (_disposed)
			{
				return;
			}

			// _statusError is set as well so that, if a later load succeeds while the message is
			// unchanged, the banner still renders in the danger style.
			_loadError = true;
			_statusError = true;
			_statusMessage = ex.Message;
		}
		finally
		{
			// Runs on every path, including the disposed early returns, so the page never stays
			// stuck on the loading text.
			_isLoading = false;
		}
	}

	/// <summary>
	/// Returns an empty string for ids with no typed reason, so lookups never fail on rows the
	/// operator has not touched.
	/// </summary>
	private string GetUnbanReason(string id)
		=> _unbanReasons.TryGetValue(id, out string? value) ? value : string.Empty;

	/// <summary>
	/// Overwrites any previous reason for the same id.
	/// </summary>
	private void SetUnbanReason(string id, string? value) => _unbanReasons[id] = value ?? string.Empty;

	/// <summary>
	/// Builds an expiry from the form, sends the whole form to Operations.IssueAsync, clears the
	/// text inputs on success and reloads the list; any exception from the call becomes the status
	/// message.
	/// </summary>
	private async Task IssueAsync()
	{
		// A second click during an issue or lift is ignored rather than queued.
		if (_busy)
		{
			return;
		}

		_busy = true;
		_statusError = false;
		// Clearing the message first means a stale success or error banner disappears while the
		// new request runs.
		_statusMessage = null;
		try
		{
			// The expiry is computed from the time of the click: with 90 minutes at 10:00 UTC it
			// is 11:30 UTC; 0 or a negative value is clamped to 1 minute and 10,000,000 to
			// 5,256,000; Permanent yields null.
			DateTime? expires = _permanent
				? null
				: DateTime.UtcNow.AddMinutes(Math.Clamp(_durationMinutes, 1, 5256000));
			// Arguments go in the order kind, target, English reason, Vietnamese reason, expiry,
			// audit reason; the strings are passed as typed, without trimming.
			BanRecord record = await Operations.IssueAsync(
				_kind,
				_target,
				_reasonEn,
				_reasonVi,
				expires,
				_auditReason,
				CancellationToken.None).ConfigureAwait(true);
			// Only the text fields are reset; the chosen kind, Permanent flag and duration stay so
			// several similar entries can be issued in a row.
			_target = string.Empty;
			_reasonEn = string.Empty;
			_reasonVi = string.Empty;
			_auditReason = string.Empty;
			_statusMessage = L(
				$"Applied {record.Kind} for {record.TargetDisplay}.",
				$"Đã áp dụng {record.Kind} cho {record.TargetDisplay}.");
			// LoadAsync leaves _statusMessage alone on success, so the success banner survives the
			// reload; if the reload fails, its error replaces the success message and the error
			// alert is shown.
			await LoadAsync().ConfigureAwait(true);
		}
		catch (Exception ex)
		{
			// Reached only for failures of the issue call itself, because LoadAsync catches its
			// own exceptions.
			_statusError = true;
			_statusMessage = ex.Message;
		}
		finally
		{
			// Re-enables both the issue and unban buttons whatever the outcome.
			_busy = false;
		}
	}

	/// <summary>
	/// Lifts one record using the reason typed in its row, forgets that reason on success and
	/// reloads the list; failures leave the typed reason in place so the operator can correct it
	/// and retry.
	/// </summary>
	private async Task LiftAsync(string recordId)
	{
		if (_busy)
		{
			return;
		}

		_busy = true;
		_statusError = false;
		_statusMessage = null;
		try
		{
			// An empty string is sent when nothing was typed for this row; the operation call
			// decides whether that is accepted.
			string reason = GetUnbanReason(recordId);
			BanRecord record = await Operations.LiftAsync(recordId, reason, CancellationToken.None).ConfigureAwait(true);
			// Removed only after LiftAsync returns, so a failed lift keeps the text in the row's
			// input.
			_unbanReasons.Remove(recordId);
			_statusMessage = L(
				$"Lifted restriction on {record.TargetDisplay}.",
				$"Đã gỡ hạn chế cho {record.TargetDisplay}.");
			// The lifted record will typically render as Lifted or drop out of an active-only list
			// after this reload; the success message stays unless the reload fails.
			await LoadAsync().ConfigureAwait(true);
		}
		catch (Exception ex)
		{
			_statusError = true;
			// The exception message is shown as-is in the danger banner.
			_statusMessage = ex.Message;
		}
		finally
		{
			// Cleared in finally so a failed lift does not leave every action button disabled.
			_busy = false;
		}
	}
}
