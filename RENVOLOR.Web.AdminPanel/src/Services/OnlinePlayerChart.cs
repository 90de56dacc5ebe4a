using System.Globalization;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The shapes and values of the online player chart, in the 600 x 160 view box of the dashboard chart.
/// </summary>
/// <param name="Current">The player count of the newest sample.</param>
/// <param name="Peak">The highest player count of the window.</param>
/// <param name="Low">The lowest player count of the window.</param>
/// <param name="LinePoints">The points of the line, as SVG "x,y" pairs.</param>
/// <param name="AreaPoints">The points of the area below the line, closed at the bottom.</param>
public sealed record OnlinePlayerChart(int Current, int Peak, int Low, string LinePoints, string AreaPoints)
{
    private const int Width = 600;
    private const int Height = 160;

    /// <summary>
    /// Creates the chart of the samples within <see cref="OnlinePlayerHistory.Window"/> before <paramref name="now"/>.
    /// </summary>
    /// <param name="samples">The samples, oldest first.</param>
    /// <param name="now">The current time, at the right edge of the chart.</param>
    /// <returns>The chart, or <c>null</c> while there are fewer than two samples to draw a line between.</returns>
    public static OnlinePlayerChart? Create(IReadOnlyList<PlayerCountSample> samples, DateTime now)
    {
        var shown = samples.Where(s => s.Timestamp >= now - OnlinePlayerHistory.Window).ToList();
        if (shown.Count < 2)
        {
            return null;
        }

        var peak = shown.Max(s => s.PlayerCount);
        var low = shown.Min(s => s.PlayerCount);

        // The top of the chart is the peak; an empty server keeps a scale of one player.
        var scale = Math.Max(peak, 1);
        var points = shown.Select(s =>
        {
            var x = Width * (1 - ((now - s.Timestamp).TotalSeconds / OnlinePlayerHistory.Window.TotalSeconds));
            var y = Height - (Height * (double)s.PlayerCount / scale);
            return string.Create(CultureInfo.InvariantCulture, $"{x:0.#},{y:0.#}");
        }).ToList();

        var line = string.Join(' ', points);
        var firstX = points[0][..points[0].IndexOf(',')];
        var lastX = points[^1][..points[^1].IndexOf(',')];
        var area = $"{firstX},{Height} {line} {lastX},{Height}";
        return new OnlinePlayerChart(shown[^1].PlayerCount, peak, low, line, area);
    }
}
