namespace RENVOLOR.GameLogic;

/// <summary>
/// Extensions to select elements at random by weights.
/// </summary>
public static class WeightedRandomExtensions
{
    /// <summary>
    /// Selects one of the elements at random, each with a chance of its weight in the sum of all weights;
    /// elements without a weight or with a weight of zero or less are never selected.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    /// <param name="elements">The elements.</param>
    /// <param name="weights">The weights, by the index of the elements.</param>
    /// <returns>The selected element.</returns>
    /// <exception cref="ArgumentException">No element has a positive weight.</exception>
    public static T SelectWeightedRandom<T>(this IList<T> elements, int[] weights)
    {
        var count = Math.Min(elements.Count, weights.Length);
        var sum = 0L;
        for (var i = 0; i < count; i++)
        {
            sum += Math.Max(0, weights[i]);
        }

        if (sum <= 0)
        {
            throw new ArgumentException("No element has a positive weight.", nameof(weights));
        }

        var roll = (long)(Rand.NextDouble() * sum);
        for (var i = 0; i < count; i++)
        {
            roll -= Math.Max(0, weights[i]);
            if (roll < 0)
            {
                return elements[i];
            }
        }

        return elements[count - 1];
    }
}
