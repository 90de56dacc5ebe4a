using RENVOLOR.GameLogic.PlugIns.GiftCodes;

namespace RENVOLOR.GameLogic.PlugIns.GiftBox;

/// <summary>
/// One administrator-sent gift-box letter bound to one account.
/// </summary>
/// <param name="Id">The stable letter identifier a collect request names.</param>
/// <param name="AccountId">The account the letter is sent to.</param>
/// <param name="TitleEn">The English letter title.</param>
/// <param name="TitleVi">The Vietnamese letter title.</param>
/// <param name="MessageEn">The English letter body.</param>
/// <param name="MessageVi">The Vietnamese letter body.</param>
/// <param name="Reward">The reward attached to the letter.</param>
/// <param name="SentAtUtc">The UTC time the letter was sent.</param>
/// <param name="ExpiresAtUtc">The UTC expiry, or <see langword="null"/> for a letter that never expires.</param>
public sealed record GiftBoxLetter(Guid Id, Guid AccountId, string TitleEn, string TitleVi, string MessageEn, string MessageVi, GiftCodeReward Reward, DateTime SentAtUtc, DateTime? ExpiresAtUtc)
{
    /// <summary>
    /// Whether the letter has passed its expiry at the given UTC instant. A letter
    /// with no expiry is never expired; a letter is valid strictly before the expiry
    /// instant.
    /// </summary>
    public bool IsExpired(DateTime nowUtc)
    {
        // DateTime comparison ignores Kind, so both values must already be UTC. The expiry instant
        // itself counts as expired: with an expiry of 12:00:00, the letter is expired at 12:00:00.
        return this.ExpiresAtUtc is { } expires && nowUtc >= expires;
    }
}
