namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// Stable per-party colours: each distinct <c>PartyMaster</c> account gets an HSL hue that is a
/// <em>pure function of the name</em> — so it never flickers between page loads and never depends
/// on display order.
/// </summary>
public static class PartyColorHelper
{
    /// <summary>The CSS <c>hsl(…)</c> colour for <paramref name="partyMaster"/>, stable across loads.</summary>
    public static string GetPartyColor(string partyMaster)
    {
        // Upper-casing gives "acme" and "ACME" one colour. string.GetHashCode is randomized per
        // process, so it would not stay stable.
        uint hash = Fnv1aUpperInvariant(partyMaster);

        // Hue falls in 0–359. Different names can still share a hue.
        uint hue = hash % 360u;

        return $"hsl({hue}, 45%, 45%)";
    }

    /// <summary>32-bit FNV-1a over the <see cref="char.ToUpperInvariant"/> of each char — deterministic across .NET versions and platforms.</summary>
    internal static uint Fnv1aUpperInvariant(string value)
    {
        const uint offsetBasis = 2166136261;
        const uint prime = 16777619;

        uint hash = offsetBasis;
        foreach (char c in value)
        {
            hash ^= char.ToUpperInvariant(c);
            // Relies on unsigned wrap-around, which would throw in a checked context.
            hash *= prime;
        }

        return hash;
    }
}
