namespace RENVOLOR.GameLogic;

/// <summary>
/// The identifiers of items which the game logic treats in a special way.
/// </summary>
public static class ItemConstants
{
    /// <summary>The Uniria, a horn mount.</summary>
    public static readonly ItemIdentifier Uniria = new(2, 13);

    /// <summary>The Dinorant, a horn mount.</summary>
    public static readonly ItemIdentifier Dinorant = new(3, 13);

    /// <summary>The Dark Horse, a rideable mount.</summary>
    public static readonly ItemIdentifier DarkHorse = new(4, 13);

    /// <summary>The Wizard's Ring.</summary>
    public static readonly ItemIdentifier WizardsRing = new(20, 13);

    /// <summary>The Fenrir, a horn mount.</summary>
    public static readonly ItemIdentifier Fenrir = new(37, 13);

    /// <summary>The Moonstone Pendant.</summary>
    public static readonly ItemIdentifier MoonstonePendant = new(38, 13);

    /// <summary>The Jewel of Chaos.</summary>
    public static readonly ItemIdentifier JewelOfChaos = new(15, 12);

    /// <summary>The Jewel of Bless.</summary>
    public static readonly ItemIdentifier JewelOfBless = new(13, 14);

    /// <summary>The Jewel of Soul.</summary>
    public static readonly ItemIdentifier JewelOfSoul = new(14, 14);

    /// <summary>The Jewel of Life.</summary>
    public static readonly ItemIdentifier JewelOfLife = new(16, 14);

    /// <summary>The Jewel of Creation.</summary>
    public static readonly ItemIdentifier JewelOfCreation = new(22, 14);
}
