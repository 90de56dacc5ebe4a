/*
 * Holds one process-wide item serial database; Database stays null until Configure assigns it.
 */
namespace RENVOLOR.Persistence;

public static class ItemSerials
{
    public static IItemSerialDatabase Database { get; private set; } = null!;

    public static void Configure(IItemSerialDatabase database)
    {
        Database = database;
    }
}
