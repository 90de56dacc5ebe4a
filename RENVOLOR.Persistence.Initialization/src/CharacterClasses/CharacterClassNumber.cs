namespace RENVOLOR.Persistence.Initialization.CharacterClasses;

/// <summary>
/// The numbers of the character classes (<see cref="RENVOLOR.DataModel.Configuration.CharacterClass.Number"/>), as the game client knows them.
/// </summary>
public enum CharacterClassNumber : byte
{
    /// <summary>The dark wizard.</summary>
    DarkWizard = 0,

    /// <summary>The soul master, second class of the dark wizard.</summary>
    SoulMaster = 2,

    /// <summary>The grand master, master class of the dark wizard.</summary>
    GrandMaster = 3,

    /// <summary>The dark knight.</summary>
    DarkKnight = 4,

    /// <summary>The blade knight, second class of the dark knight.</summary>
    BladeKnight = 6,

    /// <summary>The blade master, master class of the dark knight.</summary>
    BladeMaster = 7,

    /// <summary>The fairy elf.</summary>
    FairyElf = 8,

    /// <summary>The muse elf, second class of the fairy elf.</summary>
    MuseElf = 10,

    /// <summary>The high elf, master class of the fairy elf.</summary>
    HighElf = 11,

    /// <summary>The magic gladiator.</summary>
    MagicGladiator = 12,

    /// <summary>The duel master, master class of the magic gladiator.</summary>
    DuelMaster = 13,

    /// <summary>The dark lord.</summary>
    DarkLord = 16,

    /// <summary>The lord emperor, master class of the dark lord.</summary>
    LordEmperor = 17,

    /// <summary>The summoner.</summary>
    Summoner = 20,

    /// <summary>The bloody summoner, second class of the summoner.</summary>
    BloodySummoner = 22,

    /// <summary>The dimension master, master class of the summoner.</summary>
    DimensionMaster = 23,

    /// <summary>The rage fighter.</summary>
    RageFighter = 24,

    /// <summary>The fist master, master class of the rage fighter.</summary>
    FistMaster = 25,
}
