using System;
using System.Collections.Generic;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Compact structural representation of a Mu Rummy card (24 cards total: 3 colors x 8 numbers).
/// </summary>
public readonly record struct MuRummyCard(byte Color, byte Number);

/// <summary>
/// State container of an active Mu Rummy character session.
/// </summary>
public sealed class MuRummyGameState
{
    /// <summary>
    /// Cards are drawn from index 0, so the front of the list is the top of the deck.
    /// </summary>
    public List<MuRummyCard> Deck { get; set; } = new();
    public List<MuRummyCard> Hand { get; set; } = new();
    /// <summary>
    /// This is a running total across melds, and TryPlayMeld only ever adds to it.
    /// </summary>
    public int Score { get; set; }
}

/// <summary>
/// Pure stateless mathematical optimizer and hand-checker engine for Mu Rummy minigame.
/// </summary>
public static class MuRummyEngine
{
    /// <summary>
    /// Initializes a fresh Mu Rummy deck, executes standard Fisher-Yates shuffle, and deals first hand of 5 cards.
    /// </summary>
    public static MuRummyGameState CreateNewGame(Func<int, int> shuffleNextInt)
    {
        // For argument n the delegate must return a value in [0, n), or the swap below throws from
        // the list indexer.
        ArgumentNullException.ThrowIfNull(shuffleNextInt);

        var deck = new List<MuRummyCard>(24);
        // The deck gets one card per color and number, so no two cards in it are equal.
        for (byte color = 1; color <= 3; color++)
        {
            for (byte number = 1; number <= 8; number++)
            {
                deck.Add(new MuRummyCard(color, number));
            }
        }

        // Fisher-Yates shuffling pass
        for (int i = deck.Count - 1; i > 0; i--)
        {
            int swapIdx = shuffleNextInt(i + 1);
            (deck[i], deck[swapIdx]) = (deck[swapIdx], deck[i]);
        }

        var state = new MuRummyGameState { Deck = deck };
        // Deals 5 of the 24 cards, which leaves 19 in the deck.
        RefillHand(state);
        return state;
    }

    /// <summary>
    /// Refills deck reserve back into hand up to capacity of 5.
    /// </summary>
    public static void RefillHand(MuRummyGameState state)
    {
        ArgumentNullException.ThrowIfNull(state);
        // Once the deck is empty the hand is no longer topped up and can drop below 5 cards.
        while (state.Hand.Count < 5 && state.Deck.Count > 0)
        {
            state.Hand.Add(state.Deck[0]);
            state.Deck.RemoveAt(0);
        }
    }

    /// <summary>
    /// Analyzes 3 target cards to determine the scored combination (triple of distinct colors or run; 0 otherwise).
    /// </summary>
    public static int EvaluateMeldScore(MuRummyCard a, MuRummyCard b, MuRummyCard c)
    {
        // Sorting by number makes the result independent of the order the cards are passed in.
        var cards = new[] { a, b, c }.OrderBy(x => x.Number).ToArray();
        bool isTripple = cards[0].Number == cards[1].Number && cards[1].Number == cards[2].Number;
        bool allColorsDistinct = new[] { cards[0].Color, cards[1].Color, cards[2].Color }.Distinct().Count() == 3;

        // The same number in three distinct colors scores number * 10 + 10, so three 8s give 90.
        if (isTripple && allColorsDistinct)
        {
            return cards[0].Number * 10 + 10;
        }

        // A run scores its lowest number * 10, plus 30 when all three share a color: 6-7-8 in
        // mixed colors gives 60, in one color 90.
        bool isRun = (cards[1].Number == cards[0].Number + 1) && (cards[2].Number == cards[1].Number + 1);
        if (!isRun) return 0;

        bool isPureColor = cards[0].Color == cards[1].Color && cards[1].Color == cards[2].Color;
        int points = cards[0].Number * 10;
        if (isPureColor)
        {
            points += 30; // Pure suit Run
        }
        return points;
    }

    /// <summary>
    /// Attempts to play a melding combination from hand indexes, updates player score, and auto-refills hand.
    /// </summary>
    public static int TryPlayMeld(MuRummyGameState state, int idx0, int idx1, int idx2)
    {
        ArgumentNullException.ThrowIfNull(state);

        // Duplicate or out-of-range indexes and non-scoring melds return 0 and leave both hand and
        // score unchanged.
        if (idx0 == idx1 || idx0 == idx2 || idx1 == idx2) return 0;
        if (idx0 < 0 || idx0 >= state.Hand.Count || idx1 < 0 || idx1 >= state.Hand.Count || idx2 < 0 || idx2 >= state.Hand.Count)
            return 0;

        int score = EvaluateMeldScore(state.Hand[idx0], state.Hand[idx1], state.Hand[idx2]);
        if (score <= 0) return 0;

        // Remove matched cards from descending indexes to avoid offset shifting
        var ordered = new[] { idx0, idx1, idx2 }.OrderByDescending(x => x).ToArray();
        foreach (var idx in ordered)
        {
            state.Hand.RemoveAt(idx);
        }

        // Score is added before the refill. The return value is this meld's points only, not the
        // total.
        state.Score += score;
        RefillHand(state);
        return score;
    }

