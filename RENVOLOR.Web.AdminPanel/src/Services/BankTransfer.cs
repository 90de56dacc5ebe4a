namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Normalized bank-transfer notification extracted from a top-up provider's webhook payload.</summary>
/// <param name="Provider">Identifier of the provider that produced the notification.</param>
/// <param name="ProviderId">The provider's own row/transaction id, when it supplies one.</param>
/// <param name="BankReference">A stable code for the transfer, used for duplicate-safe crediting.</param>
/// <param name="AmountVnd">The transferred amount, in VND.</param>
/// <param name="Message">The transfer description/content, free text from the sender.</param>
/// <param name="RecipientAccount">The destination bank account, when the provider supplies it.</param>
/// <param name="Currency">The transferred currency, when the provider supplies it.</param>
public sealed record BankTransfer(
	string  Provider,
	string  ProviderId,
	string  BankReference,
	long    AmountVnd,
	string  Message,
	string? RecipientAccount = null,
	string? Currency         = null);
