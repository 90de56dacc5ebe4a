namespace RENVOLOR.GameLogic;

/// <summary>
/// Checkout details of a top-up. The checkout counts as started once a payment
/// URL or a bank transfer is present.
/// </summary>
public sealed record HubCheckout(
    string? Url,
    HubBankTransfer? Bank,
    string? En,
    string? Vi,
    string? Code = "",
    int? Remaining = null)
{
    /// <summary>
    /// Only a null Url or Bank counts as absent; the texts, Code and Remaining never matter.
    /// </summary>
    public bool Started => Url != null || Bank is not null;
}
