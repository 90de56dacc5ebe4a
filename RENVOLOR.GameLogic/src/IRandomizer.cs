namespace RENVOLOR.GameLogic;

/// <summary>
/// A source of random numbers.
/// </summary>
public interface IRandomizer
{
    /// <summary>
    /// Gets a random number which is at least <paramref name="min"/> and less than <paramref name="max"/>.
    /// </summary>
    /// <param name="min">The inclusive lower bound.</param>
    /// <param name="max">The exclusive upper bound.</param>
    /// <returns>The random number.</returns>
    int NextInt(int min, int max);

    /// <summary>
    /// Gets a random number between 0.0 and 1.0.
    /// </summary>
    /// <returns>The random number.</returns>
    double NextDouble();

    /// <summary>
    /// Gets <c>true</c> with the given chance.
    /// </summary>
    /// <param name="chance">The chance between 0.0 and 1.0.</param>
    /// <returns><c>true</c> with the given chance.</returns>
    bool NextRandomBool(double chance);

    /// <summary>
    /// Gets <c>true</c> or <c>false</c>, each with half the chance.
    /// </summary>
    /// <returns>The random boolean.</returns>
    bool NextRandomBool();
}
