/*
 * Tests the castle siege context. The first test drives its state from a weekly schedule and has a
 * registered plug-in record each change. The second test checks which NPCs the context spawns and
 * the health the gate gets from its monster definition. Each test builds its own
 * GameLogicTestContext and disposes its game context at the end.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.CastleSiege.NPC;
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
        // Schedule hours are read in the server time zone, so setting it to UTC lets the UTC times
        // below line up with the entries.
        context.GameContext.ServerTimeZone = TimeZoneInfo.Utc;
        context.PlugInManager.RegisterPlugIn<ICastleSiegeStateChangedPlugIn, StateChangeRecorder>();
        var configuration = new BasicModel.CastleSiegeConfiguration { Enabled = true };
        // The schedule reads Siege from Sunday 20:00, End from 22:00 and Remain from Monday 00:00.
        configuration.StateSchedule.Add(new BasicModel.CastleSiegeStateScheduleEntry { DayOfWeek = DayOfWeek.Sunday, Hour = 20, State = CastleSiegeState.Siege });
        configuration.StateSchedule.Add(new BasicModel.CastleSiegeStateScheduleEntry { DayOfWeek = DayOfWeek.Sunday, Hour = 22, State = CastleSiegeState.End });
        configuration.StateSchedule.Add(new BasicModel.CastleSiegeStateScheduleEntry { DayOfWeek = DayOfWeek.Monday, Hour = 0, State = CastleSiegeState.Remain });
        var siege = new CastleSiegeContext(context.GameContext, configuration, new BasicModel.CastleSiegeData());
        // Midnight UTC of that Sunday, the base for the hour offsets below.
        var sunday = new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc);

        // At 20:30 the current entry is the 20:00 Siege, which lasts until the next entry at
        // 22:00.
        await siege.UpdateAsync(sunday.AddHours(20.5));
        Assert.Equal(sunday.AddHours(22), siege.StateEndTimeUtc);
        // At about 22:06 the 22:00 End entry applies, giving the second recorded change.
        await siege.UpdateAsync(sunday.AddHours(22.1));

        var recorder = context.PlugInManager.GetActivePlugInsOf<StateChangeRecorder>().Single();
        // The recorded changes show the context starts in Remain, moves to Siege and then to End,
        // firing one plug-in call per change.
        Assert.Equal([(CastleSiegeState.Remain, CastleSiegeState.Siege), (CastleSiegeState.Siege, CastleSiegeState.End)], recorder.Changes);
        context.GameContext.Dispose();
    }

    [Fact]
    public async Task TheGateSpawnsWithTheMaximumHealthOfItsLoadedMonsterAndTheOtherNpcsAppear()
    {
        var context = new GameLogicTestContext();
        var map = new BasicModel.GameMapDefinition { Number = 30 };
        context.GameContext.Configuration.Maps.Add(map);
        // The siege map must also be in the game configuration, with the siege configuration
        // pointing at it.
        var configuration = new BasicModel.CastleSiegeConfiguration { Enabled = true, CastleSiegeMapDefinition = map };
        // Five definitions in this order: gate, lever, crown and two consecutive switch numbers,
        // each with a maximum health of 1000.
        foreach (short number in new short[] { CastleSiegeGate.MonsterNumber, CastleSiegeLever.MonsterNumber, CastleSiegeCrown.MonsterNumber, CastleSiegeSwitch.FirstMonsterNumber, CastleSiegeSwitch.FirstMonsterNumber + 1 })
        {
            var monster = new BasicModel.MonsterDefinition { Number = number };
            monster.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = new BasicModel.AttributeDefinition(Stats.MaximumHealth.Id, "Maximum Health", string.Empty), Value = 1000 });
            // Only the gate definition is marked as persisted to the database.
            configuration.NpcDefinitions.Add(new BasicModel.CastleSiegeNpcDefinition { MonsterDefinition = monster, InstanceId = 1, IsPersistedToDatabase = number == CastleSiegeGate.MonsterNumber, SpawnX = (byte)(80 + number - 216), SpawnY = 100 });
        }

        var siege = new CastleSiegeContext(context.GameContext, configuration, new RENVOLOR.DataModel.Entities.CastleSiegeData());
        // The controller is initialised before the first update, which then spawns the NPCs.
        siege.NpcController.Initialize();
        await siege.UpdateAsync(DateTime.UtcNow);

        var spawned = siege.NpcController.Npcs.Select(npc => npc.SpawnedInstance).ToList();
        // The gate's maximum health comes from its monster's attribute, here 1000.
        Assert.Equal(1000, Assert.IsType<CastleSiegeGate>(spawned[0]).MaximumHealth);
        // The spawned NPCs follow the order of the definitions, and each one gets its specific NPC
        // type.
        Assert.Collection(spawned.Skip(1), npc => Assert.IsType<CastleSiegeLever>(npc), npc => Assert.IsType<CastleSiegeCrown>(npc), npc => Assert.IsType<CastleSiegeSwitch>(npc), npc => Assert.IsType<CastleSiegeSwitch>(npc));
        context.GameContext.Dispose();
    }

    [PlugIn]
    [Guid("6E0F4B1C-2A3D-4C5E-8F70-91A2B3C4D5E6")]
    public sealed class StateChangeRecorder : ICastleSiegeStateChangedPlugIn
    {
        public List<(CastleSiegeState Previous, CastleSiegeState Current)> Changes { get; } = [];

        public ValueTask CastleSiegeStateChangedAsync(IGameContext gameContext, CastleSiegeContext castleSiege, CastleSiegeState previousState)
        {
            // The previous state comes from the argument and the current one from the context,
            // which already holds the new state when the plug-in runs.
            this.Changes.Add((previousState, castleSiege.CurrentState));
            return ValueTask.CompletedTask;
        }
    }
}
