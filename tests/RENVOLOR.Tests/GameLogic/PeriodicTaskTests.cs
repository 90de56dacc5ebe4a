/*
 * Checks that a game context runs an active periodic task plug-in by itself. The recorder
 * completes a task source with the game context it was run with. The test waits on that task for
 * at most ten seconds.
 */
using System.Runtime.InteropServices;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Tests.GameLogic;

public class PeriodicTaskTests
{
    [Fact]
    public async Task TheGameContextRunsTheActivePeriodicTaskPlugIn()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IPeriodicTaskPlugIn, TaskRecorder>();
        var recorder = context.PlugInManager.GetActivePlugInsOf<TaskRecorder>().Single();

        // The wait is bounded so a plug-in that never runs fails the test instead of hanging it.
        var executedWith = await recorder.Executed.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Same(context.GameContext, executedWith);
        context.GameContext.Dispose();
    }

    [PlugIn]
    [Guid("5C7E1A2B-3D4F-4E60-8A9B-0C1D2E3F4A5B")]
    public sealed class TaskRecorder : IPeriodicTaskPlugIn
    {
        /// <summary>
        /// RunContinuationsAsynchronously keeps the test's continuation off the thread that calls
        /// ExecuteTaskAsync.
        /// </summary>
        public TaskCompletionSource<GameContext> Executed { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public ValueTask ExecuteTaskAsync(GameContext gameContext)
        {
            // TrySetResult lets later runs pass without throwing once the first has set the
            // result.
            this.Executed.TrySetResult(gameContext);
            return ValueTask.CompletedTask;
        }

        public void ForceStart()
        {
        }
    }
}