    /// <summary>
    /// Resolves the currency locker reward based on designed S6EventsPlugIn reward lists and scale.
    /// </summary>
    public static S6EventsOwedReward ResolveReward(int score, int firstScore, int secondScore, double randomFraction)
    {
        // Keeps the fraction inside [0, 1) before it reaches the weighted pick.
        double fraction = Math.Clamp(randomFraction, 0.0, 0.999999999);

        // First On Row Tier (Highest tier: score at least secondScore and above firstScore)
        if (score >= Math.Max(firstScore + 1, secondScore))
        {
            // This tier needs a score above firstScore and at least secondScore. With 120 and 300
            // that means 300 and up, while 120 to 299 falls to the second tier. If secondScore is
            // not above firstScore, a score of exactly firstScore still lands in the second tier.
            var firstOnRowCoins = new List<S6ExchangeRewardEntry>
            {
                new() { Weight = 2500, NameEn = "Bundle of Jewel of Soul +2", NameVi = "Cụm Ngọc Tâm Linh +2", ItemGroup = 12, ItemNumber = 31, ItemLevel = 2, ItemCount = 1 },
                new() { Weight = 2000, NameEn = "Bundle of Jewel of Creation +2", NameVi = "Cụm Ngọc Sáng Tạo +2", ItemGroup = 12, ItemNumber = 137, ItemLevel = 2, ItemCount = 1 },
                new() { Weight = 1500, NameEn = "Bundle of Jewel of Life +2", NameVi = "Cụm Ngọc Sinh Mệnh +2", ItemGroup = 12, ItemNumber = 136, ItemLevel = 2, ItemCount = 1 },
                new() { Weight = 1250, NameEn = "Bundle of Jewel of Bless +2", NameVi = "Cụm Ngọc Ước Nguyện +2", ItemGroup = 12, ItemNumber = 30, ItemLevel = 2, ItemCount = 1 },
                new() { Weight = 1000, NameEn = "Horn of Fenrir", NameVi = "Sói Tinh Fenrir", ItemGroup = 13, ItemNumber = 37, ItemLevel = 0, ItemCount = 1 },
                new() { Weight = 250, NameEn = "Golden Panda Pet", NameVi = "Thú Cưng Gấu Trúc", ItemGroup = 13, ItemNumber = 80, ItemLevel = 0, ItemCount = 1 }
            };
            return ToReward(S6EventsEngine.PickWeightedReward(firstOnRowCoins, fraction));
        }

        // Second On Row Tier (score at least firstScore)
        if (score >= firstScore)
        {
            var secondOnRowCoins = new List<S6ExchangeRewardEntry>
            {
                new() { Weight = 2000, NameEn = "Jewel of Chaos", NameVi = "Ngọc Hỗn Nguyên", ItemGroup = 12, ItemNumber = 15, ItemLevel = 0, ItemCount = 1 },
                new() { Weight = 1300, NameEn = "Jewel of Soul", NameVi = "Ngọc Tâm Linh", ItemGroup = 14, ItemNumber = 14, ItemLevel = 0, ItemCount = 1 },
                new() { Weight = 900, NameEn = "Jewel of Bless", NameVi = "Ngọc Ước Nguyện", ItemGroup = 14, ItemNumber = 13, ItemLevel = 0, ItemCount = 1 },
                new() { Weight = 900, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh", ItemGroup = 14, ItemNumber = 16, ItemLevel = 0, ItemCount = 1 },
                new() { Weight = 1500, NameEn = "Lost Map +4", NameVi = "Bản Đồ Mất Tích +4", ItemGroup = 14, ItemNumber = 28, ItemLevel = 4, ItemCount = 1 }
            };
            return ToReward(S6EventsEngine.PickWeightedReward(secondOnRowCoins, fraction));
        }

        // Fallback tier (below firstScore)
        return new S6EventsOwedReward
        {
            Zen = 500000,
            ItemGroup = -1,
            ReasonEn = "Mu Rummy Consolation (500,000 Zen)",
            ReasonVi = "Khuyến khích Mu Rummy (500.000 Zen)"
        };
    }

    private static S6EventsOwedReward ToReward(S6ExchangeRewardEntry picked)
    {
        return new S6EventsOwedReward
        {
            Zen = picked.Zen,
            ItemGroup = picked.ItemGroup,
            ItemNumber = picked.ItemNumber,
            ItemLevel = picked.ItemLevel,
            ItemCount = picked.ItemCount,
            ReasonEn = picked.NameEn,
            ReasonVi = picked.NameVi
        };
    }
}
