namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>A test top-up order for a package, placed for an account through a payment provider.</summary>
public sealed record TestTopUpOrderRequest(string PackageId, Guid OperationId, string LoginName, string Password, string Provider = "bank");
