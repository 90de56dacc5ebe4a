namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>The credited top-ups of one server-local day and one payment method, as the Payments page lists them.</summary>
/// <param name="Day">The server-local date.</param>
/// <param name="Method">The payment method, e.g. <see cref="PaymentsSummary.BankMethod"/>.</param>
/// <param name="Count">How many top-ups were credited.</param>
/// <param name="Vnd">The money credited, in VND.</param>
/// <param name="Coins">The coins credited.</param>
internal sealed record PaymentsDay(DateOnly Day, string Method, int Count, long Vnd, long Coins);
