namespace RENVOLOR.Web.AdminPanel.Components;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

/// <summary>Renders a party badge with the master's name and party size, colored by the master's name, so that members of the same party share a color.</summary>
[Authorize]
public partial class PartyBadge : ComponentBase
{
    [Parameter] public string? PartyMaster { get; set; }
    [Parameter] public int PartySize { get; set; }

    /// <summary>
    /// The color comes only from the master's name, so every badge for the same master matches.
    /// </summary>
    private string GetPartyColor()
        => PartyColorHelper.GetPartyColor(PartyMaster);
}
