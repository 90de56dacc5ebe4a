/// <summary>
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
