/*
 * Renders a dashboard card that plots online-player samples from the injected OnlinePlayerHistory
 * as an SVG area and line chart, followed by hour labels and the current, peak and low counts. The
 * component subscribes to the history's SampleAdded event on initialization and unsubscribes on
 * disposal, and each event schedules a re-render. Every render asks OnlinePlayerChart.Create for
 * fresh geometry from the latest samples and the current UTC time. When Create returns null, a
 * "collecting data" message takes the chart's place.
 */
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>
/// Chart of the recent number of online players, with the current, peak and
/// low value of the sampled window.
/// </summary>
[Authorize]
public class OnlinePlayersChart : ComponentBase, IDisposable
{
    /// <summary>
    /// Added as a valueless attribute on every rendered element, so stylesheet rules scoped to this
    /// attribute match only this component's markup.
    /// </summary>
    private const string CssScope = "b-4lkv407z97";
    /// <summary>
    /// Coordinate space of the SVG viewBox: the point strings from OnlinePlayerChart are drawn in
    /// this 600 by 160 space, and the grid lines below use the same numbers.
    /// </summary>
    private const int ChartWidth = 600;
    private const int ChartHeight = 160;

    [Inject]
    public OnlinePlayerHistory History { get; set; } = default!;

    /// <summary>
    /// Detaching the handler matters because the event holds a reference to this component; without
    /// it, later samples would keep calling StateHasChanged on a component that has left the page.
    /// </summary>
    public void Dispose()
        => History.SampleAdded -= OnSampleAdded;

    protected override void OnInitialized()
    {
        base.OnInitialized();

        History.SampleAdded += OnSampleAdded;
    }

