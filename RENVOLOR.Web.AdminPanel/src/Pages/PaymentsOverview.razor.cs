/*
 * Shows an authorized admin a read-only summary of players' top-ups. On initialization it picks
 * the display time zone from the host settings, reads every kept top-up from the store, turns them
 * into totals and per-day rows with PaymentsSummary.From, and keeps the first LatestShown entries
 * for the latest list. BuildRenderTree then draws three total cards, a per-day table and a latest
 * table from that state. Its helpers open section and table elements and leave them open for the
 * caller to fill and close. Every visible text goes through L, which picks Vietnamese or English
 * from the current UI culture.
 */
using System.Globalization;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Components.Layout;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages
{
    /// <summary>
    /// Both attributes apply, so the user must be signed in and must also meet the cash shop
    /// policy.
    /// </summary>
    [Authorize]
    [Authorize(Policy = "RENVOLOR.CashShop")]
    [Route("/payments")]
    public class PaymentsOverview : ComponentBase
    {
        /// <summary>How many of the latest top-ups are listed below the per-day table.</summary>
        internal const int LatestShown = 50;

        /// <summary>
        /// Optional; when it is null, OnInitialized opens the store with
        /// BankTopUpPendingStore.Open() instead.
        /// </summary>
        [Parameter]
        public BankTopUpPendingStore Store { get; set; }

        /// <summary>
        /// Starts as the empty summary and empty list, so a failed read still renders the empty
        /// notes instead of hitting null.
        /// </summary>
        private PaymentsSummary _summary = PaymentsSummary.Empty;
        private IReadOnlyList<BankTopUpPending> _latest = Array.Empty<BankTopUpPending>();
        /// <summary>
        /// The UTC defaults are replaced in OnInitialized; the label is the offset text shown next
        /// to the per-day heading.
        /// </summary>
        private TimeZoneInfo _zone = TimeZoneInfo.Utc;
        private string _zoneLabel = "UTC";
        /// <summary>
        /// Stays null unless reading the store fails; when set, BuildRenderTree shows it in a
        /// warning box above the totals.
        /// </summary>
        private string _error;

        private static string Title => L("Payments overview", "Tổng quan thanh toán");

        private static string HelpText => L(
            "Every top-up of the players in one list: what was credited in the last 30 days, what is waiting for the money, and the credited top-ups per day and method. Days follow the timezone of the host settings. This page only shows; confirm or reject a transfer on Bank top-ups. Today players pay by bank transfer with VietQR only.",
            "Mọi lần nạp của người chơi trong một danh sách: số đã cộng trong 30 ngày qua, số đang chờ tiền về, và các lần nạp đã cộng theo ngày và phương thức. Ngày tính theo múi giờ trong cài đặt máy chủ. Trang này chỉ để xem; xác nhận hoặc từ chối chuyển khoản ở Nạp qua ngân hàng. Hiện người chơi chỉ trả bằng chuyển khoản ngân hàng VietQR.");

        [Inject]
        private IServiceProvider Services { get; set; }

        /// <summary>
        /// Runs once per component instance, so the figures are a snapshot taken when the page
        /// loads and do not refresh while it stays open.
        /// </summary>
        protected override void OnInitialized()
        {
            // Left null if the settings service is not registered or loading it fails, and
            // ResolveTimeZone then decides the zone from that null.
            string zoneId = null;
            try
            {
                // The service is fetched from the provider, not injected, so a missing
                // registration gives null instead of failing the page.
                zoneId = (Services.GetService(typeof(IHostSettingsService)) as IHostSettingsService)?.Load().TimeZoneId;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
            {
            }
            // Only I/O, access and JSON errors are swallowed here; any other exception from
            // loading the settings still propagates.
            _zone = HostSettings.ResolveTimeZone(zoneId);
            // The offset is taken at the current instant, so the label shows the offset in force
            // at page load (for example "+07:00"-style text from HostClock.OffsetLabel), even if
            // some listed days fall under a different offset.
            _zoneLabel = HostClock.OffsetLabel(_zone.GetUtcOffset(DateTime.UtcNow));

            try
            {
                // The same list feeds both the summary and the latest table, so the two always
                // come from one read.
                var all = (Store ?? BankTopUpPendingStore.Open()).All();
                // Passing the zone and the current UTC time lets the summary place each top-up on
                // a local day and measure the 30-day window from now.
                _summary = PaymentsSummary.From(all, _zone, DateTime.UtcNow);
                // Takes the first 50 entries in the order All returns them; no sorting happens
                // here.
                _latest = all.Take(LatestShown).ToList();
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
            {
                // The exception message is appended to the localized prefix; the totals then stay
                // at the empty summary.
                _error = L("The list of top-ups could not be read: ", "Không đọc được danh sách nạp: ") + ex.Message;
            }
        }

        /// <summary>
        /// Any UI culture whose two-letter code is "vi" (such as vi-VN) gets the Vietnamese text;
        /// every other culture, including the invariant one, gets English.
        /// </summary>
        private static string L(string en, string vi)
            => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

        /// <summary>
        /// Grouping follows the current culture: 1500000 shows as "1,500,000 VND" under en-US and
        /// "1.500.000 VND" under vi-VN.
        /// </summary>
        private static string Vnd(long amount)
            => amount.ToString("N0", CultureInfo.CurrentCulture) + " VND";

        /// <summary>
        /// Accepts any formattable number, so int counts and long amounts share one "N0" formatter
        /// with no decimals.
        /// </summary>
        private static string Number(IFormattable value)
            => value.ToString("N0", CultureInfo.CurrentCulture);

        /// <summary>Payment methods read from the list are internal keys; this is how each one is shown.</summary>
        private static string MethodName(string method) => method switch
        {
            "bank" => L("Bank transfer (VietQR)", "Chuyển khoản (VietQR)"),
            _ => method,
        };

        /// <summary>
        /// Any status other than Credited or Rejected is shown as waiting.
        /// </summary>
        private static string StatusName(BankTopUpPendingStatus status) => status switch
        {
            BankTopUpPendingStatus.Credited => L("Credited", "Đã cộng"),
            BankTopUpPendingStatus.Rejected => L("Rejected", "Từ chối"),
            _ => L("Waiting", "Đang chờ"),
        };

        /// <summary>
        /// Shows the completion time when DoneUtc is set, else the creation time. SpecifyKind marks
        /// the value as UTC so ConvertTimeFromUtc does not reject a value of Local kind. Example:
        /// 23:30 UTC in a UTC+07:00 zone shows as 06:30 on the next day.
        /// </summary>
        private string LocalTime(BankTopUpPending topUp)
            => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(topUp.DoneUtc ?? topUp.CreatedUtc, DateTimeKind.Utc), _zone)
                .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

        /// <summary>
        /// Sequence numbers here are fixed literals so Blazor's diff can match frames between
        /// renders; each helper call is wrapped in its own region because the helpers restart their
        /// numbering at small values.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // The child content is a separate fragment with its own sequence space, so numbering 2
            // and 3 here does not clash with the outer builder.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.AddContent(2, "RENVOLOR: ");
                title.AddContent(3, Title);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\n");

            builder.OpenComponent<Breadcrumb>(5);
            builder.AddComponentParameter(6, "IsFirstFromRoot", true);
            builder.AddComponentParameter(7, "Caption", Title);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n");

            builder.OpenElement(9, "h1");
            builder.AddContent(10, Title);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\n");

            builder.OpenComponent<PageHelp>(12);
            builder.AddComponentParameter(13, "Text", HelpText);
            builder.CloseComponent();

            // Shown in addition to the cards and tables, which then show the empty summary.
            if (_error != null)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "alert alert-warning");
                builder.AddAttribute(16, "role", "status");
                builder.AddAttribute(17, "id", "payments-error");
                builder.AddContent(18, _error);
                builder.CloseElement();
            }

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "row g-3 mb-3");
            builder.AddAttribute(21, "id", "payments-totals");

            // The three cards reuse RenderTotalCard, whose sequence numbers start at 0, so each
            // call needs its own region to keep its frames distinct.
            builder.OpenRegion(22);
            RenderTotalCard(
                builder,
                L("Credited, last 30 days", "Đã cộng, 30 ngày qua"),
                "payments-total-30",
                Vnd(_summary.CreditedVnd30Days),
                Text(L(
                    $"{_summary.CreditedCount30Days:N0} top-ups, {_summary.CreditedCoins30Days:N0} coins",
                    $"{_summary.CreditedCount30Days:N0} lần nạp, {_summary.CreditedCoins30Days:N0} coin")));
            builder.CloseRegion();
            builder.AddMarkupContent(23, "\n    ");

            builder.OpenRegion(24);
            RenderTotalCard(
                builder,
                L("Waiting for the money", "Đang chờ tiền về"),
                "payments-pending",
                Number(_summary.PendingCount),
                link =>
                {
                    // This footer fragment renders inside the card's footer div and numbers its
                    // frames from 0 in its own space.
                    link.OpenElement(0, "a");
                    link.AddAttribute(1, "href", "bank-topups");
                    link.AddContent(2, L("Confirm or reject on Bank top-ups", "Xác nhận hoặc từ chối ở Nạp qua ngân hàng"));
                    link.CloseElement();
                });
            builder.CloseRegion();
            builder.AddMarkupContent(25, "\n    ");

            builder.OpenRegion(26);
            // The "all" total covers only the entries the store still keeps, and the footer shows
            // the rejected count.
            RenderTotalCard(
                builder,
                L("Credited in all (kept list)", "Tổng đã cộng (danh sách đang lưu)"),
                "payments-total-all",
                Vnd(_summary.CreditedVndAll),
                Text(L($"{_summary.RejectedCount:N0} rejected", $"{_summary.RejectedCount:N0} bị từ chối")));
            builder.CloseRegion();

            builder.CloseElement();
            builder.AddMarkupContent(27, "\n\n");

            // The section helpers use sequence numbers 0 to 67, which would collide with this
            // method's own numbers without the surrounding region.
            builder.OpenRegion(28);
            RenderDaysSection(builder);
            builder.CloseRegion();
            builder.AddMarkupContent(29, "\n\n");

            builder.OpenRegion(30);
            RenderLatestSection(builder);
            builder.CloseRegion();
            builder.AddMarkupContent(31, "\n\n");

            // Static note with a relative link to the server plan page, shown on every render.
            builder.OpenElement(32, "p");
            builder.AddAttribute(33, "class", "small text-muted");
            builder.AddAttribute(34, "id", "payments-other-methods");
            builder.AddContent(35, L(
                "Stripe card payments take test cards only, so they are not counted here. Your own plan purchases are on",
                "Thanh toán thẻ Stripe chỉ nhận thẻ thử nghiệm nên không được tính ở đây. Các lần mua gói máy chủ của bạn nằm ở"));
            builder.AddMarkupContent(36, "\n    ");
            builder.OpenElement(37, "a");
            builder.AddAttribute(38, "href", "server-plan");
            builder.AddContent(39, L("Server plan", "Gói máy chủ"));
            builder.CloseElement();
            builder.AddMarkupContent(40, ".\n");
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps plain text in a fragment so a card footer can be either text or markup, such as
        /// the pending card's link.
        /// </summary>
        private static RenderFragment Text(string text) => fragment => fragment.AddContent(0, text);

        /// <summary>
        /// Builds one Bootstrap column holding a card: a muted label, the value in an element
        /// carrying valueId, and the footer fragment. Every element it opens is closed before it
        /// returns, and it uses sequence numbers 0 to 15.
        /// </summary>
        private static void RenderTotalCard(RenderTreeBuilder builder, string label, string valueId, string value, RenderFragment footer)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 col-md-4");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card h-100");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "text-muted small");
            builder.AddContent(8, label);
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "fs-5");
            builder.AddAttribute(11, "id", valueId);
            builder.AddContent(12, value);
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "small");
            // Adding a RenderFragment as content renders the footer inline at this point.
            builder.AddContent(15, footer);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Opens section, card body and h2 and returns with all three still open. The caller may
        /// add more to the heading, then must close the h2 and, later, the body div and the
        /// section. Sequence numbers 0 to 6 are used.
        /// </summary>
        private static void OpenSection(RenderTreeBuilder builder, string heading)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "card mb-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-body");
            builder.OpenElement(4, "h2");
            builder.AddAttribute(5, "class", "h5");
            builder.AddContent(6, heading);
        }

        /// <summary>
        /// Uses four sequence numbers starting at sequence and closes its paragraph before
        /// returning.
        /// </summary>
        private static void AddEmptyNote(RenderTreeBuilder builder, int sequence, string id, string text)
        {
            builder.OpenElement(sequence, "p");
            builder.AddAttribute(sequence + 1, "class", "text-muted mb-0");
            builder.AddAttribute(sequence + 2, "id", id);
            builder.AddContent(sequence + 3, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses five sequence numbers and returns with the responsive div and the table open; the
        /// caller closes both after the table body.
        /// </summary>
        private static void OpenTable(RenderTreeBuilder builder, int sequence, string id)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "table-responsive");
            builder.OpenElement(sequence + 2, "table");
            builder.AddAttribute(sequence + 3, "class", "table table-sm table-striped mb-0");
            builder.AddAttribute(sequence + 4, "id", id);
        }

        /// <summary>
        /// Always reserves three sequence numbers, so callers step by 3 (32, 35, 38...). The class
        /// slot is simply skipped when cssClass is null.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, string element, string text, string cssClass)
        {
            builder.OpenElement(sequence, element);
            if (cssClass != null)
            {
                builder.AddAttribute(sequence + 1, "class", cssClass);
            }
            builder.AddContent(sequence + 2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Numbering continues after OpenSection's 0 to 6. The empty note sits at 11 and the table
        /// from 20, so either branch follows the heading without overlapping numbers.
        /// </summary>
        private void RenderDaysSection(RenderTreeBuilder builder)
        {
            OpenSection(builder, L("Per day and method", "Theo ngày và phương thức"));
            // Still inside the open h2, so the zone label shows next to the heading text.
            builder.AddContent(7, " ");
            builder.OpenElement(8, "small");
            builder.AddAttribute(9, "class", "text-muted");
            builder.AddContent(10, "(" + _zoneLabel + ")");
            builder.CloseElement();
            // Closes the h2 left open by OpenSection; the card body div and section stay open
            // until the end of the method.
            builder.CloseElement();

            // No rows appear also when the store could not be read, because the summary then stays
            // empty.
            if (_summary.Days.Count == 0)
            {
                AddEmptyNote(builder, 11, "payments-days-empty", L("No credited top-up yet.", "Chưa có lần nạp nào được cộng."));
            }
            else
            {
                // The header cells at 32 to 44 and the row cells at 52 to 64 follow the
                // three-number step of AddCell.
                OpenTable(builder, 20, "payments-days");
                builder.OpenElement(30, "thead");
                builder.OpenElement(31, "tr");
                AddCell(builder, 32, "th", L("Day", "Ngày"), null);
                AddCell(builder, 35, "th", L("Method", "Phương thức"), null);
                AddCell(builder, 38, "th", L("Top-ups", "Lần nạp"), "text-end");
                AddCell(builder, 41, "th", "VND", "text-end");
                AddCell(builder, 44, "th", L("Coins", "Coin"), "text-end");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(50, "tbody");
                // Each row reuses the same sequence numbers, which is the usual loop pattern; the
                // rows come in the order the summary gives them.
                foreach (PaymentsDay day in _summary.Days)
                {
                    builder.OpenElement(51, "tr");
                    AddCell(builder, 52, "td", day.Day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), null);
                    AddCell(builder, 55, "td", MethodName(day.Method), null);
                    AddCell(builder, 58, "td", Number(day.Count), "text-end");
                    AddCell(builder, 61, "td", Number(day.Vnd), "text-end");
                    AddCell(builder, 64, "td", Number(day.Coins), "text-end");
                    builder.CloseElement();
                }
                // Closes the tbody, the table and the responsive div, in that order.
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the card body div and the section opened by OpenSection.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Follows the same open and close pattern and numbering as RenderDaysSection, with one
        /// more column (Status, at 67).
        /// </summary>
        private void RenderLatestSection(RenderTreeBuilder builder)
        {
            OpenSection(builder, L("Latest top-ups", "Lần nạp gần đây"));
            // Nothing is added to the heading here, so the h2 is closed at once.
            builder.CloseElement();

            if (_latest.Count == 0)
            {
                AddEmptyNote(builder, 11, "payments-latest-empty", L("No top-up yet.", "Chưa có lần nạp nào."));
            }
            else
            {
                OpenTable(builder, 20, "payments-latest");
                builder.OpenElement(30, "thead");
                builder.OpenElement(31, "tr");
                AddCell(builder, 32, "th", L("Time", "Thời gian"), null);
                AddCell(builder, 35, "th", L("Account", "Tài khoản"), null);
                AddCell(builder, 38, "th", L("Method", "Phương thức"), null);
                AddCell(builder, 41, "th", "VND", "text-end");
                AddCell(builder, 44, "th", L("Coins", "Coin"), "text-end");
                AddCell(builder, 47, "th", L("Status", "Trạng thái"), null);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(50, "tbody");
                foreach (BankTopUpPending topUp in _latest)
                {
                    builder.OpenElement(51, "tr");
                    AddCell(builder, 52, "td", LocalTime(topUp), "text-nowrap");
                    AddCell(builder, 55, "td", topUp.Login, null);
                    // The method is fixed to "bank" because every entry comes from the bank top-up
                    // store, so each row shows the VietQR bank transfer name.
                    AddCell(builder, 58, "td", MethodName("bank"), null);
                    AddCell(builder, 61, "td", Number(topUp.AmountVnd), "text-end");
                    AddCell(builder, 64, "td", Number(topUp.Coins), "text-end");
                    AddCell(builder, 67, "td", StatusName(topUp.Status), null);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
