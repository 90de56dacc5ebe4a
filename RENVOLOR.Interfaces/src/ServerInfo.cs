namespace RENVOLOR.Interfaces;

/// <summary>
/// A connectable server with its connection counts. Special server ids (<see cref="SpecialServerIds"/>)
/// lie outside the range of Id, so id-keyed menus cannot collide with them. The current count is
/// mutable so it can be updated in place.
/// </summary>
public record ServerInfo(ushort Id, string Description, int CurrentConnections, int MaximumConnections)
{
    /// <summary>
    /// Redeclared with a setter so the count can change after construction; the positional
    /// parameter only seeds it, and it still takes part in record equality.
    /// </summary>
    public int CurrentConnections { get; set; } = CurrentConnections;
}

/// <summary>Synthetic ids for special entries of the server list.</summary>
public static class SpecialServerIds
{
    /// <summary>Connect server entry.</summary>
    public static readonly int ConnectServer = 65536;

    /// <summary>Chat server entry.</summary>
    public static readonly int ChatServer = 131072;
}
