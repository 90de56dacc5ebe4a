using System;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>One QR the character asked for, kept until its money lands or the window closes.</summary>
public class BankTopUpPending
{
    public string Id { get; set; } = string.Empty;

    /// <summary>The code embedded in the QR's transfer text.</summary>
    public string Code { get; set; } = string.Empty;

    public string Login { get; set; } = string.Empty;

    public long AmountVnd { get; set; }

    public int Coins { get; set; }

    /// <summary>The receiving account this QR pays into.</summary>
    public string Bin { get; set; } = string.Empty;

    public string Number { get; set; } = string.Empty;

    public DateTime CreatedUtc { get; set; }

    public DateTime ExpiresUtc { get; set; }

    public BankTopUpPendingStatus Status { get; set; }

    public DateTime? DoneUtc { get; set; }

    public string DoneBy { get; set; } = string.Empty;

    /// <summary>The ticket hashes tied to this pending.</summary>
    public List<string> TicketHashes { get; set; } = new();

    /// <summary>What actually arrived.</summary>
    public long? ReceivedVnd { get; set; }

    /// <summary>The bank's own reference for the transfer.</summary>
    public string TransactionReference { get; set; }

    /// <summary>The reference key of this pending.</summary>
    public string Reference => "topup:pending:" + Id;

    /// <summary>
    /// An Open status is not enough: the QR stops being open the moment nowUtc reaches ExpiresUtc,
    /// and both are compared as plain DateTime values.
    /// </summary>
    public bool IsOpen(DateTime nowUtc)
    {
        return Status == BankTopUpPendingStatus.Pending && nowUtc < ExpiresUtc;
    }
}
