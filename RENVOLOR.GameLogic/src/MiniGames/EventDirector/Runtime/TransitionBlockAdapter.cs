using System;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.GameLogic.MiniGames.Kanturu;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic.MiniGames.EventDirector.Runtime
{
    /// <summary>
    /// Runtime adapter that fires a transition block's cinematic +
    /// teleport cycle. The <see cref="KanturuTransitionDefinition"/>
    /// carries the destination + timings; the adapter performs:
    /// 1. movement-active during the cinematic.
    /// 2. spectator lock with the phase's state and detail state.
    /// 3. waits for the cinematic duration.
    /// 4. moves every player to the transition's entry point and waits
    ///    for the warp animation.
    /// 5. fires the MapChangeFailed plugin for every player.
    /// </summary>
    internal sealed class TransitionBlockAdapter : IPhaseBlockAdapter
    {
        /// <summary>
        /// Spectator lock callback, invoked with the phase's state and detail state.
        /// </summary>
        private readonly Func<KanturuState, byte, ValueTask> _spectatorLockAsync;
        private readonly Func<Func<RENVOLOR.GameLogic.Player, Task>, ValueTask> _playerWalkAsync;
        private readonly Action _setActiveMovement;
        /// <summary>
        /// The static lambdas capture nothing, so this single delegate instance serves every run
        /// and every player.
        /// </summary>
        private static readonly Func<RENVOLOR.GameLogic.Player, Task> s_legacyDispatch =
            static player => player.InvokeViewPlugInAsync<IMapChangePlugIn>(
                static plugin => plugin.MapChangeFailedAsync()).AsTask();

        public TransitionBlockAdapter(
            Func<KanturuState, byte, ValueTask> spectatorLockAsync,
            Func<Func<RENVOLOR.GameLogic.Player, Task>, ValueTask> playerWalkAsync,
            Action setActiveMovement)
        {
            _spectatorLockAsync = spectatorLockAsync;
            _playerWalkAsync = playerWalkAsync;
            _setActiveMovement = setActiveMovement;
        }

        public KanturuPhaseKind Kind => KanturuPhaseKind.Transition;

        /// <summary>
        /// Run the transition block: movement, lock, cinematic, walk players
        /// to the entry point, dispatch MapChangeFailed.
        /// </summary>
        /// <param name="definition">Validated phase definition for the transition block.</param>
        /// <param name="cancellationToken">Abort signal.</param>
        /// <returns>
        /// <c>true</c> once the transition completed; cancellation throws
        /// an <see cref="OperationCanceledException"/>.
        /// </returns>
        public async Task<bool> RunAsync(KanturuPhaseDefinition definition, CancellationToken cancellationToken)
        {
            // When Transition is null, the entry point and both delays take the defaults of a new
            // KanturuTransitionDefinition.
            var transition = definition.Transition ?? new KanturuTransitionDefinition();

            // 1. Activate movement, then play the cinematic lock.
            _setActiveMovement();
            await _spectatorLockAsync(definition.State, definition.DetailState)
                .ConfigureAwait(false);

            // Cancellation during this wait surfaces as TaskCanceledException, a subclass of
            // OperationCanceledException. A negative duration other than infinite throws
            // ArgumentOutOfRangeException.
            await Task.Delay(transition.CinematicDuration, cancellationToken)
                .ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            // 2. Move all players to the transition's entry point.
            var entry = new Point(transition.EntryPointX, transition.EntryPointY);
            // The walk callback receives no token, so a cancellation during the moves is observed
            // only at the following delay.
            await _playerWalkAsync(player => player.MoveAsync(entry).AsTask())
                .ConfigureAwait(false);
            await Task.Delay(transition.WarpAnimationDelay, cancellationToken)
                .ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            // 3. Dispatch the MapChangeFailed plugin to every player.
            await _playerWalkAsync(s_legacyDispatch)
                .ConfigureAwait(false);

            // A finished run always returns true. Cancellation and failures from the callbacks
            // reach the caller only as exceptions.
            return true;
        }
    }
}
