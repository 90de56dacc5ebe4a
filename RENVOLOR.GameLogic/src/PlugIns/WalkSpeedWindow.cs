namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Keeps track of the time budgets a single player's server-executed walking steps
/// accrued within a sliding window.
/// </summary>
internal sealed class WalkSpeedWindow
{
    /// <summary>
    /// The sampling floor of the accrual: steps arriving closer together than this merge
    /// into a single sample.
    /// </summary>
    internal const double MinSampleSpacingMs = 50.0;

    /// <summary>
    /// The dead samples ahead of the live ones are dragged out once they pile past this,
    /// keeping the memory of a long running player bounded.
    /// </summary>
    private const int CompactionThreshold = 64;

    /// <summary>
    /// The samples of the cost until now; the ones ahead of the first active index are no
    /// longer counted into the pace and await the trimming.
    /// </summary>
    private readonly List<Sample> _samples = [];

    /// <summary>
    /// The first sample not yet aged out of the span.
    /// </summary>
    private int _firstActiveIndex;

    /// <summary>
    /// The cumulative cost of every accrued step budget, dead samples included, so the cost
    /// since any sample amounts to the difference of the two.
    /// </summary>
    private double _totalCostMs;

    /// <summary>
    /// The cumulative cost right before the first active sample, i.e. as of the span's
    /// beginning.
    /// </summary>
    private double _baselineCostMs;

    /// <summary>
    /// The samples counted into the pace as of now.
    /// </summary>
    internal int SampleCount => _samples.Count - _firstActiveIndex;

    /// <summary>
    /// Forgets every accrued step budget, so the player starts over clean, e.g. right after
    /// a violation was detected.
    /// </summary>
    public void Clear()
    {
        _samples.Clear();
        _firstActiveIndex = 0;
        _totalCostMs = 0;
        _baselineCostMs = 0;
    }

    /// <summary>
    /// Adds a step budget of the specified cost paid at the specified monotonic time to
    /// the pace, and trims the samples that aged out of the window.
    /// </summary>
    /// <returns>The cost the player paid within the window, including the step budget
    /// just added.</returns>
    public double Add(double nowMs, double costMs, double windowMs)
    {
        // The total grows first, so the sample stores the cumulative cost including this step.
        _totalCostMs += costMs;

        // Steps that arrived in quick succession merge into the newest sample, which keeps
        // its time but carries the cost of all of them.
        var lastIndex = _samples.Count - 1;
        // Only a sample still inside the window is merged into. The merged sample keeps the older
        // time, so the merged cost ages out with its earliest step.
        if (lastIndex >= _firstActiveIndex && nowMs - _samples[lastIndex].TimeMs < MinSampleSpacingMs)
        {
            _samples[lastIndex] = new Sample(_samples[lastIndex].TimeMs, _totalCostMs);
        }
        else
        {
            _samples.Add(new Sample(nowMs, _totalCostMs));
        }

        return GetCost(nowMs, windowMs);
    }

    /// <summary>
    /// Gets the cost the player paid within the window as of the specified monotonic time,
    /// trimming the steps that aged out of it.
    /// </summary>
    public double GetCost(double nowMs, double windowMs)
    {
        // The step budgets still count until the window actually moves past them.
        var cutoffMs = nowMs - windowMs;

        // A sample exactly at the cutoff ages out. The baseline takes its cumulative total, so
        // total minus baseline counts only the live samples.
        while (_firstActiveIndex < _samples.Count && _samples[_firstActiveIndex].TimeMs <= cutoffMs)
        {
            _baselineCostMs = _samples[_firstActiveIndex].TotalCostMs;
            _firstActiveIndex++;
        }

        // Compaction waits for at least 64 dead samples that make up half the list, which keeps
        // RemoveRange rare. The baseline holds totals, not indices, so it survives the shift.
        if (_firstActiveIndex >= CompactionThreshold && _firstActiveIndex * 2 >= _samples.Count)
        {
            _samples.RemoveRange(0, _firstActiveIndex);
            _firstActiveIndex = 0;
        }

        return _totalCostMs - _baselineCostMs;
    }

    private readonly record struct Sample(double TimeMs, double TotalCostMs);
}
