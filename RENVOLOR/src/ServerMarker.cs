/// <summary>
/// What the game server prints as it initialises, in the order it prints it (markers only move forward).
/// None is the zero value, so a default marker reads as None.
/// </summary>
internal enum ServerMarker
{
    None,
    CreatingHost,
    HostCreated,
    DatabaseInit,
    DatabaseInitDone,
    StartingHost,
    HostStarted,
    GameServerInitialized
}
