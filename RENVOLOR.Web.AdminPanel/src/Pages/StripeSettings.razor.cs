using System;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Administrator page about the website's card-payment gateway. The Stripe test settings are shown only
/// while the test mode can run.</summary>
[Authorize]
[Authorize("RENVOLOR.Administrator")]
public partial class StripeSettings : ComponentBase
{
    /// <summary>Bilingual page title.</summary>
    private static string Title => L("Stripe card payments", "Thanh toán thẻ Stripe");

    /// <summary>Bilingual page text.</summary>
    private static string HelpText => L(
        "Card payments through Stripe Checkout for the website's coin packages. "
        + "RENVOLOR takes Stripe test cards only: no real card is charged. "
        + "Leave a key blank to keep the saved one.",
        "Thanh toán thẻ qua Stripe Checkout cho các gói coin trên website. "
        + "RENVOLOR chỉ nhận thẻ thử nghiệm của Stripe: không thẻ thật nào bị trừ tiền. "
        + "Để trống khóa để giữ khóa đã lưu.");

    /// <summary>Picks the English or Vietnamese sentence from the UI culture, falling back to English.</summary>
    private static string L(string en, string vi) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>The service provider, for the test top-up store. Resolving a missing service returns null, so the
    /// store lookup is null-tolerant instead of throwing like service injection would.</summary>
    [Inject] private IServiceProvider Services { get; set; } = null!;
}
