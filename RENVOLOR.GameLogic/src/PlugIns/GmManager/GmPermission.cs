namespace RENVOLOR.GameLogic.PlugIns.GmManager;

/// <summary>The administration rights a Game Master received, OR-ed per sub-admin.</summary>
[Flags]
public enum GmPermission
{
    /// <summary>
    /// All = 127 = 1+2+4+8+16+32+64. A new flag 128 needs All raised to 255.
    /// </summary>
    None = 0,
    Announce = 1,
    MoveSummonGoto = 2,
    SpawnMonsterBoss = 4,
    StartEvent = 8,
    InspectInventory = 16,
    MuteKick = 32,
    EditCharacter = 64,
    All = 127,

    // The panel's names for the same rights.
    CommandsAccess = MoveSummonGoto,
    Muting = MuteKick,
    Characters = EditCharacter,
    GameEvents = StartEvent,
    Exp = InspectInventory,
    ItemSpawn = SpawnMonsterBoss,
}
