namespace RENVOLOR.GameLogic.PlayerActions.Skills
{
    using System.Threading;

    /// <summary>
    /// Cancellation token with an additional extra-target parameter.
    /// </summary>
    public class SkillCancellationTokenSource : CancellationTokenSource
    {
        /// <summary>
        /// Gets the explicit target id.
        /// </summary>
        public ushort? ExplicitTargetId { get; private set; }

        /// <summary>
        /// Cancels the skill loop and provides the explicit target.
        /// </summary>
        /// <param name="extraTarget">The extra target handle.</param>
        public void CancelWithExtraTarget(ushort? extraTarget)
        {
            // The target is set before Cancel because registered callbacks run inside Cancel and
            // would otherwise read the previous value.
            this.ExplicitTargetId = extraTarget;
            this.Cancel();
        }
    }
}
