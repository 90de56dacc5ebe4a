/*
 * Shows server-side audit entries in pages of 50 from AuditReadOperations.ListAsync. The first
 * load starts in OnAfterRenderAsync, so the first render shows only the title, help and
 * explanation, and StateHasChanged then draws the table. Next and Previous move the shared _offset
 * by 50 and load again. Any failure sets _unavailable, which replaces the table and paging buttons
 * with a warning. Each page is a JsonObject read for an "items" array and a "total" count.
 */
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Page that displays server-side audit history for administration calls.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/audit")]
public class AuditHistory: ComponentBase
{
	/// <summary>
	/// Last page that loaded successfully; it stays null until the first load finishes.
	/// </summary>
	private JsonObject? _page;
	/// <summary>
	/// Zero-based index of the first entry on the current page. It moves in steps of 50 and
	/// Previous never takes it below zero.
	/// </summary>
	private int _offset;
	/// <summary>
	/// Set when the last load threw and cleared by the next successful one. While set, rendering
	/// stops after the warning.
	/// </summary>
	private bool _unavailable;

	[Inject] private IStringLocalizer<Resources> Text { get; set; } = default!;

	[Inject] private AuditReadOperations Audit { get; set; } = default!;

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			// Loading only after the first render keeps data access out of the initial render.
			await LoadAsync().ConfigureAwait(true);
			// Needed because finishing OnAfterRenderAsync does not by itself trigger another
			// render.
			StateHasChanged();
		}
	}

	private async Task LoadAsync()
	{
		try
		{
			// The page size of 50 must match the steps in NextAsync and PreviousAsync and the
			// disabled check on Next.
			var page = await Audit.ListAsync(_offset, 50, CancellationToken.None).ConfigureAwait(true);
			_page        = page;
			_unavailable = false;
		}
		catch
		{
			// Any exception, including one from a malformed response, only sets the flag. The
			// error detail is not shown on the page.
			_unavailable = true;
		}
	}

	private async Task NextAsync()
	{
		// No StateHasChanged is needed because the click callback re-renders once this task
		// completes.
		_offset += 50;
		await LoadAsync().ConfigureAwait(true);
	}

	private async Task PreviousAsync()
	{
		// Clamped at zero: an offset of 50 becomes 0, and 0 stays 0.
		_offset = Math.Max(0, _offset - 50);
		await LoadAsync().ConfigureAwait(true);
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PageTitle>(0);
		builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
		{
			title.AddContent(2, (string)Text["AuditHistory"]);
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(3, "\n");
		builder.OpenComponent<PageHelp>(4);
		builder.AddComponentParameter(5, "Text", Resources.PageHelpTextAuditHistory);
		builder.CloseComponent();
		builder.AddMarkupContent(6, "\n\n");

		builder.OpenElement(7, "h3");
		builder.AddContent(8, (string)Text["AuditHistory"]);
		builder.CloseElement();
		builder.AddMarkupContent(9, "\n");
		builder.OpenElement(10, "p");
		builder.AddContent(11, (string)Text["AuditPendingExplanation"]);
		builder.CloseElement();

		if (_unavailable)
		{
			builder.OpenElement(12, "div");
			builder.AddAttribute(13, "class", "alert alert-warning");
			builder.AddAttribute(14, "role", "alert");
			builder.AddContent(15, (string)Text["AuditUnavailable"]);
			builder.CloseElement();
			// Returning here also drops the paging buttons, so after a failure the page offers no
			// way to retry.
			return;
		}

		var page = _page;
		// Null only before the first load completes.
		if (page is null)
		{
			return;
		}

		builder.OpenElement(16, "table");
		builder.AddAttribute(17, "class", "table table-striped");
		builder.OpenElement(18, "thead");
		builder.OpenElement(19, "tr");
		builder.OpenElement(20, "th");
		builder.AddContent(21, (string)Text["AuditTime"]);
		builder.CloseElement();
		builder.OpenElement(22, "th");
		builder.AddContent(23, (string)Text["AuditPrincipal"]);
		builder.CloseElement();
		builder.OpenElement(24, "th");
		builder.AddContent(25, (string)Text["AuditFrontend"]);
		builder.CloseElement();
		builder.AddMarkupContent(26, "\n            ");
		builder.OpenElement(27, "th");
		builder.AddContent(28, (string)Text["AuditOperation"]);
		builder.CloseElement();
		builder.OpenElement(29, "th");
		builder.AddContent(30, (string)Text["AuditArguments"]);
		builder.CloseElement();
		builder.OpenElement(31, "th");
		builder.AddContent(32, (string)Text["AuditOutcome"]);
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(33, "\n        ");

		builder.OpenElement(34, "tbody");
		// The response must contain an "items" array. A null entry in it renders empty cells
		// through the null-conditional reads.
		foreach (var item in page["items"]!.AsArray())
		{
			builder.OpenElement(35, "tr");
			builder.OpenElement(36, "td");
			builder.AddContent(37, item?["startedAt"]);
			builder.CloseElement();
			builder.OpenElement(38, "td");
			builder.AddContent(39, item?["principalName"]);
			builder.CloseElement();
			builder.OpenElement(40, "td");
			builder.AddContent(41, item?["frontend"]);
			builder.CloseElement();
			builder.AddMarkupContent(42, "\n                ");
			builder.OpenElement(43, "td");
			builder.AddContent(44, item?["operation"]);
			builder.CloseElement();
			builder.OpenElement(45, "td");
			builder.OpenElement(46, "pre");
			builder.AddContent(47, item?["argumentsJson"]);
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(48, "\n                ");
			builder.OpenElement(49, "td");
			builder.AddContent(50, item?["outcome"]);
			builder.OpenElement(51, "pre");
			builder.AddContent(52, item?["resultJson"]);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(53, "\n    ");

		// Paging buttons
		builder.OpenElement(54, "button");
		builder.AddAttribute(55, "title", Resources.PageHelpHintPrevious);
		builder.AddAttribute(56, "class", "btn btn-secondary");
		// Previous is disabled on the first page, where the offset is 0.
		builder.AddAttribute(57, "disabled", _offset == 0);
		builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousAsync));
		builder.AddContent(59, (string)Text["AuditPrevious"]);
		builder.CloseElement();
		builder.AddMarkupContent(60, "\n    ");
		builder.OpenElement(61, "button");
		builder.AddAttribute(62, "title", Resources.PageHelpHintNext);
		builder.AddAttribute(63, "class", "btn btn-secondary");
		// Next is disabled when no entries remain past this page. With a total of 120, offset 50
		// gives 100 < 120 and stays enabled, while offset 100 gives 150 >= 120 and is disabled.
		// The response must hold an integer "total".
		builder.AddAttribute(64, "disabled", _offset + 50 >= page["total"]!.GetValue<int>());
		builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextAsync));
		builder.AddContent(66, (string)Text["AuditNext"]);
		builder.CloseElement();
	}
}
