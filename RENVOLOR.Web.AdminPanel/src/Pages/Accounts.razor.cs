/*
 * Renders the administrator page for accounts: a searchable DataTable of accounts with per-row
 * links, plus a bulk soft-delete bar and a trash section for restoring, permanently deleting and
 * purging soft-deleted accounts. The render tree is built by hand in BuildRenderTree, which hands
 * blocks of fixed sequence numbers to helper methods, and AddAuthorized wraps each block in an
 * AuthorizeView for one policy. Selection, the trash list, the busy flag and the two confirmation
 * states are shared fields read during render and changed by event handlers. Each mutating handler
 * sets _busy, calls AccountWriteOperations, reloads the trash list and then shows a toast. The
 * trash list is first loaded after the first render.
 */
using RENVOLOR.Persistence;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.QuickGrid;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Form;
using RENVOLOR.DataModel;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Inputs;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Services;
using System.Globalization;
using System.Security.Claims;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    [Authorize]
    [Route("/accounts")]
    public class Accounts : ComponentBase
    {
        /// <summary>
        /// Login names compare case-insensitively, so "Alice" and "alice" count as one selection,
        /// and the Contains check that ticks row checkboxes uses the same comparer.
        /// </summary>
        readonly HashSet<string> _selectedLogins = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Trash contents from the last successful load. It starts empty, so the first render shows
        /// the empty-trash message with the purge button disabled until OnAfterRenderAsync fills
        /// it.
        /// </summary>
        IReadOnlyList<AccountDeletionStore.DeletedAccountRecord> _deleted = [];
        /// <summary>
        /// Shown as 30 until the store's value arrives. Every reload overwrites it, so an unsaved
        /// edit in the days input is replaced by the stored value after any restore, delete or
        /// purge.
        /// </summary>
        int _retentionDays = 30;
        /// <summary>
        /// False shows the "Delete selected" button; true swaps it for Confirm and Cancel, so a
        /// soft-delete needs two clicks.
        /// </summary>
        bool _confirmSoftDelete;
        /// <summary>
        /// Login of the single trash row whose permanent-delete confirmation is open, or null when
        /// none is. Only one row can be in that state at a time.
        /// </summary>
        string? _confirmPermanentLogin;
        /// <summary>
        /// Bound to the reason input; an empty or whitespace value disables the first delete button
        /// and makes SoftDeleteSelectedAsync return without doing anything.
        /// </summary>
        string _deleteReason = string.Empty;
        /// <summary>
        /// Set for the duration of each write operation; render uses it to disable the action
        /// buttons.
        /// </summary>
        bool _busy;

        /// <summary>
        /// May be null; SoftDeleteSelectedAsync then records the actor as "admin".
        /// </summary>
        [CascadingParameter]
        Task<AuthenticationState>? AuthState { get; set; }

        [Inject]
        IToastService _toastService { get; set; } = null!;

        [Inject]
        AccountWriteOperations _accountWriteOps { get; set; } = null!;

        [Inject]
        AccountService _accountService { get; set; } = null!;

        /// <summary>
        /// The trash list is fetched only after the first render. StateHasChanged is needed because
        /// finishing OnAfterRenderAsync does not re-render by itself, so without it the loaded
        /// records would not appear until some other event.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await ReloadDeletedAsync().ConfigureAwait(true);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Picks the Vietnamese text when the current UI culture's language is "vi" (for example
        /// "vi-VN"), otherwise the English text. It is evaluated on every render, so it follows the
        /// culture in effect at that moment.
        /// </summary>
        static string L(string en, string vi)
            => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

        /// <summary>
        /// Adding a login already in the set or removing one that is absent leaves the set
        /// unchanged.
        /// </summary>
        void ToggleSelected(string loginName, bool selected)
        {
            if (selected)
                _selectedLogins.Add(loginName);
            else
                _selectedLogins.Remove(loginName);
        }

        /// <summary>
        /// Deconstruction assigns both the retention days and the record list from one call. On
        /// AdminOperationException both keep their previous values. Other exceptions reach the
        /// caller: the write handlers catch them and show a toast, and OnAfterRenderAsync does not
        /// catch them.
        /// </summary>
        async Task ReloadDeletedAsync()
        {
            // Because AdminOperationException is swallowed here, a handler whose write succeeded
            // but whose reload failed still shows its success toast.
            try
            {
                (_retentionDays, _deleted) = await _accountWriteOps.GetDeletedAccountsAsync(CancellationToken.None).ConfigureAwait(true);
            }
            catch (AdminOperationException)
            {
                // The deleted-accounts section keeps its previous content when the store is unavailable.
            }
        }

        /// <summary>
        /// Works only with a non-empty selection and a non-blank reason. Selection, reason and
        /// confirmation are reset only after the write succeeds; on failure they stay as they were,
        /// so the admin can retry or cancel.
        /// </summary>
        async Task SoftDeleteSelectedAsync()
        {
            if (_selectedLogins.Count == 0 || string.IsNullOrWhiteSpace(_deleteReason))
                return;

            _busy = true;
            try
            {
                // Awaits the cascading authentication task to read the signed-in user's name. A
                // missing state, identity or name falls back to "admin".
                var authState = AuthState is null ? null : await AuthState.ConfigureAwait(true);
                var actor = authState?.User.Identity?.Name ?? "admin";
                // ToList passes a separate list of the selected logins, built before the set is
                // cleared below.
                await _accountWriteOps.SoftDeleteAccountsAsync(_selectedLogins.ToList(), _deleteReason, actor, CancellationToken.None).ConfigureAwait(true);
                // With the set emptied, RenderBulkBar renders nothing, so the bar disappears after
                // a successful delete.
                _selectedLogins.Clear();
                _deleteReason = string.Empty;
                _confirmSoftDelete = false;
                await ReloadDeletedAsync().ConfigureAwait(true);
                _toastService.ShowSuccess(L("Selected account(s) soft-deleted.", "Đã chuyển tài khoản vào thùng rác."));
            }
            catch (Exception ex)
            {
                // The exception message is shown as it is, and the selection stays ticked.
                _toastService.ShowError(ex.Message);
            }
            finally
            {
                // Runs on both paths, so the buttons re-enable after success or failure.
                _busy = false;
            }
        }

        /// <summary>
        /// There is no confirmation step; the Restore button in a trash row calls this directly
        /// with that row's login.
        /// </summary>
        async Task RestoreAsync(string loginName)
        {
            _busy = true;
            try
            {
                await _accountWriteOps.RestoreDeletedAccountAsync(loginName, CancellationToken.None).ConfigureAwait(true);
                await ReloadDeletedAsync().ConfigureAwait(true);
                _toastService.ShowSuccess(L($"Restored {loginName}.", $"Đã khôi phục {loginName}."));
            }
            catch (Exception ex)
            {
                _toastService.ShowError(ex.Message);
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// Reached only from a row's "Confirm delete" button. The confirmation is cleared only on
        /// success, so after a failure that row still shows Confirm and Cancel.
        /// </summary>
        async Task PermanentDeleteAsync(string loginName)
        {
            _busy = true;
            try
            {
                await _accountWriteOps.PermanentlyDeleteAccountAsync(loginName, CancellationToken.None).ConfigureAwait(true);
                _confirmPermanentLogin = null;
                await ReloadDeletedAsync().ConfigureAwait(true);
                _toastService.ShowSuccess(L($"Permanently deleted {loginName}.", $"Đã xóa vĩnh viễn {loginName}."));
            }
            catch (Exception ex)
            {
                _toastService.ShowError(ex.Message);
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// Sends _retentionDays as bound, with no range check of its own. The reload that follows
        /// reads the stored value back into the field.
        /// </summary>
        async Task SaveRetentionAsync()
        {
            _busy = true;
            try
            {
                await _accountWriteOps.SetDeletionRetentionDaysAsync(_retentionDays, CancellationToken.None).ConfigureAwait(true);
                await ReloadDeletedAsync().ConfigureAwait(true);
                _toastService.ShowSuccess(L("Saved deletion retention days.", "Đã lưu số ngày giữ tài khoản đã xóa."));
            }
            catch (Exception ex)
            {
                _toastService.ShowError(ex.Message);
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// Which records count as expired is decided by the write operations; the page only reloads
        /// the list afterwards.
        /// </summary>
        async Task PurgeExpiredAsync()
        {
            _busy = true;
            try
            {
                await _accountWriteOps.PurgeExpiredDeletedAccountsAsync(CancellationToken.None).ConfigureAwait(true);
                await ReloadDeletedAsync().ConfigureAwait(true);
                _toastService.ShowSuccess(L("Purged expired accounts.", "Đã xóa vĩnh viễn các tài khoản hết hạn."));
            }
            catch (Exception ex)
            {
                _toastService.ShowError(ex.Message);
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals that Blazor's diff uses to match frames between
        /// renders, so each code position keeps its number. The blocks are the page head up to 14,
        /// the bulk bar from 15 to 63, the table from 64 to 175 and the trash section from 176 on.
        /// New frames should take unused numbers inside their block.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // One caption, the plural name of Account, fills the browser title, the breadcrumb and
            // the heading.
            var title = ModelResourceProvider.GetPluralizedTypeCaption(typeof(Account), null);

            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(2, "RENVOLOR: ");
                content.AddContent(3, title);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n");
            builder.OpenComponent<Breadcrumb>(5);
            builder.AddComponentParameter(6, "IsFirstFromRoot", true);
            builder.AddComponentParameter(7, "Caption", title);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n");
            builder.OpenElement(9, "h1");
            builder.AddContent(10, title);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n");
            builder.OpenComponent<PageHelp>(12);
            builder.AddComponentParameter(13, "Text", Resources.PageHelpTextAccounts);
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n");
            // The bulk bar needs the Administrator policy and also renders nothing while no
            // account is selected.
            AddAuthorized(builder, 15, "RENVOLOR.Administrator", RenderBulkBar);
            builder.AddMarkupContent(64, "\n\n");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "table-responsive");
            builder.OpenComponent<DataTable<Account>>(67);
            builder.AddAttribute(68, "TableHeader", (RenderFragment)RenderTableHeader);
            builder.AddAttribute(89, "FilterHeader", (RenderFragment)RenderFilterHeader);
            // For each account the template returns a fragment that writes that row through
            // RenderAccountRow.
            builder.AddAttribute(102, "ItemTemplate", (RenderFragment<Account>)(item => content => RenderAccountRow(content, item)));
            builder.AddAttribute(161, "TableFooter", (RenderFragment)RenderTableFooter);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(175, "\n\n");
            // Only administrators see the trash section; other users get no restore or delete
            // controls at all.
            AddAuthorized(builder, 176, "RENVOLOR.Administrator", RenderTrashSection);
        }

        /// <summary>
        /// Uses three sequence numbers (sequence to sequence+2), so content inside starts at
        /// sequence+3, for example 15 gives the bulk bar 18. The authentication state passed to
        /// ChildContent is ignored and the same fragment is returned whatever the state.
        /// </summary>
        static void AddAuthorized(RenderTreeBuilder builder, int sequence, string policy, RenderFragment content)
        {
            builder.OpenComponent<AuthorizeView>(sequence);
            builder.AddComponentParameter(sequence + 1, "Policy", policy);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment<AuthenticationState>)(_ => content));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses seven sequence numbers, sequence to sequence+6, so a caller at 127 must continue at
        /// 134. iconMarkup is written as raw markup and caption as text content.
        /// </summary>
        static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string cssClass, string iconMarkup, string caption)
        {
            builder.OpenComponent<NavLink>(sequence);
            builder.AddComponentParameter(sequence + 1, "title", Resources.PageHelpHintNavigate);
            builder.AddComponentParameter(sequence + 2, "href", href);
            builder.AddComponentParameter(sequence + 3, "class", cssClass);
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(sequence + 5, iconMarkup);
                content.AddContent(sequence + 6, caption);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders nothing when the selection is empty, which is how the bar hides after clearing
        /// or a successful delete.
        /// </summary>
        void RenderBulkBar(RenderTreeBuilder builder)
        {
            if (_selectedLogins.Count == 0)
                return;

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "alert alert-warning d-flex flex-wrap align-items-center gap-2 mb-3");
            builder.AddAttribute(20, "id", "acc-bulk-bar");
            builder.OpenElement(21, "strong");
            // Together with the next two items this reads, for example, "3 selected".
            builder.AddContent(22, _selectedLogins.Count);
            builder.AddContent(23, " ");
            builder.AddContent(24, L("selected", "đã chọn"));
            builder.CloseElement();
            builder.AddMarkupContent(25, "\n");
            builder.OpenElement(26, "input");
            builder.AddAttribute(27, "class", "form-control form-control-sm");
            builder.AddAttribute(28, "style", "max-width: 24rem;");
            builder.AddAttribute(29, "id", "acc-delete-reason");
            builder.AddAttribute(30, "placeholder", L("Required reason for deletion...", "Lý do xóa (bắt buộc)..."));
            builder.AddAttribute(31, "value", BindConverter.FormatValue(_deleteReason));
            // An onchange binder updates _deleteReason only when the browser raises change,
            // typically on blur, not on each keystroke. The delete button's disabled state follows
            // after that event.
            builder.AddAttribute(32, "onchange", EventCallback.Factory.CreateBinder(this, (Action<string>)(value => _deleteReason = value), _deleteReason));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            // First step shows one delete button, second step shows a warning with Confirm and
            // Cancel.
            if (!_confirmSoftDelete)
            {
                builder.OpenElement(33, "button");
                builder.AddAttribute(34, "type", "button");
                builder.AddAttribute(35, "class", "btn btn-sm btn-danger");
                builder.AddAttribute(36, "id", "acc-delete-btn");
                builder.AddAttribute(37, "disabled", _busy || string.IsNullOrWhiteSpace(_deleteReason));
                // This click only switches to the confirmation step and deletes nothing.
                builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _confirmSoftDelete = true));
                builder.AddContent(39, L("Delete selected", "Xóa tài khoản đã chọn"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "text-danger fw-semibold");
                builder.AddContent(42, L("Soft-delete selected account(s)?", "Chuyển các tài khoản đã chọn vào thùng rác?"));
                builder.CloseElement();
                builder.AddMarkupContent(43, "\n");
                builder.OpenElement(44, "button");
                builder.AddAttribute(45, "type", "button");
                builder.AddAttribute(46, "class", "btn btn-sm btn-danger");
                builder.AddAttribute(47, "id", "acc-delete-confirm");
                builder.AddAttribute(48, "disabled", _busy);
                // The confirm button is disabled only while busy, since the first step already
                // required a reason.
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SoftDeleteSelectedAsync));
                builder.AddContent(50, L("Confirm", "Xác nhận"));
                builder.CloseElement();
                builder.AddMarkupContent(51, "\n");
                builder.OpenElement(52, "button");
                builder.AddAttribute(53, "type", "button");
                builder.AddAttribute(54, "class", "btn btn-sm btn-secondary");
                builder.AddAttribute(55, "id", "acc-delete-cancel");
                builder.AddAttribute(56, "disabled", _busy);
                builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _confirmSoftDelete = false));
                builder.AddContent(58, Resources.Cancel);
                builder.CloseElement();
            }

            // "Clear selection" is always shown in the bar. It also resets the confirmation so a
            // new selection starts at the first step, but keeps the typed reason.
            builder.OpenElement(59, "button");
            builder.AddAttribute(60, "type", "button");
            builder.AddAttribute(61, "class", "btn btn-sm btn-outline-secondary ms-auto");
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                _selectedLogins.Clear();
                _confirmSoftDelete = false;
            }));
            builder.AddContent(63, L("Clear selection", "Bỏ chọn"));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The empty first header cell exists only for administrators, matching the checkbox cell
        /// that RenderAccountRow adds under the same policy, so columns stay aligned for every
        /// role.
        /// </summary>
        void RenderTableHeader(RenderTreeBuilder builder)
        {
            AddAuthorized(builder, 69, "RENVOLOR.Administrator", content => content.AddMarkupContent(72, "<th style=\"width: 2rem;\"></th>"));
            builder.AddMarkupContent(73, "\n");
            builder.OpenElement(74, "th");
            builder.AddAttribute(75, "class", "col-1");
            builder.AddContent(76, ModelResourceProvider.GetPropertyCaption(typeof(Account), "LoginName", null));
            builder.CloseElement();
            builder.AddMarkupContent(77, "\n");
            builder.OpenElement(78, "th");
            builder.AddAttribute(79, "class", "col-1");
            builder.AddContent(80, ModelResourceProvider.GetPropertyCaption(typeof(Account), "State", null));
            builder.CloseElement();
            builder.AddMarkupContent(81, "\n");
            builder.OpenElement(82, "th");
            builder.AddAttribute(83, "class", "col-2");
            builder.AddContent(84, ModelResourceProvider.GetPropertyCaption(typeof(Account), "EMail", null));
            builder.CloseElement();
            builder.AddMarkupContent(85, "\n");
            builder.OpenElement(86, "th");
            builder.AddAttribute(87, "class", "col-2");
            builder.AddContent(88, Resources.Action);
            builder.CloseElement();
        }

        void RenderFilterHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(90, "th");
            // Spans five columns: the optional checkbox column plus login, state, e-mail and
            // action.
            builder.AddAttribute(91, "colspan", "5");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "input-group");
            builder.AddMarkupContent(94, "<span class=\"input-group-text\"><span class=\"oi oi-magnifying-glass\" aria-hidden=\"true\"></span></span>\n");
            builder.OpenElement(95, "input");
            builder.AddAttribute(96, "class", "form-control small");
            builder.AddAttribute(97, "type", "search");
            builder.AddAttribute(98, "autofocus");
            builder.AddAttribute(99, "placeholder", Resources.Search + " ...");
            builder.AddAttribute(100, "value", BindConverter.FormatValue(_accountService.SearchFilter));
            // oninput writes every keystroke to the shared AccountService's SearchFilter, not to a
            // field of this page.
            builder.AddAttribute(101, "oninput", EventCallback.Factory.CreateBinder(this, (Action<string>)(value => _accountService.SearchFilter = value), _accountService.SearchFilter));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes the cells of one account row; which cells appear depends on the viewer's
        /// policies.
        /// </summary>
        void RenderAccountRow(RenderTreeBuilder builder, Account item)
        {
            AddAuthorized(builder, 103, "RENVOLOR.Administrator", content =>
            {
                content.OpenElement(106, "td");
                content.OpenElement(107, "input");
                content.AddAttribute(108, "type", "checkbox");
                content.AddAttribute(109, "class", "form-check-input acc-select-cb");
                content.AddAttribute(110, "data-login", item.LoginName);
                // Ticked state comes from the selection set, so "Clear selection" unticks every
                // box on the next render.
                content.AddAttribute(111, "checked", _selectedLogins.Contains(item.LoginName));
                // Any change value that is not a boolean true counts as unticked.
                content.AddAttribute(112, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleSelected(item.LoginName, e.Value is bool selected && selected)));
                content.CloseElement();
                content.CloseElement();
            });
            builder.AddMarkupContent(113, "\n");
            builder.OpenElement(114, "td");
            builder.AddContent(115, item.LoginName);
            builder.CloseElement();
            builder.AddMarkupContent(116, "\n");
            builder.OpenElement(117, "td");
            builder.AddContent(118, ModelResourceProvider.GetEnumCaption<AccountState>(item.State, null));
            builder.CloseElement();
            builder.AddMarkupContent(119, "\n");
            builder.OpenElement(120, "td");
            builder.AddContent(121, item.EMail);
            builder.CloseElement();
            builder.AddMarkupContent(122, "\n");
            builder.OpenElement(123, "td");
            AddAuthorized(builder, 124, "RENVOLOR.Operator", content =>
            {
                // The edit link puts the account id in the path twice, around the full type name
                // of Account.
                AddNavLink(content, 127, $"edit-account/{item.GetId()}/{typeof(Account).FullName}/{item.GetId()}", "btn btn-primary", "<span class=\"oi oi-pencil\" aria-hidden=\"true\"></span> ", Resources.Edit);
                content.AddMarkupContent(134, "\n");
                // EscapeDataString keeps a login with spaces or slashes in one path segment; "a b"
                // becomes "a%20b".
                AddNavLink(content, 135, "accounts/" + Uri.EscapeDataString(item.LoginName) + "/links", "btn btn-secondary ms-1", "<span class=\"oi oi-link-intact\" aria-hidden=\"true\"></span> ", Resources.ExternalLinks);
                content.AddMarkupContent(142, "\n");
                AddNavLink(content, 143, "accounts/" + Uri.EscapeDataString(item.LoginName) + "/renvolor-skills", "btn btn-secondary ms-1", "<span class=\"oi oi-star\" aria-hidden=\"true\"></span> ", Resources.RenvolorSkills);
            });
            builder.AddMarkupContent(150, "\n");
            // The cash-shop link has its own policy and sits in the same action cell as the
            // operator links, so a user may see either group, both or neither.
            AddAuthorized(builder, 151, "RENVOLOR.CashShop", content =>
                AddNavLink(content, 154, "accounts/" + Uri.EscapeDataString(item.LoginName) + "/cash-shop", "btn btn-secondary ms-1", "<span class=\"oi oi-dollar\" aria-hidden=\"true\"></span> ", Resources.CashShopCoins));
            builder.CloseElement();
        }

        /// <summary>
        /// Administrators get an empty first cell to fill the checkbox column, then the create
        /// button sits under the login column.
        /// </summary>
        void RenderTableFooter(RenderTreeBuilder builder)
        {
            AddAuthorized(builder, 162, "RENVOLOR.Administrator", content => content.AddMarkupContent(165, "<td></td>"));
            builder.AddMarkupContent(166, "\n");
            builder.OpenElement(167, "td");
            builder.OpenElement(168, "button");
            builder.AddAttribute(169, "title", Resources.PageHelpHintCreate);
            builder.AddAttribute(170, "type", "button");
            builder.AddAttribute(171, "class", "btn btn-primary");
            // Creating an account is handed to AccountService, which opens it in a modal dialog.
            builder.AddAttribute(172, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _accountService.CreateNewInModalDialogAsync));
            builder.AddContent(173, Resources.Create);
            builder.CloseElement();
            builder.CloseElement();
            // Three empty cells fill the state, e-mail and action columns.
            builder.AddMarkupContent(174, "\n<td></td>\n<td></td>\n<td></td>");
        }

        /// <summary>
        /// Builds the administrator-only trash card: a header with the record count, the
        /// retention-days input and the purge button, then either an empty message or a table of
        /// records.
        /// </summary>
        void RenderTrashSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(179, "section");
            builder.AddAttribute(180, "class", "card mt-4");
            builder.AddAttribute(181, "id", "acc-trash-section");
            builder.OpenElement(182, "div");
            builder.AddAttribute(183, "class", "card-body");
            builder.OpenElement(184, "div");
            builder.AddAttribute(185, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
            builder.OpenElement(186, "h2");
            builder.AddAttribute(187, "class", "h5 mb-0");
            builder.AddContent(188, L("Deleted accounts (restorable)", "Tài khoản đã xóa (có thể khôi phục)"));
            builder.AddContent(189, " (");
            // Count of loaded records, for example "(2)".
            builder.AddContent(190, _deleted.Count);
            builder.AddContent(191, ")");
            builder.CloseElement();
            builder.AddMarkupContent(192, "\n");
            builder.OpenElement(193, "div");
            builder.AddAttribute(194, "class", "d-flex align-items-center gap-2");
            builder.OpenElement(195, "label");
            builder.AddAttribute(196, "class", "form-label mb-0 small");
            builder.AddAttribute(197, "for", "acc-retention-days");
            builder.AddContent(198, L("Keep before permanent delete (days):", "Giữ trước khi xóa vĩnh viễn (ngày):"));
            builder.CloseElement();
            builder.AddMarkupContent(199, "\n");
            builder.OpenElement(200, "input");
            builder.AddAttribute(201, "id", "acc-retention-days");
            builder.AddAttribute(202, "type", "number");
            builder.AddAttribute(203, "min", "1");
            builder.AddAttribute(204, "max", "3650");
            builder.AddAttribute(205, "class", "form-control form-control-sm");
            builder.AddAttribute(206, "style", "width: 5.5rem;");
            builder.AddAttribute(207, "value", BindConverter.FormatValue(_retentionDays, CultureInfo.InvariantCulture));
            // Parsed and formatted with the invariant culture, so the number does not depend on
            // the UI culture chosen by L.
            builder.AddAttribute(208, "onchange", EventCallback.Factory.CreateBinder(this, value => _retentionDays = value, _retentionDays, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(209, "\n");
            builder.OpenElement(210, "button");
            builder.AddAttribute(211, "type", "button");
            builder.AddAttribute(212, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(213, "id", "acc-retention-save");
            builder.AddAttribute(214, "title", Resources.PageHelpHintSave);
            builder.AddAttribute(215, "disabled", _busy);
            builder.AddAttribute(216, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveRetentionAsync));
            builder.AddContent(217, Resources.Save);
            builder.CloseElement();
            builder.AddMarkupContent(218, "\n");
            builder.OpenElement(219, "button");
            builder.AddAttribute(220, "type", "button");
            builder.AddAttribute(221, "class", "btn btn-sm btn-outline-danger");
            builder.AddAttribute(222, "id", "acc-purge-expired");
            builder.AddAttribute(223, "title", Resources.PageHelpHintDelete);
            // Purge stays disabled while the loaded list is empty.
            builder.AddAttribute(224, "disabled", _busy || _deleted.Count == 0);
            builder.AddAttribute(225, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PurgeExpiredAsync));
            builder.AddContent(226, L("Purge expired", "Xóa hết hạn"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (_deleted.Count == 0)
            {
                builder.OpenElement(227, "p");
                builder.AddAttribute(228, "class", "text-muted mb-0");
                builder.AddContent(229, L("No soft-deleted accounts.", "Không có tài khoản nào trong thùng rác."));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(230, "div");
                builder.AddAttribute(231, "class", "table-responsive");
                builder.OpenElement(232, "table");
                builder.AddAttribute(233, "class", "table table-sm align-middle mb-0");
                builder.AddAttribute(234, "id", "acc-trash-table");
                builder.OpenElement(235, "thead");
                builder.OpenElement(236, "tr");
                builder.OpenElement(237, "th");
                builder.AddContent(238, L("Account", "Tài khoản"));
                builder.CloseElement();
                builder.AddMarkupContent(239, "\n");
                builder.OpenElement(240, "th");
                builder.AddContent(241, L("Reason", "Lý do"));
                builder.CloseElement();
                builder.AddMarkupContent(242, "\n");
                builder.OpenElement(243, "th");
                builder.AddContent(244, L("By", "Bởi"));
                builder.CloseElement();
                builder.AddMarkupContent(245, "\n");
                builder.OpenElement(246, "th");
                builder.AddContent(247, L("Deleted (UTC)", "Ngày xóa (UTC)"));
                builder.CloseElement();
                builder.AddMarkupContent(248, "\n");
                builder.OpenElement(249, "th");
                builder.AddContent(250, L("Permanent delete after", "Xóa vĩnh viễn sau"));
                builder.CloseElement();
                builder.AddMarkupContent(251, "\n");
                builder.OpenElement(252, "th");
                builder.AddContent(253, Resources.Action);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(254, "\n");
                builder.OpenElement(255, "tbody");
                // Each record gets one row; the buttons in the row capture that iteration's
                // record.
                foreach (var rec in _deleted)
                {
                    builder.OpenElement(256, "tr");
                    builder.OpenElement(257, "td");
                    builder.AddContent(258, rec.LoginName);
                    builder.CloseElement();
                    builder.AddMarkupContent(259, "\n");
                    builder.OpenElement(260, "td");
                    builder.AddContent(261, rec.Reason);
                    builder.CloseElement();
                    builder.AddMarkupContent(262, "\n");
                    builder.OpenElement(263, "td");
                    builder.AddContent(264, rec.DeletedBy);
                    builder.CloseElement();
                    builder.AddMarkupContent(265, "\n");
                    builder.OpenElement(266, "td");
                    // Times are shown as stored, in UTC, with a fixed invariant format such as
                    // "2024-01-31 18:05".
                    builder.AddContent(267, rec.DeletedAtUtc.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.AddMarkupContent(268, "\n");
                    builder.OpenElement(269, "td");
                    builder.AddContent(270, rec.PurgeAfterUtc.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.AddMarkupContent(271, "\n");
                    builder.OpenElement(272, "td");
                    builder.OpenElement(273, "button");
                    builder.AddAttribute(274, "type", "button");
                    builder.AddAttribute(275, "class", "btn btn-sm btn-outline-success me-1");
                    builder.AddAttribute(276, "disabled", _busy);
                    builder.AddAttribute(277, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RestoreAsync(rec.LoginName)));
                    builder.AddContent(278, L("Restore", "Khôi phục"));
                    builder.CloseElement();

                    // Three cases per row: before the purge time only a waiting badge shows; after
                    // it, the row shows either Confirm and Cancel if it is the row being
                    // confirmed, or the first "Delete permanently" button.
                    if (DateTime.UtcNow < rec.PurgeAfterUtc)
                    {
                        // Remaining time is rounded up to whole days, with at least 1. For
                        // example, 36 hours left gives 1.5, shown as "2d"; 10 minutes left gives
                        // "1d".
                        var days = Math.Max(1, (int)Math.Ceiling((rec.PurgeAfterUtc - DateTime.UtcNow).TotalDays));
                        builder.OpenElement(279, "span");
                        builder.AddAttribute(280, "class", "badge bg-secondary");
                        builder.AddContent(281, L($"Eligible in {days}d", $"Chờ {days} ngày"));
                        builder.CloseElement();
                    }
                    else if (_confirmPermanentLogin == rec.LoginName)
                    {
                        builder.OpenElement(282, "button");
                        builder.AddAttribute(283, "type", "button");
                        builder.AddAttribute(284, "class", "btn btn-sm btn-danger me-1");
                        builder.AddAttribute(285, "disabled", _busy);
                        builder.AddAttribute(286, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PermanentDeleteAsync(rec.LoginName)));
                        builder.AddContent(287, L("Confirm delete", "Xác nhận xóa"));
                        builder.CloseElement();
                        builder.AddMarkupContent(288, "\n");
                        builder.OpenElement(289, "button");
                        builder.AddAttribute(290, "type", "button");
                        builder.AddAttribute(291, "class", "btn btn-sm btn-secondary");
                        builder.AddAttribute(292, "disabled", _busy);
                        builder.AddAttribute(293, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _confirmPermanentLogin = null));
                        builder.AddContent(294, Resources.Cancel);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(295, "button");
                        builder.AddAttribute(296, "type", "button");
                        builder.AddAttribute(297, "class", "btn btn-sm btn-outline-danger");
                        builder.AddAttribute(298, "disabled", _busy);
                        // Clicking this on another row moves the confirmation there, because only
                        // one login is stored.
                        builder.AddAttribute(299, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _confirmPermanentLogin = rec.LoginName));
                        builder.AddContent(300, L("Delete permanently", "Xóa vĩnh viễn"));
                        builder.CloseElement();
                    }

                    // Closes the action cell, then the row.
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Closes tbody, table and the responsive wrapper.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the card body and then the section opened at the start of this method.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
