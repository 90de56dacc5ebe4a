namespace RENVOLOR.Web.Shared.Components.Toast;

/// <summary>
/// A shown toast.
/// </summary>
/// <param name="Level">The level.</param>
/// <param name="Heading">The heading.</param>
/// <param name="Message">The message.</param>
public sealed record ToastMessage(ToastLevel Level, string Heading, string Message);
