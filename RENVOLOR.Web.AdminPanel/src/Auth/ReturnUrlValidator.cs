/*
 * Returns a return URL unchanged only if it is a relative reference that resolves to the same
 * scheme and server as baseUri; any rejected input yields an empty string.
 */
namespace RENVOLOR.Web.AdminPanel.Auth;

public static class ReturnUrlValidator
{
    public static string GetSafeReturnUrl(string? returnUrl, string baseUri)
    {
        if (string.IsNullOrEmpty(returnUrl))
        {
            return string.Empty;
        }

        if (returnUrl.Any(c => char.IsWhiteSpace(c) || char.IsControl(c) || c == '\\'))
        {
            return string.Empty;
        }
        if (returnUrl.StartsWith('/'))
        {
            return string.Empty;
        }

        // A colon before the first '/', '?' or '#' means a scheme, so the input is rejected; for
        // 'users?x=1', only 'users' is checked.
        var authority = returnUrl.IndexOfAny(['/', '?', '#']);
        if ((authority < 0 ? returnUrl : returnUrl[..authority]).Contains(':'))
        {
            return string.Empty;
        }

        if (!Uri.TryCreate(baseUri, UriKind.Absolute, out var baseUriFormatted)
            || !Uri.TryCreate(baseUriFormatted, returnUrl, out var returnUrlFormatted)
            || Uri.Compare(baseUriFormatted, returnUrlFormatted,
                UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) != 0)
        {
            return string.Empty;
        }

        return returnUrl;
    }
}
