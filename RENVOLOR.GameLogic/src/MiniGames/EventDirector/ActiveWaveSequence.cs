using RENVOLOR.GameLogic.MiniGames.Kanturu;
using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.MiniGames.EventDirector
{
    /// <summary>
    /// Tracks per-wave TimeLimit deadlines keyed by
    /// KanturuWaveGroup. The first time a group with a non-null TimeLimit
    /// is observed, its deadline is computed and cached. Subsequent
    /// queries return the time remaining until the cached deadline.
    /// Definitions without a group return their own TimeLimit. Returns null
    /// when a grouped definition has no TimeLimit and its group has no deadline yet.
    /// </summary>
    internal sealed class ActiveWaveSequence
    {
        private readonly Func<DateTime> clock;
        private readonly Dictionary<KanturuWaveGroup, DateTime> InnerDictionary = new Dictionary<KanturuWaveGroup, DateTime>();

        public ActiveWaveSequence(Func<DateTime> clock = null)
        {
            this.clock = clock ?? (() => DateTime.UtcNow);
        }

        public TimeSpan? Resolve(KanturuPhaseDefinition definition)
        {
            if (definition.TimeLimitGroup is { } group)
            {
                return GetOrStart(definition, group);
            }

            return definition.TimeLimit;
        }

        private TimeSpan? GetOrStart(KanturuPhaseDefinition definition, KanturuWaveGroup group)
        {
            if (InnerDictionary.TryGetValue(group, out var deadline))
            {
                // Once a group has a deadline, every definition in it shares that deadline and its
                // own TimeLimit is ignored. The result goes negative after the deadline passes.
                return deadline - clock();
            }

            if (definition.TimeLimit is not { } timeLimit)
            {
                // Nothing is cached here, so a later definition in the same group that has a
                // TimeLimit still starts the deadline.
                return null;
            }

            var newDeadline = clock() + timeLimit;
            InnerDictionary[group] = newDeadline;
            // The first caller gets the full limit. With a 5-minute limit, a query 2 minutes later
            // returns 3 minutes.
            return timeLimit;
        }
    }
}
