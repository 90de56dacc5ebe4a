using System.Globalization;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Switches the culture of the current thread for a while, e.g. to look up texts in the language of a player.
/// </summary>
public static class CultureHelper
{
    /// <summary>
    /// Sets the culture and UI culture of the current thread until the returned object is disposed.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <returns>The object which restores the previous cultures when it is disposed.</returns>
    public static IDisposable SetTemporaryCulture(CultureInfo culture)
    {
        var restore = new CultureRestore(CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        CultureInfo.CurrentCulture = culture;
        CultureInfo.CurrentUICulture = culture;
        return restore;
    }

    private sealed class CultureRestore(CultureInfo culture, CultureInfo uiCulture) : IDisposable
    {
        public void Dispose()
        {
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = uiCulture;
        }
    }
}
