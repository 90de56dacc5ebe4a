/*
 * Renders the whole HTML document for the admin pages. The html element takes the UI culture's
 * language and the theme from the shared cookie. The head holds the title, base href, stylesheets,
 * import map and an interactive HeadOutlet. The body holds the interactive Routes, the reconnect
 * modal and the scripts. Stylesheets and scripts from Exports come after the panel's own, each
 * path mapped through Assets. An inline SystemJS configuration is written only when Exports has
 * script mappings.
 */
using RENVOLOR.Web.AdminPanel.Components.Layout;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared;
using RENVOLOR.Web.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// The root document for all admin panel pages.
/// </summary>
[Authorize]
public class App : ComponentBase
{
    /// <summary>
    /// The active http context, needed here as all our child components are interactive -
    /// without this the initial http request would be lost.
    /// </summary>
    [CascadingParameter]
    public HttpContext? HttpContext { get; set; }

    /// <summary>
    /// Theme applied on the initial server render, taken from the shared theme cookie.
    /// </summary>
    private string CurrentTheme => ThemeController.NormalizeTheme(HttpContext?.Request.Cookies[ThemeController.CookieName]);

    /// <summary>
    /// For example, a PathBase of "/admin" gives "/admin/", and an empty base or a missing context
    /// gives "/", so relative URLs resolve from the app root.
    /// </summary>
    private string BaseHref => $"{HttpContext?.Request.PathBase}/";

    /// <summary>
    /// If there is no entry assembly the name is null and this becomes ".styles.css".
    /// </summary>
    private string HostStylesheet => Assembly.GetEntryAssembly()?.GetName().Name + ".styles.css";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<!DOCTYPE html>\n");
        builder.OpenElement(1, "html");
        builder.AddAttribute(2, "lang", CultureInfo.CurrentUICulture.Name);
        builder.AddAttribute(3, "data-bs-theme", CurrentTheme);

        builder.OpenElement(4, "head");
        builder.AddMarkupContent(5, "<meta charset=\"utf-8\">\n    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">\n    <link rel=\"icon\" href=\"data:,\">\n    ");
        builder.OpenElement(6, "title");
        builder.AddContent(7, Resources.RENVOLORAdminPanel);
        builder.CloseElement();
        builder.OpenElement(8, "base");
        builder.AddAttribute(9, "href", BaseHref);
        builder.CloseElement();
        builder.OpenComponent<ResourcePreloader>(10);
        builder.CloseComponent();
        AddStylesheet(builder, 11, HostStylesheet);
        AddStylesheet(builder, 12, "_content/RENVOLOR.Web.AdminPanel/RENVOLOR.Web.AdminPanel.styles.css");
        foreach (var stylesheet in Exports.Stylesheets)
        {
            // Every extra stylesheet reuses sequence 13, which is accepted inside a loop;
            // AddStylesheet's region keeps its inner frames numbered from 0.
            AddStylesheet(builder, 13, stylesheet);
        }

        builder.OpenComponent<ImportMap>(14);
        builder.CloseComponent();
        builder.OpenComponent<HeadOutlet>(15);
        // Only HeadOutlet and Routes get the interactive server render mode; the document around
        // them is rendered statically.
        builder.AddComponentRenderMode(RenderMode.InteractiveServer);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(16, "body");
        builder.OpenComponent<Routes>(17);
        builder.AddComponentRenderMode(RenderMode.InteractiveServer);
        builder.CloseComponent();
        builder.OpenComponent<ReconnectModal>(18);
        builder.CloseComponent();
        AddScript(builder, 19, "_framework/blazor.web.js");
        foreach (var script in Exports.Scripts)
        {
            AddScript(builder, 20, script);
        }

        if (Exports.ScriptMappings.Any())
        {
            builder.OpenElement(21, "script");
            builder.AddMarkupContent(22, "\n          // To be able to resolve three etc. in our TS files and the resulting javascript, SystemJS needs to be configured.\n          // These modules are loaded by SystemJS when they get requested the first time. No need to manually load them.\n          \n          ");
            // MarkupString writes the configuration unencoded so its quotes and braces reach the
            // browser intact; mapping values are inserted as they stand.
            builder.AddContent(23, (MarkupString)BuildScriptMappingConfig());
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private static string BuildScriptMappingConfig()
    {
        var config = new StringBuilder();
        config.AppendLine("System.config({").AppendLine("    map: {");
        // Items are joined without a trailing comma, so mappings ("a", "x.js") and ("b", "y.js")
        // produce "'a': 'x.js'," and then "'b': 'y.js'" on the next line.
        config.AppendJoin("," + Environment.NewLine, Exports.ScriptMappings.Select(mapping => $"'{mapping.Item1}': '{mapping.Item2}'"));
        config.AppendLine("    }").AppendLine("});");
        return config.ToString();
    }

    private void AddStylesheet(RenderTreeBuilder builder, int sequence, string path)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "link");
        // The path is looked up through the component's Assets collection, so the emitted href is
        // the URL that collection maps the path to.
        builder.AddAttribute(1, "href", Assets[path]);
        builder.AddAttribute(2, "rel", "stylesheet");
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddScript(RenderTreeBuilder builder, int sequence, string path)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "script");
        builder.AddAttribute(1, "src", Assets[path]);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
