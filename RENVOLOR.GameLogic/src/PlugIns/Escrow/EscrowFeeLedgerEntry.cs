using System;

namespace RENVOLOR.GameLogic.PlugIns.Escrow
{
    /// <summary>
    /// Single fee ledger row.
    /// </summary>
    public sealed class EscrowFeeLedgerEntry
    {
        /// <summary>Timestamp of the credit event (UTC).</summary>
        public DateTime TimestampUtc { get; set; }

        /// <summary>Pre-formatted Sydney time string.</summary>
        public string TimestampSydney { get; set; } = string.Empty;

        /// <summary>Escrow contract id.</summary>
        public string ContractId { get; set; } = string.Empty;

        /// <summary>Escrow mode, 'InGame' by default.</summary>
        public string Mode { get; set; } = "InGame";

        /// <summary>Currency tag.</summary>
        public string Currency { get; set; } = string.Empty;

        /// <summary>Fee amount.</summary>
        public long FeeAmount { get; set; }
    }
}
