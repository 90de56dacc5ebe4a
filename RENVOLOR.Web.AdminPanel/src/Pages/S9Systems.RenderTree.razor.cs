/*
 * Builds the Season 9 systems admin page by hand with RenderTreeBuilder calls. BuildRenderTree
 * draws the page title, header and status line, and shows only a loading notice until
 * _configuration is set. Once it is set, it emits four cards whose inputs write straight into
 * _configuration members or into row lists such as _muunPets, _pentagramGrades and _errtelOptions.
 * Small helpers such as CheckboxField, NumberField, NumberInput, TextInput, the table cell helpers
 * and ActionButton each open their own region, so a call site passes one outer sequence number and
 * the helper numbers its own frames from zero. Every caption is passed to T as four variants,
 * always in the order English, Vietnamese, German, Chinese, and the Save All button calls
 * SaveAsync.
 */
using System.Globalization;
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Season 9 system configuration editor: master tree cap, Muun companions,
/// Pentagram/Errtel tuning and the Season 9 skills, all saved together.
/// </summary>
public partial class S9Systems : ComponentBase
{
    /// <summary>
    /// Entry point of the render. The sequence numbers here are fixed per call site so the diff can
    /// pair frames between renders. Each header or card call is wrapped in its own region (2 and 8
    /// to 11), so the helpers inside restart at zero without clashing with these numbers or with
    /// each other.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // PageTitle receives its text as a ChildContent fragment. The lambda gets its own builder
        // with a fresh sequence space, which is why it starts again at 0.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, Resources.S9SystemsTitle)));
        builder.CloseComponent();

        builder.OpenRegion(2);
        RenderHeader(builder);
        builder.CloseRegion();

