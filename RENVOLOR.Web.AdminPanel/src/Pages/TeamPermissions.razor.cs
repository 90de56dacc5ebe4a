/*
 * Renders an admin page with three tabs (members, roles and API keys), building its markup by hand
 * in BuildRenderTree from four lists that ReloadAsync fills from the injected services. Most
 * buttons call a service method and then reload all four lists, so the page redraws from fresh
 * server state rather than patching local copies. Role changes go to the RBAC service together
 * with the signed-in actor resolved by GetActorAsync, and ApplyResult turns the returned status
 * into the alert at the top of the page. Assigning or removing the Administrator role first needs
 * the password or 2FA code typed on the members tab, and that secret is verified before anything
 * is sent. All visible text is picked between English and Vietnamese by L, based on the UI
 * culture.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using RENVOLOR.Persistence.AdminAuth;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    /// <summary>Unified team editor: members, custom roles from templates, API keys with explicit tool allowlists.</summary>
    [Authorize(Policy = "RENVOLOR.Administrator")]
    [Authorize]
    [Route("/team")]
    // The admin users and API keys of the page catalog are the members and keys of this page.
    [Route("/users")]
    [Route("/api-keys")]
    public class TeamPermissions : ComponentBase
    {
        /// <summary>
        /// Read once when the component instance is created, so a later culture change only takes
        /// effect when the page is created again.
        /// </summary>
        private readonly bool _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Selected tab. The tab buttons set only "members", "roles" or "keys", and BuildRenderTree
        /// renders the keys section for any value other than the first two.
        /// </summary>
        private string _tab = "members";
        /// <summary>
        /// Bound to the password box on the members tab and kept between clicks. It is read only
        /// when a toggle touches the Administrator role.
        /// </summary>
        private string _reauthSecret = string.Empty;
        /// <summary>
        /// Shown as an alert whenever it is non-empty. It is replaced only by ApplyResult or by a
        /// failed re-authentication, so a message stays visible across tab switches.
        /// </summary>
        private string _statusMessage = string.Empty;
        /// <summary>
        /// Chooses the danger style over the success style for the status alert.
        /// </summary>
        private bool _statusError;
        /// <summary>
        /// Secret returned by the last key create or rotate dialog. Each of those calls overwrites
        /// it with whatever the service returns, and the keys tab shows it while it is non-empty.
        /// </summary>
        private string? _newSecretKey;
        /// <summary>
        /// Besides the rows on the members tab, each user's comma-separated Roles string is the
        /// fallback source for role membership in UserHasRole.
        /// </summary>
        private IList<AdminUser> _users = new List<AdminUser>();
        private IReadOnlyList<AdminRbacRoleSummary> _roles = Array.Empty<AdminRbacRoleSummary>();
        /// <summary>
        /// Explicit user-to-role rows. For any user who has at least one row here, these rows
        /// replace the Roles string as the source of membership.
        /// </summary>
        private IList<AdminUserRole> _userRoles = new List<AdminUserRole>();
        private IList<ApiKey> _keys = new List<ApiKey>();

        /// <summary>
        /// The service properties are set by dependency injection before OnInitializedAsync runs;
        /// the null! initialisers only silence nullability warnings.
        /// </summary>
        [Inject] public IAdminRbacService RbacService { get; set; } = null!;

        [Inject] public AdminUserManagementService UserManagementService { get; set; } = null!;

        [Inject] public ApiKeyManagementService ApiKeyManagementService { get; set; } = null!;

        [Inject] public AuthenticationStateProvider AuthStateProvider { get; set; } = null!;

        /// <summary>
        /// ConfigureAwait(true) keeps the continuation on the renderer's context, so the fields are
        /// assigned there before the first render that uses them.
        /// </summary>
        protected override async Task OnInitializedAsync() => await ReloadAsync().ConfigureAwait(true);

        /// <summary>
        /// Returns the English text unless the UI culture's two-letter language is "vi", compared
        /// without regard to case.
        /// </summary>
        private string L(string en, string vi) => _isVi ? vi : en;

        /// <summary>
        /// Reloads all four lists one after another. If a call throws, the lists assigned before it
        /// already hold new data and the later ones keep their old values.
        /// </summary>
        private async Task ReloadAsync()
        {
            _users = await UserManagementService.GetUsersAsync().ConfigureAwait(true);
            _roles = await RbacService.GetRolesAsync(CancellationToken.None).ConfigureAwait(true);
            // Materialised into a list because UserHasRole and the render pass enumerate it many
            // times per user.
            _userRoles = (await RbacService.GetUserRolesAsync(CancellationToken.None).ConfigureAwait(true)).ToList();
            _keys = await ApiKeyManagementService.GetKeysAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Decides whether a user holds a role. If the user has any explicit row, only an exact
        /// (user, role id) row counts. Otherwise the role name is looked up in the CSV string, with
        /// entries trimmed, empty ones dropped and case ignored. Example: a user with no rows and
        /// Roles " Administrator, editor ,," splits to ["Administrator","editor"], so a role named
        /// "Editor" matches. An empty CSV matches nothing.
        /// </summary>
        private bool UserHasRole(Guid userId, Guid roleId, string csvRoles, string roleName)
        {
            if (_userRoles.Any(ur => ur.UserId == userId))
            {
                return _userRoles.Any(ur => ur.UserId == userId && ur.RoleId == roleId);
            }

            return csvRoles
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Any(r => string.Equals(r, roleName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Resolves who is acting, for the RBAC service's checks and audit fields. The id comes
        /// from the NameIdentifier claim (empty if missing), and the name falls back to "admin".
        /// When the id is a Guid and the RBAC store has any roles or permissions for that user, its
        /// effective permissions are returned. Otherwise permissions are derived from the claims
        /// principal through AdminPermissionRegistry.
        /// </summary>
        private async Task<(string Id, string Name, bool IsAdmin, IReadOnlyDictionary<string, AdminPermissionLevel> Permissions)> GetActorAsync()
        {
            var authState = await AuthStateProvider.GetAuthenticationStateAsync().ConfigureAwait(false);
            var user = authState.User;
            var id = user.FindFirstValue(ClaimTypes.NameIdentifier) ?? string.Empty;
            var name = user.Identity?.Name ?? "admin";
            var isAdmin = user.IsInRole(AdminRoles.Administrator);

            if (Guid.TryParse(id, out var userId))
            {
                var state = await RbacService.GetUserEffectiveStateAsync(userId, null, CancellationToken.None).ConfigureAwait(true);
                // The administrator flag is true if either the stored roles list Administrator,
                // compared without case, or the principal is in the Administrator role; the
                // non-short-circuit | gives the same result as || here.
                var effectiveAdmin = state.Roles.Any(r => r.Equals(AdminRoles.Administrator, StringComparison.OrdinalIgnoreCase)) | isAdmin;
                // An effective state with no roles and no permissions counts as no stored record,
                // so the code falls through to the claims-based result below.
                if (state.Permissions.Count > 0 || state.Roles.Count > 0)
                {
                    return (id, name, effectiveAdmin, state.Permissions);
                }
            }

            // Fallback path. It is also taken when the NameIdentifier claim is missing or is not a
            // Guid.
            return (id, name, isAdmin, AdminPermissionRegistry.GetPermissions(user));
        }

        /// <summary>
        /// Reloads only when the dialog reports that a user was created, so a cancelled dialog
        /// triggers no service round trips.
        /// </summary>
        private async Task CreateUserAsync()
        {
            if (await UserManagementService.CreateNewInModalDialogAsync().ConfigureAwait(true))
            {
                await ReloadAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Like CreateUserAsync, this reloads only when the service reports that the deletion
        /// happened.
        /// </summary>
        private async Task DeleteUserAsync(AdminUser user)
        {
            if (await UserManagementService.DeleteAsync(user).ConfigureAwait(true))
            {
                await ReloadAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Sends the complete target set of role ids for the user rather than a single add or
        /// remove. The set is built from the roles shown as assigned to the user, and the clicked role is
        /// flipped within it.
        /// </summary>
        private async Task ToggleUserRoleAsync(AdminUser user, AdminRbacRole role)
        {
            // Combines the explicit rows with every role UserHasRole reports. When the user has
            // rows, the second part adds nothing new. When the user has none, it turns the CSV
            // role names into ids, so the first toggle also sends the roles the user already
            // shows. ToHashSet removes ids found by both paths.
            var currentIds = _userRoles.Where(ur => ur.UserId == user.Id).Select(ur => ur.RoleId)
                .Concat(_roles.Where(r => UserHasRole(user.Id, r.Role.Id, user.Roles, r.Role.Name)).Select(r => r.Role.Id))
                .ToHashSet();
            var wasAssigned = currentIds.Contains(role.Id);
            // Remove returns false when the id was absent, and then it is added, which flips
            // membership. Example: with {A, B}, clicking B sends {A}, and clicking C sends {A, B,
            // C}.
            if (!currentIds.Remove(role.Id))
            {
                currentIds.Add(role.Id);
            }

            var adminChangeAuthorized = false;
            // Counts as an Administrator change when the clicked role is named Administrator, or
            // when any role is being removed from a user whose Roles string
            // AdminRoles.HasAdministrator reports as administrator.
            var touchesAdministrator = string.Equals(role.Name, AdminRoles.Administrator, StringComparison.OrdinalIgnoreCase)
                                       || (wasAssigned && AdminRoles.HasAdministrator(user.Roles));
            if (touchesAdministrator)
            {
                // A blank secret short-circuits before the verification call. On either failure
                // the method returns before GetActorAsync and the service call, so nothing is sent
                // and no reload happens.
                if (string.IsNullOrWhiteSpace(_reauthSecret)
                    || !await UserManagementService.VerifyActorReauthAsync(_reauthSecret).ConfigureAwait(true))
                {
                    _statusError = true;
                    _statusMessage = L("Invalid or missing password / 2FA code for Administrator change.", "Mật khẩu hoặc mã 2FA không đúng hoặc bị thiếu khi đổi quyền Quản trị viên.");
                    return;
                }

                // Passed to the service as proof that the actor re-authenticated. It stays false
                // for changes that do not touch Administrator.
                adminChangeAuthorized = true;
            }

            var (actorId, actorName, actorIsAdmin, actorPermissions) = await GetActorAsync().ConfigureAwait(true);
            // Sends the full target set of role ids together with the actor's identity and
            // permissions; the service decides whether the change is allowed and reports the
            // outcome in its result.
            var result = await RbacService.AssignUserRolesAsync(user.Id, currentIds.ToList(), actorId, actorName, actorIsAdmin, actorPermissions, adminChangeAuthorized, CancellationToken.None).ConfigureAwait(true);
            ApplyResult(result);
            // Reloads whether or not the call succeeded, so the role buttons always match the
            // stored assignments.
            await ReloadAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Creates a new custom role seeded with a template's grants. The name is the English
        /// template name plus the UTC time as HHmmss. Example: template "Editor" copied at 14:05:09
        /// UTC gives "Editor (140509)". The name and description use English even when the UI is
        /// Vietnamese.
        /// </summary>
        private async Task CopyTemplateAsync(AdminRoleTemplate template)
        {
            var (actorId, actorName, actorIsAdmin, actorPermissions) = await GetActorAsync().ConfigureAwait(true);
            var roleName = $"{template.NameEn} ({DateTime.UtcNow:HHmmss})";
            var result = await RbacService.CreateRoleAsync(roleName, "Copied from " + template.NameEn, template.Grants, actorId, actorName, actorIsAdmin, actorPermissions, CancellationToken.None).ConfigureAwait(true);
            ApplyResult(result);
            await ReloadAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Sends the role's whole grant map with one entry changed, rather than a single-permission
        /// delta.
        /// </summary>
        private async Task SetRolePermissionAsync(AdminRbacRoleSummary summary, string permId, AdminPermissionLevel level)
        {
            // Copies the current grants with ordinal key comparison and overwrites one key.
            // Example: {users: View, keys: None} with users set to Change sends {users: Change,
            // keys: None}. Choosing None stores an explicit None entry instead of removing the
            // key.
            var updated = new Dictionary<string, AdminPermissionLevel>(summary.Grants, StringComparer.Ordinal)
            {
                [permId] = level,
            };
            var (actorId, actorName, actorIsAdmin, actorPermissions) = await GetActorAsync().ConfigureAwait(true);
            var result = await RbacService.UpdateRoleGrantsAsync(summary.Role.Id, updated, actorId, actorName, actorIsAdmin, actorPermissions, CancellationToken.None).ConfigureAwait(true);
            ApplyResult(result);
            await ReloadAsync().ConfigureAwait(true);
        }

        private async Task DeleteRoleAsync(Guid roleId)
        {
            // Role deletion takes only the actor id and name, so the administrator flag and
            // permissions are discarded.
            var (actorId, actorName, _, _) = await GetActorAsync().ConfigureAwait(true);
            var result = await RbacService.DeleteRoleAsync(roleId, actorId, actorName, CancellationToken.None).ConfigureAwait(true);
            ApplyResult(result);
            await ReloadAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Reloads even when the dialog is cancelled, and _newSecretKey takes whatever the dialog
        /// returns, which may clear an earlier one-time secret.
        /// </summary>
        private async Task CreateApiKeyAsync()
        {
            _newSecretKey = await ApiKeyManagementService.CreateNewInModalDialogAsync().ConfigureAwait(true);
            await ReloadAsync().ConfigureAwait(true);
        }

        private async Task EditKeyToolsAsync(ApiKey key)
        {
            // Reloads only when the tool-group dialog reports a saved change.
            if (await ApiKeyManagementService.EditToolGroupsAsync(key).ConfigureAwait(true))
            {
                await ReloadAsync().ConfigureAwait(true);
            }
        }

        private async Task RotateKeyAsync(ApiKey key)
        {
            // The new secret replaces any previously shown one, and the old secret stays visible
            // only until this assignment.
            _newSecretKey = await ApiKeyManagementService.RotateAsync(key).ConfigureAwait(true);
            await ReloadAsync().ConfigureAwait(true);
        }

        private async Task RevokeKeyAsync(ApiKey key)
        {
            // Reloads only when the service reports that the key was deleted.
            if (await ApiKeyManagementService.DeleteAsync(key).ConfigureAwait(true))
            {
                await ReloadAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Any status other than Success is a failure. The message is the service's Error text, or
        /// the enum member's name when Error is null. On success it shows a localised "Saved."
        /// message.
        /// </summary>
        private void ApplyResult(RbacMutationResult res)
        {
            var failed = res.Status != RbacMutationStatus.Success;
            _statusError = failed;
            _statusMessage = failed ? res.Error ?? res.Status.ToString() : L("Saved.", "Đã lưu.");
        }

        /// <summary>
        /// Builds the render tree by hand. Each call site has a fixed sequence number, and loops
        /// reuse the same numbers on each pass, so the diff matches frames between renders. The
        /// shared header, alert and tab strip come first, then only one tab body chosen by _tab,
        /// with early returns after the members and roles sections.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var pageCaption = L("Team & permissions", "Nhóm & phân quyền");

            builder.OpenComponent<PageTitle>(0);
            // The page title's content is passed as a RenderFragment lambda that writes to its own
            // nested builder.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "RENVOLOR: ");
                titleBuilder.AddContent(3, pageCaption);
            }));
            builder.CloseComponent();

            builder.OpenComponent<Breadcrumb>(5);
            builder.AddComponentParameter(6, "IsFirstFromRoot", true);
            builder.AddComponentParameter(7, "Caption", pageCaption);
            builder.CloseComponent();

            builder.OpenElement(9, "h1");
            builder.AddContent(10, pageCaption);
            builder.CloseElement();

            builder.OpenComponent<PageHelp>(12);
            builder.AddComponentParameter(13, "Text", L(
                "Manage team members, custom roles from templates, and API keys with explicit MCP tool allowlists. Administrator changes require re-entering your password or 2FA code.",
                "Quản lý thành viên, vai trò tùy chỉnh từ mẫu và khóa API với danh sách công cụ MCP rõ ràng. Thay đổi quyền Quản trị viên cần nhập lại mật khẩu hoặc mã 2FA."));
            builder.CloseComponent();

            // The alert is omitted while the message is empty, which is the case until the first
            // status update.
            if (!string.IsNullOrEmpty(_statusMessage))
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "alert " + (_statusError ? "alert-danger" : "alert-success"));
                builder.AddAttribute(16, "role", "alert");
                builder.AddContent(17, _statusMessage);
                builder.CloseElement();
            }

            builder.OpenElement(18, "ul");
            builder.AddAttribute(19, "class", "nav nav-tabs mb-3");
            builder.AddAttribute(20, "role", "tablist");

            builder.OpenElement(21, "li");
            builder.AddAttribute(22, "class", "nav-item");
            builder.AddAttribute(23, "role", "presentation");
            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "type", "button");
            // Each tab button gets the "active" class only when _tab holds its key.
            builder.AddAttribute(26, "class", "nav-link " + (_tab == "members" ? "active" : ""));
            builder.AddAttribute(27, "title", L("View and assign member roles", "Xem và phân quyền thành viên"));
            // An EventCallback created with this as the receiver makes the component re-render
            // after the lambda sets _tab.
            builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _tab = "members"; }));
            builder.AddContent(29, L("Members", "Thành viên"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(31, "li");
            builder.AddAttribute(32, "class", "nav-item");
            builder.AddAttribute(33, "role", "presentation");
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "class", "nav-link " + (_tab == "roles" ? "active" : ""));
            builder.AddAttribute(37, "title", L("Edit roles and permission templates", "Chỉnh sửa vai trò và mẫu quyền"));
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _tab = "roles"; }));
            builder.AddContent(39, L("Roles & permissions", "Vai trò & quyền hạn"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(41, "li");
            builder.AddAttribute(42, "class", "nav-item");
            builder.AddAttribute(43, "role", "presentation");
            builder.OpenElement(44, "button");
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "class", "nav-link " + (_tab == "keys" ? "active" : ""));
            builder.AddAttribute(47, "title", L("Manage API keys and MCP tool allowlists", "Quản lý khóa API và công cụ MCP"));
            builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _tab = "keys"; }));
            builder.AddContent(49, L("API keys", "Khóa API"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // Members tab: the create button, the re-authentication box and one row per user.
            if (_tab == "members")
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "mb-3 d-flex gap-2 align-items-center");
                builder.OpenElement(52, "button");
                builder.AddAttribute(53, "type", "button");
                builder.AddAttribute(54, "class", "btn btn-primary btn-sm");
                builder.AddAttribute(55, "title", L("Create a new admin member", "Tạo thành viên quản trị mới"));
                builder.AddAttribute(56, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateUserAsync));
                builder.AddContent(57, L("Add member", "Thêm thành viên"));
                builder.CloseElement();
                builder.OpenElement(59, "input");
                builder.AddAttribute(60, "type", "password");
                builder.AddAttribute(61, "class", "form-control form-control-sm w-auto");
                builder.AddAttribute(62, "placeholder", L("Your password or 2FA code (for Administrator changes)", "Mật khẩu hoặc mã 2FA của bạn (khi đổi Quản trị)"));
                // Manual two-way binding: the value is written from the field, the onchange binder
                // writes the browser's value back, and SetUpdatesAttributeName tells the renderer
                // the browser may change "value". The binder fires on change, not on each
                // keystroke.
                builder.AddAttribute(63, "value", BindConverter.FormatValue(_reauthSecret));
                builder.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder(this, value => _reauthSecret = value, _reauthSecret));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(66, "table");
                builder.AddAttribute(67, "class", "table table-sm table-striped align-middle");
                builder.OpenElement(68, "thead");
                builder.OpenElement(69, "tr");
                builder.OpenElement(70, "th");
                builder.AddContent(71, L("Account", "Tài khoản"));
                builder.CloseElement();
                builder.OpenElement(73, "th");
                builder.AddContent(74, L("Roles", "Vai trò"));
                builder.CloseElement();
                builder.AddMarkupContent(76, "<th>2FA</th>");
                builder.OpenElement(77, "th");
                builder.AddContent(78, L("Last sign-in", "Đăng nhập gần nhất"));
                builder.CloseElement();
                builder.OpenElement(80, "th");
                builder.AddContent(81, L("Actions", "Thao tác"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(83, "tbody");
                // Each foreach pass has its own user variable, so the row's click lambdas act on
                // that row's user.
                foreach (var user in _users)
                {
                    builder.OpenElement(84, "tr");
                    builder.OpenElement(85, "td");
                    builder.AddContent(86, user.LoginName);
                    builder.CloseElement();
                    builder.OpenElement(88, "td");
                    // Shows the raw Roles string, while the buttons in the Actions cell use
                    // UserHasRole, which prefers explicit rows, so the two can differ.
                    builder.AddContent(89, user.Roles);
                    builder.CloseElement();
                    builder.OpenElement(91, "td");
                    builder.AddContent(92, user.IsTwoFactorEnabled ? "ON" : "OFF");
                    builder.CloseElement();
                    builder.OpenElement(94, "td");
                    // A null LastLoginAt shows "-". The quoted UTC in the format string is literal
                    // text added after the time.
                    builder.AddContent(95, user.LastLoginAt?.ToString("yyyy-MM-dd HH:mm 'UTC'") ?? "-");
                    builder.AddContent(96, " ");
                    builder.AddContent(97, user.IsDisabled ? "(" + L("Disabled", "Đã khóa") + ")" : string.Empty);
                    builder.CloseElement();
                    builder.OpenElement(99, "td");
                    builder.AddAttribute(100, "class", "d-flex flex-wrap gap-1");
                    foreach (var roleSummary in _roles)
                    {
                        // A button is highlighted when UserHasRole reports membership, and
                        // clicking it runs the toggle flow with re-authentication for
                        // Administrator changes.
                        var hasRole = UserHasRole(user.Id, roleSummary.Role.Id, user.Roles, roleSummary.Role.Name);
                        builder.OpenElement(101, "button");
                        builder.AddAttribute(102, "type", "button");
                        builder.AddAttribute(103, "class", "btn btn-sm " + (hasRole ? "btn-primary" : "btn-outline-secondary"));
                        builder.AddAttribute(104, "title", L("Toggle role assignment", "Bật/tắt vai trò"));
                        builder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleUserRoleAsync(user, roleSummary.Role)));
                        builder.AddContent(106, roleSummary.Role.Name);
                        builder.CloseElement();
                    }

                    // Shown only for users who have 2FA enabled. Its handler calls the service
                    // directly, with no reload and no status message.
                    if (user.IsTwoFactorEnabled)
                    {
                        builder.OpenElement(107, "button");
                        builder.AddAttribute(108, "type", "button");
                        builder.AddAttribute(109, "class", "btn btn-sm btn-outline-warning");
                        builder.AddAttribute(110, "title", L("Reset two-factor authenticator", "Đặt lại xác thực 2 lớp"));
                        builder.AddAttribute(111, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UserManagementService.ResetTwoFactorAsync(user)));
                        builder.AddContent(112, L("Reset 2FA", "Đặt lại 2FA"));
                        builder.CloseElement();
                    }

                    builder.OpenElement(113, "button");
                    builder.AddAttribute(114, "type", "button");
                    builder.AddAttribute(115, "class", "btn btn-sm btn-outline-danger");
                    builder.AddAttribute(116, "title", L("Remove this member", "Xóa thành viên này"));
                    builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteUserAsync(user)));
                    builder.AddContent(118, L("Remove", "Xóa"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                // Returning here keeps the roles and keys sections out of this render.
                return;
            }

            if (_tab == "roles")
            {
                builder.OpenElement(119, "div");
                builder.AddAttribute(120, "class", "mb-3 d-flex flex-wrap gap-2 align-items-center");
                builder.OpenElement(121, "span");
                builder.AddAttribute(122, "class", "small text-muted");
                builder.AddContent(123, L("Copy from template:", "Tạo từ mẫu:"));
                builder.CloseElement();
                // One button per registry template. The label follows the UI language, but the
                // role it creates is named from the English name.
                foreach (var tpl in AdminPermissionRegistry.Templates)
                {
                    builder.OpenElement(124, "button");
                    builder.AddAttribute(125, "type", "button");
                    builder.AddAttribute(126, "class", "btn btn-sm btn-outline-primary");
                    builder.AddAttribute(127, "title", L("Create a custom role from this template", "Tạo vai trò tùy chỉnh từ mẫu này"));
                    builder.AddAttribute(128, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyTemplateAsync(tpl)));
                    builder.AddContent(129, _isVi ? tpl.NameVi : tpl.NameEn);
                    builder.CloseElement();
                }

                builder.CloseElement();

                builder.OpenElement(131, "div");
                builder.AddAttribute(132, "class", "row g-3");
                foreach (var summary in _roles)
                {
                    builder.OpenElement(133, "div");
                    builder.AddAttribute(134, "class", "col-12 col-lg-6");
                    builder.OpenElement(135, "div");
                    builder.AddAttribute(136, "class", "card");
                    builder.OpenElement(137, "div");
                    builder.AddAttribute(138, "class", "card-header d-flex justify-content-between align-items-center");
                    builder.OpenElement(139, "strong");
                    builder.AddContent(140, summary.Role.Name);
                    builder.AddContent(141, " ");
                    builder.AddContent(142, summary.Role.IsBuiltIn ? "(" + L("Built-in", "Mặc định") + ")" : "");
                    builder.CloseElement();
                    builder.OpenElement(144, "span");
                    builder.AddAttribute(145, "class", "badge bg-secondary");
                    // The member count comes from the role summary returned by the service, not
                    // from counting _userRoles.
                    builder.AddContent(146, summary.MemberCount);
                    builder.AddContent(147, " ");
                    builder.AddContent(148, L("members", "thành viên"));
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(150, "div");
                    builder.AddAttribute(151, "class", "card-body p-2");
                    builder.OpenElement(152, "table");
                    builder.AddAttribute(153, "class", "table table-sm mb-2");
                    builder.OpenElement(154, "thead");
                    builder.OpenElement(155, "tr");
                    builder.OpenElement(156, "th");
                    builder.AddContent(157, L("Category", "Danh mục"));
                    builder.CloseElement();
                    builder.AddMarkupContent(159, "<th>None</th>");
                    builder.AddMarkupContent(160, "<th>View</th>");
                    builder.AddMarkupContent(161, "<th>Change</th>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(163, "tbody");
                    // Only the built-in role named Administrator is locked; its radios render
                    // disabled, while other built-in roles stay editable but have no delete
                    // button.
                    var isLockedAdministrator = summary.Role.IsBuiltIn
                                                && summary.Role.Name.Equals(AdminRoles.Administrator, StringComparison.OrdinalIgnoreCase);
                    foreach (var perm in AdminPermissionRegistry.All)
                    {
                        // A permission with no entry in the role's grants shows as None.
                        var currentLevel = summary.Grants.GetValueOrDefault(perm.Id, AdminPermissionLevel.None);
                        builder.OpenElement(164, "tr");
                        builder.OpenElement(165, "td");
                        builder.AddContent(166, _isVi ? perm.NameVi : perm.NameEn);
                        builder.CloseElement();
                        // Three radios per permission. The group name joins the role id and
                        // permission id, so radio groups in different role cards never share a
                        // selection.
                        foreach (var candidate in new[] { AdminPermissionLevel.None, AdminPermissionLevel.View, AdminPermissionLevel.Change })
                        {
                            builder.OpenElement(167, "td");
                            builder.OpenElement(168, "input");
                            builder.AddAttribute(169, "type", "radio");
                            builder.AddAttribute(170, "name", "perm-" + summary.Role.Id.ToString() + "-" + perm.Id);
                            // Passing a bool renders the attribute only when true, so just the
                            // current level appears checked.
                            builder.AddAttribute(171, "checked", currentLevel == candidate);
                            builder.AddAttribute(172, "disabled", isLockedAdministrator);
                            // Captures this pass's candidate level, so the chosen radio sends its
                            // own level along with the rest of the role's grants.
                            builder.AddAttribute(173, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => SetRolePermissionAsync(summary, perm.Id, candidate)));
                            builder.CloseElement();
                            builder.CloseElement();
                        }

                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();

                    // Built-in roles get no delete button, and only custom roles can be removed
                    // from this page.
                    if (!summary.Role.IsBuiltIn)
                    {
                        builder.OpenElement(174, "button");
                        builder.AddAttribute(175, "type", "button");
                        builder.AddAttribute(176, "class", "btn btn-sm btn-outline-danger");
                        builder.AddAttribute(177, "title", L("Delete this custom role", "Xóa vai trò tùy chỉnh này"));
                        builder.AddAttribute(178, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteRoleAsync(summary.Role.Id)));
                        builder.AddContent(179, L("Delete role", "Xóa vai trò"));
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                return;
            }

            // Keys section, rendered for any _tab value that is neither "members" nor "roles".
            builder.OpenElement(180, "div");
            builder.AddAttribute(181, "class", "mb-3");
            builder.OpenElement(182, "button");
            builder.AddAttribute(183, "type", "button");
            builder.AddAttribute(184, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(185, "title", L("Create a new API key", "Tạo khóa API mới"));
            builder.AddAttribute(186, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateApiKeyAsync));
            builder.AddContent(187, L("Create API key", "Tạo khóa API"));
            builder.CloseElement();
            builder.CloseElement();

            // Shows the one-time secret from the last create or rotate call until a later call
            // replaces it.
            if (!string.IsNullOrEmpty(_newSecretKey))
            {
                builder.OpenElement(188, "div");
                builder.AddAttribute(189, "class", "alert alert-warning");
                builder.OpenElement(190, "strong");
                builder.AddContent(191, L("Copy this key now (shown once):", "Sao chép khóa này ngay (chỉ hiện một lần):"));
                builder.CloseElement();
                builder.OpenElement(193, "code");
                builder.AddContent(194, _newSecretKey);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(195, "table");
            builder.AddAttribute(196, "class", "table table-sm table-striped align-middle");
            builder.OpenElement(197, "thead");
            builder.OpenElement(198, "tr");
            builder.OpenElement(199, "th");
            builder.AddContent(200, L("Name", "Tên"));
            builder.CloseElement();
            builder.OpenElement(202, "th");
            builder.AddContent(203, L("Prefix", "Tiền tố"));
            builder.CloseElement();
            builder.OpenElement(205, "th");
            builder.AddContent(206, L("Roles", "Vai trò"));
            builder.CloseElement();
            builder.OpenElement(208, "th");
            builder.AddContent(209, L("MCP allowlist", "Công cụ MCP"));
            builder.CloseElement();
            builder.OpenElement(211, "th");
            builder.AddContent(212, L("Actions", "Thao tác"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(214, "tbody");
            foreach (var key in _keys)
            {
                builder.OpenElement(215, "tr");
                builder.OpenElement(216, "td");
                builder.AddContent(217, key.Name);
                builder.CloseElement();
                builder.OpenElement(219, "td");
                builder.OpenElement(220, "code");
                builder.AddContent(221, key.KeyPrefix);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(223, "td");
                builder.AddContent(224, key.Roles);
                builder.CloseElement();
                builder.OpenElement(226, "td");
                builder.OpenElement(227, "code");
                // An empty or whitespace allowlist is shown as the "(legacy: all)" label;
                // otherwise the stored value is shown as is.
                builder.AddContent(228, string.IsNullOrWhiteSpace(key.AllowedToolGroups) ? "(legacy: all)" : key.AllowedToolGroups);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(230, "td");
                builder.AddAttribute(231, "class", "d-flex gap-1");
                builder.OpenElement(232, "button");
                builder.AddAttribute(233, "type", "button");
                builder.AddAttribute(234, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(235, "title", L("Edit MCP tool allowlist", "Sửa danh sách công cụ MCP"));
                // Like the member rows, each key row's lambdas capture that pass's key variable.
                builder.AddAttribute(236, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditKeyToolsAsync(key)));
                builder.AddContent(237, L("Edit tools", "Sửa công cụ"));
                builder.CloseElement();
                builder.OpenElement(239, "button");
                builder.AddAttribute(240, "type", "button");
                builder.AddAttribute(241, "class", "btn btn-sm btn-outline-info");
                builder.AddAttribute(242, "title", L("Rotate API key secret", "Xoay vòng khóa API"));
                builder.AddAttribute(243, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RotateKeyAsync(key)));
                builder.AddContent(244, L("Rotate", "Xoay vòng"));
                builder.CloseElement();
                builder.OpenElement(246, "button");
                builder.AddAttribute(247, "type", "button");
                builder.AddAttribute(248, "class", "btn btn-sm btn-outline-danger");
                builder.AddAttribute(249, "title", L("Revoke this API key", "Thu hồi khóa API này"));
                builder.AddAttribute(250, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RevokeKeyAsync(key)));
                builder.AddContent(251, L("Revoke", "Thu hồi"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
