using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.Escrow
{
    /// <summary>
    /// Host-managed VND-mode lifecycle metadata.
    ///
    /// All fields default to null, zero, empty string or an empty list.
    /// </summary>
    public sealed class EscrowHostVndDetails
    {
        /// <summary>UTC time the payment was reserved.</summary>
        public DateTime?    ReservedAtUtc     { get; set; }
        /// <summary>UTC payment deadline.</summary>
        public DateTime?    PaymentDeadlineUtc  { get; set; }
        /// <summary>UTC time payment was received.</summary>
        public DateTime?    PaidAtUtc          { get; set; }
        /// <summary>UTC time the dispute window ends.</summary>
        public DateTime?    DisputeWindowEndsUtc { get; set; }
        /// <summary>UTC time payout is due.</summary>
        public DateTime?    PayoutDueAtUtc     { get; set; }
        /// <summary>Host fee in VND.</summary>
        public long         HostFeeVnd          { get; set; }
        /// <summary>Net VND amount to be paid to seller.</summary>
        public long         NetSellerPayoutVnd  { get; set; }
        /// <summary>UTC time payout was paid.</summary>
        public DateTime?   PayoutPaidAtUtc    { get; set; }
        /// <summary>UTC time refund was made.</summary>
        public DateTime?   RefundedAtUtc      { get; set; }

        // ── Bank metadata ─────────────────────────────────────────────────────

        /// <summary>Seller's bank BIN.</summary>
        public string SellerBankBin          { get; set; } = string.Empty;
        /// <summary>Seller's bank name.</summary>
        public string SellerBankName         { get; set; } = string.Empty;
        /// <summary>Seller's account number.</summary>
        public string SellerBankAccountNumber { get; set; } = string.Empty;
        /// <summary>Seller's account name.</summary>
        public string SellerBankAccountName   { get; set; } = string.Empty;
        /// <summary>Host's bank BIN.</summary>
        public string HostBankBin            { get; set; } = string.Empty;
        /// <summary>Host's bank name.</summary>
        public string HostBankName           { get; set; } = string.Empty;
        /// <summary>Host's account number.</summary>
        public string HostBankAccountNumber   { get; set; } = string.Empty;
        /// <summary>Host's account name.</summary>
        public string HostBankAccountName     { get; set; } = string.Empty;

        // ── VND transaction identity ─────────────────────────────────────────

        /// <summary>Payment reference.</summary>
        public string PaymentReference        { get; set; } = string.Empty;
        /// <summary>Payment deadline as a Sydney time string.</summary>
        public string PaymentDeadlineSydney   { get; set; } = string.Empty;
        /// <summary>Payment transaction id.</summary>
        public string PaymentTxId             { get; set; } = string.Empty;

        // ── Payout to seller ──────────────────────────────────────────────────

        /// <summary>Payout due time as a Sydney time string.</summary>
        public string PayoutDueAtSydney       { get; set; } = string.Empty;
        /// <summary>Payout status, "None" by default.</summary>
        public string PayoutStatus            { get; set; } = "None";
        /// <summary>Payout transaction reference.</summary>
        public string PayoutReference         { get; set; } = string.Empty;

        // ── Dispute ───────────────────────────────────────────────────────────

        /// <summary>Dispute reason text.</summary>
        public string DisputeReason           { get; set; } = string.Empty;
        /// <summary>Dispute resolution text.</summary>
        public string DisputeResolution        { get; set; } = string.Empty;

        // ── Superseded references ──────────────────────────────────────────

        /// <summary>Superseded payment references.</summary>
        public List<string> SupersededPaymentReferences { get; set; } = new();

        // ── Refund ─────────────────────────────────────────────────────────────

        /// <summary>Refund reference.</summary>
        public string RefundReference         { get; set; } = string.Empty;
    }
}
