using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using RENVOLOR.DataModel;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Lists the objects of a configuration type (<c>edit-config-grid/{type}</c>), each with a link to its editor, and
/// adds new ones to the game configuration.
/// </summary>
[Authorize("RENVOLOR.Administrator")]
public partial class EditConfigGrid : ComponentBase
{
    private Type? _type;
    private string _caption = string.Empty;

    /// <summary>Gets or sets the full name of the listed type.</summary>
    [Parameter]
    public string TypeString { get; set; } = string.Empty;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        _type = ConfigurationTypes.Find(TypeString);
        _caption = _type is null ? TypeString : ModelResourceProvider.GetPluralizedTypeCaption(_type);
    }
}
