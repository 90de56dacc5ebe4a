/*
 * Hosts the TerrainEditor component through MapEditorPageBase behind the administrator policy,
 * with its own caption and help text from resources.
 */
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.TerrainEditor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// A non-guid segment after the path matches neither route.
/// </summary>
[Route("/terrain-editor")]
[Route("/terrain-editor/{SelectedMapId:guid}")]
[Authorize(Policy = AccessPolicies.Administrator)]
public sealed class EditTerrain : MapEditorPageBase<TerrainEditor>
{
    protected override string Caption => Resources.TerrainEditor;

    protected override string HelpText => Resources.PageHelpTextEditTerrain;
}
