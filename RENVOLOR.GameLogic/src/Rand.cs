namespace RENVOLOR.GameLogic;

/// <summary>
/// The shared randomizer of the game logic.
/// </summary>
public static class Rand
{
    private static readonly IRandomizer Instance = new SharedRandomizer();

    /// <summary>
    /// Gets the shared randomizer.
    /// </summary>
    /// <returns>The randomizer.</returns>
    public static IRandomizer GetRandomizer() => Instance;

    /// <inheritdoc cref="IRandomizer.NextInt"/>
    public static int NextInt(int min, int max) => Instance.NextInt(min, max);

    /// <inheritdoc cref="IRandomizer.NextDouble"/>
    public static double NextDouble() => Instance.NextDouble();

    /// <inheritdoc cref="IRandomizer.NextRandomBool(double)"/>
    public static bool NextRandomBool(double chance) => Instance.NextRandomBool(chance);

    /// <inheritdoc cref="IRandomizer.NextRandomBool()"/>
    public static bool NextRandomBool() => Instance.NextRandomBool();

    /// <summary>
    /// Selects a random element of the list.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    /// <param name="list">The list, which must not be empty.</param>
    /// <param name="randomizer">The randomizer.</param>
    /// <returns>The selected element.</returns>
    public static T SelectRandom<T>(this IReadOnlyList<T> list, IRandomizer randomizer) => list[randomizer.NextInt(0, list.Count)];

    private sealed class SharedRandomizer : IRandomizer
    {
        public int NextInt(int min, int max) => max <= min ? min : Random.Shared.Next(min, max);

        public double NextDouble() => Random.Shared.NextDouble();

        public bool NextRandomBool(double chance) => chance >= 1.0 || Random.Shared.NextDouble() < chance;

        public bool NextRandomBool() => Random.Shared.Next(2) == 0;
    }
}