    /// <summary>
    /// The event may be raised off the renderer's thread, so the re-render is dispatched through
    /// InvokeAsync; the returned task is discarded.
    /// </summary>
    private void OnSampleAdded(object? sender, EventArgs e)
        => _ = InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card h-100");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-header d-flex flex-wrap justify-content-between align-items-center gap-2");
        builder.AddAttribute(5, CssScope);
        builder.OpenElement(6, "h2");
        builder.AddAttribute(7, "class", "h6 mb-0");
        builder.AddAttribute(8, CssScope);
        builder.AddContent(9, Resources.DashboardOnlineHistory);
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n        ");
        builder.OpenElement(11, "small");
        builder.AddAttribute(12, "class", "text-body-secondary");
        builder.AddAttribute(13, CssScope);
        // The cast truncates, so an interval of 90 seconds would be shown as 1 minute.
        var intervalMinutes = (int)OnlinePlayerHistory.SampleInterval.TotalMinutes;
        builder.AddContent(14, string.Format(Resources.DashboardSampleInterval, intervalMinutes));
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(15, "\n    ");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "card-body");
        builder.AddAttribute(18, CssScope);

        // Geometry is rebuilt on every render rather than cached, so the plotted window moves with
        // the current time whenever the card re-renders.
        var chart = OnlinePlayerChart.Create(History.GetSamples(), DateTime.UtcNow);
        if (chart is not null)
        {
            builder.OpenElement(19, "svg");
            builder.AddAttribute(20, "class", "online-chart");
            builder.AddAttribute(21, "role", "img");
            builder.AddAttribute(22, "aria-label", string.Format(Resources.DashboardOnlineHistoryDescription, chart.Current, chart.Peak, chart.Low));
            builder.AddAttribute(23, "viewBox", $"0 0 {ChartWidth} {ChartHeight}");
            // With "none" the drawing stretches to the container's width and height independently;
            // the non-scaling-stroke setting on the grid and line keeps their stroke widths
            // unaffected by that stretch.
            builder.AddAttribute(24, "preserveAspectRatio", "none");
            builder.AddAttribute(25, CssScope);

            // Three horizontal grid lines at the quarter heights: 160 * 1 / 4 = 40, then 80 and
            // 120, all in integer arithmetic.
            for (var gridLine = 1; gridLine <= 3; gridLine++)
            {
                var y = ChartHeight * gridLine / 4;
                builder.OpenElement(26, "line");
                builder.AddAttribute(27, "class", "online-chart-grid");
                builder.AddAttribute(28, "x1", "0");
                builder.AddAttribute(29, "y1", y);
                builder.AddAttribute(30, "x2", ChartWidth);
                builder.AddAttribute(31, "y2", y);
                builder.AddAttribute(32, "vector-effect", "non-scaling-stroke");
                builder.AddAttribute(33, CssScope);
                builder.CloseElement();
            }

            // The filled area is emitted before the line because later SVG elements paint on top,
            // which keeps the line visible over the fill.
            builder.OpenElement(34, "polygon");
            builder.AddAttribute(35, "class", "online-chart-area");
            builder.AddAttribute(36, "points", chart.AreaPoints);
            builder.AddAttribute(37, CssScope);
            builder.CloseElement();
            builder.AddMarkupContent(38, "\n                ");
            builder.OpenElement(39, "polyline");
            builder.AddAttribute(40, "class", "online-chart-line");
            builder.AddAttribute(41, "points", chart.LinePoints);
            builder.AddAttribute(42, "vector-effect", "non-scaling-stroke");
            builder.AddAttribute(43, CssScope);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(44, "\n            ");
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "d-flex justify-content-between small text-body-secondary");
            builder.AddAttribute(47, "aria-hidden", "true");
            builder.AddAttribute(48, CssScope);
            // Labels count down from the history window's whole hours in steps of six and stop
            // before zero, then "now" is appended: a 24-hour window would give 24, 18, 12, 6, now,
            // and a 20-hour window 20, 14, 8, 2, now. The flex layout spaces the labels evenly
            // whatever their values.
            for (var hoursAgo = (int)OnlinePlayerHistory.Window.TotalHours; hoursAgo > 0; hoursAgo -= 6)
            {
                builder.OpenElement(49, "span");
                builder.AddAttribute(50, CssScope);
                builder.AddContent(51, string.Format(Resources.DashboardHoursAgo, hoursAgo));
                builder.CloseElement();
            }

            builder.OpenElement(52, "span");
            builder.AddAttribute(53, CssScope);
            builder.AddContent(54, Resources.DashboardNow);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(55, "\n            ");
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "d-flex flex-wrap gap-4 small text-body-secondary mt-2");
            builder.AddAttribute(58, CssScope);

            // Current, peak and low come from the same chart object as the aria-label, so the
            // visible figures and the screen-reader text agree.
            builder.OpenElement(59, "span");
            builder.AddAttribute(60, CssScope);
            builder.AddContent(61, Resources.DashboardCurrent);
            builder.AddContent(62, " ");
            builder.OpenElement(63, "strong");
            builder.AddAttribute(64, "class", "text-body");
            builder.AddAttribute(65, CssScope);
            builder.AddContent(66, chart.Current);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(67, "\n                ");
            builder.OpenElement(68, "span");
            builder.AddAttribute(69, CssScope);
            builder.AddContent(70, Resources.DashboardPeak);
            builder.AddContent(71, " ");
            builder.OpenElement(72, "strong");
            builder.AddAttribute(73, "class", "text-body");
            builder.AddAttribute(74, CssScope);
            builder.AddContent(75, chart.Peak);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(76, "\n                ");
            builder.OpenElement(77, "span");
            builder.AddAttribute(78, CssScope);
            builder.AddContent(79, Resources.DashboardLow);
            builder.AddContent(80, " ");
            builder.OpenElement(81, "strong");
            builder.AddAttribute(82, "class", "text-body");
            builder.AddAttribute(83, CssScope);
            builder.AddContent(84, chart.Low);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(85, "p");
            builder.AddAttribute(86, "class", "text-body-secondary mb-0");
            builder.AddAttribute(87, CssScope);
            builder.AddContent(88, Resources.DashboardCollectingData);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
