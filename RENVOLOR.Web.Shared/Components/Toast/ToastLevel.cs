namespace RENVOLOR.Web.Shared.Components.Toast;

/// <summary>
/// The level of a toast, which decides its colour and default heading.
/// </summary>
public enum ToastLevel
{
    /// <summary>An information.</summary>
    Info,

    /// <summary>A success.</summary>
    Success,

    /// <summary>A warning.</summary>
    Warning,

    /// <summary>An error.</summary>
    Error,
}
