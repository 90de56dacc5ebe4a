namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The item option types which the game logic tells apart, with their fixed ids. The initial data creates the option
/// types of a game configuration with these ids, so an option type of a loaded configuration equals the one here.
/// </summary>
public static class ItemOptionTypes
{
    /// <summary>Gets the luck option type, which raises the critical damage rate and the success rate of jewel upgrades.</summary>
    public static ItemOptionType Luck { get; } = Create("A2FDA560-0688-47DA-9998-1DB06F110614", "Luck", "The luck option of an item.");

    /// <summary>Gets the normal item option type, which can be raised by the jewel of life.</summary>
    public static ItemOptionType Option { get; } = Create("0E948ED0-9E2B-412E-9476-F967EE1AE0E5", "Option", "The normal option of an item.");

    /// <summary>Gets the excellent option type.</summary>
    public static ItemOptionType Excellent { get; } = Create("430C8ADF-7AE9-408E-BE8B-A68B5C74A8BC", "Excellent", "The excellent options of an item.");

    /// <summary>Gets the wing option type, which the wings of the second and third level have.</summary>
    public static ItemOptionType Wing { get; } = Create("BB057AF0-410D-479D-8321-55513B872B15", "Wing", "The options of wings.");

    /// <summary>Gets the socket option type, which the seed spheres give to a socket item.</summary>
    public static ItemOptionType SocketOption { get; } = Create("EAF23A1E-44F7-4CCE-B15C-2533B6C3C87D", "Socket Option", "The options of the sockets of an item.");

    /// <summary>Gets the guardian option type, which the items of the guardian sets have.</summary>
    public static ItemOptionType GuardianOption { get; } = Create("3D92FA48-C6CB-4249-8FCA-328B6D1CD161", "Guardian Option", "The options of guardian items.");

    private static ItemOptionType Create(string id, string name, string description)
        => new FixedItemOptionType { Id = new Guid(id), Name = name, Description = description, IsVisible = true };

    /// <summary>
    /// An option type with its fixed id, which equals the persisted option type of the same id.
    /// </summary>
    private sealed class FixedItemOptionType : ItemOptionType
    {
        /// <summary>Gets the identifier.</summary>
        public Guid Id { get; init; }
    }
}
