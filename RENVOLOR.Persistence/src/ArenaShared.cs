/*
 * Holds one process-wide IArenaShared instance, which stays null until something assigns it.
 */
namespace RENVOLOR.Persistence;

public static class ArenaShared
{
    public static IArenaShared? Current { get; set; }
}