        // The alert appears only for a non-blank message. _statusIsError chooses between
        // alert-danger and alert-success, so the colour always follows whatever the flag holds at
        // render time, even if the message was set without changing the flag.
        if (!string.IsNullOrWhiteSpace(_statusMessage))
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "alert " + (_statusIsError ? "alert-danger" : "alert-success") + " py-2 mb-3");
            builder.AddContent(5, _statusMessage);
            builder.CloseElement();
        }

        // Guard for everything below, because the cards read and write _configuration members
        // directly. While a load is running, or before any configuration exists, rendering stops
        // after the loading text. The header and status alert above still render, so a status
        // message stays visible in that state.
        if (_isLoading || _configuration is null)
        {
            builder.OpenElement(6, "p");
            builder.AddContent(7, T("Loading...", "Đang tải...", "Wird geladen...", "正在加载..."));
            builder.CloseElement();
            return;
        }

        // Sets the order of the cards on the page. Regions 8 to 11 keep each card's inner
        // numbering separate, so adding frames to one card never shifts the sequence numbers of
        // another.
        builder.OpenRegion(8);
        RenderMasterTreeCard(builder);
        builder.CloseRegion();

        builder.OpenRegion(9);
        RenderMuunCard(builder);
        builder.CloseRegion();

        builder.OpenRegion(10);
        RenderPentagramCard(builder);
        builder.CloseRegion();

        builder.OpenRegion(11);
        RenderSkillsCard(builder);
        builder.CloseRegion();
    }

    // ── Header + Help + Language ──
    void RenderHeader(RenderTreeBuilder builder)
    {
        // The outer flex row holds three children: the title block, the PageHelp component and the
        // language button group. With flex-wrap, they can stack on narrow screens.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(4, "h3");
        builder.AddAttribute(5, "class", "mb-0");
        builder.AddContent(6, Resources.S9SystemsTitle);
        builder.CloseElement();
        builder.CloseElement();
        // PageHelp is given the same help text twice, once through its Text parameter and once as
        // ChildContent.
        builder.OpenComponent<PageHelp>(7);
        builder.AddComponentParameter(8, "Text", Resources.PageHelpTextS9Systems);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(help => help.AddContent(0, Resources.PageHelpTextS9Systems)));
        builder.CloseComponent();
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "btn-group btn-group-sm");
        builder.AddAttribute(12, "role", "group");
        builder.AddAttribute(13, "aria-label", "Language");
        // Two buttons are shown, en and vi. Sequences 14 and 15 become the region numbers inside
        // LanguageButton, which highlights the button whose code equals _lang.
        LanguageButton(builder, 14, "en", "EN", T("Show this page in English.", "Hiện trang này bằng tiếng Anh.", "Diese Seite auf Englisch anzeigen.", "以英文显示此页面。"));
        LanguageButton(builder, 15, "vi", "VI", T("Show this page in Vietnamese.", "Hiện trang này bằng tiếng Việt.", "Diese Seite auf Vietnamesisch anzeigen.", "以越南文显示此页面。"));
        builder.CloseElement();
        builder.CloseElement();
    }

    // ── Master Tree & General Gate ──
    void RenderMasterTreeCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        CardHeader(builder, 2, T("Master Tree (330) & General Gate", "Bảng Master (330) & Điều Khiển", "Master-Baum (330) & Steuerung", "330 级大师树与开关"));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body row g-3 align-items-end");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-md-6 d-flex flex-wrap gap-3");
        // This switch binds to the page field _isActive rather than to a _configuration member,
        // unlike every other input on this card. The lambda assigns the field, and the binder's
        // re-render updates the switch.
        CheckboxField(builder, 7, "form-check form-switch", "sysActive", T("Enabled", "Bật hệ thống", "Systeme aktiv", "启用系统"), _isActive, value => _isActive = value);
        builder.OpenElement(8, "small");
        builder.AddAttribute(9, "class", "text-muted align-self-center");
        builder.AddContent(10, T("Runs only on Season 9 servers; Season 6.3 and Arena never use these systems.", "Chỉ chạy trên máy chủ Season 9; Season 6.3 và Arena không bao giờ dùng các hệ thống này.", "Läuft nur auf Season-9-Servern; Season 6.3 und Arena nutzen diese Systeme nie.", "仅在第 9 赛季服务器运行；第 6.3 赛季和竞技场从不使用这些系统。"));
        builder.CloseElement();
        builder.CloseElement();

        // The browser limits the cap to 200 through 400 only through the min and max attributes. A
        // value typed outside that range still reaches the setter, because nothing in this file
        // clamps it.
        NumberField(builder, 11, "col-md-3", T("Master Level Max Cap", "Giới hạn cấp Master", "Master-Level-Limit", "大师等级上限"),
            _configuration.MasterLevelMaxCap, value => _configuration.MasterLevelMaxCap = value, min: "200", max: "400");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-md-3 text-end");
        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "type", "button");
        builder.AddAttribute(16, "class", "btn btn-primary btn-sm");
        builder.AddAttribute(17, "title", T("Save every setting on this page.", "Lưu mọi thiết lập trên trang này.", "Alle Einstellungen dieser Seite speichern.", "保存此页面的所有设置。"));
        // Blazor renders a bool attribute when it is true and drops it when it is false. The
        // button is therefore locked only while _isSaving is set, and the caption below switches
        // to the saving text at the same time.
        builder.AddAttribute(18, "disabled", _isSaving);
        // The callback is created with this as its receiver, so ComponentBase re-renders around
        // the asynchronous SaveAsync. It renders once when the task first yields and again when it
        // completes, which is how the Saving text appears and then goes away.
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(20, _isSaving
            ? T("Saving...", "Đang lưu...", "Speichern...", "保存中...")
            : T("Save All", "Lưu tất cả", "Alles speichern", "保存全部"));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    // ── Muun Companion System ──
    void RenderMuunCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        // The counts in the card header come from the static SeasonNineSystemsCatalog, not from
        // the editable lists. They stay the same while rows are added or removed, whereas the
        // section titles further down count the live lists.
        CardHeader(builder, 2, T(
            $"Muun Companion System ({SeasonNineSystemsCatalog.Muuns.Count} Pets / {SeasonNineSystemsCatalog.MuunOptions.Count} Options)",
            $"Hệ thống Thú Cưng Muun ({SeasonNineSystemsCatalog.Muuns.Count} Muun)",
            $"Muun-System ({SeasonNineSystemsCatalog.Muuns.Count} Begleiter)",
            $"萌宠系统 ({SeasonNineSystemsCatalog.Muuns.Count} 只萌宠)"));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body row g-2");

        // Each checkbox id must be unique on the whole page, because CheckboxField links the label
        // to the input with a for attribute. muunEn, muunCond, muunDate and muunExchange follow
        // that rule, as do the ids on the other cards.
        CheckboxField(builder, 5, "col-md-3 form-check ms-2", "muunEn", T("Muun Enabled", "Bật Muun", "Muun aktiv", "启用萌宠"),
            _configuration.MuunEnabled, value => _configuration.MuunEnabled = value);
        CheckboxField(builder, 6, "col-md-3 form-check", "muunCond", T("Strict Hour/Map Conditions", "Áp dụng giờ/bản đồ", "Strenge Bedingungen", "严格时段/地图条件"),
            _configuration.MuunStrictConditions, value => _configuration.MuunStrictConditions = value);
        CheckboxField(builder, 7, "col-md-3 form-check ms-2", "muunDate", T("Enforce Add-Option Dates", "Giới hạn ngày Add-Option", "Datumsgrenzen aktiv", "启用附加属性日期限制"),
            _configuration.MuunEnforceDatePeriod, value => _configuration.MuunEnforceDatePeriod = value);
        CheckboxField(builder, 8, "col-md-3 form-check ms-2", "muunExchange", T("Wizardry Stone exchange", "Đổi Đá Pháp Thuật", "Wizardry-Stein-Tausch", "巫术石兑换"),
            _configuration.MuunExchangeEnabled, value => _configuration.MuunExchangeEnabled = value);

        // The number of stones per exchange is bounded from 1 to 255. The NPC field below has only
        // a minimum, and 0 means no exchange NPC, as its label states.
        NumberField(builder, 9, "col-md-2", T("Evolution Stones per exchange", "Đá Tiến Hóa mỗi lần đổi", "Evolutionssteine je Tausch", "每次兑换进化石数"),
            _configuration.MuunExchangeEvolutionStones, value => _configuration.MuunExchangeEvolutionStones = value, min: "1", max: "255");
        NumberField(builder, 10, "col-md-2", T("Exchange NPC (0 = none)", "NPC đổi Muun (0 = không)", "Tausch-NPC (0 = keiner)", "兑换NPC(0=无)"),
            _configuration.MuunExchangeNpcNumber, value => _configuration.MuunExchangeNpcNumber = value, min: "0");
        // The multiplier is fractional, so a step of 0.1 is set. NumberInput formats and parses
        // with the invariant culture, so 1.5 travels as "1.5" even where the server culture would
        // write "1,5".
        NumberField(builder, 11, "col-md-3", T("Evolution Point Multiplier", "Hệ số điểm tiến hóa", "Entwicklungs-Faktor", "进化点数倍率"),
            _configuration.MuunEvoPointMultiplier, value => _configuration.MuunEvoPointMultiplier = value, min: "0.1", max: "10", step: "0.1");
        // The rate is out of ten thousand, as the label says. For example, 25 means 25/10000,
        // which is 0.25 %, and 10000 is the upper bound.
        NumberField(builder, 12, "col-md-2", T("Drop Permille (n/10000)", "Tỉ lệ rơi (n/10000)", "Drop-Promille", "掉落率 (万分比)"),
            _configuration.MuunDropRatePermille, value => _configuration.MuunDropRatePermille = value, min: "0", max: "10000");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "col-md-12");
        builder.OpenElement(15, "label");
        builder.AddAttribute(16, "class", "form-label");
        builder.AddAttribute(17, "title", T("Energy of each level up: the 1st number from level 1 to 2, the 2nd from 2 to 3, and so on. RENVOLOR's defaults wait for the desktop client's values from the Season 9 pack.", "Năng lượng mỗi lần lên cấp: số thứ 1 từ cấp 1 lên 2, số thứ 2 từ 2 lên 3, v.v. Giá trị mặc định của RENVOLOR chờ số liệu từ bộ client desktop Season 9.", "Energie je Stufenaufstieg: die 1. Zahl von Stufe 1 auf 2, die 2. von 2 auf 3 usw. HNMOs Standardwerte warten auf die Werte des Season-9-Desktop-Clients.", "每次升级所需能量：第 1 个数字为 1 级升 2 级，第 2 个为 2 级升 3 级，以此类推。RENVOLOR 默认值待第 9 赛季桌面客户端数据确认。"));
        builder.AddContent(18, T("Level up energy by level", "Năng lượng lên cấp theo cấp", "Energie je Stufe", "各等级升级能量"));
        builder.CloseElement();
        // The per-level energy list is edited as one raw text in _muunCostsText. It commits on
        // change, not on every keystroke. No parsing happens at this call.
        TextInput(builder, 19, "onchange", null, null, _muunCostsText, value => _muunCostsText = value);
        builder.CloseElement();

        builder.OpenRegion(20);
        RenderMuunPets(builder);
        builder.CloseRegion();

        builder.OpenRegion(21);
        RenderMuunOptions(builder);
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();
    }

    void RenderMuunPets(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-12");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap justify-content-between align-items-center gap-2 mb-1");
        // The count in the title is the size of the whole list, not the number of rows left after
        // the search filter.
        SectionTitle(builder, 4, T($"Muun Pets ({_muunPets.Count})", $"Danh sách Muun ({_muunPets.Count})", $"Muun-Begleiter ({_muunPets.Count})", $"萌宠列表 ({_muunPets.Count})"));
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-wrap gap-2");
        // The search box uses oninput, so _muunSearch updates on every keystroke. The re-render
        // that follows reads FilteredMuunPets again, which makes the table follow the typing. The
        // table cells use onchange instead.
        TextInput(builder, 7, "oninput", "width: 180px;", T("Search ID or name...", "Tìm ID hoặc tên...", "Suche...", "搜索..."), _muunSearch, value => _muunSearch = value);
        // The lambda flips _showMuunPets. ToggleTableCaption receives the current state, so the
        // button reads Hide while the table is open and Edit Table while it is closed.
        ActionButton(builder, 8, "btn btn-sm btn-outline-secondary", T("Show or hide Muun pets table.", "Hiện hoặc ẩn bảng thú cưng Muun.", "Tabelle ein-/ausblenden.", "显示/隐藏萌宠表。"),
            () => _showMuunPets = !_showMuunPets, null, ToggleTableCaption(_showMuunPets));
        ActionButton(builder, 9, "btn btn-sm btn-outline-success", T("Add a Muun pet row.", "Thêm một thú cưng Muun.", "Muun hinzufügen.", "添加萌宠。"),
            AddMuunPet, "+ ", AddButtonCaption());
        ActionButton(builder, 10, "btn btn-sm btn-outline-warning", T("Reset Muun pets to built-in defaults.", "Khôi phục danh sách Muun mặc định.", "Zurücksetzen.", "重置默认。") + " ",
            ResetMuunPetsToDefault, null, DefaultsButtonCaption());
        builder.CloseElement();
        builder.CloseElement();

        // The table is built only while the flag is on. When it is hidden, none of its inputs
        // exist, so its rows cannot be edited until it is opened again.
        if (_showMuunPets)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "table-responsive border rounded");
            builder.AddAttribute(13, "style", "max-height: 360px;");
            builder.OpenElement(14, "table");
            builder.AddAttribute(15, "class", "table table-sm table-hover mb-0 align-middle");
            TableHeader(builder, 16,
                "ID",
                T("Name", "Tên", "Name", "名称"),
                T("Grp:Num", "Nhóm:Số", "Grp:Nr", "组:号"),
                T("Type", "Loại", "Typ", "类型"),
                T("Rank", "Hạng", "Rang", "阶"),
                T("Opt#", "Mã Opt", "Opt#", "选项"),
                T("AddType", "Loại+", "ZusTyp", "附加"),
                T("AddVal", "Giá trị+", "ZusWert", "附加值"),
                T("Evo Grp:Num", "Tiến hóa", "Evo", "进化"),
                T("Delay ms", "Trễ ms", "Verz ms", "延迟"));
            builder.OpenElement(17, "tbody");
            // Rows come from FilteredMuunPets, but every setter writes to the row object itself,
            // so an edit made under a search lands on that object. Rows carry no key, so between
            // renders the diff pairs them by their position in the sequence.
            foreach (var pet in FilteredMuunPets)
            {
                builder.OpenElement(18, "tr");
                NumberCell(builder, 19, "width: 65px;", pet.Id, value => pet.Id = value);
                TextCell(builder, 20, "min-width: 140px;", pet.Name, value => pet.Name = value);
                // Item group and item number share one cell. The group input is bounded from 0 to
                // 15 and the number input from 0 to 511, while the evolution pair passes nulls and
                // has no bounds.
                PairCell(builder, 21, pet.ItemGroup, value => pet.ItemGroup = value, "0", "15", pet.ItemNumber, value => pet.ItemNumber = value, "0", "511");
                NumberCell(builder, 22, "width: 60px;", pet.MuunType, value => pet.MuunType = value);
                NumberCell(builder, 23, "width: 60px;", pet.MaxRank, value => pet.MaxRank = value);
                NumberCell(builder, 24, "width: 70px;", pet.OptionIndex, value => pet.OptionIndex = value);
                NumberCell(builder, 25, "width: 65px;", pet.AddOptionType, value => pet.AddOptionType = value);
                NumberCell(builder, 26, "width: 75px;", pet.AddOptionValue, value => pet.AddOptionValue = value);
                PairCell(builder, 27, pet.EvolutionItemGroup, value => pet.EvolutionItemGroup = value, null, null, pet.EvolutionItemNumber, value => pet.EvolutionItemNumber = value, null, null);
                NumberCell(builder, 28, "width: 75px;", pet.SkillDelayMs, value => pet.SkillDelayMs = value);
                // Removal runs later, inside the click handler, not during this foreach, so
                // _muunPets never changes while it is being enumerated. List.Remove deletes the
                // first entry equal to this row object, even when the table is filtered.
                RemoveCell(builder, 29, null, T("Remove this Muun pet.", "Xóa thú cưng Muun này.", "Entfernen.", "移除。"), () => _muunPets.Remove(pet));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    void RenderMuunOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-12 mt-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap justify-content-between align-items-center gap-2 mb-1");
        // As with the pets, the title counts every option in _muunOptions, whatever the search box
        // holds.
        SectionTitle(builder, 4, T($"Muun Options ({_muunOptions.Count})", $"Tùy chọn Muun ({_muunOptions.Count})", $"Muun-Optionen ({_muunOptions.Count})", $"萌宠选项 ({_muunOptions.Count})"));
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-wrap gap-2");
        // This search box also uses oninput, so _muunOptionSearch changes with every keystroke and
        // FilteredMuunOptions is read again on the next render.
        TextInput(builder, 7, "oninput", "width: 180px;", T("Search index or name...", "Tìm mã hoặc tên...", "Suche...", "搜索..."), _muunOptionSearch, value => _muunOptionSearch = value);
        ActionButton(builder, 8, "btn btn-sm btn-outline-secondary", T("Show or hide Muun options table.", "Hiện hoặc ẩn bảng tùy chọn Muun.", "Tabelle ein-/ausblenden.", "显示/隐藏选项表。"),
            () => _showMuunOptions = !_showMuunOptions, null, ToggleTableCaption(_showMuunOptions));
        ActionButton(builder, 9, "btn btn-sm btn-outline-success", T("Add a Muun option row.", "Thêm một tùy chọn Muun.", "Option hinzufügen.", "添加选项。"),
            AddMuunOption, "+ ", AddButtonCaption());
        ActionButton(builder, 10, "btn btn-sm btn-outline-warning", T("Reset Muun options to built-in defaults.", "Khôi phục tùy chọn Muun mặc định.", "Zurücksetzen.", "重置默认。"),
            ResetMuunOptionsToDefault, null, DefaultsButtonCaption());
        builder.CloseElement();
        builder.CloseElement();

        // The options table is built only while _showMuunOptions is on. Hiding it removes all its
        // inputs from the tree until it is reopened.
        if (_showMuunOptions)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "table-responsive border rounded");
            builder.AddAttribute(13, "style", "max-height: 360px;");
            builder.OpenElement(14, "table");
            builder.AddAttribute(15, "class", "table table-sm table-hover mb-0 align-middle");
            TableHeader(builder, 16,
                T("Idx", "Mã", "Idx", "序号"),
                T("Name", "Tên", "Name", "名称"),
                T("Type", "Loại", "Typ", "类型"),
                T("Evo", "Tiến hóa", "Evo", "进化"),
                "Lv1",
                "Lv2",
                "Lv3",
                "Lv4",
                "Lv5",
                T("Cond", "ĐK", "Bed", "条件"),
                T("Val1", "GT1", "W1", "值1"),
                T("Val2", "GT2", "W2", "值2"));
            builder.OpenElement(17, "tbody");
            // Each row has twelve editable cells plus the remove button. That matches the twelve
            // headers plus the empty trailing column that TableHeader appends. The five level
            // values Lv1 to Lv5 sit between the evolved value and the condition columns.
            foreach (var opt in FilteredMuunOptions)
            {
                builder.OpenElement(18, "tr");
                NumberCell(builder, 19, "width: 65px;", opt.Index, value => opt.Index = value);
                TextCell(builder, 20, "min-width: 150px;", opt.Name, value => opt.Name = value);
                NumberCell(builder, 21, "width: 60px;", opt.OptionType, value => opt.OptionType = value);
                NumberCell(builder, 22, "width: 65px;", opt.ValueEvolved, value => opt.ValueEvolved = value);
                NumberCell(builder, 23, "width: 65px;", opt.ValueLv1, value => opt.ValueLv1 = value);
                NumberCell(builder, 24, "width: 65px;", opt.ValueLv2, value => opt.ValueLv2 = value);
                NumberCell(builder, 25, "width: 65px;", opt.ValueLv3, value => opt.ValueLv3 = value);
                NumberCell(builder, 26, "width: 65px;", opt.ValueLv4, value => opt.ValueLv4 = value);
                NumberCell(builder, 27, "width: 65px;", opt.ValueLv5, value => opt.ValueLv5 = value);
                NumberCell(builder, 28, "width: 60px;", opt.ConditionType, value => opt.ConditionType = value);
                NumberCell(builder, 29, "width: 65px;", opt.ConditionValue1, value => opt.ConditionValue1 = value);
                NumberCell(builder, 30, "width: 65px;", opt.ConditionValue2, value => opt.ConditionValue2 = value);
                // As with the pets, the handler removes the row object from _muunOptions itself,
                // not from the filtered view, and it runs outside the render loop.
                RemoveCell(builder, 31, null, T("Remove this Muun option.", "Xóa tùy chọn Muun này.", "Entfernen.", "移除。"), () => _muunOptions.Remove(opt));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    // ── Pentagram, Errtel ──
    void RenderPentagramCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        // The count here comes from SeasonNineSystemsCatalog.Pentagrams, so it does not change
        // when rows in the grade table below are added or removed.
        CardHeader(builder, 2, T(
            $"Pentagram & Elemental Matrix ({SeasonNineSystemsCatalog.Pentagrams.Count} Pentagrams)",
            $"Ngũ Hành Pentagram ({SeasonNineSystemsCatalog.Pentagrams.Count} Sách)",
            $"Pentagramm & Elemente ({SeasonNineSystemsCatalog.Pentagrams.Count})",
            $"五芒星元素系统 ({SeasonNineSystemsCatalog.Pentagrams.Count} 本)"));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body row g-2");

        CheckboxField(builder, 5, "col-md-2 form-check ms-2", "pentEn", T("Enabled", "Bật", "Aktiv", "启用"),
            _configuration.PentagramEnabled, value => _configuration.PentagramEnabled = value);
        // This is the second fractional field on the page. Step 0.1 and the invariant-culture
        // formatting in NumberInput work together as they do for the Muun multiplier.
        NumberField(builder, 6, "col-md-3", T("Elemental Damage Multiplier", "Hệ số sát thương Ngũ Hành", "Elementar-Schaden Faktor", "元素伤害倍率"),
            _configuration.PentagramElementalDamageMultiplier, value => _configuration.PentagramElementalDamageMultiplier = value, min: "0.1", max: "10", step: "0.1");
        NumberField(builder, 7, "col-md-2", T("Affinity Advantage +%", "Khắc hệ +%", "Element-Vorteil +%", "元素克制 +% "),
            _configuration.PentagramElementalAdvantageBonusPct, value => _configuration.PentagramElementalAdvantageBonusPct = value, min: "0", max: "100");
        // The two Errtel bonus percentages are the only fields on this card whose lower bound is
        // negative (-50). The upper bound is 100.
        NumberField(builder, 8, "col-md-2", T("Errtel Mix Bonus %", "Cộng ép Errtel %", "Errtel-Mix +%", "艾尔特合成加成%"),
            _configuration.PentagramErrtelMixBonusPct, value => _configuration.PentagramErrtelMixBonusPct = value, min: "-50", max: "100");
        NumberField(builder, 9, "col-md-2", T("Errtel Extract Bonus %", "Cộng tháo Errtel %", "Errtel-Extrakt +%", "艾尔特提取加成%"),
            _configuration.PentagramErrtelExtractBonusPct, value => _configuration.PentagramErrtelExtractBonusPct = value, min: "-50", max: "100");
        // As the label states, 0 stands for the safe zone rather than a specific NPC number. There
        // is no upper bound.
        NumberField(builder, 10, "col-md-2", T("Mix NPC (0 = safe zone)", "NPC ép (0 = vùng an toàn)", "Mix-NPC", "合成 NPC"),
            _configuration.PentagramMixNpcNumber, value => _configuration.PentagramMixNpcNumber = value, min: "0");
        NumberField(builder, 11, "col-md-2", T("Pentagram Drop (/10000)", "Tỉ lệ rơi Sách (/10000)", "Drop (/10000)", "掉落 (/10000)"),
            _configuration.PentagramDropChance, value => _configuration.PentagramDropChance = value, min: "0", max: "10000");
        NumberField(builder, 12, "col-md-2", T("Errtel Drop (/10000)", "Tỉ lệ rơi Errtel (/10000)", "Errtel-Drop", "艾尔特掉落"),
            _configuration.ErrtelDropChance, value => _configuration.ErrtelDropChance = value, min: "0", max: "10000");
        NumberField(builder, 13, "col-md-2", T("Min Monster Lv", "Cấp quái tối thiểu", "Min-Monster-Lv", "最低怪物等级"),
            _configuration.PentagramDropMinimumMonsterLevel, value => _configuration.PentagramDropMinimumMonsterLevel = value, min: "1", max: "1000");
        NumberField(builder, 14, "col-md-2", T("Errtel Lv-Up Zen/Lv", "Zen nâng cấp Errtel/cấp", "Errtel Zen/Lv", "升级费用"),
            _configuration.ErrtelLevelUpZenPerLevel, value => _configuration.ErrtelLevelUpZenPerLevel = value, min: "0");
        // Base rate, per-level step and minimum rate are stored as three independent percentages
        // from 0 to 100. The form does not check that the minimum stays at or below the base rate.
        NumberField(builder, 15, "col-md-2", T("Lv-Up Base Rate %", "Tỉ lệ gốc nâng cấp %", "Basis-Rate %", "基础成功率%"),
            _configuration.ErrtelLevelUpBaseRatePct, value => _configuration.ErrtelLevelUpBaseRatePct = value, min: "0", max: "100");
        NumberField(builder, 16, "col-md-2", T("Lv-Up Step -%", "Giảm mỗi cấp %", "Schritt -%", "每级递减%"),
            _configuration.ErrtelLevelUpRateStepPct, value => _configuration.ErrtelLevelUpRateStepPct = value, min: "0", max: "100");
        NumberField(builder, 17, "col-md-2", T("Lv-Up Min Rate %", "Tỉ lệ tối thiểu %", "Min-Rate %", "最低成功率%"),
            _configuration.ErrtelLevelUpMinimumRatePct, value => _configuration.ErrtelLevelUpMinimumRatePct = value, min: "0", max: "100");
        // Zen amounts have a minimum of 0 and no maximum, so the browser offers no upper limit for
        // them.
        NumberField(builder, 18, "col-md-2", T("Rank-Up Zen", "Zen lên hạng", "Rang-Up Zen", "升阶费用"),
            _configuration.ErrtelRankUpZen, value => _configuration.ErrtelRankUpZen = value, min: "0");
        NumberField(builder, 19, "col-md-2", T("Rank-Up Rate %", "Tỉ lệ lên hạng %", "Rang-Up %", "升阶成功率%"),
            _configuration.ErrtelRankUpRatePct, value => _configuration.ErrtelRankUpRatePct = value, min: "0", max: "100");
        NumberField(builder, 20, "col-md-2", T("Extract Zen", "Zen tháo Errtel", "Extrakt Zen", "提取费用"),
            _configuration.ErrtelExtractZen, value => _configuration.ErrtelExtractZen = value, min: "0");

        // The four sub-editors each get a region, 21 to 24. They lay out in the card's row grid:
        // two half-width tables side by side, then two full-width sections.
        builder.OpenRegion(21);
        RenderMonsterElements(builder);
        builder.CloseRegion();

        builder.OpenRegion(22);
        RenderPentagramGrades(builder);
        builder.CloseRegion();

        builder.OpenRegion(23);
        RenderErrtelOptions(builder);
        builder.CloseRegion();

        builder.OpenRegion(24);
        RenderErrtelExtractionRates(builder);
        builder.CloseRegion();

        builder.CloseElement();
        builder.CloseElement();
    }

    // ── Monster Element Mapping Editor ──
    void RenderMonsterElements(RenderTreeBuilder builder)
    {
        // Unlike most lists on this page, this table has no show/hide toggle, no search and no
        // defaults button. It is always drawn, in a box 240px high with its own scrolling.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6 mt-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center mb-1");
        SectionTitle(builder, 4, T($"Monster Elements ({_monsterElements.Count})", $"Hệ Quái Vật ({_monsterElements.Count})", $"Monster-Elemente ({_monsterElements.Count})", $"怪物元素 ({_monsterElements.Count})"));
        ActionButton(builder, 5, "btn btn-sm btn-outline-success", T("Add a monster element mapping.", "Thêm gán hệ cho quái vật.", "Monster hinzufügen.", "添加怪物元素。"),
            AddMonsterElement, "+ ", AddButtonCaption());
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "table-responsive border rounded");
        builder.AddAttribute(8, "style", "max-height: 240px;");
        builder.OpenElement(9, "table");
        builder.AddAttribute(10, "class", "table table-sm table-hover mb-0 align-middle");
        TableHeader(builder, 11,
            T("Monster #", "Mã Quái", "Monster #", "怪物编号"),
            T("Element", "Ngũ Hành", "Element", "元素"));
        builder.OpenElement(12, "tbody");
        // The empty-state row spans three columns: the two headers plus the blank header cell that
        // TableHeader appends for the remove buttons.
        if (_monsterElements.Count == 0)
        {
            builder.OpenElement(13, "tr");
            builder.OpenElement(14, "td");
            builder.AddAttribute(15, "colspan", "3");
            builder.AddAttribute(16, "class", "text-muted text-center py-2");
            builder.AddContent(17, T("No monster elements configured.", "Chưa cấu hình hệ quái vật.", "Keine Einträge.", "暂无配置。"));
            builder.CloseElement();
            builder.CloseElement();
        }

        // Rows come straight from _monsterElements with no filter. Nothing here rejects two rows
        // that hold the same monster number.
        foreach (var me in _monsterElements)
        {
            builder.OpenElement(18, "tr");
            NumberCell(builder, 19, null, me.MonsterNumber, value => me.MonsterNumber = value, min: "1");
            builder.OpenElement(20, "td");
            builder.OpenElement(21, "select");
            builder.AddAttribute(22, "class", "form-select form-select-sm");
            // The select is wired the way @bind wires one. The current enum is formatted as the
            // value, a binder parses the chosen option back into PentagramElement, and
            // SetUpdatesAttributeName tells the renderer that the browser has already changed
            // value.
            builder.AddAttribute(23, "value", BindConverter.FormatValue<PentagramElement>(me.Element));
            builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder<PentagramElement>(this, value => me.Element = value, me.Element));
            builder.SetUpdatesAttributeName("value");
            // Enum.GetValues returns one entry per declared name, so two names with the same
            // number would appear twice. Distinct keeps one option per underlying value. Each
            // option uses the enum value for both its value attribute and its text.
            foreach (var elem in Enum.GetValues<PentagramElement>().Distinct())
            {
                builder.OpenElement(25, "option");
                builder.AddAttribute(26, "value", elem);
                builder.AddContent(27, elem);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            // Removal looks this mapping up in _monsterElements by equality inside the click
            // handler, after the render has finished.
            RemoveCell(builder, 28, "text-end", T("Remove this monster element.", "Xóa hệ quái vật này.", "Entfernen.", "移除。"), () => _monsterElements.Remove(me));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    // ── Pentagram Grade Settings Editor ──
    void RenderPentagramGrades(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-6 mt-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex justify-content-between align-items-center mb-1");
        // The title counts the rows currently in _pentagramGrades.
        SectionTitle(builder, 4, T($"Pentagram Grades ({_pentagramGrades.Count})", $"Bậc Sách Pentagram ({_pentagramGrades.Count})", $"Pentagramm-Grade ({_pentagramGrades.Count})", $"五芒星阶级 ({_pentagramGrades.Count})"));
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex gap-2");
        ActionButton(builder, 7, "btn btn-sm btn-outline-success", T("Add a pentagram grade.", "Thêm bậc sách Pentagram.", "Grad hinzufügen.", "添加阶级。"),
            AddPentagramGrade, "+ ", AddButtonCaption());
        ActionButton(builder, 8, "btn btn-sm btn-outline-warning", T("Reset pentagram grades to defaults.", "Khôi phục bậc Pentagram mặc định.", "Standard.", "默认。"),
            ResetPentagramGradesToDefault, null, DefaultsButtonCaption());
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "table-responsive border rounded");
        builder.AddAttribute(11, "style", "max-height: 240px;");
        builder.OpenElement(12, "table");
        builder.AddAttribute(13, "class", "table table-sm table-hover mb-0 align-middle");
        TableHeader(builder, 14,
            T("Item # (12/x)", "Mã Sách (12/x)", "Item #", "物品编号"),
            T("Grade (1-3)", "Bậc (1-3)", "Grad (1-3)", "阶级 (1-3)"),
            T("Slots", "Số ô", "Plätze", "插槽数"));
        builder.OpenElement(15, "tbody");
        // Grades have no search box, so every row in _pentagramGrades is rendered in list order.
        foreach (var pg in _pentagramGrades)
        {
            builder.OpenElement(16, "tr");
            // The pentagram number is bounded from 0 to 511 and the grade from 1 to 3, in both
            // cases only through the input attributes.
            NumberCell(builder, 17, null, pg.PentagramNumber, value => pg.PentagramNumber = value, min: "0", max: "511");
            NumberCell(builder, 18, null, pg.Grade, value => pg.Grade = value, min: "1", max: "3");
            builder.OpenElement(19, "td");
            builder.AddAttribute(20, "class", "text-muted small");
            // The slot count is derived at render time and not stored. Math.Min(5, Grade + 2)
            // gives 3 for grade 1, 4 for grade 2 and 5 for grade 3. Any grade above 3 that gets
            // past the input limit still shows 5. The value updates on the render that follows a
            // grade change.
            builder.AddContent(21, Math.Min(5, pg.Grade + 2));
            builder.CloseElement();
            RemoveCell(builder, 22, "text-end", T("Remove this pentagram grade.", "Xóa bậc Pentagram này.", "Entfernen.", "移除。"), () => _pentagramGrades.Remove(pg));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    // ── Errtel Options Grid Search Browser ──
    void RenderErrtelOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-12 mt-3");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap justify-content-between align-items-center gap-2 mb-1");
        // As elsewhere, the count covers the whole _errtelOptions list, not just the rows that
        // match _errtelSearch.
        SectionTitle(builder, 4, T($"Errtel Options ({_errtelOptions.Count})", $"Tùy chọn Errtel ({_errtelOptions.Count})", $"Errtel-Optionen ({_errtelOptions.Count})", $"艾尔特选项 ({_errtelOptions.Count})"));
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-wrap gap-2");
        TextInput(builder, 7, "oninput", "width: 180px;", T("Search Errtel # or name...", "Tìm mã Errtel hoặc tên...", "Suche...", "搜索..."), _errtelSearch, value => _errtelSearch = value);
        ActionButton(builder, 8, "btn btn-sm btn-outline-secondary", T("Show or hide Errtel options table.", "Hiện hoặc ẩn bảng tùy chọn Errtel.", "Tabelle ein-/ausblenden.", "显示/隐藏。"),
            () => _showErrtelOptions = !_showErrtelOptions, null, ToggleTableCaption(_showErrtelOptions));
        ActionButton(builder, 9, "btn btn-sm btn-outline-success", T("Add an Errtel option row.", "Thêm tùy chọn Errtel.", "Neu.", "添加。"),
            AddErrtelOption, "+ ", AddButtonCaption());
        ActionButton(builder, 10, "btn btn-sm btn-outline-warning", T("Reset Errtel options to defaults.", "Khôi phục tùy chọn Errtel mặc định.", "Standard.", "默认。"),
            ResetErrtelOptionsToDefault, null, DefaultsButtonCaption());
        builder.CloseElement();
        builder.CloseElement();

        // This table is collapsible and rendered only while _showErrtelOptions is true. Its box is
        // 320px high rather than 360px.
        if (_showErrtelOptions)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "table-responsive border rounded");
            builder.AddAttribute(13, "style", "max-height: 320px;");
            builder.OpenElement(14, "table");
            builder.AddAttribute(15, "class", "table table-sm table-hover mb-0 align-middle");
            TableHeader(builder, 16,
                T("Idx", "Mã", "Idx", "序号"),
                T("Errtel #", "Số Errtel", "Errtel #", "编号"),
                T("Rank", "Hạng", "Rang", "阶"),
                T("Rate", "Tỉ trọng", "Rate", "权重"),
                "Lv0",
                "Lv5",
                "Lv10",
                T("Name", "Tên", "Name", "名称"));
            builder.OpenElement(17, "tbody");
            // Rows come from FilteredErrtelOptions, and setters write to the yielded objects. Only
            // the level 0, level 5 and level 10 values are editable for each option.
            foreach (var eo in FilteredErrtelOptions)
            {
                builder.OpenElement(18, "tr");
                NumberCell(builder, 19, "width: 65px;", eo.Index, value => eo.Index = value);
                NumberCell(builder, 20, "width: 75px;", eo.ErrtelNumber, value => eo.ErrtelNumber = value);
                // Rank is bounded from 1 to 5, and Rate has only a lower bound of 0. Both bounds
                // are browser attributes, not checks.
                NumberCell(builder, 21, "width: 60px;", eo.Rank, value => eo.Rank = value, min: "1", max: "5");
                NumberCell(builder, 22, "width: 75px;", eo.Rate, value => eo.Rate = value, min: "0");
                NumberCell(builder, 23, "width: 65px;", eo.ValueLv0, value => eo.ValueLv0 = value);
                NumberCell(builder, 24, "width: 65px;", eo.ValueLv5, value => eo.ValueLv5 = value);
                NumberCell(builder, 25, "width: 65px;", eo.ValueLv10, value => eo.ValueLv10 = value);
                TextCell(builder, 26, "min-width: 180px;", eo.Name, value => eo.Name = value);
                // Deletion targets _errtelOptions directly. That works under a search because the
                // filtered rows are the list's own objects, as the cell setters show.
                RemoveCell(builder, 27, null, T("Remove this Errtel option.", "Xóa tùy chọn Errtel này.", "Entfernen.", "移除。"), () => _errtelOptions.Remove(eo));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    // ── Errtel Extraction Rate Editor ──
    void RenderErrtelExtractionRates(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-md-12 mt-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap justify-content-between align-items-center gap-2 mb-1");
        SectionTitle(builder, 4, T($"Errtel Extraction Rates ({_errtelExtractionRates.Count})", $"Tỉ lệ tháo Errtel ({_errtelExtractionRates.Count})", $"Extrakt-Raten ({_errtelExtractionRates.Count})", $"提取率 ({_errtelExtractionRates.Count})"));
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex gap-2");
        ActionButton(builder, 7, "btn btn-sm btn-outline-secondary", T("Show or hide Errtel extraction rates table.", "Hiện hoặc ẩn bảng tỉ lệ tháo Errtel.", "Ein-/ausblenden.", "显示/隐藏。"),
            () => _showErrtelRates = !_showErrtelRates, null, ToggleTableCaption(_showErrtelRates));
        ActionButton(builder, 8, "btn btn-sm btn-outline-success", T("Add an Errtel extraction rate row.", "Thêm dòng tỉ lệ tháo Errtel.", "Neu.", "添加。"),
            AddErrtelExtractionRate, "+ ", AddButtonCaption());
        ActionButton(builder, 9, "btn btn-sm btn-outline-warning", T("Reset Errtel extraction rates to defaults.", "Khôi phục tỉ lệ tháo Errtel mặc định.", "Standard.", "默认。"),
            ResetErrtelExtractionRatesToDefault, null, DefaultsButtonCaption());
        builder.CloseElement();
        builder.CloseElement();

        // The extraction-rate table is collapsible like the others but has no search box, so it
        // iterates _errtelExtractionRates directly.
        if (_showErrtelRates)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "table-responsive border rounded");
            builder.AddAttribute(12, "style", "max-height: 240px;");
            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "class", "table table-sm table-hover mb-0 align-middle");
            TableHeader(builder, 15,
                T("Rank (1-5)", "Hạng (1-5)", "Rang", "阶"),
                T("Level (0-10)", "Cấp (0-10)", "Level", "级"),
                T("Rate (/10000)", "Tỉ lệ (/10000)", "Rate (/10000)", "成功率 (/10000)"));
            builder.OpenElement(16, "tbody");
            foreach (var er in _errtelExtractionRates)
            {
                builder.OpenElement(17, "tr");
                // Each row is one pair of rank (1 to 5) and level (0 to 10) with a rate out of
                // 10000. For example, rank 2, level 4, rate 2500 stands for a 25 % rate. Duplicate
                // pairs are not rejected here.
                NumberCell(builder, 18, null, er.Rank, value => er.Rank = value, min: "1", max: "5");
                NumberCell(builder, 19, null, er.Level, value => er.Level = value, min: "0", max: "10");
                NumberCell(builder, 20, null, er.Rate, value => er.Rate = value, min: "0", max: "10000");
                RemoveCell(builder, 21, "text-end", T("Remove this extraction rate.", "Xóa dòng tỉ lệ này.", "Entfernen.", "移除。"), () => _errtelExtractionRates.Remove(er));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    // ── Season 9 Skills Card ──
    void RenderSkillsCard(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");
        // The skill numbers 618 to 621 appear only in the captions. The two percentage fields
        // below name the skill each one belongs to.
        CardHeader(builder, 2, T("Season 9 Skills (618-621) & Minimap Overlay", "Kỹ Năng Season 9 (618-621) & Minimap", "Season-9-Fertigkeiten (618-621) & Minimap", "第 9 赛季技能 (618-621) 与小地图"));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body row g-2");
        CheckboxField(builder, 5, "col-md-3 form-check ms-2", "skEn", T("Skills 618-621 Enabled", "Bật kỹ năng 618-621", "Fertigkeiten 618-621", "启用技能 618-621"),
            _configuration.SeasonNineSkillsEnabled, value => _configuration.SeasonNineSkillsEnabled = value);
        CheckboxField(builder, 6, "col-md-3 form-check", "mmEn", T("S9 Minimap Markers", "Bật Minimap S9", "S9-Minimap-Marker", "启用 S9 小地图标记"),
            _configuration.SeasonNineMinimapEnabled, value => _configuration.SeasonNineMinimapEnabled = value);
        // Both skill percentages have a minimum of 1 and a maximum of 100. The skills are switched
        // on and off only through the checkbox above, not by entering 0 here.
        NumberField(builder, 7, "col-md-3", T("Shield-Burn SD % (621)", "Thiêu đốt SD % (621)", "Schildbrand SD % (621)", "护盾焚烧 SD % (621)"),
            _configuration.ShieldBurnSdPercent, value => _configuration.ShieldBurnSdPercent = value, min: "1", max: "100");
        NumberField(builder, 8, "col-md-3", T("Protection Def % (618)", "Phép Bảo Hộ Giảm Sát Thương % (618)", "Schutzzauber % (618)", "守护咒语减伤 % (618)"),
            _configuration.SpellOfProtectionDefensePct, value => _configuration.SpellOfProtectionDefensePct = value, min: "1", max: "100");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The caption names the action the button will take. While the table is visible it offers
    /// Hide, and otherwise it offers Edit Table.
    /// </summary>
    string ToggleTableCaption(bool visible) => visible
        ? T("Hide", "Ẩn", "Ausblenden", "隐藏")
        : T("Edit Table", "Sửa Bảng", "Tabelle bearbeiten", "编辑表格");

    string AddButtonCaption() => T("Add", "Thêm", "Neu", "添加");

    string DefaultsButtonCaption() => T("Defaults", "Mặc định", "Standard", "默认");

    /// <summary>
    /// Each language button gets its own region, so both buttons can use frame numbers 0 to 5. The
    /// click lambda captures this call's language code, so each button passes its own code to
    /// SetLanguage.
    /// </summary>
    void LanguageButton(RenderTreeBuilder builder, int sequence, string language, string caption, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        // Highlighting compares _lang to the code with ordinal string equality, so a stored code
        // that differs in case matches no button.
        builder.AddAttribute(2, "class", "btn " + (_lang == language ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(3, "title", title);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(language)));
        builder.AddContent(5, caption);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// This helper is static because it reads no component state. It adds a single card-header div
    /// inside a region opened at the caller's sequence number.
    /// </summary>
    static void CardHeader(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card-header");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// This is also static. It emits a semibold span used as the title of each list section, inside
    /// its own region.
    /// </summary>
    static void SectionTitle(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "fw-semibold");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Headers come in as params, and each one becomes a th with the same inner sequence numbers.
    /// That is valid because they sit inside a loop of identical structure.
    /// </summary>
    static void TableHeader(RenderTreeBuilder builder, int sequence, params string[] headers)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "thead");
        // sticky-top keeps the header row visible while the surrounding box, capped by max-height,
        // scrolls the body rows.
        builder.AddAttribute(1, "class", "table-light sticky-top");
        builder.OpenElement(2, "tr");
        foreach (var header in headers)
        {
            builder.OpenElement(3, "th");
            builder.AddContent(4, header);
            builder.CloseElement();
        }

        // The header row always gets one extra empty th. It lines up with the RemoveCell that ends
        // every data row, so header and body column counts match.
        builder.OpenElement(5, "th");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// onClick is a synchronous Action. Creating the callback with this as the receiver makes the
    /// component re-render after the click, which is how toggles, adds, resets and removals appear
    /// without an explicit StateHasChanged.
    /// </summary>
    void ActionButton(RenderTreeBuilder builder, int sequence, string cssClass, string title, Action onClick, string? prefix, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "title", title);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        // When prefix is null, AddContent writes nothing, so only the add buttons that pass "+ "
        // show a prefix before their caption.
        builder.AddContent(5, prefix);
        builder.AddContent(6, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The label's for attribute points at id, so clicking the label toggles the box. This is why
    /// every id passed in has to be distinct on the page.
    /// </summary>
    void CheckboxField(RenderTreeBuilder builder, int sequence, string columnClass, string id, string label, bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "class", "form-check-input");
        builder.AddAttribute(5, "type", "checkbox");
        // The bool goes through BindConverter, so the checked attribute is present when the value
        // is true and absent when it is false. The binder below writes the new state through
        // setter on each change event.
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "form-check-label");
        builder.AddAttribute(10, "for", id);
        builder.AddContent(11, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// This wraps NumberInput with a form label in a grid column. min, max and step pass straight
    /// through, and each is optional.
    /// </summary>
    void NumberField<TValue>(RenderTreeBuilder builder, int sequence, string columnClass, string label, TValue value, Action<TValue> setter, string? min = null, string? max = null, string? step = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        NumberInput(builder, 5, "form-control form-control-sm", null, value, setter, min, max, step);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// This is the shared numeric input behind NumberField, NumberCell and PairCell. TValue is
    /// inferred from the bound member, so ints and fractional members share one code path through
    /// BindConverter.
    /// </summary>
    void NumberInput<TValue>(RenderTreeBuilder builder, int sequence, string cssClass, string? style, TValue value, Action<TValue> setter, string? min = null, string? max = null, string? step = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "number");
        // Blazor drops element attributes whose value is null. Callers that leave step, min, max
        // or style unset therefore produce inputs without those attributes, not empty ones.
        builder.AddAttribute(2, "step", step);
        builder.AddAttribute(3, "min", min);
        builder.AddAttribute(4, "max", max);
        builder.AddAttribute(5, "class", cssClass);
        builder.AddAttribute(6, "style", style);
        // Formatting and parsing both use the invariant culture because the browser's number input
        // always uses a dot as the decimal separator. Without it, 0.5 could be sent as "0,5" under
        // some server cultures and fail to display.
        builder.AddAttribute(7, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        // This tells the renderer that the onchange binder already updates value in the browser,
        // so the diff does not fight the user's edit. It matches what @bind emits.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// eventName chooses the binding trigger. Search boxes pass oninput so the filter reacts to
    /// each keystroke, while table text cells and the energy list pass onchange so they commit on
    /// blur or Enter.
    /// </summary>
    void TextInput(RenderTreeBuilder builder, int sequence, string eventName, string? style, string? placeholder, string? value, Action<string?> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "text");
        builder.AddAttribute(2, "class", "form-control form-control-sm");
        builder.AddAttribute(3, "style", style);
        builder.AddAttribute(4, "placeholder", placeholder);
        builder.AddAttribute(5, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(6, eventName, EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Table cells never pass a step, so the browser's default step of 1 applies to every numeric
    /// cell.
    /// </summary>
    void NumberCell<TValue>(RenderTreeBuilder builder, int sequence, string? style, TValue value, Action<TValue> setter, string? min = null, string? max = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        NumberInput(builder, 1, "form-control form-control-sm", style, value, setter, min, max);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Text cells always bind on change, and their style sets a minimum width so long names stay
    /// readable inside the scrolling tables.
    /// </summary>
    void TextCell(RenderTreeBuilder builder, int sequence, string style, string? value, Action<string?> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        TextInput(builder, 1, "onchange", style, null, value, setter);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// This puts two numeric inputs side by side in one cell, a fixed 120px-wide input group. Each
    /// half has its own bounds and setter, and the two inner regions 4 and 5 keep their frames
    /// apart.
    /// </summary>
    void PairCell<TFirst, TSecond>(RenderTreeBuilder builder, int sequence,
        TFirst first, Action<TFirst> setFirst, string? firstMin, string? firstMax,
        TSecond second, Action<TSecond> setSecond, string? secondMin, string? secondMax)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "input-group input-group-sm");
        builder.AddAttribute(3, "style", "width: 120px;");
        NumberInput(builder, 4, "form-control", null, first, setFirst, firstMin, firstMax);
        NumberInput(builder, 5, "form-control", null, second, setSecond, secondMin, secondMax);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The remove button sits in its own td so it fills the column that TableHeader leaves blank. A
    /// null cellClass omits the class attribute, and the button caption is the multiplication sign.
    /// </summary>
    void RemoveCell(RenderTreeBuilder builder, int sequence, string? cellClass, string title, Action remove)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "class", cellClass);
        ActionButton(builder, 2, "btn btn-sm btn-outline-danger", title, remove, null, "×");
        builder.CloseElement();
        builder.CloseRegion();
    }
}
