namespace RENVOLOR.GameLogic.MiniGames.Kanturu;

/// <summary>
/// Finds the health phase of the Nightmare which its health has reached.
/// </summary>
public static class KanturuHpPhaseHelper
{
    /// <summary>
    /// Gets the number (starting at 1) of the last health phase whose threshold the health has reached; 0 for none.
    /// </summary>
    /// <param name="hpPhases">The health phases, ordered by falling threshold.</param>
    /// <param name="healthPercent">The health of the Nightmare in percent of its maximum.</param>
    public static int GetReachedPhase(IList<KanturuNightmareHpPhase> hpPhases, float healthPercent)
    {
        var reached = 0;
        for (var i = 0; i < hpPhases.Count; i++)
        {
            if (healthPercent <= hpPhases[i].HealthPercent)
            {
                reached = i + 1;
            }
        }

        return reached;
    }

    /// <summary>
    /// Determines whether the reached phase comes after the current one; a phase runs once and never again after a later one.
    /// </summary>
    /// <param name="reachedPhase">The reached phase.</param>
    /// <param name="currentPhase">The phase which ran last.</param>
    public static bool IsNewPhase(int reachedPhase, int currentPhase) => reachedPhase > currentPhase;
}
