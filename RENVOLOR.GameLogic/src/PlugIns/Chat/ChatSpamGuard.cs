/*
 * Keeps one sender's recent chat lines in a time-ordered queue and decides whether a new line
 * stays within the line-rate and repeat limits. Accepted lines are recorded; rejected ones are
 * not, so a block lifts as accepted entries age out of the window.
 */
namespace RENVOLOR.GameLogic.PlugIns.Chat;

public sealed class ChatSpamGuard
{
    private readonly object _lock = new();
    private readonly Queue<(DateTime Time, string Text)> _recent = new();

    public bool TryAccept(string text, DateTime nowUtc, ChatSpamLimits limits)
    {
        string normalized = Normalize(text);
        lock (_lock)
        {
            // Prunes with the longer window so that entries still needed by either check survive.
            TimeSpan window = limits.RepeatWindow > limits.LineWindow ? limits.RepeatWindow : limits.LineWindow;
            while (_recent.Count > 0 && nowUtc - _recent.Peek().Time > window)
                _recent.Dequeue();

            if (limits.MaximumLines > 0 &&
                _recent.Count(r => nowUtc - r.Time <= limits.LineWindow) >= limits.MaximumLines)
                return false;

            // Repeats compare trimmed, lower-cased text, so "Hi " and "hi" count as the same line.
            if (limits.MaximumRepeats > 0 &&
                _recent.Count(r => nowUtc - r.Time <= limits.RepeatWindow && r.Text == normalized) >= limits.MaximumRepeats)
                return false;

            _recent.Enqueue((nowUtc, normalized));
            return true;
        }
    }

    private static string Normalize(string text) => text.Trim().ToLowerInvariant();
}
