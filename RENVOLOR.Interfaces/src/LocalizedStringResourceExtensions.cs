namespace RENVOLOR.Interfaces;

using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;

/// <summary>
/// Builds <see cref="LocalizedString"/>s from string resources: the neutral resource gives the
/// neutral text, each satellite resource set (a culture folder next to the program) a translation.
/// </summary>
public static class LocalizedStringResourceExtensions
{
    private static readonly Lazy<CultureInfo[]> SatelliteCultures = new(FindSatelliteCultures);

    /// <summary>
    /// Creates the localized string of a strongly typed resource property, e.g. <c>() => MonsterNames.Hound</c>.
    /// </summary>
    /// <param name="resource">An expression which reads the static resource property.</param>
    public static LocalizedString FromResource(this Expression<Func<string>> resource)
    {
        if (resource.Body is not MemberExpression { Member: PropertyInfo property })
        {
            throw new ArgumentException("The expression must read a resource property.", nameof(resource));
        }

        var resourceManager = property.DeclaringType?
            .GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?
            .GetValue(null) as ResourceManager
            ?? throw new ArgumentException($"{property.DeclaringType} has no ResourceManager.", nameof(resource));
        return resourceManager.GetLocalizedString(property.Name);
    }

    /// <summary>
    /// Creates the localized string of the resource with the key.
    /// </summary>
    public static LocalizedString GetLocalizedString(this ResourceManager resourceManager, string key)
    {
        var neutral = resourceManager.GetString(key, CultureInfo.InvariantCulture)
            ?? throw new KeyNotFoundException($"The resource '{key}' does not exist in {resourceManager.BaseName}.");
        var translations = new List<KeyValuePair<string, string>>();
        foreach (var culture in SatelliteCultures.Value)
        {
            if (resourceManager.GetResourceSet(culture, true, false)?.GetString(key) is { } text && text != neutral)
            {
                translations.Add(new(culture.Name, text));
            }
        }

        return LocalizedString.Create(neutral, translations);
    }

    private static CultureInfo[] FindSatelliteCultures()
    {
        var cultures = new List<CultureInfo>();
        foreach (var directory in Directory.EnumerateDirectories(AppContext.BaseDirectory))
        {
            if (!Directory.EnumerateFiles(directory, "*.resources.dll").Any())
            {
                continue;
            }

            try
            {
                cultures.Add(CultureInfo.GetCultureInfo(Path.GetFileName(directory)));
            }
            catch (CultureNotFoundException)
            {
                // Not a culture folder.
            }
        }

        return cultures.ToArray();
    }
}
