using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>One receiving account. <see cref="Bin"/> is the NAPAS identifier the QR ties the money to.</summary>
public class BankTopUpAccount
{
    /// <summary>
    /// Must be exactly six digits; IsUsable checks it again, so an account that skipped validation
    /// still stays hidden.
    /// </summary>
    [Display(Name = "Bank (NAPAS id)")]
    [RegularExpression("^[0-9]{6}$")]
    public string Bin { get; set; } = string.Empty;

    /// <summary>
    /// A number that is empty or blank after trimming makes the account unusable.
    /// </summary>
    [Display(Name = "Account number")]
    [StringLength(30)]
    public string Number { get; set; } = string.Empty;

    /// <summary>Shown under the account number on the top-up page. Falls back to the shared name when empty.</summary>
    [Display(Name = "Account holder")]
    [StringLength(80)]
    public string Holder { get; set; } = string.Empty;

    [Display(Name = "Shown to players")]
    public bool Active { get; set; } = true;

    /// <summary>Complete, so it shows up on the page and matches transfers.</summary>
    public bool IsUsable => Active && Bin.Length == 6 && Bin.All(char.IsAsciiDigit) && Number.Trim().Length > 0;
}
