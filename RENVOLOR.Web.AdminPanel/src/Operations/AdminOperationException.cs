namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>User/business-recoverable failures shared by portal and Model Context Protocol adapters.</summary>
public sealed class AdminOperationException(
    string message,
    AdminOperationErrorKind kind = AdminOperationErrorKind.Conflict,
    Exception? innerException = null) : Exception(message, innerException)
{
    /// <summary>
    /// Conflict when the caller gives no kind.
    /// </summary>
    public AdminOperationErrorKind Kind { get; } = kind;
}
