/*
 * Drives a castle siege context through a weekly state schedule and records each state change
 * reported to the registered plug-ins.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class CastleSiegeTests
{
    [Fact]
    public async Task TheScheduleChangesTheSiegeStateAndFiresTheStateChangedPlugIns()
    {
        var context = new GameLogicTestContext();
        // With the server time zone set to UTC, the hours in the schedule are UTC hours.
        context.GameContext.ServerTimeZone = TimeZoneInfo.Utc;
        context.PlugInManager.RegisterPlugIn<ICastleSiegeStateChangedPlugIn, StateChangeRecorder>();
        var configuration = new BasicModel.CastleSiegeConfiguration { Enabled = true };
        // The schedule is siege from Sunday 20:00, end from Sunday 22:00 and remain from Monday
        // 00:00.
        configuration.StateSchedule.Add(new BasicModel.CastleSiegeStateScheduleEntry { DayOfWeek = DayOfWeek.Sunday, Hour = 20, State = CastleSiegeState.Siege });
        configuration.StateSchedule.Add(new BasicModel.CastleSiegeStateScheduleEntry { DayOfWeek = DayOfWeek.Sunday, Hour = 22, State = CastleSiegeState.End });
        configuration.StateSchedule.Add(new BasicModel.CastleSiegeStateScheduleEntry { DayOfWeek = DayOfWeek.Monday, Hour = 0, State = CastleSiegeState.Remain });
        var siege = new CastleSiegeContext(context.GameContext, configuration, new BasicModel.CastleSiegeData());
        // 13 December 2026 is a Sunday, at midnight UTC.
        var sunday = new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc);

        // 20:30 falls in the siege window, so that state ends at the next entry, 22:00.
        await siege.UpdateAsync(sunday.AddHours(20.5));
        Assert.Equal(sunday.AddHours(22), siege.StateEndTimeUtc);
        // Moving on to 22:06 crosses into End; the recorder must then hold Remain to Siege, then
        // Siege to End, in that order.
        await siege.UpdateAsync(sunday.AddHours(22.1));

        // The instance the plug-in manager activated is the one that received the calls, so its
        // list is the one read.
        var recorder = context.PlugInManager.GetActivePlugInsOf<StateChangeRecorder>().Single();
        Assert.Equal([(CastleSiegeState.Remain, CastleSiegeState.Siege), (CastleSiegeState.Siege, CastleSiegeState.End)], recorder.Changes);
        // The game context is disposed by hand at the end of the test.
        context.GameContext.Dispose();
    }

    [PlugIn]
    [Guid("6E0F4B1C-2A3D-4C5E-8F70-91A2B3C4D5E6")]
    public sealed class StateChangeRecorder : ICastleSiegeStateChangedPlugIn
    {
        /// <summary>
        /// Holds pairs of the previous and the current state, in the order the notifications came
        /// in.
        /// </summary>
        public List<(CastleSiegeState Previous, CastleSiegeState Current)> Changes { get; } = [];

        public ValueTask CastleSiegeStateChangedAsync(IGameContext gameContext, CastleSiegeContext castleSiege, CastleSiegeState previousState)
        {
            // The current state is read from the siege context at the moment of the notification.
            this.Changes.Add((previousState, castleSiege.CurrentState));
            return ValueTask.CompletedTask;
        }
    }
}
