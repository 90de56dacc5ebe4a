using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The data of a new account: a printable ASCII login name of 3 to 10 characters, a printable ASCII password
/// of 3 to 20 characters and an optional e-mail address.
/// </summary>
public class AccountRegistration
{
    /// <summary>Gets or sets the login name.</summary>
    [Required]
    [StringLength(10, MinimumLength = 3)]
    [RegularExpression("^[\\x21-\\x7E]*$")]
    public string LoginName { get; set; } = string.Empty;

    /// <summary>Gets or sets the password.</summary>
    [Required]
    [StringLength(20, MinimumLength = 3)]
    [RegularExpression("^[\\x21-\\x7E]*$")]
    public string Password { get; set; } = string.Empty;

    /// <summary>Gets or sets the e-mail address; empty when none is given.</summary>
    [EmailAddress]
    public string? EMail { get; set; }
}
