using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.ItemDefinitions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    #pragma warning disable 1591

    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute(Policy = "RENVOLOR.Administrator")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/item-definitions")]
    public class ItemDefinitions : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        private const int PageSize = 30;

        private System.Collections.Generic.List<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> _items = new();
        private System.Collections.Generic.Dictionary<string, RENVOLOR.GameLogic.ItemDefinitions.ItemClientMetadata> _overrides =
            new(StringComparer.Ordinal);
        private bool _isLoading = true;
        private int _selectedGroupFilter = -1;
        private string _searchTerm = string.Empty;
        private RENVOLOR.DataModel.Configuration.GameConfiguration? _gameConfiguration;
        private RENVOLOR.Persistence.IContext? _persistenceContext;
        private ItemClientMetadata? _editing;
        private bool _isNewItem;
        private bool _isSaving;
        private bool _isVi;
        private bool _onlyCustomized;
        private bool _autoSyncDataOnSave;
        private int _pageIndex;
        private string? _resolvedDataRoot;
        private string? _statusMessage;
        private bool _statusIsError;

        [global::Microsoft.AspNetCore.Components.InjectAttribute] private RENVOLOR.Persistence.IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> DataSource { get; set; } = default!;
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private RENVOLOR.Web.AdminPanel.Services.IHostSettingsService HostSettingsService { get; set; } = default!;
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private RENVOLOR.Web.Shared.Components.Toast.IToastService ToastService { get; set; } = default!;
        [global::Microsoft.AspNetCore.Components.InjectAttribute] private Microsoft.Extensions.Logging.ILogger<ItemDefinitions> Logger { get; set; } = default!;

        private List<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> FilteredItems =>
            _items
                .Where(item => _selectedGroupFilter < 0 || item.Group == _selectedGroupFilter)
                .Where(item => !_onlyCustomized || HasOverride(item.Group, item.Number))
                .Where(MatchesSearch)
                .ToList();

        private int TotalPages => Math.Max(1, (int)Math.Ceiling(FilteredItems.Count / (double)PageSize));

        private List<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PagedItems
        {
            get
            {
                List<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> filtered = FilteredItems;
                int pageIndex = Math.Clamp(_pageIndex, 0, Math.Max(0, TotalPages - 1));
                return filtered.Skip(pageIndex * PageSize).Take(PageSize).ToList();
            }
        }

        protected override Task OnInitializedAsync()
        {
            _isVi = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
            return LoadAsync();
        }

        private string L(string en, string vi) => _isVi ? vi : en;

        private void SetLanguage(bool vi)
        {
            _isVi = vi;
        }

        private bool HasOverride(byte group, short number)
        {
            return _overrides.ContainsKey(ItemClientMetadata.FormatKey(group, number));
        }

        private bool MatchesSearch(RENVOLOR.DataModel.Configuration.Items.ItemDefinition item)
        {
            if (string.IsNullOrWhiteSpace(_searchTerm))
            {
                return true;
            }

            string term = _searchTerm.Trim();
            if (ItemClientMetadata.FormatKey(item.Group, item.Number).Contains(term, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            ItemClientMetadata preview = BuildPreviewRow(item);
            return preview.NameEn.Contains(term, StringComparison.OrdinalIgnoreCase)
                || preview.NameVi.Contains(term, StringComparison.OrdinalIgnoreCase);
        }

        private ItemClientMetadata BuildPreviewRow(RENVOLOR.DataModel.Configuration.Items.ItemDefinition item)
        {
            string key = ItemClientMetadata.FormatKey(item.Group, item.Number);
            _overrides.TryGetValue(key, out ItemClientMetadata? overrideMeta);
            return ItemDefinitionStateStore.FromDefinition(item, overrideMeta);
        }

        private string FormatRequirements(ItemClientMetadata meta)
        {
            List<string> parts = new();
            if (meta.LevelRequirement > 0) parts.Add($"Lv{meta.LevelRequirement}");
            if (meta.StrengthRequirement > 0) parts.Add($"Str{meta.StrengthRequirement}");
            if (meta.AgilityRequirement > 0) parts.Add($"Agi{meta.AgilityRequirement}");
            if (meta.VitalityRequirement > 0) parts.Add($"Vit{meta.VitalityRequirement}");
            if (meta.EnergyRequirement > 0) parts.Add($"Ene{meta.EnergyRequirement}");
            if (meta.LeadershipRequirement > 0) parts.Add($"Cmd{meta.LeadershipRequirement}");
            return parts.Count == 0 ? "-" : string.Join(" / ", parts);
        }

        private async Task LoadAsync()
        {
            _isLoading = true;
            try
            {
                RENVOLOR.Interfaces.HostSettings hostSettings = HostSettingsService.Load();
                _resolvedDataRoot = ItemClientDataSync.TryResolveDataRoot(hostSettings.DataPath);

                _persistenceContext = await DataSource.GetContextAsync().ConfigureAwait(true);
                _gameConfiguration = await DataSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
                _items = _gameConfiguration.Items
                    .OrderBy(i => i.Group)
                    .ThenBy(i => i.Number)
                    .ToList();
                _overrides = ItemDefinitionStateStore.GetAll().ToDictionary(x => x.Key, StringComparer.Ordinal);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed loading Item Definitions.");
                _statusMessage = ex.Message;
                _statusIsError = true;
            }
            finally
            {
                _isLoading = false;
            }
        }

        private void StartNewItem()
        {
            byte defaultGroup = (byte)Math.Clamp(_selectedGroupFilter >= 0 ? _selectedGroupFilter : 0, 0, 15);
            HashSet<int> usedNumbers = _items.Where(i => i.Group == defaultGroup).Select(i => (int)i.Number).ToHashSet();
            short nextFree = 50;
            while (usedNumbers.Contains(nextFree) && nextFree < 511)
            {
                nextFree++;
            }

            _isNewItem = true;
            _editing = new ItemClientMetadata
            {
                Group = defaultGroup,
                Number = nextFree,
                NameEn = "Custom RENVOLOR Item",
                NameVi = "Vật Phẩm Tùy Chỉnh",
                Width = 1,
                Height = 2,
                DropLevel = 10,
                MaximumItemLevel = 15,
                Durability = 30,
                BuyPrice = 10000,
                DropsFromMonsters = false,
                GlowColor = "gold",
                ModelSourceGroup = defaultGroup,
                ModelSourceNumber = 0,
            };
            _statusMessage = null;
        }

        private void StartEditItem(RENVOLOR.DataModel.Configuration.Items.ItemDefinition item)
        {
            _isNewItem = false;
            _editing = BuildPreviewRow(item);
            _statusMessage = null;
        }

        private void CancelEdit()
        {
            _editing = null;
            _isNewItem = false;
        }

        private async Task SaveEditingItemAsync()
        {
            if (_editing is not { } model || _gameConfiguration is null || _persistenceContext is null)
            {
                return;
            }

            _statusMessage = null;
            _statusIsError = false;

            if (string.IsNullOrWhiteSpace(model.NameEn))
            {
                _statusIsError = true;
                _statusMessage = L("English item name is required.", "Bắt buộc nhập tên tiếng Anh của vật phẩm.");
                return;
            }

            if (model.Width < 1 || model.Width > 8 || model.Height < 1 || model.Height > 8)
            {
                _statusIsError = true;
                _statusMessage = L("Width and Height must be between 1 and 8 cells.", "Chiều rộng và chiều cao phải từ 1 đến 8 ô.");
                return;
            }

            if (!string.IsNullOrWhiteSpace(model.GlowColor)
                && string.IsNullOrEmpty(ItemClientDataSync.NormalizeGlowColor(model.GlowColor)))
            {
                _statusIsError = true;
                _statusMessage = L("Glow color must match a preset name or #rrggbb hex code.", "Màu phát sáng phải là tên chuẩn hoặc mã hex #rrggbb.");
                return;
            }

            RENVOLOR.DataModel.Configuration.Items.ItemDefinition? created = null;
            _isSaving = true;
            try
            {
                var existing = _gameConfiguration.Items.FirstOrDefault(i => i.Group == model.Group && i.Number == model.Number);
                if (_isNewItem)
                {
                    if (existing is not null)
                    {
                        _statusIsError = true;
                        _statusMessage = L(
                            $"Item {model.Group}:{model.Number} already exists. Pick a free number or edit the existing row.",
                            $"Vật phẩm {model.Group}:{model.Number} đã tồn tại. Hãy chọn số hiệu khác hoặc sửa dòng sẵn có.");
                        return;
                    }

                    existing = _persistenceContext.CreateNew<RENVOLOR.DataModel.Configuration.Items.ItemDefinition>();
                    existing.Group = model.Group;
                    existing.Number = model.Number;
                    _gameConfiguration.Items.Add(existing);
                    created = existing;
                }
                else if (existing is null)
                {
                    _statusIsError = true;
                    _statusMessage = L("Selected item no longer exists in configuration.", "Vật phẩm đã chọn không còn trong cấu hình.");
                    return;
                }

                ItemDefinitionStateStore.ApplyToDefinition(existing, model, _gameConfiguration, _persistenceContext);
                await _persistenceContext.SaveChangesAsync().ConfigureAwait(true);
                created = null;

                // The next load reads the saved item, also when another page's save gave the data source a new context meanwhile.
                await DataSource.InvalidateAsync().ConfigureAwait(true);

                IReadOnlyList<ItemClientMetadata> merged = ItemDefinitionStateStore.Upsert(model);
                _overrides = merged.ToDictionary(x => x.Key, StringComparer.Ordinal);
                _items = _gameConfiguration.Items
                    .OrderBy(i => i.Group)
                    .ThenBy(i => i.Number)
                    .ToList();

                string syncSuffix = string.Empty;
                if (_autoSyncDataOnSave && _resolvedDataRoot is not null)
                {
                    IReadOnlyList<string> synced = ItemClientDataSync.ApplyOverridesToDataDirectory(_resolvedDataRoot, merged);
                    syncSuffix = L(
                        $" Synced {synced.Count} JSON file(s).",
                        $" Đã đồng bộ {synced.Count} file JSON.");
                }

                _statusIsError = false;
                _statusMessage = L(
                    $"Saved item {model.Group}:{model.Number} ({model.NameEn}). Web feed updated.{syncSuffix}",
                    $"Đã lưu vật phẩm {model.Group}:{model.Number} ({model.NameEn}). Dữ liệu web đã cập nhật.{syncSuffix}");
                ToastService.ShowSuccess(_statusMessage);
                _isNewItem = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Error saving item definition {Group}:{Number}.", model.Group, model.Number);
                if (created is not null)
                {
                    // Removed from the context too, with the requirements made for it, so that a
                    // later save does not insert them.
                    _gameConfiguration?.Items.Remove(created);
                    foreach (var requirement in created.Requirements)
                    {
                        _persistenceContext?.Detach(requirement);
                    }

                    _persistenceContext?.Detach(created);
                }

                _statusIsError = true;
                _statusMessage = ex.Message;
                ToastService.ShowError(ex.Message);
            }
            finally
            {
                _isSaving = false;
            }
        }

        private void ResetOverride()
        {
            if (_editing is not { } model)
            {
                return;
            }

            _isSaving = true;
            try
            {
                ItemDefinitionStateStore.Remove(model.Group, model.Number);
                _overrides.Remove(ItemClientMetadata.FormatKey(model.Group, model.Number));
                _editing = null;
                _statusIsError = false;
                _statusMessage = L("Client override removed.", "Đã xóa tùy biến phía client.");
            }
            finally
            {
                _isSaving = false;
            }
        }

        private void SyncDataFolder()
        {
            if (_resolvedDataRoot is null)
            {
                return;
            }

            try
            {
                IReadOnlyList<string> synced = ItemClientDataSync.ApplyOverridesToDataDirectory(
                    _resolvedDataRoot,
                    ItemDefinitionStateStore.GetAll());
                _statusIsError = false;
                _statusMessage = L(
                    $"Synchronized {synced.Count} file(s) in {_resolvedDataRoot}.",
                    $"Đã đồng bộ {synced.Count} tệp trong {_resolvedDataRoot}.");
                ToastService.ShowSuccess(_statusMessage);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed syncing item data files.");
                _statusIsError = true;
                _statusMessage = ex.Message;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, L("Item Definitions & Client Sync", "Định Nghĩa Vật Phẩm & Đồng Bộ Client"));
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex align-items-center gap-2");
            builder.OpenElement(8, "h3");
            builder.AddAttribute(9, "class", "mb-0");
            builder.AddContent(10, L("Item Definitions & Client Sync", "Định Nghĩa Vật Phẩm & Đồng Bộ Client"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n");
            builder.OpenComponent<RENVOLOR.Web.AdminPanel.Components.PageHelp>(12);
            builder.AddComponentParameter(13, "Text", Properties.Resources.PageHelpTextItemDefinitions);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(helpBuilder =>
            {
                helpBuilder.OpenElement(15, "ul");
                helpBuilder.AddAttribute(16, "class", "mb-0 mt-1");
                helpBuilder.OpenElement(17, "li");
                helpBuilder.AddContent(18, L("Edit any existing item or create a new one: EN/VI name, inventory size (Width x Height), drop/tier level, equip requirements (Level, Str, Agi, Vit, Ene, Cmd), glow color, and custom EN/VI tooltip text.", "Chỉnh sửa vật phẩm sẵn có hoặc tạo mới: tên EN/VI, kích thước túi (Rộng x Cao), cấp rơi, yêu cầu trang bị (Cấp, Sức mạnh, Nhanh nhẹn, Thể lực, Năng lượng, Mệnh lệnh), màu phát sáng và ghi chú tooltip EN/VI."));
                helpBuilder.CloseElement();
                helpBuilder.AddMarkupContent(19, "\n        ");
                helpBuilder.OpenElement(20, "li");
                helpBuilder.AddContent(21, L("Saving updates the server GameConfiguration in PostgreSQL and publishes a live feed to /api/website/items (proxied as /website/items) so the web game receives changes automatically without manual JSON editing.", "Khi lưu, máy chủ cập nhật GameConfiguration trong PostgreSQL và phát trực tiếp qua /api/website/items (qua /website/items) để bản web nhận ngay mà không cần sửa file thủ công."));
                helpBuilder.CloseElement();
                helpBuilder.AddMarkupContent(22, "\n        ");
                helpBuilder.OpenElement(23, "li");
                helpBuilder.AddContent(24, L("Use Sync to Data Folder when running with loose client Data files so packed or loose web builds pick up updated JSON files.", "Dùng Đồng Bộ Thư Mục Data khi chạy Data rời để bản dựng web cập nhật trực tiếp tệp JSON."));
                helpBuilder.CloseElement();
                helpBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(25, "\n    ");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "btn-group btn-group-sm");
            builder.AddAttribute(28, "role", "group");
            builder.AddAttribute(29, "aria-label", L("Language", "Ngôn ngữ"));
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "class", "btn " + (!_isVi ? "btn-primary" : "btn-outline-secondary"));
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
            builder.AddAttribute(34, "title", Properties.Resources.PageHelpHintLanguageEn);
            builder.AddContent(35, "English");
            builder.CloseElement();
            builder.AddMarkupContent(36, "\n        ");
            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "type", "button");
            builder.AddAttribute(39, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
            builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
            builder.AddAttribute(41, "title", Properties.Resources.PageHelpHintLanguageVi);
            builder.AddMarkupContent(42, "Tiếng Việt");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(43, "\n\n");

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "card mb-3");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "card-body d-flex flex-wrap align-items-center justify-content-between gap-2");
            builder.OpenElement(48, "div");
            builder.OpenElement(49, "div");
            builder.OpenElement(50, "strong");
            builder.AddContent(51, L("Customized items synced to web client:", "Vật phẩm tùy biến đồng bộ bản web:"));
            builder.CloseElement();
            builder.AddMarkupContent(52, "\n                ");
            builder.OpenElement(53, "span");
            builder.AddAttribute(54, "class", "badge bg-primary ms-1");
            builder.AddContent(55, _overrides.Count);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n            ");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "small text-muted");
            if (_resolvedDataRoot is not null)
            {
                builder.AddContent(59, L("Loose Data folder detected: " + _resolvedDataRoot, "Đã tìm thấy thư mục Data rời: " + _resolvedDataRoot));
            }
            else
            {
                builder.AddContent(60, L("Running in packed/DB mode: web game reads live changes directly via /website/items.", "Đang chạy chế độ gói nén/CSDL: bản web nhận thay đổi trực tiếp qua /website/items."));
            }

            builder.CloseElement();
            if (RENVOLOR.Interfaces.RenvolorSeasonInstance.IsSeasonNine)
            {
                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "small text-info mt-1");
                builder.AddContent(63, Properties.Resources.ItemDefinitions_SeasonNineNotice);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(64, "\n        ");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "d-flex flex-wrap gap-2");
            builder.OpenElement(67, "button");
            builder.AddAttribute(68, "type", "button");
            builder.AddAttribute(69, "class", "btn btn-success btn-sm");
            builder.AddAttribute(70, "title", L("Create a brand-new item definition in server configuration and web client override feed.", "Tạo định nghĩa vật phẩm mới trong cấu hình máy chủ và dữ liệu web."));
            builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StartNewItem));
            builder.AddMarkupContent(72, "\n                + ");
            builder.AddContent(73, L("New Item", "Thêm Vật Phẩm"));
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n            ");
            builder.OpenElement(75, "button");
            builder.AddAttribute(76, "type", "button");
            builder.AddAttribute(77, "class", "btn btn-outline-primary btn-sm");
            builder.AddAttribute(78, "disabled", _resolvedDataRoot is null || _overrides.Count == 0 || _isSaving);
            builder.AddAttribute(79, "title", L("Write customized EN/VI names, sizes, requirements, glow colors, and tooltip notes directly into Data/Items/*.json.", "Ghi tên EN/VI, kích thước, yêu cầu, màu phát sáng và tooltip tùy biến vào Data/Items/*.json."));
            builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SyncDataFolder));
            builder.AddContent(81, L("Sync to Data Folder", "Đồng Bộ Thư Mục Data"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (!string.IsNullOrWhiteSpace(_statusMessage))
            {
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "alert " + (_statusIsError ? "alert-danger" : "alert-success") + " py-2 mb-3");
                builder.AddContent(84, _statusMessage);
                builder.CloseElement();
            }

            if (_editing is not null && _isNewItem)
            {
                builder.OpenElement(85, "div");
                builder.AddAttribute(86, "class", "card border-primary mb-3");
                builder.OpenElement(87, "div");
                builder.AddAttribute(88, "class", "card-header d-flex justify-content-between align-items-center bg-primary text-white");
                builder.OpenElement(89, "span");
                builder.AddContent(90, L("Create New Item Definition", "Tạo Định Nghĩa Vật Phẩm Mới"));
                builder.CloseElement();
                builder.AddMarkupContent(91, "\n            ");
                builder.OpenElement(92, "button");
                builder.AddAttribute(93, "type", "button");
                builder.AddAttribute(94, "class", "btn btn-sm btn-light");
                builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
                builder.AddAttribute(96, "title", Properties.Resources.PageHelpHintCancel);
                builder.AddContent(97, L("Close", "Đóng"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(98, "\n        ");
                builder.OpenElement(99, "div");
                builder.AddAttribute(100, "class", "card-body");
                builder.AddContent(101, RenderEditFormBody);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "card");
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "card-header d-flex flex-wrap align-items-center justify-content-between gap-2");
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "d-flex flex-wrap align-items-center gap-2");
            builder.OpenElement(108, "input");
            builder.AddAttribute(109, "type", "text");
            builder.AddAttribute(110, "class", "form-control form-control-sm");
            builder.AddAttribute(111, "style", "width: 240px;");
            builder.AddAttribute(112, "placeholder", L("Search name or group:number...", "Tìm theo tên hoặc nhóm:số..."));
            builder.AddAttribute(113, "title", L("Filter items by English/Vietnamese name or group:number.", "Lọc vật phẩm theo tên Anh/Việt hoặc nhóm:số."));
            builder.AddAttribute(114, "value", BindConverter.FormatValue(_searchTerm));
            builder.AddAttribute(115, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _searchTerm = value, _searchTerm));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(116, "\n            ");
            builder.OpenElement(117, "select");
            builder.AddAttribute(118, "class", "form-select form-select-sm");
            builder.AddAttribute(119, "style", "width: 190px;");
            builder.AddAttribute(120, "value", BindConverter.FormatValue(_selectedGroupFilter));
            builder.AddAttribute(121, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _selectedGroupFilter = value, _selectedGroupFilter));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(122, "option");
            builder.AddAttribute(123, "value", "-1");
            builder.AddContent(124, L("All Groups (0-15)", "Tất Cả Nhóm (0-15)"));
            builder.CloseElement();
            for (int groupIndex = 0; groupIndex < ItemClientDataSync.GroupFileNames.Count; groupIndex++)
            {
                builder.OpenElement(125, "option");
                builder.AddAttribute(126, "value", groupIndex);
                builder.AddContent(127, groupIndex);
                builder.AddContent(128, " - ");
                builder.AddContent(129, ItemClientDataSync.GroupFileNames[groupIndex]);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(130, "\n            ");
            builder.OpenElement(131, "div");
            builder.AddAttribute(132, "class", "form-check mb-0 ms-1");
            builder.OpenElement(133, "input");
            builder.AddAttribute(134, "id", "onlyCustomFilter");
            builder.AddAttribute(135, "class", "form-check-input");
            builder.AddAttribute(136, "type", "checkbox");
            builder.AddAttribute(137, "checked", BindConverter.FormatValue(_onlyCustomized));
            builder.AddAttribute(138, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _onlyCustomized = value, _onlyCustomized));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(139, "\n                ");
            builder.OpenElement(140, "label");
            builder.AddAttribute(141, "class", "form-check-label small");
            builder.AddAttribute(142, "for", "onlyCustomFilter");
            builder.AddContent(143, L("Customized only", "Chỉ hiện đã sửa"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(144, "\n        ");
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "small text-muted");
            builder.AddContent(147, L(
                $"Showing {PagedItems.Count} of {FilteredItems.Count} items",
                $"Đang hiện {PagedItems.Count} / {FilteredItems.Count} vật phẩm"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(148, "\n    ");

            builder.OpenElement(149, "div");
            builder.AddAttribute(150, "class", "table-responsive");
            builder.OpenElement(151, "table");
            builder.AddAttribute(152, "class", "table table-sm table-hover mb-0 align-middle");
            builder.OpenElement(153, "thead");
            builder.OpenElement(154, "tr");
            builder.OpenElement(155, "th");
            builder.AddContent(156, L("ID", "Mã"));
            builder.CloseElement();
            builder.AddMarkupContent(157, "\n                    ");
            builder.OpenElement(158, "th");
            builder.AddContent(159, L("Name (EN / VI)", "Tên (EN / VI)"));
            builder.CloseElement();
            builder.AddMarkupContent(160, "\n                    ");
            builder.OpenElement(161, "th");
            builder.AddContent(162, L("Size", "Cỡ"));
            builder.CloseElement();
            builder.AddMarkupContent(163, "\n                    ");
            builder.OpenElement(164, "th");
            builder.AddContent(165, L("Lvl", "Cấp"));
            builder.CloseElement();
            builder.AddMarkupContent(166, "\n                    ");
            builder.OpenElement(167, "th");
            builder.AddContent(168, L("Requirements", "Yêu Cầu"));
            builder.CloseElement();
            builder.AddMarkupContent(169, "\n                    ");
            builder.OpenElement(170, "th");
            builder.AddContent(171, L("Glow", "Sáng"));
            builder.CloseElement();
            builder.AddMarkupContent(172, "\n                    ");
            builder.OpenElement(173, "th");
            builder.AddContent(174, L("Tooltip", "Tooltip"));
            builder.CloseElement();
            builder.AddMarkupContent(175, "\n                    <th></th>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(176, "\n            ");
            builder.OpenElement(177, "tbody");
            if (_isLoading)
            {
                builder.OpenElement(178, "tr");
                builder.OpenElement(179, "td");
                builder.AddAttribute(180, "colspan", "8");
                builder.AddAttribute(181, "class", "text-center py-3");
                builder.AddContent(182, L("Loading...", "Đang tải..."));
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (PagedItems.Count == 0)
            {
                builder.OpenElement(183, "tr");
                builder.OpenElement(184, "td");
                builder.AddAttribute(185, "colspan", "8");
                builder.AddAttribute(186, "class", "text-center text-muted py-3");
                builder.AddContent(187, L("No items match your filter.", "Không có vật phẩm nào khớp bộ lọc."));
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                foreach (RENVOLOR.DataModel.Configuration.Items.ItemDefinition item in PagedItems)
                {
                    ItemClientMetadata preview = BuildPreviewRow(item);
                    bool hasOverride = HasOverride(item.Group, item.Number);
                    bool isEditingRow = !_isNewItem && _editing is not null && _editing.Group == item.Group && _editing.Number == item.Number;

                    builder.OpenElement(188, "tr");
                    builder.AddAttribute(189, "class", isEditingRow ? "table-primary" : hasOverride ? "table-info" : string.Empty);
                    builder.AddAttribute(190, "style", "cursor: pointer;");
                    builder.AddAttribute(191, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                    {
                        if (isEditingRow)
                        {
                            CancelEdit();
                        }
                        else
                        {
                            StartEditItem(item);
                        }
                    }));
                    builder.OpenElement(192, "td");
                    builder.OpenElement(193, "code");
                    builder.AddContent(194, item.Group);
                    builder.AddContent(195, ":");
                    builder.AddContent(196, item.Number);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(197, "\n                            ");
                    builder.OpenElement(198, "td");
                    builder.OpenElement(199, "div");
                    builder.OpenElement(200, "strong");
                    builder.AddContent(201, preview.NameEn);
                    builder.CloseElement();
                    builder.CloseElement();
                    if (!string.IsNullOrWhiteSpace(preview.NameVi))
                    {
                        builder.OpenElement(202, "div");
                        builder.AddAttribute(203, "class", "small text-muted");
                        builder.AddContent(204, preview.NameVi);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.AddMarkupContent(205, "\n                            ");
                    builder.OpenElement(206, "td");
                    builder.AddContent(207, preview.Width);
                    builder.AddContent(208, "x");
                    builder.AddContent(209, preview.Height);
                    builder.CloseElement();
                    builder.AddMarkupContent(210, "\n                            ");
                    builder.OpenElement(211, "td");
                    builder.AddContent(212, preview.DropLevel);
                    builder.CloseElement();
                    builder.AddMarkupContent(213, "\n                            ");
                    builder.OpenElement(214, "td");
                    builder.AddAttribute(215, "class", "small");
                    builder.AddContent(216, FormatRequirements(preview));
                    builder.CloseElement();
                    builder.AddMarkupContent(217, "\n                            ");
                    builder.OpenElement(218, "td");
                    if (!string.IsNullOrWhiteSpace(preview.GlowColor))
                    {
                        builder.OpenElement(219, "span");
                        builder.AddAttribute(220, "class", "badge bg-dark");
                        builder.AddContent(221, preview.GlowColor);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.AddMarkupContent(222, "\n                            ");
                    builder.OpenElement(223, "td");
                    builder.AddAttribute(224, "class", "small text-truncate");
                    builder.AddAttribute(225, "style", "max-width: 180px;");
                    builder.AddContent(226, string.IsNullOrWhiteSpace(preview.TooltipTextEn) ? preview.TooltipTextVi : preview.TooltipTextEn);
                    builder.CloseElement();
                    builder.AddMarkupContent(227, "\n                            ");
                    builder.OpenElement(228, "td");
                    builder.AddAttribute(229, "class", "text-end");
                    builder.AddEventStopPropagationAttribute(230, "onclick", true);
                    if (isEditingRow)
                    {
                        builder.OpenElement(231, "button");
                        builder.AddAttribute(232, "type", "button");
                        builder.AddAttribute(233, "class", "btn btn-sm btn-outline-secondary");
                        builder.AddAttribute(234, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
                        builder.AddAttribute(235, "title", Properties.Resources.PageHelpHintCancel);
                        builder.AddContent(236, L("Close", "Đóng"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(237, "button");
                        builder.AddAttribute(238, "type", "button");
                        builder.AddAttribute(239, "class", "btn btn-sm btn-outline-primary");
                        builder.AddAttribute(240, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StartEditItem(item)));
                        builder.AddAttribute(241, "title", Properties.Resources.PageHelpHintEdit);
                        builder.AddContent(242, L("Edit", "Sửa"));
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();

                    if (isEditingRow)
                    {
                        builder.OpenElement(243, "tr");
                        builder.AddAttribute(244, "class", "table-light");
                        builder.OpenElement(245, "td");
                        builder.AddAttribute(246, "colspan", "8");
                        builder.AddAttribute(247, "class", "p-3 border-primary border-top-0");
                        builder.AddContent(248, RenderEditFormBody);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (TotalPages > 1)
            {
                builder.OpenElement(249, "div");
                builder.AddAttribute(250, "class", "card-footer d-flex justify-content-between align-items-center py-2");
                builder.OpenElement(251, "button");
                builder.AddAttribute(252, "type", "button");
                builder.AddAttribute(253, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(254, "disabled", _pageIndex <= 0);
                builder.AddAttribute(255, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pageIndex = Math.Max(0, _pageIndex - 1)));
                builder.AddAttribute(256, "title", Properties.Resources.PageHelpHintDisable);
                builder.AddContent(257, L("Previous", "Trước"));
                builder.CloseElement();
                builder.AddMarkupContent(258, "\n            ");
                builder.OpenElement(259, "span");
                builder.AddAttribute(260, "class", "small");
                builder.AddContent(261, L($"Page {_pageIndex + 1} / {TotalPages}", $"Trang {_pageIndex + 1} / {TotalPages}"));
                builder.CloseElement();
                builder.AddMarkupContent(262, "\n            ");
                builder.OpenElement(263, "button");
                builder.AddAttribute(264, "type", "button");
                builder.AddAttribute(265, "class", "btn btn-sm btn-outline-secondary");
                builder.AddAttribute(266, "disabled", _pageIndex + 1 >= TotalPages);
                builder.AddAttribute(267, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _pageIndex = Math.Min(TotalPages - 1, _pageIndex + 1)));
                builder.AddAttribute(268, "title", Properties.Resources.PageHelpHintDisable);
                builder.AddContent(269, L("Next", "Sau"));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private RenderFragment RenderEditFormBody => builder =>
        {
            if (_editing is null)
            {
                return;
            }

            builder.OpenElement(270, "div");
            builder.AddAttribute(271, "class", "row g-3");

            builder.OpenElement(272, "div");
            builder.AddAttribute(273, "class", "col-md-2");
            builder.OpenElement(274, "label");
            builder.AddAttribute(275, "class", "form-label");
            builder.AddAttribute(276, "title", L("Item group (0=Sword .. 15=Etc).", "Nhóm vật phẩm (0=Kiếm .. 15=Khác)."));
            builder.AddContent(277, L("Group (0-15)", "Nhóm (0-15)"));
            builder.CloseElement();
            builder.AddMarkupContent(278, "\n                ");
            builder.OpenElement(279, "select");
            builder.AddAttribute(280, "class", "form-select form-select-sm");
            builder.AddAttribute(281, "disabled", !_isNewItem);
            builder.AddAttribute(282, "value", BindConverter.FormatValue<byte>(_editing.Group));
            builder.AddAttribute(283, "onchange", EventCallback.Factory.CreateBinder<byte>(this, value => _editing.Group = value, _editing.Group));
            builder.SetUpdatesAttributeName("value");
            for (byte g = 0; g < ItemClientDataSync.GroupFileNames.Count; g++)
            {
                builder.OpenElement(284, "option");
                builder.AddAttribute(285, "value", g);
                builder.AddContent(286, g);
                builder.AddContent(287, " - ");
                builder.AddContent(288, ItemClientDataSync.GroupFileNames[g]);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(289, "\n            ");

            builder.OpenElement(290, "div");
            builder.AddAttribute(291, "class", "col-md-2");
            builder.OpenElement(292, "label");
            builder.AddAttribute(293, "class", "form-label");
            builder.AddAttribute(294, "title", L("Unique item number within this group (0-511).", "Số hiệu duy nhất trong nhóm (0-511)."));
            builder.AddContent(295, L("Number", "Số hiệu"));
            builder.CloseElement();
            builder.AddMarkupContent(296, "\n                ");
            builder.OpenElement(297, "input");
            builder.AddAttribute(298, "type", "number");
            builder.AddAttribute(299, "class", "form-control form-control-sm");
            builder.AddAttribute(300, "min", "0");
            builder.AddAttribute(301, "max", "511");
            builder.AddAttribute(302, "disabled", !_isNewItem);
            builder.AddAttribute(303, "value", BindConverter.FormatValue(_editing.Number, CultureInfo.InvariantCulture));
            builder.AddAttribute(304, "onchange", EventCallback.Factory.CreateBinder(this, (short value) => _editing.Number = value, _editing.Number, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(305, "\n            ");

            builder.OpenElement(306, "div");
            builder.AddAttribute(307, "class", "col-md-4");
            builder.OpenElement(308, "label");
            builder.AddAttribute(309, "class", "form-label");
            builder.AddAttribute(310, "title", L("English display name shown in neutral locale and exported to Item JSON.", "Tên tiếng Anh hiển thị mặc định và xuất ra JSON vật phẩm."));
            builder.AddContent(311, L("Name (English)", "Tên (Tiếng Anh)"));
            builder.CloseElement();
            builder.AddMarkupContent(312, "\n                ");
            builder.OpenElement(313, "input");
            builder.AddAttribute(314, "type", "text");
            builder.AddAttribute(315, "class", "form-control form-control-sm");
            builder.AddAttribute(316, "maxlength", "100");
            builder.AddAttribute(317, "value", BindConverter.FormatValue(_editing.NameEn));
            builder.AddAttribute(318, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editing.NameEn = value, _editing.NameEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(319, "\n            ");

            builder.OpenElement(320, "div");
            builder.AddAttribute(321, "class", "col-md-4");
            builder.OpenElement(322, "label");
            builder.AddAttribute(323, "class", "form-label");
            builder.AddAttribute(324, "title", L("Vietnamese display name shown when client language is VI.", "Tên tiếng Việt hiển thị khi client chọn Tiếng Việt."));
            builder.AddContent(325, L("Name (Vietnamese)", "Tên (Tiếng Việt)"));
            builder.CloseElement();
            builder.AddMarkupContent(326, "\n                ");
            builder.OpenElement(327, "input");
            builder.AddAttribute(328, "type", "text");
            builder.AddAttribute(329, "class", "form-control form-control-sm");
            builder.AddAttribute(330, "maxlength", "100");
            builder.AddAttribute(331, "value", BindConverter.FormatValue(_editing.NameVi));
            builder.AddAttribute(332, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editing.NameVi = value, _editing.NameVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(333, "\n\n            ");

            builder.OpenElement(334, "div");
            builder.AddAttribute(335, "class", "col-md-2");
            builder.OpenElement(336, "label");
            builder.AddAttribute(337, "class", "form-label");
            builder.AddAttribute(338, "title", L("Inventory grid width in cells (1-8).", "Chiều rộng ô túi đồ (1-8)."));
            builder.AddContent(339, L("Width", "Rộng"));
            builder.CloseElement();
            builder.AddMarkupContent(340, "\n                ");
            builder.OpenElement(341, "input");
            builder.AddAttribute(342, "type", "number");
            builder.AddAttribute(343, "class", "form-control form-control-sm");
            builder.AddAttribute(344, "min", "1");
            builder.AddAttribute(345, "max", "8");
            builder.AddAttribute(346, "value", BindConverter.FormatValue<byte>(_editing.Width, CultureInfo.InvariantCulture));
            builder.AddAttribute(347, "onchange", EventCallback.Factory.CreateBinder<byte>(this, value => _editing.Width = value, _editing.Width, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(348, "\n            ");

            builder.OpenElement(349, "div");
            builder.AddAttribute(350, "class", "col-md-2");
            builder.OpenElement(351, "label");
            builder.AddAttribute(352, "class", "form-label");
            builder.AddAttribute(353, "title", L("Inventory grid height in cells (1-8).", "Chiều cao ô túi đồ (1-8)."));
            builder.AddContent(354, L("Height", "Cao"));
            builder.CloseElement();
            builder.AddMarkupContent(355, "\n                ");
            builder.OpenElement(356, "input");
            builder.AddAttribute(357, "type", "number");
            builder.AddAttribute(358, "class", "form-control form-control-sm");
            builder.AddAttribute(359, "min", "1");
            builder.AddAttribute(360, "max", "8");
            builder.AddAttribute(361, "value", BindConverter.FormatValue<byte>(_editing.Height, CultureInfo.InvariantCulture));
            builder.AddAttribute(362, "onchange", EventCallback.Factory.CreateBinder<byte>(this, value => _editing.Height = value, _editing.Height, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(363, "\n            ");

            builder.OpenElement(364, "div");
            builder.AddAttribute(365, "class", "col-md-2");
            builder.OpenElement(366, "label");
            builder.AddAttribute(367, "class", "form-label");
            builder.AddAttribute(368, "title", L("Minimum monster level for drop and base item tier level (0-255).", "Cấp quái tối thiểu rơi đồ và cấp cơ bản (0-255)."));
            builder.AddContent(369, L("Drop / Tier Level", "Cấp Rơi / Bậc"));
            builder.CloseElement();
            builder.AddMarkupContent(370, "\n                ");
            builder.OpenElement(371, "input");
            builder.AddAttribute(372, "type", "number");
            builder.AddAttribute(373, "class", "form-control form-control-sm");
            builder.AddAttribute(374, "min", "0");
            builder.AddAttribute(375, "max", "255");
            builder.AddAttribute(376, "value", BindConverter.FormatValue<byte>(_editing.DropLevel, CultureInfo.InvariantCulture));
            builder.AddAttribute(377, "onchange", EventCallback.Factory.CreateBinder<byte>(this, value => _editing.DropLevel = value, _editing.DropLevel, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(378, "\n            ");

            builder.OpenElement(379, "div");
            builder.AddAttribute(380, "class", "col-md-2");
            builder.OpenElement(381, "label");
            builder.AddAttribute(382, "class", "form-label");
            builder.AddAttribute(383, "title", L("Maximum enhancement level (+0 to +15).", "Cấp cường hóa tối đa (+0 đến +15)."));
            builder.AddContent(384, L("Max Item Level", "Cấp Tối Đa"));
            builder.CloseElement();
            builder.AddMarkupContent(385, "\n                ");
            builder.OpenElement(386, "input");
            builder.AddAttribute(387, "type", "number");
            builder.AddAttribute(388, "class", "form-control form-control-sm");
            builder.AddAttribute(389, "min", "0");
            builder.AddAttribute(390, "max", "15");
            builder.AddAttribute(391, "value", BindConverter.FormatValue<byte>(_editing.MaximumItemLevel, CultureInfo.InvariantCulture));
            builder.AddAttribute(392, "onchange", EventCallback.Factory.CreateBinder<byte>(this, value => _editing.MaximumItemLevel = value, _editing.MaximumItemLevel, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(393, "\n            ");

            builder.OpenElement(394, "div");
            builder.AddAttribute(395, "class", "col-md-2");
            builder.OpenElement(396, "label");
            builder.AddAttribute(397, "class", "form-label");
            builder.AddAttribute(398, "title", L("Base durability at +0 (0-255).", "Độ bền cơ bản ở +0 (0-255)."));
            builder.AddContent(399, L("Durability", "Độ Bền"));
            builder.CloseElement();
            builder.AddMarkupContent(400, "\n                ");
            builder.OpenElement(401, "input");
            builder.AddAttribute(402, "type", "number");
            builder.AddAttribute(403, "class", "form-control form-control-sm");
            builder.AddAttribute(404, "min", "0");
            builder.AddAttribute(405, "max", "255");
            builder.AddAttribute(406, "value", BindConverter.FormatValue<byte>(_editing.Durability, CultureInfo.InvariantCulture));
            builder.AddAttribute(407, "onchange", EventCallback.Factory.CreateBinder<byte>(this, value => _editing.Durability = value, _editing.Durability, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(408, "\n            ");

            builder.OpenElement(409, "div");
            builder.AddAttribute(410, "class", "col-md-2");
            builder.OpenElement(411, "label");
            builder.AddAttribute(412, "class", "form-label");
            builder.AddAttribute(413, "title", L("Zen buy/worth value on server and web shop.", "Giá trị Zen cơ bản trên máy chủ."));
            builder.AddContent(414, L("Zen Value", "Giá Zen"));
            builder.CloseElement();
            builder.AddMarkupContent(415, "\n                ");
            builder.OpenElement(416, "input");
            builder.AddAttribute(417, "type", "number");
            builder.AddAttribute(418, "class", "form-control form-control-sm");
            builder.AddAttribute(419, "min", "0");
            builder.AddAttribute(420, "max", "2000000000");
            builder.AddAttribute(421, "value", BindConverter.FormatValue(_editing.BuyPrice, CultureInfo.InvariantCulture));
            builder.AddAttribute(422, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.BuyPrice = value, _editing.BuyPrice, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(423, "\n\n            ");

            builder.OpenElement(424, "div");
            builder.AddAttribute(425, "class", "col-md-2");
            builder.OpenElement(426, "label");
            builder.AddAttribute(427, "class", "form-label");
            builder.AddAttribute(428, "title", L("Minimum character level to equip/use.", "Cấp nhân vật tối thiểu để trang bị."));
            builder.AddContent(429, L("Req Level", "YC Cấp"));
            builder.CloseElement();
            builder.AddMarkupContent(430, "\n                ");
            builder.OpenElement(431, "input");
            builder.AddAttribute(432, "type", "number");
            builder.AddAttribute(433, "class", "form-control form-control-sm");
            builder.AddAttribute(434, "min", "0");
            builder.AddAttribute(435, "max", "1000");
            builder.AddAttribute(436, "value", BindConverter.FormatValue(_editing.LevelRequirement, CultureInfo.InvariantCulture));
            builder.AddAttribute(437, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.LevelRequirement = value, _editing.LevelRequirement, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(438, "\n            ");

            builder.OpenElement(439, "div");
            builder.AddAttribute(440, "class", "col-md-2");
            builder.OpenElement(441, "label");
            builder.AddAttribute(442, "class", "form-label");
            builder.AddAttribute(443, "title", L("Required Strength stat at +0.", "Sức mạnh yêu cầu ở +0."));
            builder.AddContent(444, L("Req Strength", "YC Sức Mạnh"));
            builder.CloseElement();
            builder.AddMarkupContent(445, "\n                ");
            builder.OpenElement(446, "input");
            builder.AddAttribute(447, "type", "number");
            builder.AddAttribute(448, "class", "form-control form-control-sm");
            builder.AddAttribute(449, "min", "0");
            builder.AddAttribute(450, "max", "65000");
            builder.AddAttribute(451, "value", BindConverter.FormatValue(_editing.StrengthRequirement, CultureInfo.InvariantCulture));
            builder.AddAttribute(452, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.StrengthRequirement = value, _editing.StrengthRequirement, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(453, "\n            ");

            builder.OpenElement(454, "div");
            builder.AddAttribute(455, "class", "col-md-2");
            builder.OpenElement(456, "label");
            builder.AddAttribute(457, "class", "form-label");
            builder.AddAttribute(458, "title", L("Required Agility (Dexterity) stat at +0.", "Nhanh nhẹn yêu cầu ở +0."));
            builder.AddContent(459, L("Req Agility", "YC Nhanh Nhẹn"));
            builder.CloseElement();
            builder.AddMarkupContent(460, "\n                ");
            builder.OpenElement(461, "input");
            builder.AddAttribute(462, "type", "number");
            builder.AddAttribute(463, "class", "form-control form-control-sm");
            builder.AddAttribute(464, "min", "0");
            builder.AddAttribute(465, "max", "65000");
            builder.AddAttribute(466, "value", BindConverter.FormatValue(_editing.AgilityRequirement, CultureInfo.InvariantCulture));
            builder.AddAttribute(467, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.AgilityRequirement = value, _editing.AgilityRequirement, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(468, "\n            ");

            builder.OpenElement(469, "div");
            builder.AddAttribute(470, "class", "col-md-2");
            builder.OpenElement(471, "label");
            builder.AddAttribute(472, "class", "form-label");
            builder.AddAttribute(473, "title", L("Required Vitality stat at +0.", "Thể lực yêu cầu ở +0."));
            builder.AddContent(474, L("Req Vitality", "YC Thể Lực"));
            builder.CloseElement();
            builder.AddMarkupContent(475, "\n                ");
            builder.OpenElement(476, "input");
            builder.AddAttribute(477, "type", "number");
            builder.AddAttribute(478, "class", "form-control form-control-sm");
            builder.AddAttribute(479, "min", "0");
            builder.AddAttribute(480, "max", "65000");
            builder.AddAttribute(481, "value", BindConverter.FormatValue(_editing.VitalityRequirement, CultureInfo.InvariantCulture));
            builder.AddAttribute(482, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.VitalityRequirement = value, _editing.VitalityRequirement, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(483, "\n            ");

            builder.OpenElement(484, "div");
            builder.AddAttribute(485, "class", "col-md-2");
            builder.OpenElement(486, "label");
            builder.AddAttribute(487, "class", "form-label");
            builder.AddAttribute(488, "title", L("Required Energy stat at +0.", "Năng lượng yêu cầu ở +0."));
            builder.AddContent(489, L("Req Energy", "YC Năng Lượng"));
            builder.CloseElement();
            builder.AddMarkupContent(490, "\n                ");
            builder.OpenElement(491, "input");
            builder.AddAttribute(492, "type", "number");
            builder.AddAttribute(493, "class", "form-control form-control-sm");
            builder.AddAttribute(494, "min", "0");
            builder.AddAttribute(495, "max", "65000");
            builder.AddAttribute(496, "value", BindConverter.FormatValue(_editing.EnergyRequirement, CultureInfo.InvariantCulture));
            builder.AddAttribute(497, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.EnergyRequirement = value, _editing.EnergyRequirement, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(498, "\n            ");

            builder.OpenElement(499, "div");
            builder.AddAttribute(500, "class", "col-md-2");
            builder.OpenElement(501, "label");
            builder.AddAttribute(502, "class", "form-label");
            builder.AddAttribute(503, "title", L("Required Leadership/Command stat at +0.", "Mệnh lệnh yêu cầu ở +0."));
            builder.AddContent(504, L("Req Leadership", "YC Mệnh Lệnh"));
            builder.CloseElement();
            builder.AddMarkupContent(505, "\n                ");
            builder.OpenElement(506, "input");
            builder.AddAttribute(507, "type", "number");
            builder.AddAttribute(508, "class", "form-control form-control-sm");
            builder.AddAttribute(509, "min", "0");
            builder.AddAttribute(510, "max", "65000");
            builder.AddAttribute(511, "value", BindConverter.FormatValue(_editing.LeadershipRequirement, CultureInfo.InvariantCulture));
            builder.AddAttribute(512, "onchange", EventCallback.Factory.CreateBinder(this, (int value) => _editing.LeadershipRequirement = value, _editing.LeadershipRequirement, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(513, "\n\n            ");

            builder.OpenElement(514, "div");
            builder.AddAttribute(515, "class", "col-md-4");
            builder.OpenElement(516, "label");
            builder.AddAttribute(517, "class", "form-label");
            builder.AddAttribute(518, "title", L("Named preset from GlowColors.json (e.g. gold, azure, crimson) or a custom #rrggbb hex color.", "Tên màu trong GlowColors.json (ví dụ gold, azure, crimson) hoặc mã màu #rrggbb."));
            builder.AddContent(519, L("Glow Color", "Màu Phát Sáng"));
            builder.CloseElement();
            builder.AddMarkupContent(520, "\n                ");
            builder.OpenElement(521, "div");
            builder.AddAttribute(522, "class", "input-group input-group-sm");
            builder.OpenElement(523, "select");
            builder.AddAttribute(524, "class", "form-select form-select-sm");
            builder.AddAttribute(525, "value", BindConverter.FormatValue(_editing.GlowColor));
            builder.AddAttribute(526, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editing.GlowColor = value, _editing.GlowColor));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(527, "option");
            builder.AddAttribute(528, "value");
            builder.AddContent(529, L("(Default)", "(Mặc định)"));
            builder.CloseElement();
            foreach (string preset in ItemClientDataSync.StandardGlowColors)
            {
                builder.OpenElement(530, "option");
                builder.AddAttribute(531, "value", preset);
                builder.AddContent(532, preset);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(533, "\n                    ");
            builder.OpenElement(534, "input");
            builder.AddAttribute(535, "type", "text");
            builder.AddAttribute(536, "class", "form-control form-control-sm");
            builder.AddAttribute(537, "placeholder", "#ffaa00");
            builder.AddAttribute(538, "maxlength", "24");
            builder.AddAttribute(539, "title", L("Or type a preset name / #rrggbb hex code.", "Hoặc nhập tên màu / mã #rrggbb."));
            builder.AddAttribute(540, "value", BindConverter.FormatValue(_editing.GlowColor));
            builder.AddAttribute(541, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editing.GlowColor = value, _editing.GlowColor));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(542, "\n            ");

            builder.OpenElement(543, "div");
            builder.AddAttribute(544, "class", "col-md-2");
            builder.OpenElement(545, "label");
            builder.AddAttribute(546, "class", "form-label");
            builder.AddAttribute(547, "title", L("Optional source item group to borrow 3D BMD model/textures from for brand-new items.", "Nhóm vật phẩm mẫu để mượn mô hình 3D BMD khi tạo vật phẩm mới."));
            builder.AddContent(548, L("Model Src Group", "Nhóm Mô Hình"));
            builder.CloseElement();
            builder.AddMarkupContent(549, "\n                ");
            builder.OpenElement(550, "input");
            builder.AddAttribute(551, "type", "number");
            builder.AddAttribute(552, "class", "form-control form-control-sm");
            builder.AddAttribute(553, "min", "0");
            builder.AddAttribute(554, "max", "15");
            builder.AddAttribute(555, "value", BindConverter.FormatValue(_editing.ModelSourceGroup, CultureInfo.InvariantCulture));
            builder.AddAttribute(556, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _editing.ModelSourceGroup = value, _editing.ModelSourceGroup, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(557, "\n            ");

            builder.OpenElement(558, "div");
            builder.AddAttribute(559, "class", "col-md-2");
            builder.OpenElement(560, "label");
            builder.AddAttribute(561, "class", "form-label");
            builder.AddAttribute(562, "title", L("Optional source item number to borrow 3D BMD model/textures from.", "Số hiệu vật phẩm mẫu để mượn mô hình 3D BMD."));
            builder.AddContent(563, L("Model Src Number", "Số Mô Hình"));
            builder.CloseElement();
            builder.AddMarkupContent(564, "\n                ");
            builder.OpenElement(565, "input");
            builder.AddAttribute(566, "type", "number");
            builder.AddAttribute(567, "class", "form-control form-control-sm");
            builder.AddAttribute(568, "min", "0");
            builder.AddAttribute(569, "max", "511");
            builder.AddAttribute(570, "value", BindConverter.FormatValue(_editing.ModelSourceNumber, CultureInfo.InvariantCulture));
            builder.AddAttribute(571, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => _editing.ModelSourceNumber = value, _editing.ModelSourceNumber, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(572, "\n            ");

            builder.OpenElement(573, "div");
            builder.AddAttribute(574, "class", "col-md-4 d-flex align-items-end gap-3");
            builder.OpenElement(575, "div");
            builder.AddAttribute(576, "class", "form-check");
            builder.OpenElement(577, "input");
            builder.AddAttribute(578, "id", "dropsFromMonsters");
            builder.AddAttribute(579, "class", "form-check-input");
            builder.AddAttribute(580, "type", "checkbox");
            builder.AddAttribute(581, "checked", BindConverter.FormatValue(_editing.DropsFromMonsters));
            builder.AddAttribute(582, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _editing.DropsFromMonsters = value, _editing.DropsFromMonsters));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(583, "\n                    ");
            builder.OpenElement(584, "label");
            builder.AddAttribute(585, "class", "form-check-label");
            builder.AddAttribute(586, "for", "dropsFromMonsters");
            builder.AddAttribute(587, "title", L("Allow monsters to drop this item naturally.", "Cho phép quái vật đánh rơi vật phẩm này."));
            builder.AddContent(588, L("Drops From Monsters", "Rơi Từ Quái"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(589, "\n                ");
            builder.OpenElement(590, "div");
            builder.AddAttribute(591, "class", "form-check");
            builder.OpenElement(592, "input");
            builder.AddAttribute(593, "id", "autoSyncDisk");
            builder.AddAttribute(594, "class", "form-check-input");
            builder.AddAttribute(595, "type", "checkbox");
            builder.AddAttribute(596, "disabled", _resolvedDataRoot is null);
            builder.AddAttribute(597, "checked", BindConverter.FormatValue(_autoSyncDataOnSave));
            builder.AddAttribute(598, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _autoSyncDataOnSave = value, _autoSyncDataOnSave));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(599, "\n                    ");
            builder.OpenElement(600, "label");
            builder.AddAttribute(601, "class", "form-check-label");
            builder.AddAttribute(602, "for", "autoSyncDisk");
            builder.AddAttribute(603, "title", L("Immediately write changes to loose Data JSON files on Save.", "Tự động ghi thay đổi ra file Data JSON rời khi Lưu."));
            builder.AddContent(604, L("Auto-sync Data JSON", "Tự Đồng Bộ JSON"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(605, "\n\n            ");

            builder.OpenElement(606, "div");
            builder.AddAttribute(607, "class", "col-md-6");
            builder.OpenElement(608, "label");
            builder.AddAttribute(609, "class", "form-label");
            builder.AddAttribute(610, "title", L("Extra tooltip lines shown in English item tooltips (one line per row).", "Dòng ghi chú tooltip hiển thị bằng Tiếng Anh (mỗi dòng một ý)."));
            builder.AddContent(611, L("Custom Tooltip Text (EN)", "Nội Dung Tooltip (EN)"));
            builder.CloseElement();
            builder.AddMarkupContent(612, "\n                ");
            builder.OpenElement(613, "textarea");
            builder.AddAttribute(614, "class", "form-control form-control-sm");
            builder.AddAttribute(615, "rows", "3");
            builder.AddAttribute(616, "maxlength", "500");
            builder.AddAttribute(617, "value", BindConverter.FormatValue(_editing.TooltipTextEn));
            builder.AddAttribute(618, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editing.TooltipTextEn = value, _editing.TooltipTextEn));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(619, "\n            ");

            builder.OpenElement(620, "div");
            builder.AddAttribute(621, "class", "col-md-6");
            builder.OpenElement(622, "label");
            builder.AddAttribute(623, "class", "form-label");
            builder.AddAttribute(624, "title", L("Extra tooltip lines shown in Vietnamese item tooltips (one line per row).", "Dòng ghi chú tooltip hiển thị bằng Tiếng Việt (mỗi dòng một ý)."));
            builder.AddContent(625, L("Custom Tooltip Text (VI)", "Nội Dung Tooltip (VI)"));
            builder.CloseElement();
            builder.AddMarkupContent(626, "\n                ");
            builder.OpenElement(627, "textarea");
            builder.AddAttribute(628, "class", "form-control form-control-sm");
            builder.AddAttribute(629, "rows", "3");
            builder.AddAttribute(630, "maxlength", "500");
            builder.AddAttribute(631, "value", BindConverter.FormatValue(_editing.TooltipTextVi));
            builder.AddAttribute(632, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _editing.TooltipTextVi = value, _editing.TooltipTextVi));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(633, "\n        ");

            builder.OpenElement(634, "div");
            builder.AddAttribute(635, "class", "mt-3 d-flex flex-wrap gap-2");
            builder.OpenElement(636, "button");
            builder.AddAttribute(637, "type", "button");
            builder.AddAttribute(638, "class", "btn btn-primary btn-sm");
            builder.AddAttribute(639, "disabled", _isSaving);
            builder.AddAttribute(640, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveEditingItemAsync));
            builder.AddAttribute(641, "title", Properties.Resources.PageHelpHintSave);
            builder.AddContent(642, L("Save Item Definition", "Lưu Định Nghĩa Vật Phẩm"));
            builder.CloseElement();
            if (!_isNewItem && HasOverride(_editing.Group, _editing.Number))
            {
                builder.OpenElement(643, "button");
                builder.AddAttribute(644, "type", "button");
                builder.AddAttribute(645, "class", "btn btn-outline-danger btn-sm");
                builder.AddAttribute(646, "disabled", _isSaving);
                builder.AddAttribute(647, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetOverride));
                builder.AddAttribute(648, "title", Properties.Resources.PageHelpHintDelete);
                builder.AddContent(649, L("Clear Client Override", "Xóa Tùy Biến Client"));
                builder.CloseElement();
            }

            builder.OpenElement(650, "button");
            builder.AddAttribute(651, "type", "button");
            builder.AddAttribute(652, "class", "btn btn-outline-secondary btn-sm");
            builder.AddAttribute(653, "disabled", _isSaving);
            builder.AddAttribute(654, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelEdit));
            builder.AddAttribute(655, "title", Properties.Resources.PageHelpHintCancel);
            builder.AddContent(656, L("Cancel", "Hủy"));
            builder.CloseElement();
            builder.CloseElement();
        };
    }
}
#pragma warning restore 1591
