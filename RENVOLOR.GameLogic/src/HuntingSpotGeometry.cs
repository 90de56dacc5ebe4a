using RENVOLOR.DataModel;
using RENVOLOR.GameLogic.Offline;
using System.Collections.Generic;
using RENVOLOR.Pathfinding;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Pure geometry utilities for hunting spots: radius proximity check and lightweight
/// discovery of spots held by active bots.
/// </summary>
internal static class HuntingSpotGeometry
{
    /// <summary>Default radius in tiles around a hunting spot.</summary>
    internal const int DefaultRadius = 12;

    /// <summary>
    /// Two-argument form that uses <see cref="DefaultRadius"/>.
    /// </summary>
    /// <param name="position">Point under evaluation.</param>
    /// <param name="huntingSpots">Spots to check against.</param>
    /// <returns><c>true</c> when at least one spot is within the radius.</returns>
    internal static bool IsWithinAnyRadius(
        Point position,
        IReadOnlyList<HuntingSpot> huntingSpots)
    {
        return IsWithinAnyRadiusCore(position, huntingSpots, DefaultRadius);
    }

    /// <summary>
    /// Returns <c>true</c> when <paramref name="position"/> is within
    /// <paramref name="radius"/> straight-line tiles of any spot.
    /// </summary>
    /// <param name="position">Point under evaluation (typically the character's current position).</param>
    /// <param name="huntingSpots">Spots to check against.</param>
    /// <param name="radius">Radius in tiles.</param>
    /// <returns><c>true</c> when at least one spot is within the radius.</returns>
    internal static bool IsWithinAnyRadius(
        Point position,
        IReadOnlyList<HuntingSpot> huntingSpots,
        int radius)
    {
        return IsWithinAnyRadiusCore(position, huntingSpots, radius);
    }

    /// <summary>
    /// Collects hunting spots on <paramref name="mapNumber"/> from active bots that are
    /// not <paramref name="owner"/> and not in the owner's party.
    /// </summary>
    internal static IReadOnlyList<HuntingSpot> DiscoverNear(
        Player owner,
        IEnumerable<Player> candidates,
        short mapNumber)
    {
        var found = new List<HuntingSpot>();
        foreach (var candidate in candidates)
        {
            if (IsEligibleCandidate(owner, candidate))
            {
                AddSpots(candidate, mapNumber, found);
            }
        }

        return found;
    }

    /// <summary>
    /// Returns <c>true</c> when <paramref name="candidate"/> is an active bot other than
    /// <paramref name="owner"/> and not in the owner's party.
    /// </summary>
    internal static bool IsEligibleCandidate(Player owner, Player candidate)
    {
        // A candidate with no account counts as not a bot.
        if (!ReferenceEquals(owner, candidate)
            && (candidate.Account?.IsBot ?? false)
            && candidate.IsActive())
        {
            return !IsInSameParty(owner, candidate);
        }

        return false;
    }

    private static bool IsInSameParty(Player owner, Player candidate)
    {
        var party = owner.Party;
        // A null owner party never matches, so two players who both lack a party are not treated
        // as party members.
        return party is not null && ReferenceEquals(party, candidate.Party);
    }

    private static void AddSpots(Player candidate, short mapNumber, List<HuntingSpot> spots)
    {
        // Only offline players carry a saved spot. Other bots contribute only their current
        // position.
        if (candidate is OfflinePlayer offline)
        {
            var spot = offline.HuntingSpot;
            if (spot is not null && spot.MapNumber == mapNumber)
            {
                spots.Add(spot);
            }
        }

        // An offline bot can add two entries, its saved spot and its current position, and they
        // may coincide. Duplicates are harmless for the radius check.
        if (candidate.CurrentMap?.Definition.Number == mapNumber)
        {
            spots.Add(new HuntingSpot(candidate.Position, mapNumber));
        }
    }

    private static bool IsWithinAnyRadiusCore(
        Point position,
        IReadOnlyList<HuntingSpot> huntingSpots,
        int radius)
    {
        // Comparing squared distances avoids a square root. With radius 12 the limit is 144, so a
        // spot 7 and 9 tiles away (49 + 81 = 130) counts as inside. A negative radius squares to
        // the same limit as its positive value. An empty list always yields false.
        var radiusSquared = radius * radius;
        foreach (var spot in huntingSpots)
        {
            if (spot.Position.EuclideanDistanceSquaredTo(position) <= radiusSquared)
            {
                return true;
            }
        }

        return false;
    }
}
