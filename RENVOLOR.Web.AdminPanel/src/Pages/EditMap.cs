/*
 * Hosts the MapEditor component through MapEditorPageBase for administrators only, giving the base
 * its caption and help text from resources.
 */
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.MapEditor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The second route accepts only a guid segment, which binds to SelectedMapId.
/// </summary>
[Route("/map-editor")]
[Route("/map-editor/{SelectedMapId:guid}")]
[Authorize(Policy = AccessPolicies.Administrator)]
public sealed class EditMap : MapEditorPageBase<MapEditor>
{
    protected override string Caption => Resources.MapEditor;

    protected override string HelpText => Resources.PageHelpTextEditMap;
}
