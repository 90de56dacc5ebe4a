using System;

namespace RENVOLOR.GameLogic.PlugIns.Moderation
{
    /// <summary>
    /// One sanction. A record stays Active only until it expires or is lifted;
    /// nothing flips it off on a timer, so history survives. Expiry is checked
    /// at the enforcement point, which is what keeps "lifted" and "expired"
    /// honest without a background sweep.
    /// </summary>
    public sealed record BanRecord(
        string Id,
        BanTargetKind Kind,
        string TargetKey,
        string TargetDisplay,
        string ReasonEn,
        string ReasonVi,
        DateTime CreatedAtUtc,
        DateTime? ExpiresAtUtc,
        string IssuedBy,
        bool Active,
        DateTime? LiftedAtUtc = null,
        string? LiftedBy = null,
        string? UnbanReason = null,
        // GM-only blocks (an offline account saga, interlock sync) must not
        // flip anyone's character status: the state has no "sanctioned" flag,
        // and the character was offline besides. Honour it when lifting.
        bool LeavesCharacterStatus = false)
    {
        /// <summary>Still in force at this instant. Time-boxed entries past
        /// their end are over whether or not anything noticed.</summary>
        public bool IsEnforcedAt(DateTime nowUtc) =>
            Active && (ExpiresAtUtc is null || ExpiresAtUtc.Value > nowUtc);
    }
}
