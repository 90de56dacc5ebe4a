namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>Administrator identity and reason for an exceptional VIP mutation.</summary>
public sealed record VipAdministrativeGrant(string Actor, string Reason)
{
    /// <summary>Gets whether both audit provenance fields are present and bounded.</summary>
    public bool IsValid
        => Actor is { Length: > 0 and <= 256 }
           && !string.IsNullOrWhiteSpace(Actor)
           && !Actor.Any(char.IsControl)
           && Reason is { Length: > 0 and <= 500 }
           && !string.IsNullOrWhiteSpace(Reason);
}
