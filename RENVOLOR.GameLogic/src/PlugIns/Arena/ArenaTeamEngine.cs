namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// The pure team-match core: queue groups in, equal teams out.
/// </summary>
/// <remarks>
/// Groups are taken in queue order and placed on the smaller side, or on the other side when they don't fit there;
/// a group is never split. The rules:
/// <list type="bullet">
/// <item><description>teams shorter than the full team size form only once the queue front waited long;</description></item>
/// <item><description>each side needs at least the minimum size;</description></item>
/// <item><description>the sides must come out equal, otherwise the queue keeps waiting.</description></item>
/// </list>
/// The returned groups are removed from the queue; the rest keep waiting.
/// </remarks>
public static class ArenaTeamEngine
{
    /// <summary>A queued group: the members it entered with, when it entered, and its rating.</summary>
    public sealed record Group(IReadOnlyList<string> Logins, long JoinOrder, int Rating);

    /// <summary>A formed match: the two equal sides, by login.</summary>
    public sealed record Match(IReadOnlyList<string> TeamA, IReadOnlyList<string> TeamB);

    /// <summary>
    /// Pairs the oldest groups into two teams. Returns <c>null</c> when no fair match can be formed yet.
    /// </summary>
    public static Match? FormTeams(List<Group> queue, int teamSize, int minSize, bool frontWaitedLong)
    {
        ArgumentNullException.ThrowIfNull(queue);
        // Empty groups and groups larger than a team are never placed, and so are never removed
        // from the queue. The rest are taken oldest first.
        var ordered = queue.Where(g => g.Logins.Count > 0 && g.Logins.Count <= teamSize)
            .OrderBy(g => g.JoinOrder).ToList();
        var present = ordered.Sum(g => g.Logins.Count);
        if (present < minSize * 2)
        {
            return null; // Not enough for two teams of the minimum size.
        }

        // Example: team size 5 with 7 players present gives size 3.
        var size = Math.Min(teamSize, present / 2);
        // Short teams wait until the front of the queue has waited long.
        if (size < teamSize && !frontWaitedLong)
        {
            return null;
        }

        // Reached only when teamSize is below minSize, since present / 2 is already at least
        // minSize here.
        if (size < minSize)
        {
            return null;
        }

        var teamA = new List<Group>();
        var teamB = new List<Group>();
        var countA = 0;
        var countB = 0;

        foreach (var group in ordered)
        {
            // On a tie the group goes to side A.
            var wantsA = countA <= countB;
            var target = wantsA ? teamA : teamB;
            var targetCount = wantsA ? countA : countB;
            if (targetCount + group.Logins.Count <= size)
            {
                target.Add(group);
                if (wantsA) countA += group.Logins.Count; else countB += group.Logins.Count;
            }
            else
            {
                // Overflow: the queue order holds — fill the other side, never pair unequal sides.
                var other = wantsA ? teamB : teamA;
                var otherCount = wantsA ? countB : countA;
                // A group that fits neither side is skipped but stays queued; later, smaller
                // groups can still fill the sides.
                if (otherCount + group.Logins.Count <= size)
                {
                    other.Add(group);
                    if (wantsA) countB += group.Logins.Count; else countA += group.Logins.Count;
                }
            }

            // Stop once both sides are full, leaving later groups queued.
            if (countA >= size && countB >= size)
            {
                break;
            }
        }

        // Example: with size 3, groups of 3 and then 2 give A=3 and B=2. The sides are unequal, so
        // nothing forms and the queue is left untouched.
        if (countA < minSize || countB < minSize || countA != countB)
        {
            return null;
        }

        foreach (var group in teamA.Concat(teamB))
        {
            queue.Remove(group);
        }

        return new Match(
            teamA.SelectMany(g => g.Logins).ToList(),
            teamB.SelectMany(g => g.Logins).ToList());
    }

    /// <summary>
    /// Scores a live match: <c>null</c> while it continues, otherwise decided with the sign of side A's lead
    /// (zero on a draw).
    /// </summary>
    public static (bool Decided, int Sign)? Outcome(int scoreA, int scoreB, int killsToWin, bool timeUp)
    {
        // Example: with 10 kills to win, a score of 10 to 7 gives (true, 1), and time running out
        // at 4 to 4 gives (true, 0).
        if (scoreA >= killsToWin || scoreB >= killsToWin || timeUp)
        {
            return (true, Math.Sign(scoreA - scoreB));
        }

        return null;
    }
}
