namespace RENVOLOR.Persistence.Initialization.Items;

/// <summary>
/// The numbers of the item groups, as the client's item files are grouped (Group07_Helm … Group11_Boots).
/// </summary>
internal enum ItemGroups : byte
{
    /// <summary>The helms.</summary>
    Helm = 7,

    /// <summary>The armors.</summary>
    Armor = 8,

    /// <summary>The pants.</summary>
    Pants = 9,

    /// <summary>The gloves.</summary>
    Gloves = 10,

    /// <summary>The boots.</summary>
    Boots = 11,
}
