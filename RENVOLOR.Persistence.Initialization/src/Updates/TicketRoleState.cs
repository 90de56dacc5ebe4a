namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// How the roles of the two Illusion Temple ticket items (13-50 and 13-51) stand in a configuration,
/// see <see cref="TicketRolesAnalysis"/>.
/// </summary>
internal enum TicketRoleState
{
    /// <summary>One of the two items is missing.</summary>
    Missing,

    /// <summary>A name of the two items is given to more than one item.</summary>
    Ambiguous,

    /// <summary>Both items have the numbers and sizes of their names.</summary>
    Canonical,

    /// <summary>The two items have swapped numbers.</summary>
    LegacySwapped,

    /// <summary>Names, numbers and sizes don't agree: the items were changed by hand.</summary>
    Custom,
}
