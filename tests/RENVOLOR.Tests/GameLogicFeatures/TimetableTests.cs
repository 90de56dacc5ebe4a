/*
 * Tests the timetable engine's snapshot of scheduled and live events, and the event alert engine
 * that reads that snapshot. The time is always passed in explicitly and the zone is UTC, so
 * results do not depend on the machine's clock or zone. The alert test keeps sent-alert keys in a
 * file store inside a temporary directory, and those keys stop repeat alerts.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.EventAlerts;
using RENVOLOR.GameLogic.PlugIns.Timetable;

public class TimetableTests
{
    [Fact]
    public void AnEventShowsItsRunningWindowAndTheNextStartAfterIt()
    {
        // 10:05 falls inside the 10:00 run. With a 20-minute Duration that run ends at 10:20, and
        // the next start is 20:00 the same day.
        var now = new DateTime(2026, 12, 13, 10, 5, 0, DateTimeKind.Utc);
        var source = new TimetableSourceItem
        {
            Id = "bc", NameEn = "Blood Castle", DailyTimes = [new TimeOnly(10, 0), new TimeOnly(20, 0)], Duration = TimeSpan.FromMinutes(20),
        };

        var entry = TimetableEngine.BuildSnapshot(new TimetableConfiguration(), true, now, [source], [], TimeZoneInfo.Utc).Entries.Single();

        Assert.True(entry.IsActive);
        Assert.Equal(new DateTime(2026, 12, 13, 10, 20, 0, DateTimeKind.Utc), entry.EndsAtUtc);
        Assert.Equal(new DateTime(2026, 12, 13, 20, 0, 0, DateTimeKind.Utc), entry.NextStartUtc);
    }

    [Fact]
    public void ALiveEventWithoutAKnownStartGetsOneStartAlertPerRun()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var store = new EventAlertStore(Path.Combine(dir, "alerts.json"));
            var config = new EventAlertsConfiguration { Enabled = true };
            // The event has no DailyTimes, only IsLiveNow, so there is no scheduled start to base
            // an alert on.
            var source = new TimetableSourceItem { Id = "event-lms", NameEn = "Last Man Standing", Duration = TimeSpan.FromMinutes(20), IsLiveNow = true };
            // Builds a snapshot at the given time and collects the alerts due from it. Each due
            // alert is recorded as sent under its SentKey, so later calls see it.
            IReadOnlyList<EventAlertCandidate> Due(DateTime at)
            {
                var snapshot = TimetableEngine.BuildSnapshot(new TimetableConfiguration(), true, at, [source], [], TimeZoneInfo.Utc);
                var due = EventAlertsEngine.CollectDueAlerts(config, store, snapshot, at);
                foreach (var candidate in due) store.RecordSent(new EventAlertSentLog { SentKey = candidate.SentKey, SentAtUtc = at });
                return due;
            }

            var now = DateTime.UtcNow;
            Assert.Single(Due(now));
            // One minute later the same run is still live and its key is already recorded, so no
            // alert is due.
            Assert.Empty(Due(now.AddMinutes(1)));
            // A day later is a new run, so exactly one alert is due again.
            Assert.Single(Due(now.AddDays(1)));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
