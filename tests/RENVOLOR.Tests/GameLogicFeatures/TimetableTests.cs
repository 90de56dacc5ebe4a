/*
 * Checks that the timetable engine, given a time inside an event's window, marks the event active,
 * ends it after its duration and reports the next daily start.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using RENVOLOR.GameLogic.PlugIns.Timetable;

public class TimetableTests
{
    [Fact]
    public void AnEventShowsItsRunningWindowAndTheNextStartAfterIt()
    {
        var now = new DateTime(2026, 12, 13, 10, 5, 0, DateTimeKind.Utc);
        var source = new TimetableSourceItem
        {
            Id = "bc", NameEn = "Blood Castle", DailyTimes = [new TimeOnly(10, 0), new TimeOnly(20, 0)], Duration = TimeSpan.FromMinutes(20),
        };

        // At 10:05 the 10:00 start with a 20-minute duration runs until 10:20, so the next start
        // is 20:00 the same day.
        var entry = TimetableEngine.BuildSnapshot(new TimetableConfiguration(), true, now, [source], [], TimeZoneInfo.Utc).Entries.Single();

        Assert.True(entry.IsActive);
        Assert.Equal(new DateTime(2026, 12, 13, 10, 20, 0, DateTimeKind.Utc), entry.EndsAtUtc);
        Assert.Equal(new DateTime(2026, 12, 13, 20, 0, 0, DateTimeKind.Utc), entry.NextStartUtc);
    }
}
