/*
 * Loads the stored Arena plug-in settings, shows them as an editable admin form, and writes them
 * back after checking them. OnInitializedAsync calls LoadAsync, which copies the stored settings
 * into _configuration and fills _rows with one entry per class template, each paired with its gear
 * text. BuildRenderTree binds every input straight to those template and configuration objects.
 * Gear table edits rewrite the row's gear text, and Save parses that text back through Apply. Only
 * when Apply reports no errors does SaveAsync serialise the settings, write them with a
 * preview-then-confirm pair of calls, update the enabled flag, and load everything again.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The Arena admin panel: every class's character (level, stats, gear, damage
/// and toughness percent) and the big numbers of the two competitive battles.
/// The changes take effect at the next entry: arena characters are made again
/// at every entry, and everything else is read at each match.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/arena")]
public class ArenaSettings : ComponentBase
{
    /// <summary>
    /// Holds the messages Apply returned on the last save attempt. It is emptied at every load and
    /// at every save, and shown as a list above the form while it has entries.
    /// </summary>
    private readonly List<string> _errors = [];
    /// <summary>
    /// One entry per class template, ordered by ClassFamily. Its ItemsText, not the table, is what
    /// Save parses, so every gear edit must rewrite that text.
    /// </summary>
    private readonly List<TemplateRow> _rows = [];

    /// <summary>
    /// Null until a load finds the plug-in installed, and set back to null when a load finds it
    /// missing. The form then renders only the not-installed warning.
    /// </summary>
    private ArenaConfiguration? _configuration;
    /// <summary>
    /// Overwritten by the stored flag at each load. The switch edits only this field; SaveAsync
    /// compares it with the stored flag and writes it only when they differ.
    /// </summary>
    private bool _isActive = true;
    /// <summary>
    /// Starts true so the first render shows the loading text until LoadAsync has finished.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True for the length of SaveAsync's writes; it disables the Save button so a second click
    /// can't start another save.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Active item definitions sorted by group, then number. When this is empty, the item picker is
    /// hidden, item names fall back to their ids, and the unknown-gear count at save is skipped.
    /// </summary>
    private IReadOnlyList<ItemDefinition> _itemDefinitions = [];

    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject] private IDataSource<RENVOLOR.DataModel.Configuration.GameConfiguration> GameConfigurationSource { get; set; } = null!;

    /// <summary>
    /// Every write goes through two calls to this service: one with apply false that returns a
    /// preview carrying a confirmationToken, then one with apply true that passes the token back.
    /// </summary>
    [Inject] private RENVOLOR.Web.AdminPanel.Operations.PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject] private RENVOLOR.Web.Shared.Components.Toast.IToastService ToastService { get; set; } = null!;

    [Inject] private ILogger<ArenaSettings> Logger { get; set; } = null!;

    /// <summary>
    /// Only a two-letter UI culture code of "vi" picks the Vietnamese half of each L pair; every
    /// other culture gets English.
    /// </summary>
    private static bool IsVietnamese
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "vi";

    /// <summary>
    /// True when the Arena program itself is open: its admin panel writes the
    /// settings here and the match rules are read on its own server.
    /// </summary>
    private static bool InArena => RenvolorSeasonInstance.IsArena;

    /// <summary>
    /// One item per line: slot, group, number, level, <c>0</c>/<c>1</c> for
    /// skill and luck, option level, excellent options, durability.
    /// </summary>
    internal static string ItemsText(IEnumerable<ArenaTemplateItem> items)
    {
        // Each item becomes one line of nine comma-separated numbers in invariant culture, with
        // skill and luck written as 1 or 0 so TryParseItems reads them back. For example, slot 0,
        // group 0, number 5, level 11, skill, luck, option 4, excellent 0 and durability 50 gives
        // "0, 0, 5, 11, 1, 1, 4, 0, 50".
        var text = new StringBuilder();
        foreach (var item in items)
        {
            text.AppendLine(
                string.Create(CultureInfo.InvariantCulture,
                    $"{item.Slot}, {item.Group}, {item.Number}, {item.Level}, {(item.Skill ? 1 : 0)}, {(item.Luck ? 1 : 0)}, {item.OptionLevel}, {item.ExcellentOptions}, {item.Durability}"));
        }

        // TrimEnd drops the line break AppendLine leaves after the last item, so an empty list
        // gives an empty string.
        return text.ToString().TrimEnd();
    }

    /// <summary>Parses the gear text back; false with the bad line number.</summary>
    internal static bool TryParseItems(string text, out List<ArenaTemplateItem> items, out string? error)
    {
        // Both out values are set first so every return path leaves them assigned.
        items = [];
        error = null;
        var lineNumber = 0;
        // A null text counts as empty: it splits into one blank line, which is skipped, so the
        // result is true with no items. Splitting is on '\n' only; a '\r' left by Windows line
        // ends is removed by the Trim below.
        foreach (var line in (text ?? string.Empty).Split('\n'))
        {
            lineNumber++;
            var trimmed = line.Trim();
            // Blank lines and lines starting with '#' are skipped but still counted, so an error's
            // line number matches the line the admin sees.
            if (trimmed.Length == 0 || trimmed.StartsWith('#'))
            {
                continue;
            }

            // Commas, semicolons, spaces and tabs all separate fields, and empty entries are
            // dropped. So "0, 0, 5", "0;0;5" and "0 0 5" each give the three parts 0, 0 and 5.
            var parts = trimmed.Split([',', ';', ' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
            // The nine slots start at zero, and fields missing from a short line keep that zero. A
            // three-part line gets level 0, no skill, no luck, option 0, excellent 0 and
            // durability 0.
            var numbers = new int[9];
            // A line needs three to nine parts, and each part must parse as an invariant integer;
            // TryParse writes straight into numbers[i]. Any stops at the first part that fails.
            // For example, "0, 0, x" fails on its third part, and a ten-part line fails on its
            // count.
            if (parts.Length is < 3 or > 9 || parts.Select((p, i) => int.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out numbers[i])).Any(ok => !ok))
            {
                error = string.Create(CultureInfo.InvariantCulture, $"line {lineNumber}: \"{trimmed}\"");
                return false;
            }

            // Allowed ranges are: slot 0-255, group 0-15, number 0-511, level 0-15, option 0-7,
            // excellent 0-63 and durability 0-255. The skill and luck fields have no range check:
            // any nonzero value means true. Because of these checks, the casts below can't
            // overflow. For example, "0, 0, 5, 16" fails because level 16 is above 15.
            if (numbers[0] is < 0 or > 255 || numbers[1] is < 0 or > 15 || numbers[2] is < 0 or > 511
                || numbers[3] is < 0 or > 15 || numbers[6] is < 0 or > 7 || numbers[7] is < 0 or > 63
                || numbers[8] is < 0 or > 255)
            {
                error = string.Create(CultureInfo.InvariantCulture, $"line {lineNumber}: \"{trimmed}\" (out of range)");
                return false;
            }

            items.Add(new ArenaTemplateItem
            {
                Slot = (byte)numbers[0],
                Group = (byte)numbers[1],
                Number = (short)numbers[2],
                Level = (byte)numbers[3],
                Skill = numbers[4] != 0,
                Luck = numbers[5] != 0,
                OptionLevel = (byte)numbers[6],
                ExcellentOptions = (byte)numbers[7],
                Durability = (byte)numbers[8],
            });
        }

        // Also returns true for text with no item lines, which leaves the list empty.
        return true;
    }

    // A settings form has several bad values at once: tell the admin which,
    // instead of stopping at the first one and making them save again to find
    // out about the next.
    internal static List<string> Apply(
        ArenaConfiguration configuration,
        IReadOnlyList<(ArenaClassTemplate Template, string GearText)> rows)
    {
        // Every row is checked in full and then the shared battle settings. Each row can add at
        // most three messages: stats, percents and gear.
        var errors = new List<string>();
        foreach (var (template, gearText) in rows)
        {
            // The level and all five stats are checked together and reported as one message. For
            // example, level 0, or strength 40000, each trigger it.
            if (template.Level is < 1 or > 1000
                || new[] { template.Strength, template.Agility, template.Vitality, template.Energy, template.Leadership }.Any(v => v is < 0 or > 32767))
            {
                errors.Add(L($"{template.Name}: level 1-1000 and stats 0-32767.", $"{template.Name}: cấp 1-1000 và chỉ số 0-32767."));
            }

            // Both balance percents must stay within 10-500; 10 and 500 themselves pass.
            if (template.DamagePercent is < 10 or > 500 || template.DefensePercent is < 10 or > 500)
            {
                errors.Add(L($"{template.Name}: damage and toughness 10-500 %.", $"{template.Name}: sát thương và độ chịu đòn 10-500 %."));
            }

            // When a row's gear text parses, its list replaces that template's items right here,
            // before the outcome of the other checks is known.
            if (TryParseItems(gearText, out var items, out var gearError))
            {
                template.Items = items;
            }
            else
            {
                errors.Add(L($"{template.Name}: a gear line is wrong ({gearError}).", $"{template.Name}: một dòng trang bị bị sai ({gearError})."));
            }
        }

        // Only whether the times parse matters; the parsed list is discarded.
        if (!WorldBossSchedule.TryParseTimes(configuration.RoyaleTimes, out _))
        {
            errors.Add(L("Battle royale times: write them as HH:mm, separated by commas (Sydney time).", "Giờ đấu sinh tồn: ghi dạng HH:mm, cách nhau bằng dấu phẩy (giờ Sydney)."));
        }

        // Days and times are checked together and share one message, so a bad day and a bad time
        // give only one entry.
        if (!ArenaGuildWarEngine.TryParseDays(configuration.GuildWarDays, out _)
            || !WorldBossSchedule.TryParseTimes(configuration.GuildWarTimes, out _))
        {
            errors.Add(L("Guild war: days like \"Sat, Sun\" and times like \"21:00\".", "Bang chiến: ngày như \"Sat, Sun\" và giờ như \"21:00\"."));
        }

        // Equal minimum and maximum are allowed; only a minimum above the maximum is rejected.
        if (configuration.GuildWarMinMembers > configuration.GuildWarMaxMembers)
        {
            errors.Add(L("Guild war: the fewest members can't be more than the most.", "Bang chiến: số người tối thiểu không được lớn hơn tối đa."));
        }

        // Covers both the team pair and the royale pair with one message. For example, team size 5
        // with a fewest of 6 fails, and 5 with 5 passes.
        if (configuration.TeamMinSize > configuration.TeamSize || configuration.RoyaleMinPlayers > configuration.RoyaleMaxPlayers)
        {
            errors.Add(L("The fewest players can't be more than the most.", "Số người tối thiểu không được lớn hơn tối đa."));
        }

        // The templates are set to the row objects, in row order, only when nothing failed. This
        // step is what moves a template swapped in by ResetTemplate into the configuration,
        // because the row then holds a different object from the one loaded.
        if (errors.Count == 0)
        {
            configuration.Templates = rows.Select(r => r.Template).ToList();
        }

        // An empty list means the configuration has been updated and may be written.
        return errors;
    }

    protected override async Task OnInitializedAsync()
    {
        // ConfigureAwait(true) keeps LoadAsync's field updates on the renderer's context.
        await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Builds the page by hand. Sequence numbers are fixed literals so the renderer diffs the same
    /// element across renders, and loop bodies reuse the same numbers on each pass. Order: title,
    /// breadcrumb, heading, help, intro, an optional notice, early returns for loading and not
    /// installed, errors, the enabled switch, one card per class, the battle settings, and Save.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, Resources.ArenaSettingsPage);
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Resources.ArenaSettingsPage);
        builder.CloseComponent();

        builder.OpenElement(9, "h1");
        builder.AddContent(10, Resources.ArenaSettingsPage);
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", L(
            "Set the arena character of every class (level, stats, gear one item a line, damage and toughness in percent for balance) and the main numbers of the team battles and the battle royale, then Save. Arena characters are made again at every entry, so changes count from the next one. Use this page in the Arena's admin panel.",
            "Đặt nhân vật đấu trường của từng lớp (cấp, chỉ số, trang bị mỗi dòng một món, sát thương và chịu đòn theo % để cân bằng) và các số chính của đấu đội và đấu sinh tồn, rồi bấm Lưu. Nhân vật đấu trường được tạo lại mỗi lần vào, nên thay đổi có hiệu lực từ lần vào sau. Dùng trang này trong admin panel của Đấu trường."));
        builder.CloseComponent();

        builder.OpenElement(15, "p");
        builder.AddAttribute(16, "class", "text-muted");
        builder.AddContent(17, L(
            "Everyone in the Arena plays the arena character of their class: the level, stats and gear set here (made again at every entry), with a class balance for the damage dealt and taken. Below: the 5v5 team battles and the battle royale.",
            "Trong Đấu trường mọi người dùng nhân vật đấu trường theo lớp: cấp, chỉ số và trang bị đặt ở đây (tạo lại mỗi lần vào), kèm cân bằng lớp cho sát thương gây ra và nhận vào. Bên dưới: trận đấu đội 5v5 và đấu sinh tồn."));
        builder.CloseElement();

        // This notice comes before the loading check, so a process that isn't the Arena program
        // shows it even while loading.
        if (!InArena)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "alert alert-info");
            builder.AddAttribute(20, "role", "status");
            builder.AddAttribute(21, "id", "arena-not-here");
            builder.AddContent(22, L(
                "These settings are used by the Arena program: open the Arena's admin panel (the \"Arena\" button on the home page) to change what players get there. Saved here, they only apply to this program.",
                "Các cài đặt này do chương trình Đấu trường dùng: hãy mở admin panel của Đấu trường (nút \"Arena\" ở trang chủ) để thay đổi. Lưu ở đây chỉ áp dụng cho chương trình này."));
            builder.CloseElement();
        }

        // Stops here while loading: everything below reads _configuration and _rows.
        if (_isLoading)
        {
            builder.OpenElement(23, "p");
            builder.AddContent(24, Resources.Loading);
            builder.CloseElement();
            return;
        }

        // The pattern copies the field into a local, which the battle-setting lambdas below
        // capture and write to.
        if (_configuration is not { } configuration)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "alert alert-warning");
            builder.AddAttribute(27, "role", "status");
            builder.AddContent(28, L("The Arena plug-in isn't installed in this save yet; start the server once.", "Plug-in Đấu trường chưa có trong save này; hãy khởi động máy chủ một lần."));
            builder.CloseElement();
            return;
        }

        if (_errors.Count > 0)
        {
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "alert alert-danger");
            builder.AddAttribute(31, "role", "alert");
            builder.AddAttribute(32, "id", "arena-errors");
            builder.OpenElement(33, "ul");
            builder.AddAttribute(34, "class", "mb-0");
            foreach (var error in _errors)
            {
                builder.OpenElement(35, "li");
                builder.AddContent(36, error);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "form-check form-switch mb-3");
        builder.OpenElement(39, "input");
        builder.AddAttribute(40, "class", "form-check-input");
        builder.AddAttribute(41, "id", "arena-active");
        builder.AddAttribute(42, "type", "checkbox");
        // The checked value and the binder come in a pair; SetUpdatesAttributeName tells the
        // renderer that the browser changes "checked" itself. A change sets only _isActive;
        // nothing is stored until Save.
        builder.AddAttribute(43, "checked", BindConverter.FormatValue(_isActive));
        builder.AddAttribute(44, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _isActive = value, _isActive));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(46, "label");
        builder.AddAttribute(47, "class", "form-check-label");
        builder.AddAttribute(48, "for", "arena-active");
        builder.AddContent(49, L("Enabled", "Bật Đấu trường"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(50, "h2");
        builder.AddAttribute(51, "class", "h4 mt-3");
        builder.AddContent(52, L("Arena characters", "Nhân vật Đấu trường"));
        builder.CloseElement();

        // Eight captions for the eight data columns. The delete column gets its own empty header
        // cell after the loop.
        var gearHeaders = new[]
        {
            L("Slot", "Ô"), L("Item", "Vật phẩm"), L("Lv", "Cấp"), L("Skill", "Skill"),
            L("Luck", "Luck"), L("Opt", "Opt"), L("Exc", "Exc"), L("Dur", "Độ bền"),
        };
        // Index i is option value i, so slots 0 to 11 each have a named option. A stored slot
        // above 11 gets an extra option later in each row.
        var slotNames = new[]
        {
            L("0: Right hand", "0: Tay phải"), L("1: Left hand", "1: Tay trái"), L("2: Helm", "2: Mũ"),
            L("3: Armor", "3: Áo"), L("4: Pants", "4: Quần"), L("5: Gloves", "5: Găng"),
            L("6: Boots", "6: Giày"), L("7: Wings", "7: Cánh"), L("8: Pet", "8: Pet"),
            L("9: Pendant", "9: Dây chuyền"), L("10: Ring 1", "10: Nhẫn 1"), L("11: Ring 2", "11: Nhẫn 2"),
        };

        foreach (var row in _rows)
        {
            var t = row.Template;
            builder.OpenElement(53, "section");
            builder.AddAttribute(54, "class", "card mb-3");
            // Writes the class family on each card as a data-class attribute.
            builder.AddAttribute(55, "data-class", t.ClassFamily);
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "card-body");

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "d-flex justify-content-between align-items-center");
            builder.OpenElement(60, "h3");
            builder.AddAttribute(61, "class", "h5 mb-2");
            builder.AddContent(62, t.Name);
            builder.CloseElement();
            builder.OpenElement(64, "button");
            builder.AddAttribute(65, "type", "button");
            builder.AddAttribute(66, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(67, "title", L("Put this class back to the default template (not saved yet)", "Đưa lớp này về mẫu mặc định (chưa lưu)"));
            // The Default button swaps the row's template in memory; nothing is stored until Save
            // succeeds.
            builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ResetTemplate(row)));
            builder.AddContent(69, L("Default", "Mặc định"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "row g-2");

            // Min and Max only become HTML attributes, hints for the browser; Apply enforces the
            // real ranges. The stats have no max attribute, but Apply caps them at 32767. Each
            // SetValue writes straight into the row's template t.
            var fields = new (string Caption, string CssClass, string Min, string? Max, int Value, Action<int> SetValue)[]
            {
                (L("Level", "Cấp"), "form-control", "1", "1000", t.Level, v => t.Level = v),
                (L("Strength", "Sức mạnh"), "form-control", "0", null, t.Strength, v => t.Strength = v),
                (L("Agility", "Nhanh nhẹn"), "form-control", "0", null, t.Agility, v => t.Agility = v),
                (L("Vitality", "Thể lực"), "form-control", "0", null, t.Vitality, v => t.Vitality = v),
                (L("Energy", "Năng lượng"), "form-control", "0", null, t.Energy, v => t.Energy = v),
                (L("Command", "Mệnh lệnh"), "form-control", "0", null, t.Leadership, v => t.Leadership = v),
                (L("Damage %", "Sát thương %"), "form-control arena-damage", "10", "500", t.DamagePercent, v => t.DamagePercent = v),
                (L("Toughness %", "Chịu đòn %"), "form-control", "10", "500", t.DefensePercent, v => t.DefensePercent = v),
            };
            foreach (var field in fields)
            {
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", "col-6 col-md-2");
                builder.OpenElement(75, "label");
                builder.AddAttribute(76, "class", "form-label");
                builder.AddContent(77, field.Caption);
                // Every field passes the same sequence 78. This works because AddNumberInput opens
                // a region, which gives each input its own local sequence numbers.
                AddNumberInput(builder, 78, field.CssClass, field.Min, field.Max, field.Value, field.SetValue);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(172, "div");
            builder.AddAttribute(173, "class", "col-12 mt-2");
            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "fw-semibold mb-1");
            builder.AddContent(176, L("Gear", "Trang bị"));
            builder.AddContent(177, " (");
            // Shows the live item count, so it changes right after an add or a delete.
            builder.AddContent(178, t.Items.Count);
            builder.AddContent(179, ")");
            builder.CloseElement();

            if (t.Items.Count > 0)
            {
                builder.OpenElement(180, "div");
                builder.AddAttribute(181, "class", "table-responsive mb-2");
                builder.OpenElement(182, "table");
                builder.AddAttribute(183, "class", "table table-sm align-middle mb-0");
                builder.OpenElement(184, "thead");
                builder.OpenElement(185, "tr");
                foreach (var header in gearHeaders)
                {
                    builder.OpenElement(186, "th");
                    builder.AddContent(187, header);
                    builder.CloseElement();
                }

                builder.AddMarkupContent(209, "<th></th>");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(211, "tbody");
                for (var index = 0; index < t.Items.Count; index++)
                {
                    // Copied into a per-pass variable because a C# for loop shares one index
                    // variable across passes. Without the copy, every delete button would capture
                    // the final value, Items.Count, and RemoveGearItem would ignore it.
                    var idx = index;
                    var item = t.Items[idx];
                    builder.OpenElement(212, "tr");

                    builder.OpenElement(213, "td");
                    builder.AddAttribute(214, "style", "width:5.5rem;");
                    builder.OpenElement(215, "select");
                    builder.AddAttribute(216, "class", "form-select form-select-sm");
                    builder.AddAttribute(217, "value", item.Slot);
                    builder.AddAttribute(218, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                    {
                        // A value that isn't a byte is ignored and the item keeps its slot. A
                        // valid one is stored and the row's text is rewritten at once.
                        if (byte.TryParse(e.Value?.ToString(), out var slot))
                        {
                            item.Slot = slot;
                            SyncGearText(row);
                        }
                    }));
                    for (var slotIndex = 0; slotIndex < slotNames.Length; slotIndex++)
                    {
                        builder.OpenElement(219, "option");
                        builder.AddAttribute(220, "value", slotIndex.ToString(CultureInfo.InvariantCulture));
                        builder.AddContent(221, slotNames[slotIndex]);
                        builder.CloseElement();
                    }

                    // A stored slot above 11 gets an option holding its raw number, so the select
                    // can still show that value.
                    if (item.Slot > 11)
                    {
                        builder.OpenElement(266, "option");
                        builder.AddAttribute(267, "value", item.Slot);
                        builder.AddContent(268, item.Slot);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(270, "td");
                    builder.OpenElement(271, "div");
                    builder.AddAttribute(272, "class", "d-flex align-items-center gap-2");
                    builder.OpenElement(273, "img");
                    // The icon path is built from group and number; onerror hides the image when
                    // no icon exists for that item.
                    builder.AddAttribute(274, "src", $"/item-icons/{item.Group}/{item.Number}.png");
                    builder.AddAttribute(275, "alt");
                    builder.AddAttribute(276, "width", "24");
                    builder.AddAttribute(277, "height", "24");
                    builder.AddAttribute(278, "onerror", "this.style.display='none'");
                    builder.CloseElement();
                    builder.OpenElement(280, "span");
                    builder.AddContent(281, ItemDisplayName(item.Group, item.Number));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    // These max attributes match the ranges TryParseItems checks: level 15, option
                    // 7, excellent 63 and durability 255.
                    AddGearNumberCell(builder, 283, row, "15", item.Level, v => item.Level = v);
                    AddGearCheckCell(builder, 293, row, item.Skill, v => item.Skill = v);
                    AddGearCheckCell(builder, 300, row, item.Luck, v => item.Luck = v);
                    AddGearNumberCell(builder, 307, row, "7", item.OptionLevel, v => item.OptionLevel = v);
                    AddGearNumberCell(builder, 317, row, "63", item.ExcellentOptions, v => item.ExcellentOptions = v);
                    AddGearNumberCell(builder, 327, row, "255", item.Durability, v => item.Durability = v);

                    builder.OpenElement(337, "td");
                    builder.OpenElement(338, "button");
                    builder.AddAttribute(339, "type", "button");
                    builder.AddAttribute(340, "class", "btn btn-sm btn-outline-danger");
                    builder.AddAttribute(341, "title", Resources.PageHelpHintDelete);
                    // Removes by the index captured for this row's button.
                    builder.AddAttribute(342, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveGearItem(row, idx)));
                    builder.AddMarkupContent(343, "×");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The picker needs the definitions list, so it is left out when that list is empty.
            if (_itemDefinitions.Count > 0)
            {
                builder.OpenComponent<RENVOLOR.Web.Shared.Components.ItemPicker.ItemPicker>(344);
                builder.AddComponentParameter(345, "ShopMode", false);
                builder.AddComponentParameter(346, "Definitions", _itemDefinitions);
                builder.AddComponentParameter(347, "Add", EventCallback.Factory.Create<ItemDefinition>(this, def => AddGearItem(row, def)));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(348, "h2");
        builder.AddAttribute(349, "class", "h4 mt-3");
        builder.AddContent(350, L("Battles", "Trận đấu"));
        builder.CloseElement();

        builder.OpenElement(352, "section");
        builder.AddAttribute(353, "class", "card mb-3");
        builder.OpenElement(354, "div");
        builder.AddAttribute(355, "class", "card-body row g-2");

        builder.OpenElement(356, "div");
        builder.AddAttribute(357, "class", "col-6 col-md-3");
        builder.OpenElement(358, "label");
        builder.AddAttribute(359, "class", "form-label");
        builder.AddContent(360, L("Ranked 1v1: win / loss points", "Xếp hạng 1v1: điểm thắng / thua"));
        builder.OpenElement(361, "span");
        builder.AddAttribute(362, "class", "d-flex gap-1");
        AddNumberInput(builder, 363, "form-control", "0", null, configuration.PointsPerWin, v => configuration.PointsPerWin = v);
        AddNumberInput(builder, 369, "form-control", "0", null, configuration.PointsPerLoss, v => configuration.PointsPerLoss = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(376, "div");
        builder.AddAttribute(377, "class", "col-6 col-md-3");
        builder.OpenElement(378, "label");
        builder.AddAttribute(379, "class", "form-label");
        builder.AddContent(380, L("Points a day at most", "Điểm tối đa mỗi ngày"));
        AddNumberInput(builder, 381, "form-control", "0", null, configuration.DailyPointsCap, v => configuration.DailyPointsCap = v);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(388, "div");
        builder.AddAttribute(389, "class", "col-6 col-md-3");
        builder.OpenElement(390, "label");
        builder.AddAttribute(391, "class", "form-label");
        builder.AddContent(392, L("Team size / fewest", "Cỡ đội / tối thiểu"));
        builder.OpenElement(393, "span");
        builder.AddAttribute(394, "class", "d-flex gap-1");
        // The browser limits both team numbers to 1-20. Apply checks only that the fewest is no
        // more than the team size.
        AddNumberInput(builder, 395, "form-control", "1", "20", configuration.TeamSize, v => configuration.TeamSize = v);
        AddNumberInput(builder, 402, "form-control", "1", "20", configuration.TeamMinSize, v => configuration.TeamMinSize = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(410, "div");
        builder.AddAttribute(411, "class", "col-6 col-md-3");
        builder.OpenElement(412, "label");
        builder.AddAttribute(413, "class", "form-label");
        builder.AddContent(414, L("Team battle: minutes / kills to win", "Đấu đội: phút / mạng để thắng"));
        builder.OpenElement(415, "span");
        builder.AddAttribute(416, "class", "d-flex gap-1");
        AddNumberInput(builder, 417, "form-control", "1", "120", configuration.TeamMinutes, v => configuration.TeamMinutes = v);
        AddNumberInput(builder, 424, "form-control", "1", null, configuration.TeamKillsToWin, v => configuration.TeamKillsToWin = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(431, "div");
        builder.AddAttribute(432, "class", "col-6 col-md-3");
        builder.OpenElement(433, "label");
        builder.AddAttribute(434, "class", "form-label");
        builder.AddContent(435, L("Team battle: win / loss points", "Đấu đội: điểm thắng / thua"));
        builder.OpenElement(436, "span");
        builder.AddAttribute(437, "class", "d-flex gap-1");
        AddNumberInput(builder, 438, "form-control", "0", null, configuration.TeamPointsPerWin, v => configuration.TeamPointsPerWin = v);
        AddNumberInput(builder, 444, "form-control", "0", null, configuration.TeamPointsPerLoss, v => configuration.TeamPointsPerLoss = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(451, "div");
        builder.AddAttribute(452, "class", "col-6 col-md-3");
        builder.OpenElement(453, "label");
        builder.AddAttribute(454, "class", "form-label");
        builder.AddContent(455, L("Team battle: respawn seconds", "Đấu đội: giây hồi sinh"));
        AddNumberInput(builder, 456, "form-control", "0", "120", configuration.TeamRespawnSeconds, v => configuration.TeamRespawnSeconds = v);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(464, "div");
        builder.AddAttribute(465, "class", "col-12 col-md-6");
        builder.OpenElement(466, "label");
        builder.AddAttribute(467, "class", "form-label w-100");
        builder.AddContent(468, L("Battle royale times (Sydney, HH:mm, commas)", "Giờ đấu sinh tồn (giờ Sydney, HH:mm, cách nhau dấu phẩy)"));
        // RoyaleTimes is checked by Apply through WorldBossSchedule.TryParseTimes, so any text can
        // be typed here.
        AddTextInput(builder, 469, "arena-royale-times", configuration.RoyaleTimes, v => configuration.RoyaleTimes = v!);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(476, "div");
        builder.AddAttribute(477, "class", "col-6 col-md-3");
        builder.OpenElement(478, "label");
        builder.AddAttribute(479, "class", "form-label");
        builder.AddContent(480, L("Royale: fewest / most players", "Sinh tồn: ít nhất / nhiều nhất"));
        builder.OpenElement(481, "span");
        builder.AddAttribute(482, "class", "d-flex gap-1");
        AddNumberInput(builder, 483, "form-control", "2", null, configuration.RoyaleMinPlayers, v => configuration.RoyaleMinPlayers = v);
        AddNumberInput(builder, 489, "form-control", "2", null, configuration.RoyaleMaxPlayers, v => configuration.RoyaleMaxPlayers = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(496, "div");
        builder.AddAttribute(497, "class", "col-6 col-md-3");
        builder.OpenElement(498, "label");
        builder.AddAttribute(499, "class", "form-label");
        builder.AddContent(500, L("Royale: sign-up minutes before", "Sinh tồn: mở đăng ký trước (phút)"));
        AddNumberInput(builder, 501, "form-control", "1", "60", configuration.RoyaleSignupMinutes, v => configuration.RoyaleSignupMinutes = v);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(509, "div");
        builder.AddAttribute(510, "class", "col-6 col-md-3");
        builder.OpenElement(511, "label");
        builder.AddAttribute(512, "class", "form-label");
        builder.AddContent(513, L("Royale: minutes / zone shrinks after", "Sinh tồn: phút / vùng thu sau"));
        builder.OpenElement(514, "span");
        builder.AddAttribute(515, "class", "d-flex gap-1");
        AddNumberInput(builder, 516, "form-control", "2", null, configuration.RoyaleMinutes, v => configuration.RoyaleMinutes = v);
        AddNumberInput(builder, 522, "form-control", "0", null, configuration.RoyaleGraceMinutes, v => configuration.RoyaleGraceMinutes = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(529, "div");
        builder.AddAttribute(530, "class", "col-6 col-md-3");
        builder.OpenElement(531, "label");
        builder.AddAttribute(532, "class", "form-label");
        builder.AddContent(533, L("Royale: winner / others points", "Sinh tồn: điểm người thắng / còn lại"));
        builder.OpenElement(534, "span");
        builder.AddAttribute(535, "class", "d-flex gap-1");
        AddNumberInput(builder, 536, "form-control", "0", null, configuration.RoyalePointsWinner, v => configuration.RoyalePointsWinner = v);
        AddNumberInput(builder, 542, "form-control", "0", null, configuration.RoyalePointsOthers, v => configuration.RoyalePointsOthers = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(549, "div");
        builder.AddAttribute(550, "class", "col-12 col-md-6");
        builder.OpenElement(551, "label");
        builder.AddAttribute(552, "class", "form-label w-100");
        builder.AddContent(553, L("Guild war: days and times (Sydney)", "Bang chiến: ngày và giờ (giờ Sydney)"));
        builder.OpenElement(554, "span");
        builder.AddAttribute(555, "class", "d-flex gap-1");
        // Days and times are two separate free-text inputs; Apply checks both and reports them in
        // one message.
        AddTextInput(builder, 556, null, configuration.GuildWarDays, v => configuration.GuildWarDays = v!);
        AddTextInput(builder, 561, null, configuration.GuildWarTimes, v => configuration.GuildWarTimes = v!);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(567, "div");
        builder.AddAttribute(568, "class", "col-6 col-md-3");
        builder.OpenElement(569, "label");
        builder.AddAttribute(570, "class", "form-label");
        builder.AddContent(571, L("Guild war: win / loss points", "Bang chiến: điểm thắng / thua"));
        builder.OpenElement(572, "span");
        builder.AddAttribute(573, "class", "d-flex gap-1");
        AddNumberInput(builder, 574, "form-control", "0", null, configuration.GuildWarPointsWin, v => configuration.GuildWarPointsWin = v);
        AddNumberInput(builder, 580, "form-control", "0", null, configuration.GuildWarPointsLoss, v => configuration.GuildWarPointsLoss = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(587, "div");
        builder.AddAttribute(588, "class", "col-6 col-md-3");
        builder.OpenElement(589, "label");
        builder.AddAttribute(590, "class", "form-label");
        builder.AddContent(591, L("Guild war: fewest / most members", "Bang chiến: ít nhất / nhiều nhất"));
        builder.OpenElement(592, "span");
        builder.AddAttribute(593, "class", "d-flex gap-1");
        AddNumberInput(builder, 594, "form-control", "1", null, configuration.GuildWarMinMembers, v => configuration.GuildWarMinMembers = v);
        AddNumberInput(builder, 600, "form-control", "1", null, configuration.GuildWarMaxMembers, v => configuration.GuildWarMaxMembers = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(607, "div");
        builder.AddAttribute(608, "class", "col-12 col-md-6");
        builder.OpenElement(609, "label");
        builder.AddAttribute(610, "class", "form-label w-100");
        builder.AddContent(611, L("Guild XP: win / loss / champion of the week", "XP bang: thắng / thua / vô địch tuần"));
        builder.OpenElement(612, "span");
        builder.AddAttribute(613, "class", "d-flex gap-1");
        AddNumberInput(builder, 614, "form-control", "0", null, configuration.GuildWarXpWin, v => configuration.GuildWarXpWin = v);
        AddNumberInput(builder, 620, "form-control", "0", null, configuration.GuildWarXpLoss, v => configuration.GuildWarXpLoss = v);
        AddNumberInput(builder, 626, "form-control", "0", null, configuration.GuildWarXpChampion, v => configuration.GuildWarXpChampion = v);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(633, "div");
        builder.AddAttribute(634, "class", "col-12");
        builder.OpenElement(635, "small");
        builder.AddAttribute(636, "class", "text-muted");
        builder.AddContent(637, L(
            "Every other value (maps, gates, zone size, damage outside the zone) is in Plugins, \"RENVOLOR Arena characters\".",
            "Các giá trị khác (bản đồ, cửa, cỡ vùng, sát thương ngoài vùng) ở trang Plugins, \"Nhân vật Đấu trường RENVOLOR\"."));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(638, "button");
        builder.AddAttribute(639, "type", "button");
        builder.AddAttribute(640, "class", "btn btn-primary");
        builder.AddAttribute(641, "id", "arena-save");
        builder.AddAttribute(642, "title", L("Save the templates and battle settings", "Lưu mẫu nhân vật và cài đặt trận đấu"));
        // Disabled while SaveAsync is writing.
        builder.AddAttribute(643, "disabled", _isSaving);
        builder.AddAttribute(644, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(645, L("Save", "Lưu"));
        builder.CloseElement();
    }

    /// <summary>
    /// The culture is read on every call, so a change of UI culture shows on the next render.
    /// </summary>
    private static string L(string en, string vi) => IsVietnamese ? vi : en;

    /// <summary>
    /// A region makes sequences 0-6 local to this input, so callers only need the outer number to
    /// be unique. A null min or max leaves that attribute off. The binder parses the text in
    /// invariant culture before calling setValue.
    /// </summary>
    private void AddNumberInput(RenderTreeBuilder builder, int sequence, string cssClass, string? min, string? max, int value, Action<int> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "number");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "min", min);
        builder.AddAttribute(4, "max", max);
        builder.AddAttribute(5, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same pattern as AddNumberInput, for text; a null id leaves the attribute off.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string? id, string? value, Action<string?> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "text");
        builder.AddAttribute(2, "class", "form-control");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// A value that won't parse as a byte, including an empty box, is ignored. Max is only a
    /// browser hint, though. For example, typing level 20 parses, is stored, and is written into
    /// the text; Save then rejects that line because 20 is above 15.
    /// </summary>
    private void AddGearNumberCell(RenderTreeBuilder builder, int sequence, TemplateRow row, string max, byte value, Action<byte> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "style", "width:4.5rem;");
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "number");
        builder.AddAttribute(4, "class", "form-control form-control-sm");
        builder.AddAttribute(5, "min", "0");
        builder.AddAttribute(6, "max", max);
        builder.AddAttribute(7, "value", value);
        builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            if (byte.TryParse(e.Value?.ToString(), out var parsed))
            {
                setValue(parsed);
                SyncGearText(row);
            }
        }));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Only a bool true from the event counts as checked; any other event value stores false.
    /// Either way the row's text is rewritten.
    /// </summary>
    private void AddGearCheckCell(RenderTreeBuilder builder, int sequence, TemplateRow row, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "checkbox");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "checked", value);
        builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            setValue(e.Value is bool isChecked && isChecked);
            SyncGearText(row);
        }));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Called on first render and again after each successful save. Each call replaces
    /// _configuration and _rows with a fresh copy of what is stored.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        _errors.Clear();
        try
        {
            var (installed, active, saved) = await RENVOLOR.Web.AdminPanel.API.PlugInSettings
                .ReadStoredAsync<ArenaConfiguration>(PersistenceContextProvider, typeof(ArenaPlugIn)).ConfigureAwait(true);
            // Not installed: the configuration is cleared, and the finally block still ends the
            // loading state.
            if (!installed)
            {
                _configuration = null;
                return;
            }

            _isActive = active;
            var gameConfiguration = await GameConfigurationSource.GetOwnerAsync(Guid.Empty).ConfigureAwait(true);
            // A null game configuration leaves an empty list, which hides the item picker.
            _itemDefinitions = gameConfiguration?.Items.Where(i => i.IsActive).OrderBy(i => i.Group).ThenBy(i => i.Number).ToList() ?? [];

            // A copy: the form's typing shouldn't touch the cached settings.
            var loaded = JsonSerializer.Deserialize<ArenaConfiguration>(JsonSerializer.Serialize(saved ?? new ArenaConfiguration())) ?? new ArenaConfiguration();
            // With no stored templates the defaults are used, so every class still gets a card.
            if (loaded.Templates.Count == 0)
            {
                loaded.Templates = ArenaConfiguration.DefaultTemplates();
            }

            _configuration = loaded;
            _rows.Clear();
            // Each row's text is built from its items here, so the text and the table start in
            // step.
            _rows.AddRange(loaded.Templates.OrderBy(t => t.ClassFamily).Select(t => new TemplateRow(t, ItemsText(t.Items))));
        }
        catch (Exception exc)
        {
            // On failure the error is logged and shown. The configuration and rows keep whatever
            // the last successful load left.
            Logger.LogError(exc, "Error loading the Arena configuration.");
            ToastService.ShowError(exc.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Looks up the default template of the same class family and puts that new object in the row.
    /// The configuration still holds the old object until Apply reassigns Templates. When no
    /// default matches the family, nothing changes.
    /// </summary>
    private void ResetTemplate(TemplateRow row)
    {
        var fresh = ArenaConfiguration.DefaultTemplates().FirstOrDefault(t => t.ClassFamily == row.Template.ClassFamily);
        if (fresh is not null)
        {
            row.Template = fresh;
            row.ItemsText = ItemsText(fresh.Items);
        }
    }

    // The item's catalog name, shown next to its ids.
    private string ItemDisplayName(byte group, short number)
    {
        // Falls back to "(group, number)" when no loaded definition matches, including when none
        // are loaded.
        var def = _itemDefinitions.FirstOrDefault(d => d.Group == group && d.Number == number);
        return def?.Name.ToString() ?? $"({group}, {number})";
    }

    // Adds an item by picking it: its slot list starts where the item goes and
    // the new row takes the next free one of them, at level 11 with skill,
    // luck and option level 4.
    private void AddGearItem(TemplateRow row, ItemDefinition def)
    {
        // An item with no slot type gives an empty list, and the row then takes slot 0.
        var slots = def.ItemSlot?.ItemSlots.ToList() ?? [];
        var used = row.Template.Items.Select(i => (int)i.Slot).ToHashSet();
        // Cast to int? lets FirstOrDefault return null when every listed slot is taken; the first
        // listed slot is then reused. For example, a ring listing slots 10 and 11, with both
        // already filled, goes to 10.
        var slot = slots.Cast<int?>().FirstOrDefault(s => !used.Contains(s!.Value)) ?? (slots.Count > 0 ? slots[0] : 0);
        row.Template.Items.Add(new ArenaTemplateItem
        {
            Slot = unchecked((byte)slot),
            Group = def.Group,
            Number = def.Number,
            Level = 11,
            Skill = true,
            Luck = true,
            OptionLevel = 4,
            ExcellentOptions = 0,
            Durability = (byte)Math.Clamp((int)def.Durability, 1, 255),
        });
        // Rewrites the text because Save parses the text, not the table.
        row.ItemsText = ItemsText(row.Template.Items);
    }

    private void RemoveGearItem(TemplateRow row, int index)
    {
        // Ignores an index that no longer points into the list.
        if (index < 0 || index >= row.Template.Items.Count)
        {
            return;
        }

        row.Template.Items.RemoveAt(index);
        row.ItemsText = ItemsText(row.Template.Items);
    }

    // A table edit rewrites the row's gear text at once, because Save parses
    // that text.
    private void SyncGearText(TemplateRow row)
    {
        row.ItemsText = ItemsText(row.Template.Items);
    }

    /// <summary>
    /// Runs Apply, writes the settings, updates the enabled flag when needed, warns about unknown
    /// gear, reports the result, then loads again.
    /// </summary>
    private async Task SaveAsync()
    {
        // Nothing to save before a load has found the plug-in installed.
        if (_configuration is not { } configuration)
        {
            return;
        }

        _errors.Clear();
        // Apply gets each row's current template and text. Any error leaves the form as it is,
        // shows the messages, and writes nothing.
        _errors.AddRange(Apply(configuration, _rows.Select(r => (r.Template, r.ItemsText)).ToList()));
        if (_errors.Count > 0)
        {
            return;
        }

        _isSaving = true;
        try
        {
            // PlugInConfiguration turns the settings into CustomConfiguration JSON; "{}" is used
            // if that comes back null.
            var plugInConfiguration = new RENVOLOR.PlugIns.PlugInConfiguration();
            plugInConfiguration.SetConfiguration(configuration);
            var json = plugInConfiguration.CustomConfiguration ?? "{}";
            // The plug-in is identified to the write operations by the GUID of its type.
            var pluginId = typeof(ArenaPlugIn).GUID;

            // The apply call runs only when the preview returned a confirmationToken.
            var preview = await PluginOperations.ReplaceFromPanelAsync(pluginId, configuration, json, apply: false).ConfigureAwait(true);
            var token = preview["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(pluginId, configuration, json, apply: true, confirmationToken: token).ConfigureAwait(true);
            }

            // The enabled flag is read back from storage after the write, and only a difference
            // from the switch sends the preview and confirm pair for it.
            var (_, storedActive, _) = await RENVOLOR.Web.AdminPanel.API.PlugInSettings
                .ReadStoredAsync<ArenaConfiguration>(PersistenceContextProvider, typeof(ArenaPlugIn)).ConfigureAwait(true);
            if (storedActive != _isActive)
            {
                var activePreview = await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: false).ConfigureAwait(true);
                var activeToken = activePreview["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(pluginId, _isActive, apply: true, confirmationToken: activeToken).ConfigureAwait(true);
                }
            }

            // Gear that this server's item definitions don't know, or have
            // disabled, is saved anyway; the page warns about it.
            var unknownItems = _itemDefinitions.Count == 0
                ? 0
                : configuration.Templates.SelectMany(t => t.Items)
                    .Count(i => _itemDefinitions.All(d => d.Group != i.Group || d.Number != i.Number));
            // An item counts as unknown when no definition has both its group and its number. With
            // no definitions loaded the count stays zero and no warning shows.
            if (unknownItems > 0)
            {
                ToastService.ShowWarning(L(
                    $"Warning: {unknownItems} gear item(s) are unknown or disabled in the item definitions.",
                    $"Cảnh báo: có {unknownItems} trang bị không tồn tại hoặc đang tắt trong danh sách vật phẩm."));
            }

            Logger.LogInformation("Saved the Arena configuration: {Templates} class templates.", configuration.Templates.Count);
            // The success text depends on whether this process is the Arena program.
            ToastService.ShowSuccess(InArena
                ? L("Saved. New arena entries, queues, and matches use the updated settings.", "Đã lưu. Lần vào, hàng chờ và trận đấu Đấu trường mới sẽ dùng cài đặt mới.")
                : L("Saved to this server's configuration. Open the Arena admin panel to update the Arena server.", "Đã lưu vào cấu hình máy chủ này. Mở trang quản trị Đấu trường để cập nhật máy chủ Đấu trường."));
            // Reloads so the form shows what is stored now. Any unsaved template objects from a
            // Default click are replaced.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (AdminOperationException exc)
        {
            // Shown without logging, unlike other exceptions below.
            ToastService.ShowError(exc.Message);
        }
        catch (Exception exc)
        {
            Logger.LogError(exc, "Error saving the Arena configuration.");
            ToastService.ShowError(exc.Message);
        }
        finally
        {
            // Re-enables Save whether the write succeeded or failed.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Pairs a class template with the gear text Save will parse. Both can be replaced: the
    /// template by ResetTemplate, and the text by every gear edit.
    /// </summary>
    private sealed class TemplateRow
    {
        public TemplateRow(ArenaClassTemplate template, string itemsText)
        {
            Template = template;
            ItemsText = itemsText;
        }

        public ArenaClassTemplate Template { get; set; }

        public string ItemsText { get; set; }
    }
}
